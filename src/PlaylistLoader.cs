/*
 * Downloads a playlist page, then follows continuation tokens found in the latest response,
 * fetching each next chunk and appending its content HTML to the text gathered so far. Paging
 * stops when no token is found, when the regex times out, or when a request or deserialization
 * fails. ItemListParser then pulls entries longer than 100 seconds from the combined text, drops
 * repeated urls and sorts by length. GetPlaylistAsync awaits its requests and FetchAllItems blocks
 * on them; otherwise they run the same steps.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Web;
using System.Runtime.Serialization.Json;
using System.IO;
using YouViewer;

namespace Downloads
{
    internal static class PlaylistLoader
    {
        /// <summary>
        /// The text fetched from sUrl is both the start of the result and the first place searched
        /// for a token.
        /// </summary>
        internal static async Task<List<PlaylistItem>> GetPlaylistAsync(string sUrl) {
            string retString=await query.QueryWebPageAsync(sUrl);
            string urlString=retString;
            while (true) {
                // The token is captured lazily up to the first =" after it, so the trailing "=" is
                // not part of it; a match that runs past 500 ms throws and counts as no token.
                Regex re = new Regex(@"""continuationCommand"":{""token"":""(?<URL>.*?)=""",RegexOptions.Multiline,TimeSpan.FromMilliseconds(500));
                Match match=null;
                string URL=string.Empty;
                try {
                    match = re.Match(urlString);
                    if (match.Success)
                    {
                        URL=match.Groups["URL"].Value.Trim(); 
                    }
                }catch(System.Text.RegularExpressions.RegexMatchTimeoutException) {
                }
                // An empty token, from no match or a timeout, is the only way out of the loop.
                if (URL == "")
                {
                    break;
                }
                URL = AppConfig.listNextUrl + URL;
                // Cleared before the request so that if the fetch or deserialization throws, the
                // next pass finds no token and the loop ends instead of sending the same request
                // again.
                urlString = "";
                try
                {
                    string content = await query.QueryWebPageAsync(URL);
                    PlayListJsonObject jsonObject = DeserializeFromJson<PlayListJsonObject>(content);
                    urlString=jsonObject.GetLoadMoreWidgetHtml();
                    // Only the content HTML is kept in the result; the load-more HTML is used just
                    // to find the next token.
                    retString=retString+jsonObject.GetContentHtml();
                }
                catch (Exception)
                {
                }
            }
            return ItemListParser.ParseItems(retString);
        }
        /// <summary>
        /// Same paging and stop rules as GetPlaylistAsync, with blocking requests.
        /// </summary>
        internal static List<PlaylistItem> FetchAllItems(string sUrl){
            string retString=query.QueryWebPage(sUrl);
            string urlString=retString;
            while (true) {
                Regex re = new Regex(@"""continuationCommand"":{""token"":""(?<URL>.*?)=""",RegexOptions.Multiline,TimeSpan.FromMilliseconds(500));
                Match match=null;
                string URL=string.Empty;
                try {
                    match = re.Match(urlString);
                    if (match.Success)
                    {
                        URL=match.Groups["URL"].Value.Trim(); 
                    }
                }catch(System.Text.RegularExpressions.RegexMatchTimeoutException) {
                }
                if (URL == "")
                {
                    break;
                }
                URL = AppConfig.listNextUrl + URL;
                urlString = "";
                try
                {
                    string content = query.QueryWebPage(URL);
                    PlayListJsonObject jsonObject = DeserializeFromJson<PlayListJsonObject>(content);
                    urlString=jsonObject.GetLoadMoreWidgetHtml();
                    retString=retString+jsonObject.GetContentHtml();
                }
                catch (Exception)
                {
                }
            }
            return ItemListParser.ParseItems(retString);
        }
    
        private static class ItemListParser
        {
            private static string listNextUrl = "https://www.youtube.com/";

            internal static List<PlaylistItem> ParseItems(string str)
            {
                List<PlaylistItem> vidList = new List<PlaylistItem>();
                Dictionary<string, string> seenVideoIds = new Dictionary<string, string>();
                // Each match runs lazily from a playlistVideoRenderer": marker to the next
                // "navigationEndpoint" and may span lines because of Singleline.
                MatchCollection resultset=Regex.Matches(str,@"playlistVideoRenderer"":(?<URL>.*?)(?<=playlistVideoRenderer).*?""navigationEndpoint""",RegexOptions.Singleline);

                foreach (Match result in resultset)
                {
                    string resultJson = result.Groups[0].Value;
                    Match resultx;
                    resultx = Regex.Match(resultJson, @"playlistVideoRenderer"":(?<URL>.*?)(?<=playlistVideoRenderer).*?""navigationEndpoint""",RegexOptions.Singleline);
                    string info = String.Empty;
                    if (resultx.Success)
                    {
                        info = resultx.Groups[0].Value;
                        info = Regex.Unescape(info.Trim());
                        // The greedy .* removes everything from subscriberCountText" to the last
                        // quote in the chunk; the ending checks below test this trimmed, unescaped
                        // text.
                        string infox = Regex.Replace(resultJson,@"subscriberCountText\"".*\""","",RegexOptions.Singleline).Trim();
                        infox = Regex.Unescape(infox.Trim());
                        if (!string.IsNullOrEmpty(infox))
                        {
                            if (!infox.EndsWith(@"""runs"":[{""text"":"" hr & """) && !infox.EndsWith(@"""runs"":[{""text"":"" min & """))
                            {
                                if (!infox.EndsWith(@"""runs"":[{""text"":"" sec & """) && !string.IsNullOrEmpty(info))
                                {
                                    var dic = new System.Collections.Specialized.NameValueCollection();
                                    foreach (Match pair in Regex.Matches(info, @"""(?<key>\w+)"":""(?<value>[^""]*)"""))
                                        dic[pair.Groups["key"].Value] = dic[pair.Groups["key"].Value] ?? pair.Groups["value"].Value;
                                    int length = 0;
                                    // A missing lengthSeconds reads as null, which TryParse
                                    // rejects, so such entries are skipped.
                                    bool enabled = int.TryParse(dic["lengthSeconds"], out length) && !string.IsNullOrEmpty(dic["url"]);
                                    // Only entries longer than 100 seconds are kept: lengthSeconds
                                    // "100" is dropped and "101" is kept.
                                    if (enabled && length>100)
                                    {
                                        string videoId = dic["url"];
                                        if (!seenVideoIds.ContainsKey(videoId))
                                        {
                                            seenVideoIds.Add(videoId, String.Empty);
                                            // Order holds the length in seconds, so the Sort below
                                            // orders items from shortest to longest.
                                            vidList.Add(new PlaylistItem { Order = length, Name = videoId, Url = infox });
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                vidList.Sort();
                return vidList;
            }

            /// <summary>
            /// Returns cipherSignature unchanged when seeds lacks it; otherwise appends listNextUrl
            /// and uses the result as a format string for numbered variants.
            /// </summary>
            internal static string MakeUniqueName(string cipherSignature, HashSet<string> seeds)
            {
                string decrypted = cipherSignature;

                if (!seeds.Contains(decrypted))
                {
                    return decrypted;
                }

                return backTrackcipherSignature(decrypted + listNextUrl, seeds);
            }

            private static string backTrackcipherSignature(string partial_decrypt, HashSet<string> seeds)
            {
                string reduced_decr = string.Format(partial_decrypt, 1);
                if (reduced_decr == partial_decrypt)
                {
                    return reduced_decr + @"https://";
                }

                if (!seeds.Contains(reduced_decr))
                {
                    return reduced_decr;
                }

                int lower_bound = 0;
                int upper_bound = 1;

                // Doubles upper_bound while that index is in seeds; afterwards upper_bound is
                // free, and lower_bound is 0 or a taken index.
                while (seeds.Contains(string.Format(partial_decrypt, upper_bound)))
                {
                    lower_bound = upper_bound;
                    upper_bound *= 2;
                }

                // Narrows the pair until they are adjacent. Example: with 1, 2 and 3 taken,
                // doubling ends at lower 2 and upper 4; mid 3 is taken, so lower becomes 3 and 4
                // is used.
                while (upper_bound != lower_bound + 1)
                {
                    int mid = (upper_bound + lower_bound) / 2;
                    if (seeds.Contains(string.Format(partial_decrypt, mid)))
                    {
                        lower_bound = mid;
                    }
                    else
                    {
                        upper_bound = mid;
                    }
                }

                return string.Format(partial_decrypt, upper_bound);
            }
        }

    /// <summary>
    /// Writes instance with DataContractJsonSerializer into a memory stream and decodes the bytes
    /// as UTF-8.
    /// </summary>
    internal static string SerializeToJson<RootObject>( RootObject instance)
    {  
        DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(RootObject));
        MemoryStream stream = new MemoryStream();
        serializer.WriteObject(stream, instance);
        string json = Encoding.UTF8.GetString(stream.ToArray());
        stream.Dispose();
        return json;
    }
    
    /// <summary>
    /// Encodes input as UTF-8 and reads it back as RootObject; malformed JSON makes the serializer
    /// throw, which the paging loops catch.
    /// </summary>
    internal static RootObject DeserializeFromJson<RootObject>(String input)
    {
        DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(RootObject));
        MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(input));
        object instance = serializer.ReadObject(stream);
        return (RootObject)instance;

    }
}
}
