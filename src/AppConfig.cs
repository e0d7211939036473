/*
 * Static settings holder for a playlist downloader. It keeps URL prefixes, download and retry
 * limits, update-check message templates, and per-user and machine-wide data folders. Field
 * initializers run first, in the order they are written. The static constructor then sizes the
 * downloader pool from the CPU core count and calls the logging, licensing and help services, so
 * touching any member triggers all of this once. BuildMenuItems takes the list returned by
 * ViewData.GetData and appends eighteen fixed quality entries, each built from resource-string and
 * flag lookups.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Media;
using Mivevan.Info.Editions;
using Mivevan.Main.Works;
using ListBox = System.Windows.Controls.ListBox;

namespace Downloads
{
    public static class AppConfig
    {
        /// <summary>
        /// Title, ShortTitle and IconPath have no initializer, so they stay null until some caller
        /// assigns them.
        /// </summary>
        public static string Title { get; set; }
        public static string ShortTitle { get; set; }
        public static Geometry IconPath { get; set; }
        /// <summary>
        /// The 3 set here is only a starting value, because the static constructor always calls
        /// UpdateDownloaderCount, which overwrites it.
        /// </summary>
        internal static int DownloaderCount = 3;
        /// <summary>
        /// These prefixes end in '=' or a separator, so a playlist id, continuation token or video
        /// id is appended directly after them.
        /// </summary>
        internal static string listUrl = "https://www.youtube.com/playlist?list=";
        internal static string listNextUrl = "https://www.youtube.com/browse_ajax?continuation=";
        internal static string videoIdKey = "videoId=";
        internal static string youtubeUrl = "https://www.youtube.com/watch?v=";
        internal static int DefaultConnectionLimit = 4, GLOBAL_RETRY_LIMIT = 15, TIME_INTERVAL_QUEUE_MANAGER_SCAN = 500;
        /// <summary>
        /// Both dates take the clock reading from when the type is initialized, not from when they
        /// are later read.
        /// </summary>
        internal static DateTime installDate = DateTime.Now,
        internetDate = DateTime.Now;
        internal static int DaysSinceInstall = 0, daysFree = 0;
        internal static string ServerDateURL = "http://updates.example/info/";
        internal static int ServerDateTimeOut = 2000;
        internal static bool lookJs = true;
        internal static string UserName = "Иван Иванов";
        /// <summary>
        /// The value is read from the version resource of the file that holds the executing
        /// assembly, and it is computed once, at type initialization.
        /// </summary>
        internal static string Version = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion;
        internal static string strLicenseFile = string.Empty
           , pk = string.Empty;
        internal static string CompanyName = "company.example";
        internal static string xmlFileUrl = "https://updates.example/PLD_lite/master/PlaylistDownloader.xml";
        internal static string setupFileName = "PlayListDownloaderSetup.exe";
        internal static string XmlRootElement = "PlaylistDownloader";
        internal static string applicationTitle = "PlayListDownloader";
        internal static string latestVersionRunningMessage = "No update information could be read. You are running the latest version known.";
        internal static string soFarLatestVersionMessage = "You are running the latest version.";
        /// <summary>
        /// In this template {0} is the running version and {1} is the available one. The
        /// installation message below uses the same order.
        /// </summary>
        internal static string updateAlertMessage = "You are running version {0}. Version {1} is available. Download it now?";
        internal static string updateInstallationMessage = "The update from version {0} to version {1} has been downloaded. Close the program and install it now?";
        internal static string updateNotInstalledMessage = "The update could not be downloaded. Please try again later.";
        internal static string updateInstallationExceptionMessage = "The update installer could not be started.";
        internal static string PRODUCT_DIR = "YouTube Массовый Загрузчик Плейлистов Ютуб 4";
        /// <summary>
        /// These three paths are built from CompanyName and PRODUCT_DIR during static
        /// initialization. Because initializers run in textual order, those two fields must stay
        /// declared above this line; otherwise they would still be null and Path.Combine would
        /// throw.
        /// </summary>
        internal static string LocalUserPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), CompanyName, PRODUCT_DIR);
        internal static string UserPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), CompanyName, PRODUCT_DIR);
        internal static string CommonPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), CompanyName, PRODUCT_DIR);
        /// <summary>
        /// This holds the same string as CommonPath, taken when that field was already set.
        /// </summary>
        internal static string LegacyLicenseDir = CommonPath;
        internal static string CommonKeyFilePath = Path.Combine(CommonPath, "a2vznessq2FgVYRX1NjUHMf1dNWPEpwUC6alECOVKBc9b1c283de934b1faeb2c5d688fdba6");
        internal static string UserVideoFilePath = Path.Combine(UserPath, "UserVideoPath");
        /// <summary>
        /// Any exception thrown here or in a field initializer surfaces as a
        /// TypeInitializationException. After that, every later use of AppConfig fails for the rest
        /// of the process.
        /// </summary>
        static AppConfig()
        {
            // This runs before the log, license and help calls, so DownloaderCount is already
            // fixed when those services start.
            UpdateDownloaderCount();

            SysLog.SaveToLogFile(SysRenewal.EncGes("ycEXNajLQWSakXo7MzaWRwKb2"));
            SysLicense.InitializeLic(ResourceStrings.Get(4822));
            HelpServ.Initialize(ResourceStrings.Get(4877));
        }
        /// <summary>
        /// Maps the core count to a pool size. Four or fewer cores gives 2, five through twelve
        /// gives 3, and more than twelve gives 7. For example, 8 cores falls in the middle branch
        /// and yields 3, while 16 cores yields 7. A zero or negative count also takes the first
        /// branch and yields 2.
        /// </summary>
        internal static void UpdateDownloaderCount()
        {
            int core = Util.GetNumberofCores();
            if (core <= 4)
            {
                DownloaderCount = 2;
            } else if (core > 12) //Xtreme Cores
            {
                DownloaderCount = 7;
            } else //Mult Cores
            {
                DownloaderCount = 3;
            }
        }

        /// <summary>
        /// The returned list starts with whatever ViewData.GetData supplies, and the fixed entries
        /// are added after it. Callers that show it as a menu therefore see the shared data first.
        /// All iTag keys are passed to Flags.Get, while the remaining fields come from
        /// ResourceStrings.Get.
        /// </summary>
        internal static List<VideoQuality> BuildMenuItems()
        {
            List<VideoQuality> items = ViewData.GetData();
            // The first four entries share the Format and Extension keys 3271 and 3308 and differ
            // only in Quality, iTag and Resolution.
            items.Add(new VideoQuality
            {
                Quality = ResourceStrings.Get(3230),
                Format = ResourceStrings.Get(3271),
                iTag = Flags.Get(804),
                Extension = ResourceStrings.Get(3308),
                Resolution = ResourceStrings.Get(3315)
            });
            items.Add(new VideoQuality
            {
                Quality = ResourceStrings.Get(3324),
                Format = ResourceStrings.Get(3271),
                iTag = Flags.Get(808),
                Extension = ResourceStrings.Get(3308),
                Resolution = ResourceStrings.Get(3347)
            });
            items.Add(new VideoQuality
            {
                Quality = ResourceStrings.Get(3358),
                Format = ResourceStrings.Get(3271),
                iTag = Flags.Get(812),
                Extension = ResourceStrings.Get(3308),
                Resolution = ResourceStrings.Get(3379)
            });
            items.Add(new VideoQuality
            {
                Quality = ResourceStrings.Get(3388),
                Format = ResourceStrings.Get(3271),
                iTag = Flags.Get(816),
                Extension = ResourceStrings.Get(3308),
                Resolution = ResourceStrings.Get(3409)
            });
            // This entry is the only one that uses Format 3459 and Extension 3496.
            items.Add(new VideoQuality
            {
                Quality = ResourceStrings.Get(3418),
                Format = ResourceStrings.Get(3459),
                iTag = Flags.Get(820),
                Extension = ResourceStrings.Get(3496),
                Resolution = ResourceStrings.Get(3503)
            });
            // The next five entries share Format 3551 and Extension 3503. Resolution keys such as
            // 3315 and 3409 recur across groups, so the same resolution text can appear under
            // several formats.
            items.Add(new VideoQuality
            {
                Quality = ResourceStrings.Get(3510),
                Format = ResourceStrings.Get(3551),
                iTag = Flags.Get(824),
                Extension = ResourceStrings.Get(3503),
                Resolution = ResourceStrings.Get(3315)
            });
            items.Add(new VideoQuality
            {
                Quality = ResourceStrings.Get(3598),
                Format = ResourceStrings.Get(3551),
                iTag = Flags.Get(828),
                Extension = ResourceStrings.Get(3503),
                Resolution = ResourceStrings.Get(3619)
            });
            items.Add(new VideoQuality
            {
                Quality = ResourceStrings.Get(3628),
                Format = ResourceStrings.Get(3551),
                iTag = Flags.Get(832),
                Extension = ResourceStrings.Get(3503),
                Resolution = ResourceStrings.Get(3409)
            });
            items.Add(new VideoQuality
            {
                Quality = ResourceStrings.Get(3649),
                Format = ResourceStrings.Get(3551),
                iTag = Flags.Get(836),
                Extension = ResourceStrings.Get(3503),
                Resolution = ResourceStrings.Get(3670)
            });
            items.Add(new VideoQuality
            {
                Quality = ResourceStrings.Get(3679),
                Format = ResourceStrings.Get(3551),
                iTag = Flags.Get(840),
                Extension = ResourceStrings.Get(3503),
                Resolution = ResourceStrings.Get(3700)
            });
            // The next five entries share Format 3752 and Extension 3773.
            items.Add(new VideoQuality
            {
                Quality = ResourceStrings.Get(3709),
                Format = ResourceStrings.Get(3752),
                iTag = Flags.Get(844),
                Extension = ResourceStrings.Get(3773),
                Resolution = ResourceStrings.Get(3315)
            });
            items.Add(new VideoQuality
            {
                Quality = ResourceStrings.Get(3782),
                Format = ResourceStrings.Get(3752),
                iTag = Flags.Get(848),
                Extension = ResourceStrings.Get(3773),
                Resolution = ResourceStrings.Get(3347)
            });
            items.Add(new VideoQuality
            {
                Quality = ResourceStrings.Get(3807),
                Format = ResourceStrings.Get(3752),
                iTag = Flags.Get(852),
                Extension = ResourceStrings.Get(3773),
                Resolution = ResourceStrings.Get(3379)
            });
            items.Add(new VideoQuality
            {
                Quality = ResourceStrings.Get(3830),
                Format = ResourceStrings.Get(3752),
                iTag = Flags.Get(856),
                Extension = ResourceStrings.Get(3773),
                Resolution = ResourceStrings.Get(3619)
            });
            items.Add(new VideoQuality
            {
                Quality = ResourceStrings.Get(3853),
                Format = ResourceStrings.Get(3752),
                iTag = Flags.Get(860),
                Extension = ResourceStrings.Get(3773),
                Resolution = ResourceStrings.Get(3409)
            });
            // The last three entries share Format 3917 and Extension 3954. Across the whole list
            // the flag keys rise by 4 from 804 to 872, one per appended entry.
            items.Add(new VideoQuality
            {
                Quality = ResourceStrings.Get(3876),
                Format = ResourceStrings.Get(3917),
                iTag = Flags.Get(864),
                Extension = ResourceStrings.Get(3954),
                Resolution = ResourceStrings.Get(3315)
            });
            items.Add(new VideoQuality
            {
                Quality = ResourceStrings.Get(3961),
                Format = ResourceStrings.Get(3917),
                iTag = Flags.Get(868),
                Extension = ResourceStrings.Get(3954),
                Resolution = ResourceStrings.Get(3700)
            });
            items.Add(new VideoQuality
            {
                Quality = ResourceStrings.Get(3982),
                Format = ResourceStrings.Get(3917),
                iTag = Flags.Get(872),
                Extension = ResourceStrings.Get(3954),
                Resolution = ResourceStrings.Get(4003)
            });
            // GetData's entries come first, followed by the eighteen appended entries in insertion
            // order.
            return items;
        }
    }
}
