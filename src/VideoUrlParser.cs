/*
 * Helpers for pasted links: UrlUtility accepts only absolute http or https addresses and turns a
 * link's query into a dictionary, and VideoUrlParser uses that to take the v= id and fetches the
 * watch page to read its title.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Web;

namespace Downloads
{
    internal static class UrlUtility
    {
        internal static bool IsUrl(string text)
        {
            Uri uri;
            // Relative text and other schemes, such as ftp or file, give false.
            return Uri.TryCreate(text, UriKind.Absolute, out uri)
                && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
        }

        /// <summary>
        /// The link's query as a dictionary of name to value.
        /// </summary>
        internal static Dictionary<string, string> ParseQuery(string url)
        {
            Dictionary<string, string> values = new Dictionary<string, string>();
            // new Uri throws on a relative or malformed link.
            NameValueCollection query = HttpUtility.ParseQueryString(new Uri(url).Query);
            // A part without '=', such as "?abc", has a null name and is skipped; a repeated name
            // gives its values joined by commas.
            foreach (string name in query.AllKeys)
                if (name != null)
                    values[name] = query[name];
            return values;
        }
    }

    internal static class VideoUrlParser
    {
        private const string TitleSuffix = " - YouTube";

        /// <summary>
        /// The v= value of a watch link; false when there is none.
        /// </summary>
        internal static bool TryGetVideoId(string url, out string videoId)
        {
            UrlUtility.ParseQuery(url).TryGetValue("v", out videoId);
            return !string.IsNullOrEmpty(videoId);
        }

        /// <summary>
        /// The watch page's title, decoded, without the site's suffix.
        /// </summary>
        internal static async Task<string> GetTitleAsync(string url)
        {
            string page = await query.QueryWebPageAsync(url);
            // Singleline lets the title span line breaks; with no title element the group is empty
            // and the result is an empty string. "Tom &amp; Jerry - YouTube" becomes "Tom &
            // Jerry".
            Match match = Regex.Match(page, "<title>(?<title>.*?)</title>", RegexOptions.Singleline);
            string title = HttpUtility.HtmlDecode(match.Groups["title"].Value).Trim();
            if (title.EndsWith(TitleSuffix))
                title = title.Substring(0, title.Length - TitleSuffix.Length);
            return title;
        }
    }
}
