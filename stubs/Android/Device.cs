// Stand-in for the phone running the app: its storage, packages, permissions, tasks and position,
// the launching of the app's parts, and the record of all that the app sends out.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Runtime;
using Com.Baidu.Location;

namespace StandIn
{
    public static class Device
    {
        private static readonly List<string> records = new List<string>();
        private static readonly List<Activity> activities = new List<Activity>();
        private static readonly List<ActivityManager.RunningTaskInfo> tasks = new List<ActivityManager.RunningTaskInfo>();
        private static readonly HashSet<string> revoked = new HashSet<string>();
        private static XDocument manifest;

        /// <summary>The namespace of android: attributes in the manifest and the layouts.</summary>
        internal static readonly XNamespace AndroidXml = "http://schemas.android.com/apk/res/android";

        /// <summary>Raised for each thing the app sends out, as it happens.</summary>
        public static event Action<string> Recorded;

        /// <summary>Scripts run on a web view, intents for other apps, activities, audio state.</summary>
        public static string[] Records
        {
            get { lock (records) return records.ToArray(); }
        }

        public static void Record(string what)
        {
            lock (records) records.Add(what);
            Recorded?.Invoke(what);
        }

        public static Assembly App { get; private set; }

        public static Application Application { get; private set; }

        public static BDLocation Position { get; private set; }

        private static XDocument Manifest => manifest ??= XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Properties", "AndroidManifest.xml"));

        public static string PackageName => (string)Manifest.Root.Attribute("package");

        public static string StoragePath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("EXTERNAL_STORAGE");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Path.GetTempPath(), "DemoAppStorage");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>The app itself and those named in $INSTALLED_PACKAGES (comma separated).</summary>
        public static IEnumerable<string> InstalledPackages =>
            new[] { PackageName }.Concat((Environment.GetEnvironmentVariable("INSTALLED_PACKAGES") ?? "")
                .Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries));

        /// <summary>Granted when the manifest declares it and nobody revoked it.</summary>
        public static bool IsGranted(string permission)
        {
            lock (revoked)
            {
                return !revoked.Contains(permission) && Manifest.Root.Elements("uses-permission")
                    .Any(e => (string)e.Attribute(AndroidXml + "name") == permission);
            }
        }

        public static void Revoke(string permission)
        {
            lock (revoked) revoked.Add(permission);
        }

        /// <summary>The newest picture under DCIM, or null.</summary>
        public static string NewestPicture()
        {
            var dcim = Path.Combine(StoragePath, Android.OS.Environment.DirectoryDcim);
            if (!Directory.Exists(dcim)) return null;
            return new DirectoryInfo(dcim).GetFiles("*", SearchOption.AllDirectories)
                .OrderByDescending(f => f.LastWriteTimeUtc).FirstOrDefault()?.FullName;
        }

        public static int ResourceId(Assembly app, string kind, string name)
        {
            var field = ResourceClass(app, kind).GetField(name) ?? throw new ArgumentException("no resource " + kind + "." + name);
            return (int)field.GetValue(null);
        }

        public static string ResourceName(Assembly app, string kind, int id)
        {
            return ResourceClass(app, kind).GetFields().First(f => (int)f.GetValue(null) == id).Name;
        }

        private static Type ResourceClass(Assembly app, string kind)
        {
            var designer = app.GetCustomAttribute<ResourceDesignerAttribute>();
            return app.GetType(designer.FullName + "+" + kind, true);
        }

        /// <summary>The device's tasks, the one in front first.</summary>
        public static IList<ActivityManager.RunningTaskInfo> Tasks
        {
            get { lock (tasks) return tasks.ToList(); }
        }

        private static void ToFront(int id, string package, string activity)
        {
            lock (tasks)
            {
                tasks.RemoveAll(t => t.Id == id);
                tasks.Insert(0, new ActivityManager.RunningTaskInfo { Id = id, TopActivity = new ComponentName(package, activity) });
            }
        }

        internal static void MoveTaskToFront(int id)
        {
            ActivityManager.RunningTaskInfo task;
            lock (tasks)
            {
                task = tasks.First(t => t.Id == id);
                tasks.Remove(task);
                tasks.Insert(0, task);
            }
            Record("task to front " + task.TopActivity.PackageName);
        }

        /// <summary>Another app (the home screen) comes to the front.</summary>
        public static void Home()
        {
            ToFront(2, "com.android.launcher", "com.android.launcher.Launcher");
        }

        /// <summary>The device reports a position, which started location clients hand on.</summary>
        public static void ReportLocation(double latitude, double longitude, string describe)
        {
            Position = new BDLocation { Latitude = latitude, Longitude = longitude, LocationDescribe = describe };
            LocationClient[] started;
            lock (LocationClient.Started) started = LocationClient.Started.ToArray();
            foreach (var client in started)
            {
                client.Deliver();
            }
        }

        /// <summary>
        /// What Android does on a launch: creates the app's [Application] and calls OnCreate, then
        /// starts the MainLauncher activity, or the activity named.
        /// </summary>
        public static Activity Launch(Assembly app, string activityName = null)
        {
            App = app;
            var type = app.GetTypes().Single(t => t.GetCustomAttribute<ApplicationAttribute>() != null);
            Application = (Application)Activator.CreateInstance(type, IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
            Application.OnCreate();
            return StartActivity(activityName == null
                ? app.GetTypes().Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true)
                : FindActivity(activityName));
        }

        public static Type FindActivity(string name)
        {
            return App.GetTypes().FirstOrDefault(t => typeof(Activity).IsAssignableFrom(t) && (t.Name == name || t.FullName == name))
                ?? throw new ArgumentException("no activity " + name);
        }

        /// <summary>Creates the activity in the app's task, brought to the front, and calls OnCreate.</summary>
        public static Activity StartActivity(Type type)
        {
            var activity = (Activity)Activator.CreateInstance(type);
            lock (activities) activities.Add(activity);
            ToFront(1, PackageName, type.FullName);
            Record("start " + type.FullName);
            activity.Create();
            return activity;
        }

        internal static void Finish(Activity activity)
        {
            lock (activities) activities.Remove(activity);
            Record("finish " + activity.GetType().FullName);
        }

        /// <summary>The activity on screen, or null when all are finished.</summary>
        public static Activity FrontActivity
        {
            get { lock (activities) return activities.LastOrDefault(); }
        }

        /// <summary>The web view on the front activity, or null.</summary>
        public static Android.Webkit.WebView Page => FrontActivity?.Views.OfType<Android.Webkit.WebView>().FirstOrDefault();

        /// <summary>The push service's broadcast, to each of the app's receivers whose filter holds the action.</summary>
        public static void Broadcast(Intent intent)
        {
            foreach (var type in App.GetTypes().Where(t => typeof(BroadcastReceiver).IsAssignableFrom(t)
                && t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions.Contains(intent.Action))))
            {
                ((BroadcastReceiver)Activator.CreateInstance(type)).OnReceive(Application, intent);
            }
        }

        /// <summary>Forgets records, activities, tasks, revoked permissions and the position.</summary>
        public static void Reset()
        {
            lock (records) records.Clear();
            lock (activities) activities.Clear();
            lock (tasks) tasks.Clear();
            lock (revoked) revoked.Clear();
            Position = null;
        }
    }
}
