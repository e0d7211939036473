/*
 * Reads text from the clipboard and queues downloads from it in the main view model's video list.
 * A URL with a playlist query value can, after a Yes answer, be expanded into one numbered entry
 * per playlist item. Otherwise the URL is parsed for a single video ID, its title is fetched, and
 * one entry is added. Every entry takes the currently selected quality and save location, and
 * AddVideo moves an already listed item to the end instead of adding a duplicate.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using YouViewer;

namespace Downloads {
	internal static class ClipboardImporter {
		private static readonly object syncRoot = new object();

		private static int GetDigitCount(int value) {
			return value.ToString().Length;
		}

		/// <summary>
		/// Because this is async void, the caller cannot catch its exceptions, so both network
		/// steps swallow their own.
		/// </summary>
		internal static async void PasteClipboardAsync() {
			string clipboardText = Clipboard.GetText(TextDataFormat.UnicodeText).Trim();
			MainViewModel.GetInstance().UrlToAdd = clipboardText;

			// The text must be a URL and start with a fixed prefix, and it has already been placed
			// in UrlToAdd before it is rejected here.
			if (!UrlUtility.IsUrl(clipboardText) || !clipboardText.StartsWith(ResourceStrings.Get(17129))) {
				MessageBox.Show("URLが正しくありません。\r\nコピーした文字列：" + clipboardText, "URLエラー", MessageBoxButton.OK, MessageBoxImage.Error);
				return;
			}

			int importedCount = 0;
			string playlistId = string.Empty;
			if (UrlUtility.ParseQuery(clipboardText).TryGetValue(ResourceStrings.Get(16132), out playlistId)) {
				MessageBoxResult promptResult = MessageBox.Show(ResourceStrings.Get(17244), ResourceStrings.Get(17418), MessageBoxButton.YesNo);
				if (promptResult == MessageBoxResult.Yes) {
					try {
						List<PlaylistItem> playlistItems = await PlaylistLoader.GetPlaylistAsync(AppConfig.listUrl + playlistId);
						// The digit count of the item count (120 items gives 3) is appended to the
						// format prefix used for each entry's sequence number.
						int digitCount = GetDigitCount(playlistItems.Count);
						string indexFormat = ResourceStrings.Get(17453) + digitCount.ToString();
						foreach (PlaylistItem item in playlistItems) {
							importedCount += 1;
							AddVideo(new VideoInfoViewModel(
								item.Url,
								item.Name,
								MainViewModel.GetInstance().SelectedVideoQuality.iTag.ToString(),
								MainViewModel.GetInstance().SelectedVideoQuality.Extension,
								MainViewModel.GetInstance().SaveTo,
								importedCount.ToString(indexFormat)));
						}
					}
					catch { }
				}
			}

			string videoId = string.Empty;
			string videoTitle = string.Empty;
			// Once any playlist item is imported the method ends, so a single video is only tried
			// when there was no playlist key, the prompt was declined, or loading added nothing.
			if (importedCount > 0) {
				return;
			}

			bool isValidUrl = VideoUrlParser.TryGetVideoId(clipboardText, out videoId);
			if (!isValidUrl) {
				MainViewModel mainViewModel = MainViewModel.GetInstance();
				// Without a video ID nothing is queued, and a suffix is appended to the text left
				// in the URL box.
				mainViewModel.UrlToAdd = mainViewModel.UrlToAdd + ResourceStrings.Get(17456);
				return;
			}

			try {
				videoTitle = await VideoUrlParser.GetTitleAsync(AppConfig.youtubeUrl + videoId);
				AddVideo(new VideoInfoViewModel(
					videoTitle,
					videoId,
					MainViewModel.GetInstance().SelectedVideoQuality.iTag.ToString(),
					MainViewModel.GetInstance().SelectedVideoQuality.Extension,
					MainViewModel.GetInstance().SaveTo));
			}
			catch { }
		}

		private static void AddVideo(VideoInfoViewModel video) {
			ObservableCollection<VideoInfoViewModel> videoInfos = MainViewModel.GetInstance().VideoList;
			if (video != null) {
				// A match needs both Title and VideoUrl to be equal, and when there is none
				// FirstOrDefault yields null, for which IndexOf returns -1.
				int index = videoInfos.IndexOf(videoInfos.Where(b => b.Title == video.Title && b.VideoUrl == video.VideoUrl).FirstOrDefault());
				if (index > -1) {
					// A duplicate is moved to the end rather than added again, and both mutations
					// lock QueueManager.syncRoot.
					lock (QueueManager.syncRoot)
					videoInfos.Move(index, videoInfos.Count - 1);
					return;
				}

				lock (QueueManager.syncRoot)
				videoInfos.Add(video);
			}
		}
	}
}
