using System;
using System.IO;

namespace Downloads
{
    // The helpers that DataFolderLocator calls.
    internal static class MarkerEight
    {
        internal static string GetFolderPath(Environment.SpecialFolder folder)
        {
            return Environment.GetFolderPath(folder);
        }
    }

    internal static class PathChecker
    {
        internal static bool IsNullOrEmpty(string path)
        {
            return string.IsNullOrEmpty(path);
        }
    }

    internal static class Logger
    {
        /// <summary>
        /// Appends the line to the log file under the user's folder.
        /// </summary>
        internal static void Log(string line)
        {
            string folder = QueueManager.EnsureDirectory(AppConfig.UserPath);
            File.AppendAllText(Path.Combine(folder, "PlayListDownloader.log"), DateTime.Now.ToString("s") + " " + line + Environment.NewLine);
        }
    }

    internal static class AppIdentity
    {
        internal static string Get()
        {
            return AppConfig.applicationTitle + " " + AppConfig.Version;
        }
    }

    internal static class MarkerTwentySeven
    {
        /// <summary>
        /// Ends the process with the exit code.
        /// </summary>
        internal static void Notify(int exitCode)
        {
            Environment.Exit(exitCode);
        }
    }
}
