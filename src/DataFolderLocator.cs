/*
 * Resolves a special folder path by trying one folder setting and falling back to a second, and
 * offers two shutdown paths that stop the queue workers and save videos, then either log or end
 * the process.
 */
namespace Downloads
{

    internal static class DataFolderLocator
    {        
        internal static string ResolveFolder()
        {
            string folder = System.Environment.GetFolderPath((System.Environment.SpecialFolder)Flags.Get(992));
            // GetFolderPath returns an empty string when a folder is unavailable, so the second
            // setting is consulted only in that case.
            if (string.IsNullOrEmpty(folder))
            {
                folder = System.Environment.GetFolderPath((System.Environment.SpecialFolder)Flags.Get(996));
            }
            
            if (!string.IsNullOrEmpty(folder))
            {
                return folder;
            }
            
            return "";
        }

        internal static void Shutdown()
        {
            QueueManager.StopWorkers();
            QueueManager.SaveVideos();
            Logger.Log(AppIdentity.Get());
        }
        internal static void ShutdownAndExit()
        {
            // Runs the same sequence as Shutdown, but ends the process with an exit code from
            // Flags instead of logging.
            QueueManager.StopWorkers();
            QueueManager.SaveVideos();
            System.Environment.Exit(Flags.Get(1000));
        }

    }

}
