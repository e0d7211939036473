/*
 * End-to-end tests of the download queue through the shared MainViewModel: each test gets its own
 * StandInServer and temporary folder, empties the shared video list, starts the queue with
 * PausePlayToggleCommand(false) and polls until the entries settle. Dispose stops the queue before
 * shutting the server and deleting the folder. Because the view model is one shared instance, the
 * constructor resets its list and save folder every time.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Downloads;
using Xunit;
using YouTube;
using YouViewer;

namespace PlayListDownloader.Tests
{
    public class DownloadTests : IDisposable
    {
        private readonly StandInServer server = new StandInServer();
        private readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        private readonly MainViewModel viewModel = MainViewModel.GetInstance();

        public DownloadTests()
        {
            AppConfig.youtubeUrl = server.BaseUrl + "watch?v=";
            viewModel.VideoList.Clear();
            viewModel.SaveTo = folder;
        }

        public void Dispose()
        {
            MainViewModel.PausePlayToggleCommand.Execute(true);
            server.Dispose();
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }

        private static void WaitUntil(Func<bool> done)
        {
            // Polls every 50 ms for at most 600 tries, about 30 seconds, and returns either way,
            // so a timeout shows up as a failed assert.
            for (int i = 0; i < 600 && !done(); i++)
                Thread.Sleep(50);
        }

        [Fact]
        public void StartDownloadsEachVideoIntoAFileNamedAfterItsTitle()
        {
            // Each video gets its own byte pattern, so a file holding the wrong stream fails the
            // comparison.
            byte[] first = Enumerable.Range(0, 200000).Select(i => (byte)i).ToArray();
            byte[] second = Enumerable.Range(0, 70000).Select(i => (byte)(i * 7)).ToArray();
            server.AddVideo("v1", "First clip", 125, 18, first);
            server.AddVideo("v2", "Second clip", 3725, 43, second);
            // v2 also serves 3 bytes under itag 18, so a download that ignored the chosen itag 43
            // would produce the wrong file.
            server.AddVideo("v2", "Second clip", 3725, 18, new byte[3]);
            viewModel.VideoList.Add(new VideoInfoViewModel("First clip", "v1", "18", "mp4", folder));
            viewModel.VideoList.Add(new VideoInfoViewModel("Second clip", "v2", "43", "webm", folder));

            MainViewModel.PausePlayToggleCommand.Execute(false);
            WaitUntil(() => viewModel.VideoList.All(video => video.State == DownloadState.Terminated));

            Assert.All(viewModel.VideoList, video => Assert.Equal("Finished", video.Status));
            // 125 seconds is 2 min 5 s, and 3725 seconds is 1 h 2 min 5 s.
            Assert.Equal(new[] { "2:05", "1:02:05" }, viewModel.VideoList.Select(video => video.Duration));
            Assert.Equal(first, File.ReadAllBytes(Path.Combine(folder, "First clip.mp4")));
            Assert.Equal(second, File.ReadAllBytes(Path.Combine(folder, "Second clip.webm")));
        }

        [Fact]
        public void VideoWhoseItagIsNotServedEndsAsErrorAtTheRetryLimit()
        {
            // Only itag 18 is served but the entry asks for 22, so every attempt throws and
            // RetryCount climbs to the limit.
            server.AddVideo("v3", "Missing quality", 125, 18, new byte[10]);
            VideoInfoViewModel video = new VideoInfoViewModel("Missing quality", "v3", "22", "mp4", folder);
            viewModel.VideoList.Add(video);

            MainViewModel.PausePlayToggleCommand.Execute(false);
            WaitUntil(() => video.State == DownloadState.Terminated);

            Assert.Equal("Error", video.Status);
            Assert.Equal(AppConfig.GLOBAL_RETRY_LIMIT, video.RetryCount);
        }

        [Fact]
        public void PauseWaitsForTheWorkersSoTheVideoInFlightIsStopped()
        {
            // The listener is started but never accepts, so the watch-page request hangs and the
            // video stays Downloading until the pause.
            TcpListener silentHost = new TcpListener(IPAddress.Loopback, 0);
            silentHost.Start();
            AppConfig.youtubeUrl = "http://127.0.0.1:" + ((IPEndPoint)silentHost.LocalEndpoint).Port + "/watch?v=";
            VideoInfoViewModel video = new VideoInfoViewModel("Slow clip", "s1", "18", "mp4", folder);
            viewModel.VideoList.Add(video);

            MainViewModel.PausePlayToggleCommand.Execute(false);
            WaitUntil(() => video.Status == "Downloading");
            // The asserts follow with no waiting, so they pass only if the pause returns after the
            // workers have handled the cancelled request.
            MainViewModel.PausePlayToggleCommand.Execute(true);
            silentHost.Stop();

            Assert.Equal("Stopped", video.Status);
            Assert.Equal(3, video.VideoIsDownLoad);
        }

        [Fact]
        public void VideosAddedAndDeletedWhileTheQueueRunsLeaveItsProgressMonitorRunning()
        {
            // The save runs after the first entry, so the file holds one video; the loop then
            // reloads and deletes the last entry for 1.5 seconds while workers scan the 20000
            // terminated entries, and the assert expects each pair to leave the count unchanged.
            AppConfig.UserPath = folder;
            AppConfig.UserVideoFilePath = Path.Combine(folder, "UserVideoPath");
            for (int i = 0; i < 20000; i++)
            {
                VideoInfoViewModel finished = new VideoInfoViewModel("Finished " + i, "f" + i, "18", "mp4", folder);
                finished.State = DownloadState.Terminated;
                viewModel.VideoList.Add(finished);
                if (i == 0)
                    QueueManager.SaveVideos();
            }

            MainViewModel.PausePlayToggleCommand.Execute(false);
            for (Stopwatch watch = Stopwatch.StartNew(); watch.ElapsedMilliseconds < 1500;)
            {
                QueueManager.LoadVideos();
                viewModel.DeleteCommand.Execute(viewModel.VideoList.Last());
            }
            MainViewModel.PausePlayToggleCommand.Execute(true);

            Assert.Equal(20000, viewModel.VideoList.Count);
        }
    }
}
