/*
 * Backs the main window with one shared view model: GetInstance creates it once, and the private
 * constructor wires most commands to private methods. The video list, chosen quality, save folder
 * and pending URL live in static fields, so every reference sees the same values, while the speed
 * and percent totals are per instance. Each setter raises PropertyChanged only when the new value
 * differs. Commands hand work to QueueManager, ClipboardImporter, DataFolderLocator and
 * UpdateManager, and removals from the list take QueueManager.syncRoot.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using YouViewer;
using System.Windows.Forms;
using System.Diagnostics;
using System.Windows.Data;

namespace Downloads
{
    class MainViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private static ObservableCollection<VideoInfoViewModel> videoList = new ObservableCollection<VideoInfoViewModel>();
        public ObservableCollection<VideoInfoViewModel> VideoList
        {
            get
            {
                return videoList;
            }
            set
            {
                // Compares references: assigning the same collection raises nothing, while a
                // different one raises VideoList even if its contents match.
                bool isRaise = videoList != value;
                videoList = value;

                if (isRaise && PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("VideoList"));
                }
            }
        }

        /// <summary>
        /// Filled once from AppConfig when the type is first used.
        /// </summary>
        private static List<VideoQuality> videoQualityList = AppConfig.BuildMenuItems();
        public static System.Collections.IEnumerable VideoQualityListCollectionView
        {
            get
            {
                // Each read builds a fresh view over the same list, grouped by Format, so a
                // binding that reads twice gets two views with separate current-item state.
                ListCollectionView view = new ListCollectionView(videoQualityList);
                view.GroupDescriptions.Add(new PropertyGroupDescription("Format"));
                return view;
            }
        }
        private static VideoQuality selectedVideoQuality = null;
        public VideoQuality SelectedVideoQuality
        {
            get
            {
                return selectedVideoQuality;
            }
            set
            {
                // VideoQuality does not override equality, so this compares references; a
                // different object with identical fields still raises the event.
                bool isRaise = selectedVideoQuality != value;
                selectedVideoQuality = value;

                if (isRaise)
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("SelectedVideoQuality"));
                }
                

            }
        }
        /// <summary>
        /// Resolved when the type initializes, so the starting folder is fixed before any window
        /// binds to it.
        /// </summary>
        private static string saveTo = DataFolderLocator.ResolveFolder();
        public string SaveTo
        {
            get
            {
                return saveTo;
            }
            set
            {
                // Strings compare by value, so setting the same path text again raises nothing.
                bool isRaise = saveTo != value;
                saveTo = value;

                if (isRaise && PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("SaveTo"));
                }
            }
        }
        private static string urlToAdd = "";
        public string UrlToAdd
        {
            get
            {
                return urlToAdd;
            }
            set
            {
                bool isRaise = urlToAdd != value;
                urlToAdd = value;

                if (isRaise && PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("UrlToAdd"));
                }
            }
        }

        /// <summary>
        /// Unlike the fields above, this is an instance field, but only GetInstance can create the
        /// object, so there is one copy in use.
        /// </summary>
        private int totalSpeed;
        public int TotalSpeed
        {
            get
            {
                return totalSpeed;
            }
            set
            {
                bool isRaise = totalSpeed != value;
                totalSpeed = value;
                if (isRaise && PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("TotalSpeed"));
                }
            }
        }

        private int totalDownloadPercent;
        public int TotalDownloadPercent
        {
            get
            {
                return totalDownloadPercent;
            }
            set
            {
                bool isRaise = totalDownloadPercent != value;
                totalDownloadPercent = value;
                if (isRaise && PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("TotalDownloadPercent"));
                }
            }
        }

        #region Commands
        /// <summary>
        /// Static but assigned in the constructor, so it stays null until GetInstance has run once.
        /// </summary>
        public static RelayCommand PausePlayToggleCommand { get; private set; }
        /// <summary>
        /// Read by the toggle to skip starting or stopping twice; nothing in this class writes it.
        /// </summary>
        internal static bool isPlay = false; 

#pragma warning disable 4014
        //Command can be called when GUI completely loaded, so do not require async execution
        public RelayCommand AddVideoCommand { get; private set; }
#pragma warning restore 4014
        /// <summary>
        /// Starts the clipboard import without awaiting it, so the command returns as soon as the
        /// import has been started.
        /// </summary>
        private static async void AddVideoToPlaylistAsync()
        {
            ClipboardImporter.PasteClipboardAsync();
        }

        public RelayCommand SaveToCommand { get; private set; }
        private void Save()
        {
            FolderBrowserDialog dialog = new FolderBrowserDialog();
            dialog.ShowDialog();
            string folder = dialog.SelectedPath;
            // The dialog result is not checked; an empty or blank path leaves SaveTo as it was.
            if (!string.IsNullOrWhiteSpace(folder))
            {
                this.SaveTo = dialog.SelectedPath;
            }
        }

        public RelayCommand ExploreCommand { get; private set; }
        private  void Explore()
        {
            ProcessStartInfo info = new System.Diagnostics.ProcessStartInfo();
            info.FileName = "explorer.exe";
            // Quotes the folder so that a path with spaces reaches Explorer as one argument.
            info.Arguments = "\"" + SaveTo + "\"";
            Process.Start(info);
        }

        private RelayCommand onDeleteClickCommand;
        public RelayCommand DeleteCommand
        {
            get
            {
                return onDeleteClickCommand
                    ?? (onDeleteClickCommand = new RelayCommand((b) =>
                    {
                        // A parameter of any other type, including null, is ignored.
                        if (b is VideoInfoViewModel)
                        {
                            var video = b as VideoInfoViewModel;
                            // Holding the queue lock keeps this removal from interleaving with
                            // queue code that locks the same object.
                            lock (QueueManager.syncRoot)
                            VideoList.Remove(video);
                        }

                    }, false));
            }
        }

        public RelayCommand ClearAllCommand { get; private set; }
        private void ClearAll()
        {
            List<VideoInfoViewModel> terminatedVideos = 
                new List<VideoInfoViewModel>();

            // Matches are gathered first because removing items from the collection while
            // enumerating it would throw.
            foreach (var video in VideoList)
            {
                if (video.State == DownloadState.Terminated)
                {
                    terminatedVideos.Add(video);
                }
            }

            // Only the removals run under the queue lock; the scan above does not.
            lock (QueueManager.syncRoot)
            foreach (var video in terminatedVideos)
            {
                VideoList.Remove(video);
            }
            terminatedVideos.Clear();
        }
        public RelayCommand ExitCommand { get; private set; }
        private void Exit()
        {
            DataFolderLocator.Shutdown();
        }

        private RelayCommand onUpdateCommand;
        public RelayCommand UpdateCommand
        {
            get
            {
                return onUpdateCommand
                    ?? (onUpdateCommand = new RelayCommand(() =>
                    {
                        UpdateManager.CheckForUpdates();
                    }, false));
            }
        }

        private RelayCommand onNavigateCommand;
        public RelayCommand NavigateCommand
        {
            get
            {
                return onNavigateCommand
                    ?? (onNavigateCommand = new RelayCommand((processName) =>
                    {
                        // The parameter is passed on as a string; a parameter that is not a string
                        // becomes null.
                        Process.Start(processName as string);
                    }, false));
            }
        }


        #endregion
        private MainViewModel()
        {
            AddVideoCommand = new RelayCommand(AddVideoToPlaylistAsync);
            PausePlayToggleCommand = new RelayCommand(b =>
            {
                // The parameter must be a boxed bool: false means start and true means stop, and a
                // null or any other type throws on the cast.
                if ((bool)b == false) //start
                {
                    if (isPlay == false)
                    {
                        QueueManager.StartWorkers();
                    }
                }
                else // terminate
                {
                    if (isPlay)
                    {
                        QueueManager.StopWorkers();
                    }
                }
            });
            SaveToCommand = new RelayCommand(Save);
            ExploreCommand = new RelayCommand(Explore);
            ClearAllCommand = new RelayCommand(ClearAll);
            ExitCommand = new RelayCommand(Exit);
        }

        private static MainViewModel instance = null;
        /// <summary>
        /// The first call creates the instance and sets up its commands; later calls return that
        /// same object.
        /// </summary>
        public static MainViewModel GetInstance()
        {
            if (instance == null)
            {
                instance = new MainViewModel();
            }

            return instance;
        }
    }
}
