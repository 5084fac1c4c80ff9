using System;
using System.IO;
using System.Linq;
using Android.Views;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PublicService.Android;
using StandIn;
using Xunit;

namespace DemoApp.Tests
{
    /// <summary>The main screen as launched, its page calling the bridge that it registered.</summary>
    public class MainScreenTests
    {
        private const string Route = "{\"tlng\":\"116.404\",\"tlat\":\"39.915\",\"flng\":\"116.3\",\"flat\":\"39.9\",\"navtype\":\"2\"}";

        private static PhotoModel Photo(string action) =>
            JsonConvert.DeserializeObject<PhotoModel>((string)Phone.Call("TakeAPicture", action));

        private static byte[] Picture(string name, int minutesAgo)
        {
            var path = Path.Combine(Device.StoragePath, "DCIM", "Camera", name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            var bytes = Enumerable.Range(0, 64).Select(i => (byte)(i * minutesAgo)).ToArray();
            File.WriteAllBytes(path, bytes);
            File.SetLastWriteTimeUtc(path, DateTime.UtcNow.AddMinutes(-minutesAgo));
            return bytes;
        }

        [Fact]
        public void Launch_ShowsTheLoadedPageWithTheBridge_AndStartsLocation()
        {
            Phone.Launch();

            Assert.Equal(ViewStates.Visible, Device.Page.Visibility);
            Assert.Equal("file:///android_asset/index.html", Device.Page.Url);
            Assert.Same(Device.Page, AppContext.MainWebView);
            Assert.Equal("[]", Phone.Call("Cood2GPS", "[]"));
            Assert.True(MyLocation._LocationClient.IsStarted);
        }

        [Fact]
        public void ShowToast_RunsWindowTest_AndCallbackSendsTheFixedPlace()
        {
            var main = (MainActivity)Phone.Launch();

            Phone.Call("ShowToast", "hello");
            Phone.WithCommaDecimals(main.callback);

            Assert.Contains("script window.test('hello')", Device.Records);
            Assert.Contains("script test(40.086476,116.227059,'北京市中关村软件园')", Device.Records);
        }

        [Fact]
        public void TakeAPicture_Library_GivesTheNewestPicture_OrSaysWhyNot()
        {
            Phone.Launch();
            var none = Photo("library");
            Picture("IMG_1.jpg", 10);
            var newest = Picture("IMG_2.jpg", 1);

            var photo = Photo("library");
            Device.Revoke(Android.Manifest.Permission.ReadExternalStorage);
            var denied = Photo("library");

            Assert.False(none.isok);
            Assert.Equal("未选择图片", none.msg);
            Assert.True(photo.isok);
            Assert.Equal(Convert.ToBase64String(newest), photo.base64);
            Assert.Equal("jpg", photo.fileName);
            Assert.Equal(Path.Combine(Device.StoragePath, "Android/data/DemoApp.DemoApp/files/Pictures/temp/IMG_2.jpg"), photo.path);
            Assert.False(denied.isok);
            Assert.Equal("没有权限访问照片库", denied.msg);
        }

        [Fact]
        public void TakeAPicture_Camera_GivesThePhotoTaken_OrFailsWithoutOne()
        {
            Phone.Launch();
            var none = Photo("camera");
            var taken = Picture("IMG_3.jpg", 1);

            var photo = Photo("camera");

            Assert.False(none.isok);
            Assert.True(photo.isok);
            Assert.Equal(Convert.ToBase64String(taken), photo.base64);
            Assert.Equal("jpg", photo.fileName);
            Assert.StartsWith(Path.Combine(Device.StoragePath, "Pictures", "NDRF"), photo.path);
        }

        [Fact]
        public void TakeAPicture2_AsksForAnImageAndMakesThePicturesFolder()
        {
            Phone.Launch();

            Phone.Call("TakeAPicture2");

            Assert.Contains(Device.Records, r => r.StartsWith("intent android.intent.action.GET_CONTENT type image/*") && r.EndsWith("for result 0"));
            Assert.True(Directory.Exists(Path.Combine(Device.StoragePath, "Pictures", "CameraAppDemo")));
        }

        [Fact]
        public void Back_GoesBackInThePage_AndFinishesTheScreenJustAfterExit()
        {
            Phone.Launch();
            Device.Page.LoadUrl("file:///android_asset/other.html");

            Device.FrontActivity.OnBackPressed();
            Assert.Equal("file:///android_asset/index.html", Device.Page.Url);
            Assert.DoesNotContain("finish DemoApp.MainActivity", Device.Records);

            Phone.Call("Exit");
            Device.FrontActivity.OnBackPressed();
            Assert.Contains("finish DemoApp.MainActivity", Device.Records);
        }

        [Fact]
        public void Gaode_OpensTheAmapRouteInGcj02_OnlyWhenInstalled()
        {
            Phone.Launch();
            Assert.Equal("请先安装高德地图客户端", Phone.Call("Gaode", Route));

            Environment.SetEnvironmentVariable("INSTALLED_PACKAGES", "com.autonavi.minimap");
            Assert.Equal("", Phone.Call("Gaode", ""));
            Phone.WithCommaDecimals(() => Assert.Equal("", Phone.Call("Gaode", Route)));

            var intent = Assert.Single(Device.Records, r => r.StartsWith("intent "));
            Assert.StartsWith("intent android.intent.action.VIEW amapuri://route/plan/?sid=BGVIS1&slat=", intent);
            Assert.Contains("&dlat=39.91640428150164&dlon=116.41024449916938&dev=0&t=2 package com.autonavi.minimap", intent);
        }

        [Fact]
        public void Baidu_OpensTheBaiduRoute_AndCallPhoneDials()
        {
            Phone.Launch();
            Environment.SetEnvironmentVariable("INSTALLED_PACKAGES", "com.baidu.BaiduMap");

            Assert.Equal("", Phone.Call("Baidu", Route));
            Phone.Call("CallPhone", "10086");

            Assert.Contains("intent (no action) baidumap://map/direction?origin=39.9,116.3&destination=39.915,116.404&mode=walking&src=andr.baidu.openAPIdemo&coord_type=wgs84", Device.Records);
            Assert.Contains("intent android.intent.action.DIAL tel:10086", Device.Records);
        }

        [Fact]
        public void DelMap_RemovesTheArea_AndRefusesAPathOutsideMapData()
        {
            Phone.Launch();
            var area = Directory.CreateDirectory(Path.Combine(Device.StoragePath, "MapData", "350100", "_alllayers")).Parent;
            var outside = Directory.CreateDirectory(Path.Combine(Device.StoragePath, "x"));

            Phone.Call("DelMap", "350100");
            Phone.WaitFor("script window.AndroidMethod.DelMapCallBack('{\"msg\":\"\",\"areaCode\":\"350100\",\"isok\":true}')");
            Phone.Call("DelMap", "../x");
            Phone.WaitFor("script window.AndroidMethod.DelMapCallBack('{\"msg\":\"\",\"areaCode\":\"\",\"isok\":true}')");

            Assert.False(area.Exists);
            Assert.True(outside.Exists);
        }

        [Fact]
        public void Location_ComesBackInWgs84_WithTheDownloadedAreas()
        {
            Phone.Launch();
            Directory.CreateDirectory(Path.Combine(Device.StoragePath, "MapData", "350100"));

            Device.ReportLocation(39.91640428150164, 116.41024449916938, "天安门");
            var here = JObject.Parse((string)Phone.Call("GetLocation"));
            var down = JObject.Parse((string)Phone.Call("GetDownMapLocation"));

            Assert.Contains("script test514(39.91640428150164,116.41024449916938,'天安门')", Device.Records);
            Assert.Equal(39.915, (double)here["lat"], 5);
            Assert.Equal(116.404, (double)here["lng"], 5);
            Assert.Equal("天安门", (string)here["adress"]);
            Assert.Equal(116.404, (double)down["lng"], 5);
            Assert.Equal("350100,", (string)down["names"]);
        }

        [Fact]
        public void PlayAudio_PlaysTheAsset_ThenPausesResumesAndStops()
        {
            File.WriteAllBytes(Path.Combine(System.AppContext.BaseDirectory, "Assets", "beep.mp3"), new byte[] { 1, 2, 3 });
            Phone.Launch();

            Phone.Call("PauseAudio");
            Phone.Call("PlayAudio", "{\"id\":\"beep\",\"auto\":true}");
            Phone.Call("PauseAudio");
            Phone.Call("PauseAudio");
            Phone.Call("StopAudio");
            Phone.Call("PauseAudio");

            Assert.Equal(new[] { "prepared", "playing", "paused", "playing", "stopped" },
                Device.Records.Where(r => r.StartsWith("audio")).Select(r => r.Split(' ')[1]));
            Assert.Throws<Java.IO.FileNotFoundException>(() => Phone.Call("PlayAudio", "{\"id\":\"none\"}"));
        }
    }
}
