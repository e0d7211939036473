namespace Downloads
{

    internal static class DataFolderLocator
    {        
        internal static string ResolveFolder()
        {
            string folder = "";
            folder = MarkerEight.GetFolderPath((System.Environment.SpecialFolder)Flags.Get(992));
            if (PathChecker.IsNullOrEmpty(folder))
            {
                folder = MarkerEight.GetFolderPath((System.Environment.SpecialFolder)Flags.Get(996));
            }
            
            if (!PathChecker.IsNullOrEmpty(folder))
            {
                return folder;
            }
            
            return "";
        }

        internal static void Initialize()
        {
            QueueManager.StopWorkers();
            QueueManager.SaveVideos();
            Logger.Log(AppIdentity.Get());
        }
        internal static void InitializeAndNotify()
        {
            QueueManager.StopWorkers();
            QueueManager.SaveVideos();
            MarkerTwentySeven.Notify(Flags.Get(1000));
        }

    }

}
