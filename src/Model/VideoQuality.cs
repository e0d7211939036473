/*
 * Holds one selectable download format as plain settable values (a numeric tag plus quality,
 * format, extension and resolution strings) and turns them into a one-line description. No value
 * is checked, so any field may be null or empty.
 */
namespace Downloads
{
    sealed class VideoQuality
    {
        int _iTag;
        string _quality;
        string _format;
        string _extension;
        string _resolution;

        public VideoQuality()
        {
            
        }

        public int iTag
        {
            get
            {
                return _iTag;
            }

            set
            {
                _iTag = value;
            }
        }

        public string Quality
        {
            get
            {
                return _quality;
            }

            set
            {
                _quality = value;
            }
        }

        public string Format
        {
            get
            {
                return _format;
            }

            set
            {
                _format = value;
            }
        }

        public string Extension
        {
            get
            {
                return _extension;
            }

            set
            {
                _extension = value;
            }
        }

        public string Resolution
        {
            get
            {
                return _resolution;
            }

            set
            {
                _resolution = value;
            }
        }

        /// <summary>
        /// Returns user friendly sentence
        /// </summary>
        /// <returns></returns>
        public string Describe()
        {
            // With Quality "High", Resolution "1280x720", Format "MP4" and Extension "mp4" this
            // gives "High (1280x720) in MP4 format and mp4 extension"; null fields appear as empty
            // text.
            return $"{Quality} ({Resolution}) in {Format} format and {Extension} extension";
        }
    }
}
