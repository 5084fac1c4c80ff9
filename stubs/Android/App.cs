// Stand-in for Mono.Android's Android.App: activities, the application and the activity manager.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Android.Content;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Views;
using StandIn;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public string Theme { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ApplicationAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class MetaDataAttribute : Attribute
    {
        public MetaDataAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
        public string Value { get; set; }
    }

    public enum Result
    {
        Canceled = 0,
        Ok = -1,
    }

    public class Application : Context
    {
        public Application() { }

        public Application(IntPtr javaReference, JniHandleOwnership transfer) { }

        public virtual void OnCreate() { }
    }

    public class Activity : Context
    {
        internal readonly List<View> Views = new List<View>();

        protected virtual void OnCreate(Bundle savedInstanceState) { }

        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }

        public virtual void OnBackPressed()
        {
            Finish();
        }

        internal void Create()
        {
            OnCreate(null);
        }

        public void RunOnUiThread(Action action)
        {
            action();
        }

        /// <summary>Creates the views of the layout file named by the id in the app's Resource.Layout.</summary>
        public void SetContentView(int layoutResID)
        {
            var app = GetType().Assembly;
            var name = Device.ResourceName(app, "Layout", layoutResID);
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", "layout", name + ".xml");
            Views.Clear();
            foreach (var element in XDocument.Load(file).Root.DescendantsAndSelf())
            {
                var type = new[] { "Android.Widget.", "Android.Views.", "Android.Webkit." }
                    .Select(ns => typeof(View).Assembly.GetType(ns + element.Name.LocalName))
                    .FirstOrDefault(t => t != null && typeof(View).IsAssignableFrom(t)) ?? typeof(View);
                var view = (View)Activator.CreateInstance(type, this);
                var id = (string)element.Attribute(Device.AndroidXml + "id");
                if (id != null)
                {
                    view.Id = Device.ResourceId(app, "Id", id.Substring(id.IndexOf('/') + 1));
                }
                Views.Add(view);
            }
        }

        public void SetContentView(View view)
        {
            Views.Clear();
            Views.Add(view);
        }

        public T FindViewById<T>(int id) where T : View
        {
            return Views.OfType<T>().FirstOrDefault(v => v.Id == id);
        }

        /// <summary>Creates one of the app's activities; any other intent goes to another app.</summary>
        public void StartActivity(Intent intent)
        {
            if (intent.Component != null)
            {
                Device.StartActivity(intent.Component);
            }
            else
            {
                Device.Record("intent " + intent);
            }
        }

        /// <summary>
        /// The camera copies the newest picture in DCIM to the EXTRA_OUTPUT file and answers Ok, or
        /// Canceled when there is none; other intents go to another app.
        /// </summary>
        public void StartActivityForResult(Intent intent, int requestCode)
        {
            Device.Record("intent " + intent + " for result " + requestCode);
            if (intent.Action != MediaStore.ActionImageCapture)
            {
                return;
            }
            new Thread(() =>
            {
                var picture = Device.NewestPicture();
                var output = ((Android.Net.Uri)intent.Extras.Get(MediaStore.ExtraOutput)).Path;
                if (picture != null)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(output));
                    System.IO.File.Copy(picture, output, true);
                }
                OnActivityResult(requestCode, picture != null ? Result.Ok : Result.Canceled, null);
            }).Start();
        }

        public void Finish()
        {
            Device.Finish(this);
        }
    }

    public class ActivityManager : Java.Lang.Object
    {
        public class RunningTaskInfo
        {
            public int Id { get; set; }
            public ComponentName TopActivity { get; set; }
        }

        /// <summary>The tasks, the one in front first.</summary>
        public IList<RunningTaskInfo> GetRunningTasks(int maxNum)
        {
            return Device.Tasks.Take(maxNum).ToList();
        }

        public void MoveTaskToFront(int taskId, int flags)
        {
            Device.MoveTaskToFront(taskId);
        }
    }
}
