namespace Downloads
{

    internal static class DataFolderLocator
    {        
        internal static string ResolveFolder()
        {
            string folder = "";
            folder = MarkerEight.GetFolderPath((System.Environment.SpecialFolder)Flags.GetValue(992));
            if (PathChecker.IsNullOrEmpty(folder))
            {
                folder = MarkerEight.GetFolderPath((System.Environment.SpecialFolder)Flags.GetValue(996));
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
            MarkerTwentySeven.Notify(Flags.GetValue(1000));
        }

    }

}
