/*
 * Holds one video's metadata and download progress as bindable properties, so a view can react
 * whenever one of them takes a new value. Every setter follows the same pattern: it compares the
 * incoming value with its backing field, stores the value, and raises PropertyChanged with that
 * property's name only when the value differed. The class is marked serializable but excludes the
 * event, so a saved instance carries only field values. Two constructors fill the same starting
 * values and differ only in whether a caller-supplied index is applied at the end.
 */
using System;
using System.ComponentModel;

namespace YouViewer {
	[Serializable]
	internal sealed class VideoInfoViewModel : INotifyPropertyChanged {
		/// <summary>
		/// The field: target puts NonSerialized on the compiler-generated delegate field, so
		/// serializing an instance does not try to serialize its subscribers; after deserialization
		/// the event has no handlers until something subscribes again.
		/// </summary>
		[field: NonSerialized]
		public event PropertyChangedEventHandler PropertyChanged;
		private string title;

		public string Title {
			get {
				return title;
			}
			set {
				// String != compares by value, so assigning an equal string held in a different
				// instance raises no event; null over null raises nothing, while null over a
				// non-null value does.
				var changed = false;
				if (title != value) {
					changed = true;
				}
				// The field is written even when the value is equal, which has no visible effect.
				title = value;
				// The null check skips notification when nothing has subscribed, as is the case
				// while a constructor runs.
				if (changed && PropertyChanged != null) {
					PropertyChanged(this, new PropertyChangedEventArgs(nameof(Title)));
				}
			}
		}

		private string videoID;

		public string VideoID {
			get {
				return videoID;
			}
			set {
				var changed = false;
				if (videoID != value) {
					changed = true;
				}
				videoID = value;
				if (changed && PropertyChanged != null) {
					PropertyChanged(this, new PropertyChangedEventArgs(nameof(VideoID)));
				}
			}
		}

		/// <summary>
		/// Neither constructor sets VideoUrl, DownloadUrl or Duration, so they stay null until
		/// assigned.
		/// </summary>
		private string videoUrl;

		public string VideoUrl {
			get {
				return videoUrl;
			}
			set {
				var changed = false;
				if (videoUrl != value) {
					changed = true;
				}
				videoUrl = value;
				if (changed && PropertyChanged != null) {
					PropertyChanged(this, new PropertyChangedEventArgs(nameof(VideoUrl)));
				}
			}
		}

		private string downloadUrl;

		public string DownloadUrl {
			get {
				return downloadUrl;
			}
			set {
				var changed = false;
				if (downloadUrl != value) {
					changed = true;
				}
				downloadUrl = value;
				if (changed && PropertyChanged != null) {
					PropertyChanged(this, new PropertyChangedEventArgs(nameof(DownloadUrl)));
				}
			}
		}

		private string format;

		public string Format {
			get {
				return format;
			}
			set {
				var changed = false;
				if (format != value) {
					changed = true;
				}
				format = value;
				if (changed && PropertyChanged != null) {
					PropertyChanged(this, new PropertyChangedEventArgs(nameof(Format)));
				}
			}
		}

		private string resolution;

		public string Resolution {
			get {
				return resolution;
			}
			set {
				var changed = false;
				if (resolution != value) {
					changed = true;
				}
				resolution = value;
				if (changed) {
					if (PropertyChanged != null) {
						PropertyChanged(this, new PropertyChangedEventArgs(nameof(Resolution)));
					}
				}
			}
		}

		private string duration;

		public string Duration {
			get {
				return duration;
			}
			set {
				var changed = false;
				if (duration != value) {
					changed = true;
				}
				duration = value;
				if (changed && PropertyChanged != null) {
					PropertyChanged(this, new PropertyChangedEventArgs(nameof(Duration)));
				}
			}
		}

		/// <summary>
		/// A long holds values beyond the int limit of about 2.1 billion.
		/// </summary>
		private long size;

		public long Size {
			get {
				return size;
			}
			set {
				var changed = false;
				if (size != value) {
					changed = true;
				}
				size = value;
				if (changed && PropertyChanged != null) {
					PropertyChanged(this, new PropertyChangedEventArgs(nameof(Size)));
				}
			}
		}

		/// <summary>
		/// Nothing here limits Progress to a range; any int is stored and reported.
		/// </summary>
		private int progress;

		public int Progress {
			get {
				return progress;
			}
			set {
				var changed = false;
				if (progress != value) {
					changed = true;
				}
				progress = value;
				if (changed && PropertyChanged != null) {
					PropertyChanged(this, new PropertyChangedEventArgs(nameof(Progress)));
				}
			}
		}

		private string status;

		public string Status {
			get {
				return status;
			}
			set {
				var changed = false;
				if (status != value) {
					changed = true;
				}
				status = value;
				if (changed && PropertyChanged != null) {
					PropertyChanged(this, new PropertyChangedEventArgs(nameof(Status)));
				}
			}
		}

