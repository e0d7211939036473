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
            return Resources2.ResourceManager.GetString(id.ToString(CultureInfo.InvariantCulture), Resources2.Culture);
        }

        internal static string GetString(int id)
        {
            return Get(id);
        }
    }
}
