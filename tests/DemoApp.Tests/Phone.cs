using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Android.App;
using StandIn;

namespace DemoApp.Tests
{
    /// <summary>A fresh device for each test: its own storage folder, nothing recorded.</summary>
    internal static class Phone
    {
        public static string NewStorage()
        {
            var path = Path.Combine(Path.GetTempPath(), "demoapp-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            Environment.SetEnvironmentVariable("EXTERNAL_STORAGE", path);
            Environment.SetEnvironmentVariable("INSTALLED_PACKAGES", null);
            Device.Reset();
            return path;
        }

        /// <summary>Launches the app as Android does, on a fresh device.</summary>
        public static Activity Launch(string activity = null)
        {
            NewStorage();
            return Device.Launch(typeof(AndroidMethod).Assembly, activity);
        }

        /// <summary>What the page does for window.AndroidMethod.NAME(args).</summary>
        public static object Call(string method, params string[] args)
        {
            return Device.Page.CallFromPage("AndroidMethod", method, args);
        }

        /// <summary>Waits up to ten seconds for a record that starts with the text.</summary>
        public static string WaitFor(string start)
        {
            for (var i = 0; i < 200; i++)
            {
                var found = Device.Records.FirstOrDefault(r => r.StartsWith(start));
                if (found != null) return found;
                Thread.Sleep(50);
            }
            throw new TimeoutException("nothing recorded starting with " + start);
        }

        /// <summary>Runs the action on a device whose locale writes 1.5 as "1,5" and 1000 as "1.000".</summary>
        public static void WithCommaDecimals(Action action)
        {
            var before = CultureInfo.CurrentCulture;
            var comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            comma.NumberFormat.NumberDecimalSeparator = ",";
            comma.NumberFormat.NumberGroupSeparator = ".";
            CultureInfo.CurrentCulture = comma;
            try
            {
                action();
            }
            finally
            {
                CultureInfo.CurrentCulture = before;
            }
        }
    }
}
