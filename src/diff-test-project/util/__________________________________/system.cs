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
        public static string Title { get; set; }
        public static string ShortTitle { get; set; }
        public static Geometry IconPath { get; set; }
        internal static int DownloaderCount = 3;
        internal static string listUrl = "https://www.googleapis.com/youtube/v3/playlistItems?part=snippet&maxResults=50&playlistId={0}&key={1}";
        internal static string listNextUrl = "https://www.googleapis.com/youtube/v3/playlistItems?part=snippet&maxResults=50&pageToken={0}&playlistId={1}&key={2}";
        internal static string videoIdKey = "videoId=";
        internal static string youtubeUrl = "https://www.youtube.com/watch?v={0}";
        internal static int DefaultConnectionLimit = 4, GLOBAL_RETRY_LIMIT = 15, TIME_INTERVAL_QUEQUE_MANAGER_SCAN = 500;
        internal static DateTime installDate = DateTime.Now,
        internetDate = DateTime.Now;
        internal static int DaysSinceInstall = 0, daysFree = 0;
        internal static string ServerDateURL = "http://updates.example/info/";
        internal static int ServerDateTimeOut = 2000;
        internal static bool lookJs = true;
        internal static string UserName = "Иван Иванов";
        internal static string Version = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion;
        internal static string strLicenseFile = string.Empty
           , pk = string.Empty;
        internal static string CompanyName = "company.example";
        internal static string xmlFileUrl = "https://updates.example/PLD_lite/master/PlaylistDownloader.xml";
        internal static string setupFileName = "remoteDate.txt";
        internal static string PRODUCT_DIR = "YouTube Массовый Загрузчик Плейлистов Ютуб 4";
        internal static string LocalUserPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), CompanyName, PRODUCT_DIR);
        internal static string UserPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), CompanyName, PRODUCT_DIR);
        internal static string CommonPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), CompanyName, PRODUCT_DIR);
        internal static string LegacyLicenseDir = CommonPath;
        internal static string CommonKeyFilePath = Path.Combine(CommonPath, "a2vznessq2FgVYRX1NjUHMf1dNWPEpwUC6alECOVKBc9b1c283de934b1faeb2c5d688fdba6");
        internal static string UserVideoFilePath = Path.Combine(UserPath, "UserVideoPath");
        static AppConfig()
        {
            UpdateDownloaderCount();

            SysLog.SaveToLogFile(SysRenewal.EncGes("ycEXNajLQWSakXo7MzaWRwKb2"));
            SysLicense.InitializeLic(ResourceStrings.Get(4822));
            HelpServ.Initialize(ResourceStrings.Get(4877));
        }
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

        internal static List<VideoQuality> BuildMenuItems()
        {
            List<VideoQuality> items = ViewData.GetData();
            items.Add(new VideoQuality
            {
                Header = ResourceStrings.Get(3230),
                Icon = ResourceStrings.Get(3271),
                Status = Flags.Get(804),
                Browser = ResourceStrings.Get(3308),
                Comments = ResourceStrings.Get(3315)
            });
            items.Add(new VideoQuality
            {
                Header = ResourceStrings.Get(3324),
                Icon = ResourceStrings.Get(3271),
                Status = Flags.Get(808),
                Browser = ResourceStrings.Get(3308),
                Comments = ResourceStrings.Get(3347)
            });
            items.Add(new VideoQuality
            {
                Header = ResourceStrings.Get(3358),
                Icon = ResourceStrings.Get(3271),
                Status = Flags.Get(812),
                Browser = ResourceStrings.Get(3308),
                Comments = ResourceStrings.Get(3379)
            });
            items.Add(new VideoQuality
            {
                Header = ResourceStrings.Get(3388),
                Icon = ResourceStrings.Get(3271),
                Status = Flags.Get(816),
                Browser = ResourceStrings.Get(3308),
                Comments = ResourceStrings.Get(3409)
            });
            items.Add(new VideoQuality
            {
                Header = ResourceStrings.Get(3418),
                Icon = ResourceStrings.Get(3459),
                Status = Flags.Get(820),
                Browser = ResourceStrings.Get(3496),
                Comments = ResourceStrings.Get(3503)
            });
            items.Add(new VideoQuality
            {
                Header = ResourceStrings.Get(3510),
                Icon = ResourceStrings.Get(3551),
                Status = Flags.Get(824),
                Browser = ResourceStrings.Get(3503),
                Comments = ResourceStrings.Get(3315)
            });
            items.Add(new VideoQuality
            {
                Header = ResourceStrings.Get(3598),
                Icon = ResourceStrings.Get(3551),
                Status = Flags.Get(828),
                Browser = ResourceStrings.Get(3503),
                Comments = ResourceStrings.Get(3619)
            });
            items.Add(new VideoQuality
            {
                Header = ResourceStrings.Get(3628),
                Icon = ResourceStrings.Get(3551),
                Status = Flags.Get(832),
                Browser = ResourceStrings.Get(3503),
                Comments = ResourceStrings.Get(3409)
            });
            items.Add(new VideoQuality
            {
                Header = ResourceStrings.Get(3649),
                Icon = ResourceStrings.Get(3551),
                Status = Flags.Get(836),
                Browser = ResourceStrings.Get(3503),
                Comments = ResourceStrings.Get(3670)
            });
            items.Add(new VideoQuality
            {
                Header = ResourceStrings.Get(3679),
                Icon = ResourceStrings.Get(3551),
                Status = Flags.Get(840),
                Browser = ResourceStrings.Get(3503),
                Comments = ResourceStrings.Get(3700)
            });
            items.Add(new VideoQuality
            {
                Header = ResourceStrings.Get(3709),
                Icon = ResourceStrings.Get(3752),
                Status = Flags.Get(844),
                Browser = ResourceStrings.Get(3773),
                Comments = ResourceStrings.Get(3315)
            });
            items.Add(new VideoQuality
            {
                Header = ResourceStrings.Get(3782),
                Icon = ResourceStrings.Get(3752),
                Status = Flags.Get(848),
                Browser = ResourceStrings.Get(3773),
                Comments = ResourceStrings.Get(3347)
            });
            items.Add(new VideoQuality
            {
                Header = ResourceStrings.Get(3807),
                Icon = ResourceStrings.Get(3752),
                Status = Flags.Get(852),
                Browser = ResourceStrings.Get(3773),
                Comments = ResourceStrings.Get(3379)
            });
            items.Add(new VideoQuality
            {
                Header = ResourceStrings.Get(3830),
                Icon = ResourceStrings.Get(3752),
                Status = Flags.Get(856),
                Browser = ResourceStrings.Get(3773),
                Comments = ResourceStrings.Get(3619)
            });
            items.Add(new VideoQuality
            {
                Header = ResourceStrings.Get(3853),
                Icon = ResourceStrings.Get(3752),
                Status = Flags.Get(860),
                Browser = ResourceStrings.Get(3773),
                Comments = ResourceStrings.Get(3409)
            });
            items.Add(new VideoQuality
            {
                Header = ResourceStrings.Get(3876),
                Icon = ResourceStrings.Get(3917),
                Status = Flags.Get(864),
                Browser = ResourceStrings.Get(3954),
                Comments = ResourceStrings.Get(3315)
            });
            items.Add(new VideoQuality
            {
                Header = ResourceStrings.Get(3961),
                Icon = ResourceStrings.Get(3917),
                Status = Flags.Get(868),
                Browser = ResourceStrings.Get(3954),
                Comments = ResourceStrings.Get(3700)
            });
            items.Add(new VideoQuality
            {
                Header = ResourceStrings.Get(3982),
                Icon = ResourceStrings.Get(3917),
                Status = Flags.Get(872),
                Browser = ResourceStrings.Get(3954),
                Comments = ResourceStrings.Get(4003)
            });
            return items;
        }
    }
}
