using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Newtonsoft.Json;
using Server;
using StandIn;
using Xunit;

namespace DemoApp.Tests
{
    /// <summary>DownMap and GetMeteo against the stand-in server, reached as the app's proxy.</summary>
    public class DownloadTests : IDisposable
    {
        private readonly IWebProxy proxy = WebRequest.DefaultWebProxy;
        private readonly string root = Path.Combine(Path.GetTempPath(), "server-" + Guid.NewGuid().ToString("N"));
        private readonly StandInServer server;

        public DownloadTests()
        {
            var area = TileCacheTests.NewCache("esriMapCacheStorageModeExploded", Path.Combine(root, "maps", "350100"));
            TileCacheTests.WriteLoose(area, "L03", "R0000001A", "C00000005.png", TileCacheTests.Tile(8));
            Directory.CreateDirectory(Path.Combine(root, "weather"));
            File.WriteAllText(Path.Combine(root, "weather", "101230301.html"), "{\"weatherinfo\":{\"city\":\"福州\",\"temp1\":\"25℃\"}}");
            server = new StandInServer(Path.Combine(root, "maps"), Path.Combine(root, "weather"), 0);
            UseProxy(server.Port);
        }

        private static void UseProxy(int port)
        {
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + port);
        }

        /// <summary>A port on which nothing answers.</summary>
        private static int DeadPort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            server.Dispose();
            WebRequest.DefaultWebProxy = proxy;
        }

        [Fact]
        public void DownMap_ReportsProgress_ExtractsTheArea_AndOfflineThenReadsIt()
        {
            Phone.Launch();

            Phone.Call("DownMap", "350100");
            Phone.WaitFor("script window.downDes('{\"areaCode\":\"350100\",\"msg\":\"下载完成\",\"isok\":true}')");

            Assert.Contains("script window.percent('{\"areaCode\":\"350100\",\"percent\":1.0}')", Device.Records);
            var folder = Path.Combine(Device.StoragePath, "MapData", "350100");
            Assert.True(File.Exists(Path.Combine(folder, "conf.xml")));
            Assert.False(File.Exists(Path.Combine(folder, "350100.zip")));
            var tile = JsonConvert.DeserializeObject<OfflineModel>((string)Phone.Call("Offline", "{\"tilematrix\":3,\"tilerow\":26,\"tilecol\":5}"));
            Assert.Equal(Convert.ToBase64String(TileCacheTests.Tile(8)), tile.base64);
        }

        [Fact]
        public void DownMap_TellsOfAnUnknownArea_AndOfNoServer()
        {
            Phone.Launch();

            Phone.Call("DownMap", "999999");
            Phone.WaitFor("script window.downToast('服务器未找到对应的地图包')");
            UseProxy(DeadPort());
            Phone.Call("DownMap", "350100");
            Phone.WaitFor("script window.downToast('下载失败,请重试')");

            Assert.False(Directory.Exists(Path.Combine(Device.StoragePath, "MapData", "350100")));
        }

        [Fact]
        public void GetMeteo_GivesTheFeedWithoutDegrees_OrNothingWithNoServer()
        {
            Phone.Launch();

            Assert.Equal("{\"weatherinfo\":{\"city\":\"福州\",\"temp1\":\"25\"}}", Phone.Call("GetMeteo"));
            UseProxy(DeadPort());
            Assert.Equal("", Phone.Call("GetMeteo"));
        }
    }
}
