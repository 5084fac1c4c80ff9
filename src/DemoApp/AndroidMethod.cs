/*
 * Bridges a WebView page to Android features: exported methods take JSON or plain strings from
 * JavaScript, do native work, and answer either with a return string or by evaluating window
 * callbacks on AppContext.MainWebView. Coordinate methods convert point lists between WGS84 and
 * GCJ02 through CoodConvert, and the navigation methods turn a NavModel into an intent for an
 * installed map app. TakeAPicture blocks the calling bridge thread until a CrossMedia task or a
 * camera activity finishes; the camera result is signalled through AppContext.PhotographEnd. Map
 * packages live under _BasePath, one folder per area code resolved by GetAreaPath. DownMap fills
 * those folders on thread-pool threads and reports progress through window callbacks, Offline
 * reads tiles from them and DelMap removes them. One MediaPlayer, built in the constructor, is
 * shared by PlayAudio, PauseAudio and StopAudio, with the prepared flag deciding whether a restart
 * is allowed.
 */
using System;
using System.Net;
using System.IO;
using Android.Webkit;
using Android.Support.V4.Content;
using Android.OS;
using Newtonsoft.Json;
using Android.App;
using Java.Interop;
using System.Collections.Generic;
using System.Globalization;
using Android.Content;
using Android.Content.PM;
using System.Text;
using Android.Net;
using PublicService.Android;
using Plugin.Media;
using Plugin.Permissions.Abstractions;
using Plugin.Permissions;
using System.Threading.Tasks;
using Android.Widget;
using DemoApp.ArcGIS;
using Android.Support.V4.App;
using System.Threading;
using Android.Media;
using BELMEZA.MapService.ArcGIS;
using Android.Content.Res;
using Android.Provider;
using Permission = Plugin.Permissions.Abstractions.Permission;

namespace DemoApp
{
    /// <summary>
    /// Derives from Java.Lang.Object so that the [Export] attributes can publish its methods to
    /// page JavaScript under the exported names once an instance is registered as a WebView
    /// JavaScript interface.
    /// </summary>
    public class AndroidMethod : Java.Lang.Object
    {
        /// <summary>
        /// Activity used for UI-thread dispatch, permission checks, asset access and starting
        /// intents; it is set once in the constructor.
        /// </summary>
        private Activity _activity;

        /// <summary>
        /// Root folder for downloaded map packages on external storage. Each immediate subfolder is
        /// one area, and Offline, GetDownMapLocation and GetAreaPath all scan or resolve paths
        /// against it.
        /// </summary>
        private string _BasePath = System.IO.Path.Combine(
        Android.OS.Environment.ExternalStorageDirectory.Path,
        "MapData");
        public AndroidMethod(Activity activity)
        {
            _activity = activity;
            // A single player is created here and reused by every PlayAudio call, which resets it
            // instead of building a new one.
            player = new MediaPlayer();
        }
        [JavascriptInterface]
        [Export("ShowToast")]
        public void ShowToast(string Message)
        {
            // EvaluateJavascript must run on the UI thread, while bridge calls arrive on another
            // thread, so the script is posted through RunOnUiThread.
            _activity.RunOnUiThread(() => {
                // JsonConvert.ToString with a single-quote delimiter produces a quoted, escaped JS
                // string literal. For example, the message it's becomes 'it\'s', so quotes in the
                // message cannot break the window.test call.
                AppContext.MainWebView.EvaluateJavascript("window.test(" + JsonConvert.ToString(Message, '\'') + ")", null);
            });
            // Holds the bridge call for 2000 ms after the script is queued, so the JavaScript
            // caller gets control back only after that pause.
            System.Threading.Thread.Sleep(2000);
        }


        [JavascriptInterface]
        [Export("GetJpushTitle")]
        public string GetJpushTitle()
        {
            // Returns whatever AppContext last stored for the push title; it is null or stale when
            // no notification has arrived.
            return AppContext.LastedPushNotificationTitle;
        }

        [JavascriptInterface]
        [Export("GetJpushContent")]
        public string GetJpushContent()
        {
            return AppContext.LastedPushAlert;
        }

