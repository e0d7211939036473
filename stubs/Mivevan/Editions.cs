// Stand-in for the maker's Mivevan library (licence and renewal parts), which can't be had.
// The licence check always refuses: nothing is licensed here.
namespace Mivevan.Info.Editions
{
    public static class SysLicense
    {
        /// <summary>
        /// The licence check: always refuses.
        /// </summary>
        public static bool InitializeLic(string product)
        {
            return false;
        }
    }

    public static class SysRenewal
    {
        /// <summary>
        /// Hands back its text; the maker's decoding is not rebuilt.
        /// </summary>
        public static string EncGes(string text)
        {
            return text;
        }
    }
}
