using System.Globalization;

namespace Downloads
{
    /// <summary>
    /// The program's string table: the strings of Resources.resx, named by their ids.
    /// </summary>
    internal static class ResourceStrings
    {
        internal static string Get(int id)
        {
            // Looks the id up as invariant digits, 3182 as "3182"; an absent name gives null.
            return Resources.ResourceManager.GetString(id.ToString(CultureInfo.InvariantCulture), Resources.Culture);
        }
    }
}
