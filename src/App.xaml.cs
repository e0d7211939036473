/*
 * Starts the WPF application only when no other instance already holds the single-instance key,
 * then releases that guard once the application exits.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace Downloads
{
    public sealed partial class ViewerApp : Application, ISingleInstanceApp
    {
        private const string Unique = "PlayListDownloader_SingleInstance";

        public ViewerApp()
        {
        }

        [STAThread]
        public static void Main()
        {
            if (SingleInstanceGuard<ViewerApp>.InitializeAsFirstInstance(Unique))
            {
                var application = new ViewerApp();
                application.InitializeComponent();
                application.Run();
                // Run blocks until the application shuts down, so cleanup happens only after the
                // window loop ends.
                SingleInstanceGuard<ViewerApp>.Cleanup();
            }
        }

        public bool SignalExternalCommandLineArgs(IList<string> args)
        {
            return true;
        }
    }
}
