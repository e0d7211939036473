using System;
using System.Collections.Generic;

namespace Downloads
{
    /// <summary>
    /// The program's integer table, named by ids.
    /// </summary>
    internal static class Flags
    {
        /// <summary>
        /// Each used id needs an entry, since Get has no fallback. The folder entries hold
        /// Environment.SpecialFolder values cast to int and must be cast back to that enum to name
        /// a folder.
        /// </summary>
        private static readonly Dictionary<int, int> values = new Dictionary<int, int>
        {
            // converters' ConvertBack
            { 332, 0 }, { 392, 0 },
            // duration texts: the smallest hours, minutes and seconds that are shown
            { 760, 0 }, { 764, 0 }, { 768, 0 }, { 772, 0 }, { 776, 0 }, { 780, 0 },
            // the itags of the quality menu
            { 804, 82 }, { 808, 84 }, { 812, 85 }, { 816, 83 },
            { 820, 140 },
            { 824, 18 }, { 828, 135 }, { 832, 133 }, { 836, 160 }, { 840, 264 },
            { 844, 43 }, { 848, 45 }, { 852, 46 }, { 856, 44 }, { 860, 242 },
            { 864, 243 }, { 868, 271 }, { 872, 313 },
            // the default download folders
            { 992, (int)Environment.SpecialFolder.MyVideos },
            { 996, (int)Environment.SpecialFolder.MyDocuments },
            // the exit code after the update installer was started
            { 1000, 0 },
            // the web timeout in milliseconds
            { 1004, 30000 }
        };

        internal static int Get(int id)
        {
            // Throws KeyNotFoundException for an id that is not in the table.
            return values[id];
        }
    }
}
