/*
 * Tests the video quality menu, duration formatting, saving and reloading the download queue, the
 * queue's delete commands and embedded resource decoding. The tests change static AppConfig paths
 * and share the MainViewModel singleton. Each queue test therefore clears VideoList first, and the
 * assembly attribute above runs the tests one at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Downloads;
using Xunit;
using YouViewer;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PlayListDownloader.Tests
{
    public class ProgramTests
    {
        [Fact]
        public void QualityMenuHoldsEighteenQualitiesWithDistinctItagsGroupedByFormat()
        {
            List<VideoQuality> items = AppConfig.BuildMenuItems();

            Assert.Equal(18, items.Count);
            Assert.Equal(18, items.Select(q => q.iTag).Distinct().Count());
            // Keeps a format only where it differs from the item before it, so formats A, A, B, B,
            // C give runs A, B, C. Five distinct runs means each format sits in a single block.
            List<string> runs = items.Select(q => q.Format).Where((format, i) => i == 0 || items[i - 1].Format != format).ToList();
            Assert.Equal(5, runs.Count);
            Assert.Equal(runs.Count, runs.Distinct().Count());
            // Describe joins the display name, resolution, format and extension into one sentence.
            Assert.Equal("MP4 360p (360p) in MP4 format and mp4 extension", items.Single(q => q.iTag == 18).Describe());
        }

        [Theory]
        [InlineData(1, 2, 3, "1:02:03", "1 h 2 min 3 s")]
        [InlineData(0, 2, 3, "2:03", "2 min 3 s")]
        [InlineData(0, 0, 0, "", "")]
        public void DurationTexts(int hours, int minutes, int seconds, string shortText, string longText)
        {
            TimeSpan span = new TimeSpan(hours, minutes, seconds);

            Assert.Equal(shortText, span.ToShortDurationText());
            Assert.Equal(longText, span.ToLongDurationText());
        }

        [Fact]
        public void ExitSavesTheListAndLoadVideosBringsItBackRestored()
        {
            // A fresh temp folder keeps the saved list apart from real user data; the folder is
            // deleted when the test ends.
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            AppConfig.UserPath = folder;
            AppConfig.UserVideoFilePath = Path.Combine(folder, "UserVideoPath");
            MainViewModel viewModel = MainViewModel.GetInstance();
            viewModel.VideoList.Clear();
            viewModel.VideoList.Add(new VideoInfoViewModel("Kept clip", "kept1", "18", "mp4", folder, "1"));

            // Exit writes the list out. Clearing it and then calling LoadVideos proves that the
            // restored entry comes from the saved file and not from memory.
            viewModel.ExitCommand.Execute(null);
            viewModel.VideoList.Clear();
            QueueManager.LoadVideos();

            VideoInfoViewModel restored = Assert.Single(viewModel.VideoList);
            Assert.Equal("Kept clip", restored.Title);
            Assert.Equal("kept1", restored.VideoID);
            Assert.Equal(2, restored.VideoIsDownLoad);
            Directory.Delete(folder, true);
        }

        [Fact]
        public void DeleteRemovesTheVideoAndClearAllRemovesTheFinishedOnes()
        {
            MainViewModel viewModel = MainViewModel.GetInstance();
            viewModel.VideoList.Clear();
            VideoInfoViewModel finished = new VideoInfoViewModel("Finished", "f1", "18", "mp4", "");
            // Only this item is Terminated, so ClearAll must remove it and keep the item in its
            // default state.
            finished.State = DownloadState.Terminated;
            VideoInfoViewModel waiting = new VideoInfoViewModel("Waiting", "w1", "18", "mp4", "");
            VideoInfoViewModel removed = new VideoInfoViewModel("Removed", "r1", "18", "mp4", "");
            viewModel.VideoList.Add(finished);
            viewModel.VideoList.Add(waiting);
            viewModel.VideoList.Add(removed);

            // DeleteCommand takes the item to remove as its parameter.
            viewModel.DeleteCommand.Execute(removed);
            Assert.Equal(new[] { finished, waiting }, viewModel.VideoList);
            viewModel.ClearAllCommand.Execute(null);
            Assert.Equal(new[] { waiting }, viewModel.VideoList);
        }

        [Fact]
        public void ReadStreamReadsPlainAndDeflateCompressedStreams()
        {
            byte[] data = Encoding.UTF8.GetBytes("PlayListDownloader resource");
            // Both streams start with a four-byte header whose first byte differs: 0xFF here
            // before raw bytes, and 0xF7 below before deflate data.
            MemoryStream plain = new MemoryStream(new byte[] { 0xFF, 0, 0, 0 }.Concat(data).ToArray());
            MemoryStream compressed = new MemoryStream();
            compressed.Write(new byte[] { 0xF7, 0, 0, 0 });
            // leaveOpen is true, so disposing the DeflateStream flushes the final block without
            // closing the MemoryStream.
            using (DeflateStream deflate = new DeflateStream(compressed, CompressionMode.Compress, true))
                deflate.Write(data);
            // Rewinds the stream so the reader starts at the header.
            compressed.Position = 0;

            Assert.Equal(data, EmbeddedResourceReader.ReadStream(0, plain));
            Assert.Equal(data, EmbeddedResourceReader.ReadStream(0, compressed));
        }
    }
}
