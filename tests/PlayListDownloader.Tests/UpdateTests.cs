/*
 * Tests update checking against a local StandInServer. ReadUpdateInfo fetches the XML feed named
 * by AppConfig.xmlFileUrl, and DownloadUpdate fetches the installer whose URL that feed gives.
 */
using System;
using System.IO;
using System.Text;
using Downloads;
using Xunit;
using YouTube;

namespace PlayListDownloader.Tests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets its own server, and Dispose
    /// shuts it down afterwards.
    /// </summary>
    public class UpdateTests : IDisposable
    {
        private readonly StandInServer server = new StandInServer();

        public void Dispose()
        {
            server.Dispose();
        }

        [Fact]
        public void FeedGivesTheLatestVersionAndItsInstallerDownloads()
        {
            byte[] installer = Encoding.UTF8.GetBytes("MZ installer of version 4.4");
            server.AddFile("setup.exe", installer);
            // The VersionString element carries the installer URL, which the test expects back as
            // DownloadUrl.
            server.AddFile("PlaylistDownloader.xml", Encoding.UTF8.GetBytes(
                "<?xml version=\"1.0\"?><PlaylistDownloader><VersionCode>4.4.0.0</VersionCode><Description>Faster downloads</Description>"
                + "<VersionString>" + server.BaseUrl + "setup.exe</VersionString></PlaylistDownloader>"));
            // The URL is static, so it must be set before ReadUpdateInfo runs.
            AppConfig.xmlFileUrl = server.BaseUrl + "PlaylistDownloader.xml";

            UpdateInfo info = UpdateManager.ReadUpdateInfo();
            DownloadResult result = UpdateManager.DownloadUpdate(info);

            Assert.False(info.HasError);
            Assert.Equal(new Version(4, 4, 0, 0), info.LatestVersion);
            Assert.Equal("Faster downloads", info.Description);
            Assert.Equal(server.BaseUrl + "setup.exe", info.DownloadUrl);
            Assert.False(result.HasError);
            Assert.Equal(installer, File.ReadAllBytes(result.InstallerPath));
            // Removes the downloaded installer so no file is left in place.
            File.Delete(result.InstallerPath);
        }

        [Fact]
        public void FeedThatAnswers404GivesAnError()
        {
            // No file is registered under this name, so the server answers 404.
            AppConfig.xmlFileUrl = server.BaseUrl + "missing.xml";

            // The failure shows up through HasError rather than as an exception.
            Assert.True(UpdateManager.ReadUpdateInfo().HasError);
        }
    }
}