        [JavascriptInterface]
        [Export("Cood2GCJ02")]
        public string Cood2GCJ02(string json)
        {
            // Expects JSON shaped like {"key":..., "coods":[[lng,lat],...]}. Each pair's index 0
            // becomes PointD.X and index 1 becomes PointD.Y, matching the (lng, lat) order that
            // GPS2BD uses.
            try
            {
                CoodModel m = new CoodModel();
                CoodModel input = JsonConvert.DeserializeObject<CoodModel>(json);
                m.coods = new List<double[]>();
                // The key is copied through unchanged so the caller can match the converted reply
                // to its request.
                m.key = input.key;
                foreach (var c in input.coods)
                {
                    var newCOOD = CoodConvert.GPS84ToGCJ02(new PointD(c[0], c[1]));
                    m.coods.Add(new double[] { newCOOD.X, newCOOD.Y });
                }
                return JsonConvert.SerializeObject(m);
            }
            catch (Exception ex) { }
            // On any failure, such as malformed JSON, a null coods list or a pair shorter than
            // two, the input string is returned unchanged, so the caller cannot tell a failed call
            // from an identity conversion.
            return json;
        }
        [JavascriptInterface]
        [Export("Cood2GPS")]
        public string Cood2GPS(string json)
        {
            try
            {
                // Unlike Cood2GCJ02, the input here is a bare array of [x, y] pairs with no key
                // wrapper, for example [[118.1,24.5]], and the reply has the same shape.
                var input = JsonConvert.DeserializeObject<List<double[]>>(json);
                List<double[]> m = new List<double[]>();
                foreach (var c in input)
                {
                    var newCOOD = CoodConvert.GCJ02ToGPS84(new PointD(c[0], c[1]));
                    m.Add(new double[] { newCOOD.X, newCOOD.Y });
                }
                return JsonConvert.SerializeObject(m);
            }
            catch (Exception ex) { }
            // Any exception hands back the original JSON untouched.
            return json;
        }


        /// <summary>
        /// Has no JavascriptInterface attribute, so only C# code can call it. It first converts
        /// WGS84 to GCJ02, then applies a second transform on top of that result.
        /// </summary>
        public PointD GPS2BD(double lng, double lat)
        {
            var newCood = CoodConvert.GPS84ToGCJ02(new PointD(lng, lat));

            double x = newCood.X, y = newCood.Y;

            // Takes the polar radius of the GCJ02 point and adds a small sine correction driven by
            // the latitude value.
            double z = Math.Sqrt(x * x + y * y) + 0.00002 * Math.Sin(y * Math.PI * 3000.0 / 180.0);
            // The angle gets a matching small cosine correction driven by the longitude value,
            // before it is converted back to Cartesian form below.
            double theta = Math.Atan2(y, x) + 0.000003 * Math.Cos(x * Math.PI * 3000.0 / 180.0);

            // Fixed offsets are added after the polar-to-Cartesian step, so they shift the final
            // point and do not scale with the rotation.
            double newX = z * Math.Cos(theta) + 0.0065;
            double newY = z * Math.Sin(theta) + 0.006;

            var m = new PointD(newX, newY);
            return m;
        }

        /// <summary>
        /// library : 图片库
        ///  其他 拍照
        /// </summary>
        /// <returns></returns>
        [JavascriptInterface]
        [Export("TakeAPicture")]
        public string TakeAPicture(string action)
        {
            // Only the exact string "library" opens the picker; any other value, including null,
            // goes to the camera path.
            if (action == "library")
            {
                // .Result blocks the bridge thread until the async picker flow completes, so the
                // JavaScript call returns only after the user finishes or cancels.
                var photo = SelectImageFromLibrary().Result;
                return JsonConvert.SerializeObject(photo);
            }
            else
            {
                var photo = TakePhotoFromCamera().Result;
                return JsonConvert.SerializeObject(photo);
            }
        }


        private async Task<PhotoModel> SelectImageFromLibrary()
        {
            // isok starts true and is cleared on each early exit; msg is set on every failure
            // except a camera capture that ends without success.
            PhotoModel pm = new PhotoModel();
            pm.isok = true;

            await CrossMedia.Current.Initialize();

            if (!CrossMedia.Current.IsPickPhotoSupported)
            {
                pm.isok = false;
                pm.msg = "无法打开照片库,设备不支持";
                return pm;
            }

            var status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Photos);
            if (status != PermissionStatus.Granted)
            {
                // Permission is requested only when the check did not already return Granted; the
                // request's answer replaces the earlier status.
                var results = await CrossPermissions.Current.RequestPermissionsAsync(Permission.Photos);
                status = results[Permission.Photos];
            }