		/// <summary>
		/// Index is kept as a string; the five-argument constructor leaves it as the empty string.
		/// </summary>
		private string index;

		public string Index {
			get {
				return index;
			}
			set {
				var changed = false;
				if (index != value) {
					changed = true;
				}
				index = value;
				if (changed) {
					if (PropertyChanged != null) {
						PropertyChanged(this, new PropertyChangedEventArgs(nameof(Index)));
					}
				}
			}
		}

		private int speed;

		public int Speed {
			get {
				return speed;
			}
			set {
				var changed = false;
				if (speed != value) {
					changed = true;
				}
				speed = value;
				if (changed) {
					if (PropertyChanged != null) {
						PropertyChanged(this, new PropertyChangedEventArgs(nameof(Speed)));
					}
				}
			}
		}

		private int retryCount;

		public int RetryCount {
			get {
				return retryCount;
			}
			set {
				var changed = false;
				if (retryCount != value) {
					changed = true;
				}
				retryCount = value;
				if (changed && PropertyChanged != null) {
					PropertyChanged(this, new PropertyChangedEventArgs(nameof(RetryCount)));
				}
			}
		}

		private int videoIsDownLoad;

		/// <summary>
		/// 1 downloading, 2 restored from the saved list, 3 stopped, 0 otherwise.
		/// </summary>
		public int VideoIsDownLoad {
			get {
				return videoIsDownLoad;
			}
			// Any int is stored; the setter does not restrict the value to the four listed in the
			// summary.
			set {
				var changed = false;
				if (videoIsDownLoad != value) {
					changed = true;
				}
				videoIsDownLoad = value;
				if (changed && PropertyChanged != null) {
					PropertyChanged(this, new PropertyChangedEventArgs(nameof(VideoIsDownLoad)));
				}
			}
		}

		/// <summary>
		/// Neither constructor sets State, so it holds the default DownloadState value until
		/// assigned.
		/// </summary>
		private DownloadState state;

		public DownloadState State {
			get {
				return state;
			}
			set {
				var changed = false;
				if (state != value) {
					changed = true;
				}
				state = value;
				if (changed && PropertyChanged != null) {
					PropertyChanged(this, new PropertyChangedEventArgs(nameof(State)));
				}
			}
		}

		/// <summary>
		/// Both constructors assign through the properties rather than the fields; no handler can
		/// be attached yet, so none of these assignments raise an event.
		/// </summary>
		public VideoInfoViewModel(string title, string videoID, string format, string resolution, string saveTo, string index) {
			// Index is set to empty first and to the argument last, so it ends with the caller's
			// value: an index of "3" ends as "3", and null ends as null.
			Index = string.Empty;
			Title = title;
			VideoID = videoID;
			Format = format;
			Resolution = resolution;
			SaveTo = saveTo;
			// Every new item starts with Status "Waiting" and CanDelete true.
			Status = "Waiting";
			// RetryCount and Progress already hold their default of 0, so these two assignments
			// change nothing and would raise no event even with a subscriber.
			RetryCount = 0;
			Progress = 0;
			CanDelete = true;
			Index = index;
		}

		/// <summary>
		/// Matches the six-argument constructor, except that Index stays the empty string.
		/// </summary>
		public VideoInfoViewModel(string title, string videoID, string format, string resolution, string saveTo) {
			Index = string.Empty;
			Title = title;
			VideoID = videoID;
			Format = format;
			Resolution = resolution;
			SaveTo = saveTo;
			Status = "Waiting";
			RetryCount = 0;
			Progress = 0;
			CanDelete = true;
		}

		private string saveTo;

		public string SaveTo {
			get {
				return saveTo;
			}
			set {
				var changed = false;
				if (saveTo != value) {
					changed = true;
				}
				saveTo = value;
				if (changed && PropertyChanged != null) {
					PropertyChanged(this, new PropertyChangedEventArgs(nameof(SaveTo)));
				}
			}
		}

		/// <summary>
		/// Neither constructor sets FileName, so it stays null until assigned.
		/// </summary>
		private string fileName;

		public string FileName {
			get {
				return fileName;
			}
			set {
				var changed = false;
				if (fileName != value) {
					changed = true;
				}
				fileName = value;
				if (changed && PropertyChanged != null) {
					PropertyChanged(this, new PropertyChangedEventArgs(nameof(FileName)));
				}
			}
		}

		private bool canDelete;

		public bool CanDelete {
			get {
				return canDelete;
			}
			set {
				var changed = false;
				if (canDelete != value) {
					changed = true;
				}
				canDelete = value;
				if (changed && PropertyChanged != null) {
					PropertyChanged(this, new PropertyChangedEventArgs(nameof(CanDelete)));
				}
			}
		}
	}
}
