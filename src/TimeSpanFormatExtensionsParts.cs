using System;

namespace Downloads
{
    // The parts of a duration text that TimeSpanFormatExtensions joins.
    internal static class MarkerSixtyEight
    {
        internal static int Invoke(ref TimeSpan span)
        {
            return span.Hours;
        }
    }

    internal static class TimeSpanMinutes
    {
        internal static int Invoke(ref TimeSpan span)
        {
            return span.Minutes;
        }
    }

    internal static class SingletonHolder002
    {
        internal static int Invoke(ref TimeSpan span)
        {
            return span.Seconds;
        }
    }

    internal static class MarkerSixtyThree
    {
        internal static string Invoke(ref int value)
        {
            return value.ToString();
        }
    }

    internal static class PaddedIntegerFormatter
    {
        internal static string Invoke(ref int value, string format)
        {
            return value.ToString(format);
        }
    }

    internal static class SingletonHolder107
    {
        internal static string Invoke(string first, string second)
        {
            return first + second;
        }
    }

    internal static class StringPairJoiner
    {
        internal static string Invoke(string suffix, string value)
        {
            return value + suffix;
        }
    }
}
