// Stand-in for the map-data server and the weather feed: one HTTP server on 127.0.0.1, reached as
// the app's proxy, so that the addresses in the app stay as they are. It zips MAPS/AREA for
// http://mapdata.example:8050/mapdata/api/svc/com/getfile?areaCode=AREA and serves WEATHER/CODE.html
// for http://www.weather.com.cn/data/cityinfo/CODE.html.
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Web;

namespace Server
{
    public sealed class StandInServer : IDisposable
    {
        private readonly TcpListener listener;
        private readonly string maps;
        private readonly string weather;

        /// <summary>Listens on 127.0.0.1:port (0 for any free port) until disposed.</summary>
        public StandInServer(string maps, string weather, int port)
        {
            this.maps = maps;
            this.weather = weather;
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Task.Run(Accept);
        }

        public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

        private async Task Accept()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = await listener.AcceptTcpClientAsync();
                }
                catch (Exception)
                {
                    return;
                }
                _ = Task.Run(() => Serve(client));
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            using (var stream = client.GetStream())
            {
                var reader = new StreamReader(stream, Encoding.ASCII);
                var request = (reader.ReadLine() ?? "").Split(' ');
                while (!string.IsNullOrEmpty(reader.ReadLine())) { }
                if (request.Length < 3 || request[0] != "GET" || !Uri.TryCreate(request[1], UriKind.Absolute, out var target))
                {
                    Answer(stream, "400 Bad Request", null, true);
                    return;
                }
                Console.WriteLine("GET " + target);
                if (target.Authority == "mapdata.example:8050" && target.AbsolutePath == "/mapdata/api/svc/com/getfile")
                {
                    var area = HttpUtility.ParseQueryString(target.Query)["areaCode"] ?? "";
                    var folder = Path.Combine(maps, area);
                    var plainName = area.Length > 0 && area == Path.GetFileName(area) && area != "." && area != ".." && !area.Contains('\\');
                    if (plainName && Directory.Exists(folder))
                    {
                        var zip = new MemoryStream();
                        ZipFile.CreateFromDirectory(folder, zip);
                        Answer(stream, "200 OK", zip.ToArray(), true);
                    }
                    else
                    {
                        // No Content-Length: the app takes this for "no map package for the area".
                        Answer(stream, "200 OK", Encoding.UTF8.GetBytes("no map package for " + area), false);
                    }
                    return;
                }
                var feed = Path.Combine(weather, Path.GetFileName(target.AbsolutePath));
                if (target.Host == "www.weather.com.cn" && target.AbsolutePath.StartsWith("/data/cityinfo/") && File.Exists(feed))
                {
                    Answer(stream, "200 OK", File.ReadAllBytes(feed), true);
                    return;
                }
                Answer(stream, "404 Not Found", null, true);
            }
        }

        private static void Answer(Stream stream, string status, byte[] body, bool withLength)
        {
            var head = "HTTP/1.1 " + status + "\r\nConnection: close\r\n";
            if (withLength) head += "Content-Length: " + (body?.Length ?? 0) + "\r\n";
            var bytes = Encoding.ASCII.GetBytes(head + "\r\n");
            stream.Write(bytes, 0, bytes.Length);
            if (body != null) stream.Write(body, 0, body.Length);
        }

        public void Dispose()
        {
            listener.Stop();
        }
    }
}
