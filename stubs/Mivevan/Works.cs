// Stand-in for the maker's Mivevan library (log and help parts), which can't be had.
using System;
using System.IO;

namespace Mivevan.Main.Works
{
    public static class SysLog
    {
        /// <summary>
        /// Appends the line to Mivevan.log in the temporary folder.
        /// </summary>
        public static void SaveToLogFile(string line)
        {
            File.AppendAllText(Path.Combine(Path.GetTempPath(), "Mivevan.log"), DateTime.Now.ToString("s") + " " + line + Environment.NewLine);
        }
    }

    public static class HelpServ
    {
        /// <summary>
        /// Plain stand-in: the maker's help service is not rebuilt.
        /// </summary>
        public static void Initialize(string address)
        {
        }
    }
}
