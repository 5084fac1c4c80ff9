/*
 * Drives the Baidu location client and passes each fix to the page. One static LocationClient is
 * shared by all MyLocation instances, and InitLocationOption builds and starts it on the first
 * call, then restarts or re-requests it on later calls. MyLocationListener stores each fix in the
 * static Location class and, when DemoApp.AppContext.MainWebView is set, passes it to the page
 * function test514.
 */
using Android.Content;
using System;
using System.Globalization;
using Com.Baidu.Location;
namespace PublicService.Android
{
    public class MyLocation
    {
        Context _ApplicationContext;

        /// <summary>
        /// Because this field is static, the client created by the first InitLocationOption call is
        /// reused by every MyLocation instance, whatever context each one was given.
        /// </summary>
        public static LocationClient _LocationClient;

        public MyLocation(Context applicationContex)
        {
            this._ApplicationContext = applicationContex;
        }

        public int RequestLocation()
        {
            if (_LocationClient != null)
            {
                return _LocationClient.RequestLocation();
            }
            return 0;
        }

        /// <summary>
        /// A started client only gets a new request, and a stopped client is started again. A
        /// client is built and configured here only when none exists yet.
        /// </summary>
        public void InitLocationOption()
        {
            if (_LocationClient != null && _LocationClient.IsStarted)
            {
                _LocationClient.RequestLocation();
            }
            else
            if (_LocationClient != null && !_LocationClient.IsStarted)
            {
                _LocationClient.Start();
            }
            else
            {
                _LocationClient = new LocationClient(this._ApplicationContext);
                var option = new LocationClientOption();
                MyLocationListener myLocationListener = new MyLocationListener();
                _LocationClient.RegisterLocationListener(myLocationListener);
                option.SetLocationMode(LocationClientOption.LocationMode.HightAccuracy);
                // Coordinates are requested in the gcj02 system, so the latitude and longitude the
                // listener passes to the page are in that system.
                option.CoorType = "gcj02";
                option.ScanSpan = 5000;
                option.SetIsNeedAddress(true);
                option.SetIsNeedLocationDescribe(true);
                option.SetNeedDeviceDirect(false);
                option.SetIgnoreKillProcess(false);
                option.SetIsNeedLocationDescribe(true);
                option.SetIsNeedLocationPoiList(true);
                option.SetIgnoreCacheException(false);
                option.SetOpenAutoNotifyMode();
                _LocationClient.LocOption = option;
                _LocationClient.Start();

            }
        }
    }

    /// <summary>
    /// 实时定位中心点坐标、信息
    /// </summary>
    public static class Location
    {
        public static double Lng { get; set; }
        public static double Lat { get; set; }
        public static string Describe { get; set; }
    }

    /// <summary>
    /// 监听函数，有更新位置的时候，格式化成字符串，传给页面脚本
    /// </summary>
    public class MyLocationListener : BDAbstractLocationListener
    {
        global::Android.App.Activity _activity;

        public MyLocationListener()
        {

        }
        public MyLocationListener(global::Android.App.Activity activity) : base()
        {
            _activity = activity;
        }



        public override void OnReceiveLocation(BDLocation location)
        {




            // These values are written to Location before the web view check, so they are kept
            // even when no page is loaded to receive them.
            Location.Lat = location.Latitude;
            Location.Lng = location.Longitude;
            Location.Describe = location.LocationDescribe;

            if (DemoApp.AppContext.MainWebView != null)
            {
                DemoApp.AppContext.MainWebView.EvaluateJavascript(string.Format(CultureInfo.InvariantCulture, "test514({0},{1},'{2}')", Location.Lat, Location.Lng, Location.Describe), null);

            }






        }




    }
}
