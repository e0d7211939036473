/*
 * Formats a TimeSpan as duration text in two shapes: a compact one starting at the largest
 * component above its threshold, and a long one appending each component above its own threshold.
 * Thresholds come from Flags and suffixes and formats from ResourceStrings, by index.
 */
using System;

namespace Downloads
{
    internal static class TimeSpanFormatExtensions
    {
        /// <summary>
        /// Reads only the Hours, Minutes and Seconds components, so days never appear.
        /// </summary>
        public static string ToShortDurationText(this TimeSpan span)
        {
            var s = "";
            if (span.Hours > Flags.Get(760))
            {
                s += span.Hours + ResourceStrings.Get(3182);
                // Trailing components go through a format string; the leading one does not.
                s += span.Minutes.ToString(ResourceStrings.Get(3191)) + ResourceStrings.Get(3182);
                s += span.Seconds.ToString(ResourceStrings.Get(3191)) + ResourceStrings.Get(3196);
            }
            else if (span.Minutes > Flags.Get(764))
            {
                s += span.Minutes + ResourceStrings.Get(3182);
                s += span.Seconds.ToString(ResourceStrings.Get(3191)) + ResourceStrings.Get(3196);
            }
            else if (span.Seconds > Flags.Get(768))
            {
                s += span.Seconds + ResourceStrings.Get(3196);
            }
            return s;
        }

        public static string ToLongDurationText(this TimeSpan span)
        {
            var s = "";
            // Each component is tested on its own, so any mix of them may appear.
            if (span.Hours > Flags.Get(772))
            {
                s += span.Hours + ResourceStrings.Get(3203);
            }
            if (span.Minutes > Flags.Get(776))
            {
                s += span.Minutes + ResourceStrings.Get(3212);
            }
            if (span.Seconds > Flags.Get(780))
            {
                s += span.Seconds + ResourceStrings.Get(3221);
            }
            // Empty when no component passes its threshold.
            return s;
        }
    }
}