            if (status == PermissionStatus.Granted)
            {
                var file =
                    await CrossMedia.Current.PickPhotoAsync(new Plugin.Media.Abstractions.PickMediaOptions
                    {
                        PhotoSize = Plugin.Media.Abstractions.PhotoSize.Small,
                        CompressionQuality = 92
                    });

                // A null file means the user backed out of the picker.
                if (file == null)
                {
                    pm.isok = false;
                    pm.msg = "未选择图片";
                    return pm;
                }
                // The using declaration disposes the stream at the end of the method, after
                // file.Dispose below has already run.
                using var stream = file.GetStream();
                byte[] bs = StreamToBytes(stream);
                pm.base64 = Convert.ToBase64String(bs);

                pm.path = file.Path;
                var lst = System.IO.Path.GetFileName(file.Path).Split(new[] { '.' });
                // fileName holds the extension rather than the name. For example, IMG_1.jpeg
                // splits into ["IMG_1","jpeg"] and gives "jpeg", while a name with no dot gives
                // "".
                pm.fileName = lst.Length > 1 ? lst[lst.Length - 1] : "";

                file.Dispose();

            }
            else
            {
                pm.isok = false;
                pm.msg = "没有权限访问照片库";
                return pm;
            }
            return pm;

        }

        private async Task<PhotoModel> TakePhotoFromCamera()
        {
            PhotoModel pm = new PhotoModel();
            pm.isok = true;
            // PhotographEnd is reset to 0 before the capture so that the wait loop below does not
            // see a value left over from an earlier call.
            AppContext.PhotographEnd = 0;
            await CrossMedia.Current.Initialize();

            if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
            {
                pm.msg = "无法访问摄像头,设备不支持";
                pm.isok = false;
                return pm;
            }

            var status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Camera);
            var status2 = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Storage);

            // Both camera and storage must be granted. Either one missing triggers a single
            // combined request, and both statuses are then re-read from its answer.
            if (status != PermissionStatus.Granted || status2 != PermissionStatus.Granted)
            {
                var results = await CrossPermissions.Current.RequestPermissionsAsync(new[] { Permission.Camera, Permission.Storage });
                //Best practice to always check that the key exists
                status = results[Permission.Camera];
                status2 = results[Permission.Storage];
            }


            if (status == PermissionStatus.Granted && status2 == PermissionStatus.Granted)
            {

                // The output file gets a GUID-based name in the public Pictures folder, so
                // repeated captures never overwrite each other.
                Java.IO.File file = new Java.IO.File(
                          Android.OS.Environment.GetExternalStoragePublicDirectory(
                              Android.OS.Environment.DirectoryPictures), $"NDRF{Guid.NewGuid()}.jpg");
                Intent intent = new Intent(MediaStore.ActionImageCapture);
                // ExtraOutput tells the camera app to write the full image to this file, which is
                // read back after the activity ends.
                intent.PutExtra(MediaStore.ExtraOutput, Android.Net.Uri.FromFile(file));
                intent.PutExtra(MediaStore.ExtraVideoQuality, 1);
                // Request code 9 is the value the activity-result side must recognise when it sets
                // PhotographEnd.
                _activity.StartActivityForResult(intent, 9);

                // Polls every 50 ms until something else changes PhotographEnd from 0. Nothing
                // here times out, so the thread stays blocked for as long as the flag remains 0.
                while (AppContext.PhotographEnd == 0)
                {
                    System.Threading.Thread.Sleep(50);
                }

                // A value of 1 means the capture succeeded and the file is read. Any other
                // non-zero value marks failure, which returns isok false with no message.
                if (AppContext.PhotographEnd == 1)
                {
                    byte[] bytes = System.IO.File.ReadAllBytes(file.Path);
                    pm.base64 = Convert.ToBase64String(bytes);
                    pm.path = file.Path;
                    // fileName is the fixed extension "jpg", matching the name built above and the
                    // extension-only convention of the library path.
                    pm.fileName = "jpg";
                }
                else
                {
                    pm.isok = false;
                }
                return pm;
            }
            else
            {
                pm.isok = false;
                pm.msg = "没有权限访问照片库";
                return pm;
            }
        }

        /// <summary>
        /// Allocates stream.Length bytes and fills them with one Read call, so it relies on a
        /// seekable stream with a known length. It rewinds to position 0 afterwards.
        /// </summary>
        private byte[] StreamToBytes(Stream stream)
        {
            byte[] bytes = new byte[stream.Length];
            stream.Read(bytes, 0, bytes.Length);

            // 设置当前流的位置为流的开始 
            stream.Seek(0, SeekOrigin.Begin);
            return bytes;
        }


        [JavascriptInterface]
        [Export("TakeAPicture2")]
        public void TakeAPicture2()
        {
            // Starts a permission request when the camera is not granted, but does not wait for
            // the answer before continuing.
            if (ContextCompat.CheckSelfPermission(_activity,
        Android.Manifest.Permission.Camera) != (int)Android.Content.PM.Permission.Granted)
            {
                ActivityCompat.RequestPermissions(_activity, new[] { Android.Manifest.Permission.Camera }, 0);
            }
            // IsThereAnAppToTakePictures always returns true, so the picture folder is created on
            // every call.
            if (IsThereAnAppToTakePictures())
            {
                CreateDirectoryForPictures();
            }
            Java.IO.File file = new Java.IO.File(
                      Android.OS.Environment.
                      GetExternalStoragePublicDirectory(
                          Android.OS.Environment.DirectoryPictures), $"rfkx_{SystemClock.CurrentThreadTimeMillis()}.png");

            Intent intent = new Intent(Intent.ActionGetContent, null);
            intent.SetType("image/*");

            // A file name is built from the thread's CPU time in milliseconds and passed as
            // ExtraOutput alongside the picker request.
            intent.PutExtra(MediaStore.ExtraOutput, Android.Net.Uri.FromFile(file));
            intent.PutExtra(MediaStore.ExtraVideoQuality, 1);
            _activity.StartActivityForResult(intent, 0);
        }
        /// <summary>
        /// 获取气象台数据
        /// </summary>
        /// <returns></returns>
        [JavascriptInterface]
        [Export("GetMeteo")]
        public string GetMeteo()
        {
            try
            {
                // A synchronous GET that blocks the bridge thread until the server answers or the
                // request throws.
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create("http://www.weather.com.cn/data/cityinfo/101230301.html");

                //请求类型 GET
                request.Accept = "application/json";
                request.Method = "GET";
                request.ContentType = "multipart/form-data;";
                //获得请求的响应
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();

                StreamReader sr = new StreamReader(response.GetResponseStream());

                // The whole body is returned as text after removing every ℃ character, so the
                // values reach the caller without that unit sign.
                var result = sr.ReadToEnd().Replace("℃", "");

                sr.Close();//读取关闭；
                return result;
            }
            catch (Exception ex)
            {
                // Any network or read failure is reported as an empty string.
                return "";
            }
        }

        private bool IsThereAnAppToTakePictures()
        {
            return true;
        }
        /// <summary>
        /// Stores the folder in the static App._dir, so other code that reads App._dir sees the
        /// most recent call's value.
        /// </summary>
        private void CreateDirectoryForPictures()
        {
            App._dir = new Java.IO.File(
       Android.OS.Environment.GetExternalStoragePublicDirectory(
           Android.OS.Environment.DirectoryPictures), "CameraAppDemo");
            // Mkdirs also creates missing parent folders; it runs only when the folder does not
            // already exist.
            if (!App._dir.Exists())
            {
                App._dir.Mkdirs();
            }
        }
        [JavascriptInterface]
        [Export("Exit")]
        public void Exit()
        {
            // NextToExit stays true for about one second and is then cleared on a pool thread.
            // This opens a short window in which any code that reads the flag sees an exit
            // request.
            AppContext.NextToExit = true;
            System.Threading.ThreadPool.QueueUserWorkItem(new WaitCallback((s) =>
            {
                Thread.Sleep(1000);
                AppContext.NextToExit = false;
            }));
        }
        [JavascriptInterface]
        [Export("Gaode")]
        public string Gaode(string json)
        {
            try
            {
                // The app check comes first, so a missing app is reported even when json is empty.
                bool installed = IsInstalled("com.autonavi.minimap");

                if (!installed)
                {
                    return "请先安装高德地图客户端";
                }

                if (string.IsNullOrEmpty(json) == true)
                {
                    return "";
                }



                var nav = JsonConvert.DeserializeObject<NavModel>(json);

                // Coordinates arrive as strings and are parsed with the invariant culture, so
                // 118.1 is read the same way on a device whose locale uses a comma decimal
                // separator.
                var tnewcood = CoodConvert.GPS84ToGCJ02(new PointD(double.Parse(nav.tlng, CultureInfo.InvariantCulture), double.Parse(nav.tlat, CultureInfo.InvariantCulture)));

                //http://lbs.amap.com/api/amap-mobile/guide/android/navi/
                var fnewcood = CoodConvert.GPS84ToGCJ02(new PointD(double.Parse(nav.flng, CultureInfo.InvariantCulture), double.Parse(nav.flat, CultureInfo.InvariantCulture)));
                // slat and slon come from the converted start point, and dlat and dlon from the
                // converted destination. Y holds latitude and X holds longitude.
                StringBuilder uriString
                    = new StringBuilder("amapuri://route/plan/?sid=BGVIS1");

                uriString.Append("&slat=").Append(fnewcood.Y.ToString(CultureInfo.InvariantCulture))
                    .Append("&slon=").Append(fnewcood.X.ToString(CultureInfo.InvariantCulture))
                    .Append("&did=BGVIS2")
                    .Append("&dlat=").Append(tnewcood.Y.ToString(CultureInfo.InvariantCulture))
                    .Append("&dlon=").Append(tnewcood.X.ToString(CultureInfo.InvariantCulture))
                    .Append("&dev=").Append(0)
                    .Append("&t=").Append(nav.navtype == "2" ? "2" : "0");

                Intent intent = new Intent(Intent.ActionView,
                    Android.Net.Uri.Parse(uriString.ToString()));
                // SetPackage limits the intent to the package whose installation was checked
                // above.
                intent.SetPackage("com.autonavi.minimap");
                _activity.StartActivity(intent);

                return "";
            }
            catch (Exception ex)
            {
                // Every exception, including a bad number format or a missing field, is reported
                // with this one fixed message.
                return "导航异常";
            }
        }

        [JavascriptInterface]
        [Export("Baidu")]
        public string Baidu(string json)
        {

            // This method has no try block, so a JSON or intent error propagates to the bridge
            // caller instead of coming back as a message.
            bool installed = IsInstalled("com.baidu.BaiduMap");
            if (!installed)
            {
                return "请先安装百度地图客户端";
            }
            if (string.IsNullOrEmpty(json) == true)
            {
                return "";
            }

            var nav = JsonConvert.DeserializeObject<NavModel>(json);

            // Only navtype "2" selects walking; anything else selects driving.
            string type = nav.navtype == "2" ? "walking" : "driving";
            Intent intent = new Intent();

            /**
             * 直接构建所需的url
             */
            intent.SetData(Android.Net.Uri.Parse("baidumap://map/direction?origin="+ nav.flat+","+nav.flng
                +"&destination="+ nav.tlat+","+ nav.tlng+
                "&mode="+ type+ "&src=andr.baidu.openAPIdemo&coord_type=wgs84"));

            _activity.StartActivity(intent);
            return "";
        }

        private bool IsInstalled(string packageName)
        {
            // Performs a linear scan of all installed packages with an exact, case-sensitive name
            // match. A null list is treated as not installed.
            IList<PackageInfo> packages = _activity.ApplicationContext.PackageManager.GetInstalledPackages(PackageInfoFlags.Activities);
            if (packages != null)
            {
                foreach (var item in packages)
                {
                    if (item.PackageName.Equals(packageName))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        [JavascriptInterface]
        [Export("CallPhone")]
        public void CallPhone(string phone)
        {
            // ACTION_DIAL opens the dialer with the number filled in; the user still has to start
            // the call.
            Intent i = new Intent(
         Intent.ActionDial, Android.Net.Uri.Parse("tel:" + phone));
            _activity.StartActivity(i);
        }

        /// <summary>
        /// 按照层级、瓦片格式读取地图服务
        /// </summary>
        [JavascriptInterface]
        [Export("Offline")]
        public string Offline(string json)
        {
            // Expects an OfflineModel carrying tilematrix as the level, tilecol, tilerow and
            // offset; the reply is the same model with base64 filled in when a tile is found.
            try
            {

                var input = JsonConvert.DeserializeObject<OfflineModel>(json);
                var layer = input.layer;
                var serviceName = input.serviceName;
                var level = input.tilematrix;
                var col = input.tilecol;
                var row = input.tilerow;
                var format = input.format;
                var request = input.request;
                var offset = input.offset;

                // Each area folder is tried in the order GetDirectories returns them, and the
                // first hit ends the search. A missing _BasePath throws, and the catch below then
                // returns an empty OfflineModel.
                foreach (DirectoryInfo item in new DirectoryInfo(_BasePath).GetDirectories())
                {
                    var bts = BELMEZA.MapService.ArcGIS.CacheHelper.GetTiled(item.FullName, level, row, col, offset);

                    // Only byte arrays longer than 200 count as a tile; shorter or empty results
                    // let the search move on to the next folder.
                    if (bts.Length > 200)
                    {
                        input.base64 = Convert.ToBase64String(bts);
                        break;
                    }
                }
                // When no folder yields a tile, base64 keeps whatever value the request carried.
                return JsonConvert.SerializeObject(input);
            }
            catch (Exception ex)
            {
                return JsonConvert.SerializeObject(new OfflineModel());
            }
        }

        [JavascriptInterface]
        [Export("DownMap")]
        public void DownMap(string areaCode)
        {
            // When write permission is missing, the request is only issued and the download still
            // proceeds. _BasePath is created here only when permission was already held.
            if (ContextCompat.CheckSelfPermission(_activity,
          Android.Manifest.Permission.WriteExternalStorage) != (int)Android.Content.PM.Permission.Granted)
            {
                ActivityCompat.RequestPermissions(_activity, new[] { Android.Manifest.Permission.WriteExternalStorage }, 0);
            }
            else
            {
                if (!Directory.Exists(_BasePath))
                    Directory.CreateDirectory(_BasePath);
            }

            _activity.RunOnUiThread(() =>
            {
                var a1 = new
                {
                    areaCode = areaCode,
                    msg = "正在建立连接",
                    isok = false
                };
                var rs = JsonConvert.SerializeObject(a1);
                // The JSON is embedded in a single-quoted JS literal, so the page receives a
                // string and must parse it itself.
                AppContext.MainWebView.EvaluateJavascript("window.downDes('" + rs + "')", null);
            });

            // The download runs on a pool thread so the bridge call returns at once; all further
            // status reaches the page through window callbacks.
            ThreadPool.QueueUserWorkItem(new WaitCallback((s) =>
            {
                try
                {


                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create("http://mapdata.example:8050/mapdata/api/svc/com/getfile?areaCode=" + areaCode);

                    //请求类型 GET
                    request.Accept = "*/*";
                    request.Method = "GET";
                    request.ContentType = "application/octet-stream";

                    //获得请求的响应
                    using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                    {
                        // ContentLength is -1 when the server sends no length. Any negative value
                        // is treated as a missing package and reported with isok true plus a
                        // toast.
                        var length = (int)response.ContentLength;
                        if (length < 0)
                        {

                            _activity.RunOnUiThread(() =>
                            {
                                var a1 = new
                                {
                                    areaCode = areaCode,
                                    msg = "",
                                    isok = true
                                };
                                var rs = JsonConvert.SerializeObject(a1);
                                AppContext.MainWebView.EvaluateJavascript("window.downDes('" + rs + "')", null);
                                AppContext.MainWebView.EvaluateJavascript("window.downToast('服务器未找到对应的地图包')", null);
                            });
                            return;
                        }
                        Stream stream = null;
                        MemoryStream stmMemory = null;


                        stream = response.GetResponseStream();
                        stmMemory = new MemoryStream();

                        // The buffer is sized to the whole content length, but each Read may
                        // return fewer bytes, so the loop keeps reading and appending until Read
                        // returns 0.
                        byte[] fileByte = new byte[length];
                        int co;
                        long sum = 0;
                        while ((co = stream.Read(fileByte, 0, fileByte.Length)) > 0)
                        {
                            sum = co + sum;
                            // Progress is the running total divided by the full length. For
                            // example, reads of 400 and then 600 bytes out of 1000 report 0.4 and
                            // then 1.0.
                            float percent = ((float)sum / length);
                            // Each chunk posts its own percent event, and the lambda captures that
                            // iteration's percent value.
                            _activity.RunOnUiThread(() =>
                            {
                                var a1 = new
                                {
                                    areaCode = areaCode,
                                    percent = percent
                                };
                                var rs = JsonConvert.SerializeObject(a1);
                                AppContext.MainWebView.EvaluateJavascript("window.percent('" + rs + "')", null);
                            });
                            stmMemory.Write(fileByte, 0, co);
                        }
                        byte[] bb = stmMemory.ToArray();
                        //获取地图地理信息
                        string downPath = GetAreaPath(areaCode);
                        if (!Directory.Exists(downPath))
                            Directory.CreateDirectory(downPath);
                        string downfilePath = System.IO.Path.Combine(
      downPath,
     areaCode + ".zip");
                        // The whole archive is held in memory and written as <areaCode>.zip inside
                        // the area's own folder before extraction.
                        System.IO.File.WriteAllBytes(downfilePath, bb);
                        // Extraction runs as a separate pool work item, so the outer work item
                        // ends before the archive is unpacked. The final "done" message is sent
                        // only after unzip and deletion finish.
                        ThreadPool.QueueUserWorkItem(new WaitCallback((s2) =>
                        {
                            ZipHelper.UnZipFile(downfilePath, downPath);
                            stmMemory.Close();
                            System.IO.File.Delete(downfilePath);
                            _activity.RunOnUiThread(() =>
                            {
                                var a1 = new
                                {
                                    areaCode = areaCode,
                                    msg = "下载完成",
                                    isok = true
                                };
                                var rs = JsonConvert.SerializeObject(a1);
                                AppContext.MainWebView.EvaluateJavascript("window.downDes('" + rs + "')", null);
                            });
                        }));
                    }
                }
                catch (Exception ex)
                {
                    // Failure is reported with isok true and an empty msg, plus a separate toast,
                    // so the page tells failure from success by the toast call.
                    _activity.RunOnUiThread(() =>
                    {
                        var a1 = new
                        {
                            areaCode = areaCode,
                            msg = "",
                            isok = true
                        };
                        var rs = JsonConvert.SerializeObject(a1);
                        AppContext.MainWebView.EvaluateJavascript("window.downDes('" + rs + "')", null);
                        AppContext.MainWebView.EvaluateJavascript("window.downToast('下载失败,请重试')", null);
                    });
                }
            }));
        }

        [JavascriptInterface]
        [Export("DelMap")]
        public void DelMap(string areaCode)
        {
            // The permission request is fire-and-forget; deletion is attempted on a pool thread
            // whether or not the permission was granted.
            if (ContextCompat.CheckSelfPermission(_activity,
    Android.Manifest.Permission.WriteExternalStorage) != (int)Android.Content.PM.Permission.Granted)
            {
                ActivityCompat.RequestPermissions(_activity, new[] { Android.Manifest.Permission.WriteExternalStorage }, 0);
            }
            ThreadPool.QueueUserWorkItem(new WaitCallback((s) =>
          {
              try
              {
                  var areaPath = GetAreaPath(areaCode);
                  // A folder that does not exist counts as already deleted and still produces a
                  // success callback.
                  if (Directory.Exists(areaPath))
                      Directory.Delete(areaPath, true);
                  _activity.RunOnUiThread(() =>
                  {
                      var a = new
                      {
                          msg = "",
                          areaCode = areaCode,
                          isok = true
                      };
                      var rs = JsonConvert.SerializeObject(a);
                      // The callback is looked up under window.AndroidMethod in the page, not
                      // directly on window as with the download callbacks.
                      AppContext.MainWebView.EvaluateJavascript("window.AndroidMethod.DelMapCallBack('" + rs + "')", null);
                  });
              }
              catch (Exception ex)
              {
                  // On failure the callback still carries isok true, but areaCode is empty, which
                  // is the only field that tells the page the delete failed.
                  _activity.RunOnUiThread(() =>
                  {
                      var a = new
                      {
                          msg = "",
                          areaCode = "",
                          isok = true
                      };
                      var rs = JsonConvert.SerializeObject(a);
                      AppContext.MainWebView.EvaluateJavascript("window.AndroidMethod.DelMapCallBack('" + rs + "')", null);
                  });
              }
          }));
        }


        /// <summary>
        /// Resolves an area code to an absolute folder under _BasePath and throws ArgumentException
        /// if the result leaves it. For example, 350200 maps to .../MapData/350200, while ../x
        /// resolves outside the root and is rejected.
        /// </summary>
        private string GetAreaPath(string areaCode)
        {
            // The trailing separator makes the prefix check exact, so a sibling folder such as
            // .../MapDataX does not pass as lying inside .../MapData.
            var basePath = System.IO.Path.GetFullPath(_BasePath).TrimEnd(System.IO.Path.DirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;
            var fullPath = System.IO.Path.GetFullPath(System.IO.Path.Combine(_BasePath, areaCode));
            if (!fullPath.StartsWith(basePath, StringComparison.Ordinal))
            {
                throw new ArgumentException("Invalid area code", nameof(areaCode));
            }
            return fullPath;
        }

        [JavascriptInterface]
        [Export("GetDownMapLocation")]
        public string GetDownMapLocation()
        {
            // A location request is started when no description exists yet, but the method does
            // not wait for it; the current, possibly empty, Location values are returned right
            // away.
            if (string.IsNullOrEmpty(Location.Describe))
            {
                AppContext.MyLocation.RequestLocation();
            }
            var mapNames = string.Empty;
            if (Directory.Exists(_BasePath))
            {
                foreach (DirectoryInfo item in new DirectoryInfo(_BasePath).GetDirectories())
                {
                    // Folder names are joined with a trailing comma, for example "350200,350100,";
                    // with no folders or no _BasePath the list is an empty string.
                    mapNames = mapNames + item.Name + ",";
                }
            }
            // Location is held as GCJ02 and converted back to WGS84, so the page always receives
            // WGS84 coordinates.
            var newcood = CoodConvert.GCJ02ToGPS84(new PointD(Location.Lng, Location.Lat));
            var a = new
            {
                lat = newcood.Y,
                lng = newcood.X,
                adress = Location.Describe,
                names = mapNames
            };
            return JsonConvert.SerializeObject(a);
        }

        [JavascriptInterface]
        [Export("GetLocation")]
        public string GetLocation()
        {
            if (string.IsNullOrEmpty(Location.Describe))
            {
                AppContext.MyLocation.RequestLocation();
            }
            // Same steps as GetDownMapLocation without the folder list: trigger a request if there
            // is no description, then return the converted current values at once.
            var newcood = CoodConvert.GCJ02ToGPS84(new PointD(Location.Lng, Location.Lat));
            var a = new
            {
                lat = newcood.Y,
                lng = newcood.X,
                adress = Location.Describe,
            };
            return JsonConvert.SerializeObject(a);
        }

        #region 拍摄声音
        /// <summary>
        /// 语音
        /// </summary>
        private MediaPlayer player;

        /// <summary>
        /// Set once PlayAudio has prepared a sound, cleared by StopAudio: only then may it start.
        /// </summary>
        private bool prepared;

        /// <summary>
        /// 播放语音
        /// </summary>
        [JavascriptInterface]
        [Export("PlayAudio")]
        public void PlayAudio(string json)
        {
            // The JSON supplies id, which names an asset <id>.mp3, and auto, which decides whether
            // playback starts right away.
            AudioModel a = JsonConvert.DeserializeObject<AudioModel>(json);
            // 获取Assets文件夹中的文件  asssetManager.openFd("音频文件名.mp3");
            AssetFileDescriptor assetFileDescriptor = _activity.Assets.OpenFd(a.id + ".mp3");
            // Reset returns the shared player to the idle state, the only state in which
            // SetDataSource is accepted, whatever the previous sound was doing.
            player.Reset();
            // prepared is cleared before setup, so an exception during loading or Prepare leaves
            // it false and PauseAudio will not try to start the player.
            prepared = false;
            // 设置文件路径
            player.SetDataSource(assetFileDescriptor.FileDescriptor, assetFileDescriptor.StartOffset,
                    assetFileDescriptor.Length);
            // The descriptor is closed after SetDataSource because the player has already taken
            // what it needs from it.
            assetFileDescriptor.Close();
            // 缓冲
            player.Prepare();
            prepared = true;
            // 开始播放
            if (a.auto)
            {
                player.Start();
            }
        }
        /// <summary>
        /// 暂停
        /// </summary>
        [JavascriptInterface]
        [Export("PauseAudio")]
        public void PauseAudio()
        {
            // Acts as a toggle: a playing sound is paused, and otherwise a prepared sound is
            // started. This covers both resuming after a pause and the first play when auto was
            // false.
            if (player.IsPlaying)
            {
                player.Pause();
            }
            else if (prepared)
            {
                player.Start();
            }
        }
        /// <summary>
        /// 停止播放
        /// </summary>
        [JavascriptInterface]
        [Export("StopAudio")]
        public void StopAudio()
        {
            // After Stop the player has to be prepared again before it can start, so prepared is
            // cleared to keep PauseAudio from restarting it. A new PlayAudio call is needed to
            // play again.
            player.Stop();
            prepared = false;
        }
        #endregion
    }
}
