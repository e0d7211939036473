/*
 * Runs the background download workers and saves the video list for MainViewModel. StartWorkers
 * starts one scanner task per configured downloader plus one progress monitor, and all of them
 * share cancellationSource. StopWorkers cancels that source and blocks until every task ends. The
 * monitor, LoadVideos and SaveVideos lock syncRoot while they read or fill VideoList. LoadVideos
 * restores the list from a binary file, and SaveVideos writes it back or deletes the file when the
 * list is empty.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using System.Threading.Tasks;
using YouViewer;

namespace Downloads
{
    internal sealed class QueueManager
    {
        /// <summary>
        /// Holds the scanners and the monitor, and stays null until StartWorkers first runs.
        /// </summary>
        static Task[] tasks;
        internal static CancellationTokenSource cancellationSource;

        private QueueManager()
        {
        }

        static MainViewModel mainViewModel = MainViewModel.GetInstance();
        internal static readonly QueueManager Instance = new QueueManager();
        internal static readonly object syncRoot = new object();

        internal static QueueManager Current
        {
            get
            {
                return Instance;
            }
        }

        internal static void StartWorkers()
        {
            // There is one slot per downloader plus one for the monitor. With DownloaderCount 3,
            // slots 0 to 2 hold scanners and slot 3 holds the monitor.
            tasks = new Task[AppConfig.DownloaderCount + 1];
            cancellationSource = new CancellationTokenSource();
            // Unwrap turns the Task<Task> from StartNew into the inner async task, so WaitAll
            // later waits for the scan loop itself and not just its start.
            for (int i = 1; i <= AppConfig.DownloaderCount; i++)
                tasks[i - 1] = Task.Factory.StartNew(new Func<Task>(RunScanner)).Unwrap();
            tasks[AppConfig.DownloaderCount] = Task.Factory.StartNew(new Func<Task>(RunProgressMonitor)).Unwrap();
            MainViewModel.isPlay = true;
        }
        //设置开始线程结束
        internal static void StopWorkers()
        {
            if (tasks != null)
                if (tasks.Length > 0)
                {
                    cancellationSource.Cancel();
                    // Blocks the caller until every scanner and the monitor have returned. The
                    // monitor checks for cancellation only after its current delay, so this can
                    // take up to one scan interval.
                    Task.WaitAll(tasks);
                    MainViewModel.isPlay = false;
                }
            // Runs even when no workers were started, so any item with VideoIsDownLoad 1 is moved
            // to 3.
            foreach (VideoInfoViewModel item in MainViewModel.GetInstance().VideoList)
                if (item.VideoIsDownLoad == 1)
                    item.VideoIsDownLoad = 3;
        }
        //进度条
        static async Task MonitorProgressAsync()
        {
            int totalSize, totalSpeed;
            while (true)
            {
                totalSize = 0;
                totalSpeed = 0;
                // Totals come only from items with VideoIsDownLoad 1. For example, two such items
                // with Progress 40 and 30 give a TotalDownloadPercent of 70.
                lock (syncRoot)
                foreach (VideoInfoViewModel item in MainViewModel.GetInstance().VideoList)
                    if (item.VideoIsDownLoad == 1)
                    {
                        totalSize += item.Progress;
                        totalSpeed += item.Speed;
                    }
                MainViewModel.GetInstance().TotalDownloadPercent = totalSize;
                MainViewModel.GetInstance().TotalSpeed = totalSpeed;
                await Task.Delay(AppConfig.TIME_INTERVAL_QUEUE_MANAGER_SCAN);
                if (cancellationSource.Token.IsCancellationRequested)
                    break;
            }
        }

        internal static void LoadVideos()
        {
            if (!File.Exists(AppConfig.UserVideoFilePath))
                return;
            // Any read or deserialization failure is swallowed, so a bad file leaves VideoList
            // holding whatever items were added before the failure.
            try
            {
                BinaryFormatter formatter = new BinaryFormatter();
                Stream stream = File.Open(AppConfig.UserVideoFilePath, FileMode.Open);
                try
                {
                    lock (syncRoot)
                    {
                        ObservableCollection<VideoInfoViewModel> savedItems = (ObservableCollection<VideoInfoViewModel>)formatter.Deserialize(stream);
                        if (savedItems != null)
                        {
                            foreach (VideoInfoViewModel item in savedItems)
                            {
                                // Every restored item is set to 2 before it joins VideoList.
                                item.VideoIsDownLoad = 2;
                                mainViewModel.VideoList.Add(item);
                            }
                            savedItems.Clear();
                        }
                    }
                }
                finally
                {
                    if (stream != null)
                        stream.Dispose();
                }
            }
            catch (Exception) { }
        }
        internal static void SaveVideos()
        {
            try
            {
                if (mainViewModel.VideoList != null)
                {
                    if (mainViewModel.VideoList.Count > 0)
                    {
                        EnsureDirectory(AppConfig.UserPath);
                        BinaryFormatter formatter = new BinaryFormatter();
                        // FileMode.Create truncates an existing file, so the new save replaces the
                        // previous one.
                        Stream stream = File.Open(AppConfig.UserVideoFilePath, FileMode.Create);
                        try
                        {
                            lock (syncRoot)
                            {
                                formatter.Serialize(stream, mainViewModel.VideoList);
                            }
                            stream.Flush();
                            // Returning here skips the delete below, so only a null or empty list
                            // reaches it.
                            return;
                        }
                        finally
                        {
                            if (stream != null)
                                stream.Dispose();
                        }
                    }
                }
                TryDeleteVideoFile();
            }
            catch (Exception) { }
        }

        internal static bool TryDeleteVideoFile()
        {
            try
            {
                // File.Delete does not throw when the file is absent, so false means some other
                // failure, such as an access or I/O error.
                File.Delete(AppConfig.UserVideoFilePath);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the path unchanged so the call can be used inline.
        /// </summary>
        internal static string EnsureDirectory(string path)
        {
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            return path;
        }

        static Task RunScanner()
        {
            ScanService scanner = new ScanService();
            return scanner.ScanAsync();
        }

        static Task RunProgressMonitor()
        {
            return MonitorProgressAsync();
        }
    }
}
