/*
 * Tests of reading playlists and watch links against a local StandInServer: the constructor points
 * AppConfig's list, continuation and watch addresses at it before each test, and Dispose shuts it
 * down.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Downloads;
using Xunit;
using YouTube;

namespace PlayListDownloader.Tests
{
    public class AddingTests : IDisposable
    {
        private readonly StandInServer server = new StandInServer();

        public AddingTests()
        {
            AppConfig.listUrl = server.BaseUrl + "playlist?list=";
            AppConfig.listNextUrl = server.BaseUrl + "browse_ajax?continuation=";
            AppConfig.youtubeUrl = server.BaseUrl + "watch?v=";
        }

        public void Dispose()
        {
            server.Dispose();
        }

        [Fact]
        public async Task PlaylistComesBackOverItsPagesWithoutShortOrRepeatedVideos()
        {
            // With pages of two, PL1 spans three pages; the test expects the 100-second clip and
            // the repeated long1 to be dropped and the 101-second clip kept.
            server.AddVideo("long1", "First", 300, 18, new byte[1]);
            server.AddVideo("short1", "Short", 100, 18, new byte[1]);
            server.AddVideo("long2", "Second", 200, 18, new byte[1]);
            server.AddVideo("long3", "Third", 101, 18, new byte[1]);
            server.AddPlaylist("PL1", "long1", "short1", "long2", "long1", "long3");

            List<PlaylistItem> items = await PlaylistLoader.GetPlaylistAsync(AppConfig.listUrl + "PL1");

            // Sorting makes the check independent of the order the pages come back in.
            Assert.Equal(new[] { "long1", "long2", "long3" }, items.Select(item => item.Name).OrderBy(name => name));
        }

        [Fact]
        public async Task WatchLinkGivesItsIdAndTitleAndOtherLinksNone()
        {
            server.AddVideo("abc123", "Tom & Jerry", 300, 18, new byte[1]);
            string videoId;

            Assert.True(VideoUrlParser.TryGetVideoId("https://www.youtube.com/watch?v=abc123&t=5", out videoId));
            Assert.Equal("abc123", videoId);
            // The server sends the title HTML-encoded as "Tom &amp; Jerry - YouTube", so this
            // checks both the decoding and the suffix cut.
            Assert.Equal("Tom & Jerry", await VideoUrlParser.GetTitleAsync(AppConfig.youtubeUrl + videoId));
            Assert.False(VideoUrlParser.TryGetVideoId("https://www.youtube.com/playlist?list=PL1", out videoId));
        }
    }
}
