/*
 * Two ways to get a page's text, one blocking and one returning a task; each call makes its own
 * client for the one request and disposes it.
 */
using System.Text;
using System.Threading.Tasks;

namespace Downloads
{
    /// <summary>
    /// Fetches a page's text (UTF-8) through TimeoutWebClient.
    /// </summary>
    internal static class query
    {
        internal static string QueryWebPage(string url)
        {
            using (TimeoutWebClient client = new TimeoutWebClient())
            {
                client.Encoding = Encoding.UTF8;
                return client.DownloadString(url);
            }
        }

        internal static async Task<string> QueryWebPageAsync(string url)
        {
            using (TimeoutWebClient client = new TimeoutWebClient())
            {
                client.Encoding = Encoding.UTF8;
                // The await sits inside the using so the client is disposed only after the
                // download has finished.
                return await client.DownloadStringTaskAsync(url);
            }
        }
    }
}
