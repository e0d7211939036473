// Stand-in for YouTube and the program's update host, which can't be reached here.
// A small HTTP server on 127.0.0.1 at a free port; it serves only what a test gave it, in the forms that
// PlayListDownloader's parsers read: playlist pages and their continuations, watch pages, video streams and files.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace YouTube
{
    public sealed class StandInServer : IDisposable
    {
        private const int PageSize = 2;

        private sealed class Video
        {
            internal string Title;
            internal int LengthSeconds;
            internal readonly Dictionary<int, byte[]> Streams = new Dictionary<int, byte[]>();
        }

        private readonly HttpListener listener = new HttpListener();
        private readonly Dictionary<string, Video> videos = new Dictionary<string, Video>();
        private readonly Dictionary<string, string[]> playlists = new Dictionary<string, string[]>();
        private readonly Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();

        public StandInServer()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            BaseUrl = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(BaseUrl);
            listener.Start();
            Task.Run(ServeAsync);
        }

        public string BaseUrl { get; }

        /// <summary>A video's stream of one itag; call once per itag.</summary>
        public void AddVideo(string id, string title, int lengthSeconds, int itag, byte[] bytes)
        {
            lock (videos)
            {
                if (!videos.TryGetValue(id, out Video video))
                    videos[id] = video = new Video();
                video.Title = title;
                video.LengthSeconds = lengthSeconds;
                video.Streams[itag] = bytes;
            }
        }

        public void AddPlaylist(string id, params string[] videoIds)
        {
            lock (videos)
                playlists[id] = videoIds;
        }

        /// <summary>A file of the update host, served at BaseUrl + path.</summary>
        public void AddFile(string path, byte[] bytes)
        {
            lock (videos)
                files[path.TrimStart('/')] = bytes;
        }

        public void Dispose()
        {
            listener.Close();
        }

        private async Task ServeAsync()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                byte[] body;
                lock (videos)
                    body = Answer(context.Request);
                context.Response.StatusCode = body == null ? 404 : 200;
                body = body ?? Encoding.UTF8.GetBytes("not found");
                context.Response.ContentLength64 = body.Length;
                try
                {
                    await context.Response.OutputStream.WriteAsync(body);
                    context.Response.Close();
                }
                catch (Exception)
                {
                    // the client went away
                }
            }
        }

        /// <summary>
        /// Only what AddVideo, AddPlaylist and AddFile put in is answered; any other path or id
        /// gives null, which ServeAsync sends as a 404.
        /// </summary>
        private byte[] Answer(HttpListenerRequest request)
        {
            string path = request.Url.AbsolutePath.TrimStart('/');
            var query = request.QueryString;
            Video video;
            switch (path)
            {
                case "playlist":
                    string[] list;
                    return playlists.TryGetValue(query["list"] ?? "", out list)
                        ? Text("<html><body><script>var ytInitialData = {\"contents\":[" + Items(list, 0) + "]" + Continuation(query["list"], list, 0) + "};</script></body></html>")
                        : null;
                case "browse_ajax":
                    string[] token = (query["continuation"] ?? "").Split('_', 2);
                    int start;
                    if (token.Length < 2 || !int.TryParse(token[0], out start) || !playlists.TryGetValue(token[1], out list))
                        return null;
                    return Text(JsonSerializer.Serialize(new Dictionary<string, string>
                    {
                        ["content_html"] = Items(list, start),
                        ["load_more_widget_html"] = Continuation(token[1], list, start)
                    }));
                case "watch":
                    if (!videos.TryGetValue(query["v"] ?? "", out video))
                        return null;
                    string player = JsonSerializer.Serialize(new
                    {
                        videoDetails = new { videoId = query["v"], title = video.Title, lengthSeconds = video.LengthSeconds.ToString() },
                        streamingData = new
                        {
                            formats = video.Streams.Keys.Select(itag => new { itag, url = BaseUrl + "videoplayback?id=" + query["v"] + "&itag=" + itag })
                        }
                    });
                    return Text("<html><head><title>" + WebUtility.HtmlEncode(video.Title) + " - YouTube</title></head><body><script>var ytInitialPlayerResponse = " + player + ";</script></body></html>");
                case "videoplayback":
                    int itag;
                    byte[] stream;
                    return videos.TryGetValue(query["id"] ?? "", out video) && int.TryParse(query["itag"], out itag) && video.Streams.TryGetValue(itag, out stream)
                        ? stream
                        : null;
                default:
                    byte[] file;
                    return files.TryGetValue(path, out file) ? file : null;
            }
        }

        private string Items(string[] list, int start)
        {
            return string.Join(",", list.Skip(start).Take(PageSize).Where(videos.ContainsKey).Select(id =>
                "\"playlistVideoRenderer\":{\"videoId\":\"" + id + "\",\"title\":\"" + videos[id].Title + "\",\"lengthSeconds\":\"" + videos[id].LengthSeconds
                + "\",\"url\":\"" + id + "\",\"kind\":\"playlistVideoRenderer\"},\"navigationEndpoint\":{}"));
        }

        private static string Continuation(string listId, string[] list, int start)
        {
            int next = start + PageSize;
            return next < list.Length ? ",\"continuationCommand\":{\"token\":\"" + next + "_" + listId + "=\"}" : "";
        }

        private static byte[] Text(string text)
        {
            return Encoding.UTF8.GetBytes(text);
        }
    }
}
