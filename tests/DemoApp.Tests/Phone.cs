using System;
using System.IO;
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
    }
}
