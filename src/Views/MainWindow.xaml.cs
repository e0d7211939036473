/*
 * Code-behind of the main window: it binds to the shared MainViewModel, fills the quality box and
 * selects its first entry, loads the saved videos and offers an update once loaded, and hands
 * closing and the play toggle to the view model's commands.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls.Primitives;

namespace Downloads
{
    public sealed partial class MainWindow : Window
    {
        private readonly MainViewModel viewModel = MainViewModel.GetInstance();

        public MainWindow()
        {
            InitializeComponent();
            DataContext = viewModel;
            QualityBox.ItemsSource = MainViewModel.VideoQualityListCollectionView;
            QualityBox.SelectedIndex = 0;
        }

        private async void OnLoaded(object sender, RoutedEventArgs e)
        {
            QueueManager.LoadVideos();

            UpdateInfo info = await UpdateManager.FetchUpdateInfoAsync();
            // The installer is downloaded and launched only when ConfirmOptionalInstall returns
            // true for the fetched info.
            if (UpdateManager.ConfirmOptionalInstall(info))
            {
                UpdateManager.LaunchInstaller(await UpdateManager.DownloadUpdateAsync(info));
            }
        }

        private void OnClosing(object sender, CancelEventArgs e)
        {
            // Closing always runs ExitCommand; the close itself is not cancelled here.
            viewModel.ExitCommand.Execute(null);
        }

        /// <summary>
        /// Checking the toggle starts the queue (false), unchecking it stops it (true).
        /// </summary>
        private void OnPlayToggleClick(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool; null counts as unchecked and so stops the queue.
            MainViewModel.PausePlayToggleCommand.Execute(((ToggleButton)e.OriginalSource).IsChecked != true);
        }
    }
}
