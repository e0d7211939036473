using System;
using System.Collections.Generic;

namespace Downloads
{
    internal static class Util
    {
        internal static int GetNumberofCores()
        {
            // Counts logical processors visible to the process, which can exceed the physical
            // cores.
            return Environment.ProcessorCount;
        }
    }

    internal static class ViewData
    {
        /// <summary>
        /// A new, empty quality list for AppConfig.BuildMenuItems to fill.
        /// </summary>
        internal static List<VideoQuality> GetData()
        {
            return new List<VideoQuality>();
        }
    }
}
