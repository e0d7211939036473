/*
 * A download worker's loop: ScanAsync claims the first entry of the shared video list that is
 * neither claimed nor terminated, downloads it, and sleeps for the scan interval when nothing is
 * waiting, until QueueManager's cancellation token fires. DownloadAsync reads the watch page for
 * the duration and the stream address of the entry's itag, then saves that stream into the entry's
 * folder while updating progress, size and speed. The VideoIsDownLoad marker is 1 while claimed, 0
 * after a finish or failure and 3 after a stop; each failure raises RetryCount until
 * AppConfig.GLOBAL_RETRY_LIMIT terminates the entry as Error.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using YouViewer;

namespace Downloads
{
    /// <summary>
    /// A download worker: takes the next waiting video of the list and downloads it, until the queue is stopped.
    /// </summary>
    internal sealed class ScanService
    {
        internal async Task ScanAsync()
        {
            CancellationToken token = QueueManager.cancellationSource.Token;
            while (!token.IsCancellationRequested)
            {
                VideoInfoViewModel video = TakeNext();
                if (video != null)
                {
                    await DownloadAsync(video, token);
                    continue;
                }
                try
                {
                    // A stop ends the delay early with OperationCanceledException, which is
                    // swallowed so the while check ends the loop normally.
                    await Task.Delay(AppConfig.TIME_INTERVAL_QUEUE_MANAGER_SCAN, token);
                }
                catch (OperationCanceledException) { }
            }
        }

        static VideoInfoViewModel TakeNext()
        {
            // Claiming happens under the shared lock, so two workers can't take the same entry;
            // setting the marker to 1 inside the lock is the claim. Entries marked 0 or 3 both
            // qualify, so a stopped video is taken again on the next start.
            lock (QueueManager.syncRoot)
            {
                ObservableCollection<VideoInfoViewModel> videos = MainViewModel.GetInstance().VideoList;
                for (int i = 0; i < videos.Count; i++)
                {
                    VideoInfoViewModel video = videos[i];
                    if (video.VideoIsDownLoad != 1 && video.State != DownloadState.Terminated)
                    {
                        video.VideoIsDownLoad = 1;
                        video.Status = "Downloading";
                        return video;
                    }
                }
            }
            return null;
        }

        static async Task DownloadAsync(VideoInfoViewModel video, CancellationToken token)
        {
            try
            {
                string page = await CancellableAsync(token, client => client.DownloadStringTaskAsync(AppConfig.youtubeUrl + video.VideoID));
                // The quote is optional, so both "lengthSeconds":"3725" and "lengthSeconds":3725
                // match; the tests expect 3725 seconds to show as 1:02:05.
                Match length = Regex.Match(page, @"""lengthSeconds"":""?(?<seconds>\d+)");
                if (length.Success)
                    video.Duration = TimeSpan.FromSeconds(int.Parse(length.Groups["seconds"].Value)).ToShortDurationText();
                // The itag is escaped to be matched literally, and the address must follow it
                // directly as "url":"…"; a missing stream throws and counts as one retry.
                Match stream = Regex.Match(page, @"""itag"":" + Regex.Escape(video.Format) + @",""url"":""(?<url>[^""]+)""");
                if (!stream.Success)
                    throw new AppException("No stream of itag " + video.Format);
                video.DownloadUrl = Regex.Unescape(stream.Groups["url"].Value);

                // The extension is Resolution, and every character invalid in file names becomes
                // '_', so the title "a/b" gives "a_b." followed by Resolution.
                string fileName = video.Title + "." + video.Resolution;
                foreach (char c in Path.GetInvalidFileNameChars())
                    fileName = fileName.Replace(c, '_');
                video.FileName = fileName;
                string path = Path.Combine(QueueManager.EnsureDirectory(video.SaveTo), fileName);

                Stopwatch watch = Stopwatch.StartNew();
                await CancellableAsync(token, client =>
                {
                    client.DownloadProgressChanged += (sender, e) =>
                    {
                        video.Progress = e.ProgressPercentage;
                        video.Size = e.TotalBytesToReceive;
                        // Speed is KiB per second since the start: 1048576 bytes after 2 seconds
                        // gives 512; the 0.001 floor keeps the first event from dividing by zero.
                        video.Speed = (int)(e.BytesReceived / 1024 / Math.Max(watch.Elapsed.TotalSeconds, 0.001));
                    };
                    return client.DownloadFileTaskAsync(new Uri(video.DownloadUrl), path);
                });
                // The size is read from disk because TotalBytesToReceive is -1 when the server
                // sends no length.
                video.Size = new FileInfo(path).Length;
                video.Progress = 100;
                video.Speed = 0;
                video.State = DownloadState.Terminated;
                video.Status = "Finished";
                video.VideoIsDownLoad = 0;
            }
            catch (Exception) when (token.IsCancellationRequested)
            {
                // Any failure after a stop counts as stopped, not as an error: no retry is
                // counted, and marker 3 lets TakeNext pick it up again later.
                video.Speed = 0;
                video.Status = "Stopped";
                video.VideoIsDownLoad = 3;
            }
            catch (Exception)
            {
                video.Speed = 0;
                // Below the limit the entry goes back to Waiting with marker 0 and is retried by
                // the next free worker; at the limit it is terminated as Error.
                video.RetryCount += 1;
                if (video.RetryCount >= AppConfig.GLOBAL_RETRY_LIMIT)
                {
                    video.State = DownloadState.Terminated;
                    video.Status = "Error";
                }
                else
                    video.Status = "Waiting";
                video.VideoIsDownLoad = 0;
            }
        }

        /// <summary>
        /// Runs one request of a new client and cancels it when the queue is stopped, also if that came first.
        /// </summary>
        static async Task<T> CancellableAsync<T>(CancellationToken token, Func<TimeoutWebClient, Task<T>> request)
        {
            using (TimeoutWebClient client = new TimeoutWebClient())
            {
                client.Encoding = Encoding.UTF8;
                // The request starts before the token is registered; Register runs CancelAsync at
                // once if the token is already cancelled, and the registration is disposed before
                // the client.
                Task<T> running = request(client);
                using (token.Register(client.CancelAsync))
                    return await running;
            }
        }

        static Task CancellableAsync(CancellationToken token, Func<TimeoutWebClient, Task> request)
        {
            // The generic version needs a result, so the request is wrapped to return true, which
            // is discarded.
            return CancellableAsync(token, async client => { await request(client); return true; });
        }
    }
}
