using System;

namespace Downloads
{
    internal static class TimeSpanFormatExtensions
    {
        public static string ToShortDurationText(this TimeSpan b)
        {
            var s = "";
            if (MarkerSixtyEight.Invoke(ref b) > Flags.Get(760))
            {
                var x = s;
                var d1 = ResourceStrings.Get(3182);
                var t1 = MarkerSixtyEight.Invoke(ref b);
                s = SingletonHolder107.Invoke(x, StringPairJoiner.Invoke(d1, MarkerSixtyThree.Invoke(ref t1)));
                var x2 = s;
                var d2 = ResourceStrings.Get(3182);
                var h = TimeSpanMinutes.Invoke(ref b);
                s = SingletonHolder107.Invoke(x2, StringPairJoiner.Invoke(d2, PaddedIntegerFormatter.Invoke(ref h, ResourceStrings.Get(3191))));
                var x3 = s;
                var d3 = ResourceStrings.Get(3196);
                var m = SingletonHolder002.Invoke(ref b);
                s = SingletonHolder107.Invoke(x3, StringPairJoiner.Invoke(d3, PaddedIntegerFormatter.Invoke(ref m, ResourceStrings.Get(3191))));
            }
            else if (TimeSpanMinutes.Invoke(ref b) > Flags.Get(764))
            {
                var x4 = s;
                var d5 = ResourceStrings.Get(3182);
                var t2 = TimeSpanMinutes.Invoke(ref b);
                s = SingletonHolder107.Invoke(x4, StringPairJoiner.Invoke(d5, MarkerSixtyThree.Invoke(ref t2)));
                var x5 = s;
                var d6 = ResourceStrings.Get(3196);
                var tt = SingletonHolder002.Invoke(ref b);
                s = SingletonHolder107.Invoke(x5, StringPairJoiner.Invoke(d6, PaddedIntegerFormatter.Invoke(ref tt, ResourceStrings.Get(3191))));
            }
            else if (SingletonHolder002.Invoke(ref b) > Flags.Get(768))
            {
                var x7 = s;
                var d6 = ResourceStrings.Get(3196);
                var t3 = SingletonHolder002.Invoke(ref b);
                s = SingletonHolder107.Invoke(x7, StringPairJoiner.Invoke(d6, MarkerSixtyThree.Invoke(ref t3)));
            }
            return s;
        }

        public static string ToLongDurationText(this TimeSpan b)
        {
            var s = "";
            if (MarkerSixtyEight.Invoke(ref b) > Flags.Get(772))
            {
                var x = s;
                var d1 = ResourceStrings.Get(3203);
                var t1 = MarkerSixtyEight.Invoke(ref b);
                s = SingletonHolder107.Invoke(x, StringPairJoiner.Invoke(d1, MarkerSixtyThree.Invoke(ref t1)));
            }
            if (TimeSpanMinutes.Invoke(ref b) > Flags.Get(776))
            {
                var x2 = s;
                var d2 = ResourceStrings.Get(3212);
                var h = TimeSpanMinutes.Invoke(ref b);
                s = SingletonHolder107.Invoke(x2, StringPairJoiner.Invoke(d2, MarkerSixtyThree.Invoke(ref h)));
            }
            if (SingletonHolder002.Invoke(ref b) > Flags.Get(780))
            {
                var x3 = s;
                var d3 = ResourceStrings.Get(3221);
                var m = SingletonHolder002.Invoke(ref b);
                s = SingletonHolder107.Invoke(x3, StringPairJoiner.Invoke(d3, MarkerSixtyThree.Invoke(ref m)));
            }
            return s;
        }
    }
}
