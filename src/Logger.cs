using System;
using System.IO;

namespace Downloads
{
    // The helpers that DataFolderLocator calls.
    internal static class Logger
    {
        /// <summary>
        /// Appends the line to the log file under the user's folder.
        /// </summary>
        internal static void Log(string line)
        {
            // File.AppendAllText creates the log file on first use. The "s" format writes local
            // time as yyyy-MM-ddTHH:mm:ss with no offset.
            string folder = QueueManager.EnsureDirectory(AppConfig.UserPath);
            File.AppendAllText(Path.Combine(folder, "PlayListDownloader.log"), DateTime.Now.ToString("s") + " " + line + Environment.NewLine);
        }
    }

    internal static class AppIdentity
    {
        internal static string Get()
        {
            // A null Version concatenates as empty, giving the title followed by a single space.
            return AppConfig.applicationTitle + " " + AppConfig.Version;
        }
    }
}
