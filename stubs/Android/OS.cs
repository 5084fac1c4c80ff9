// Stand-in for Mono.Android's Android.OS and Android.Net.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        internal void Put(string key, object value)
        {
            values[key] = value;
        }

        internal object Get(string key)
        {
            return values.TryGetValue(key, out var value) ? value : null;
        }

        public void PutString(string key, string value)
        {
            Put(key, value);
        }

        /// <summary>Null when the key is missing or holds no string.</summary>
        public virtual string GetString(string key)
        {
            return Get(key) as string;
        }

        public override string ToString()
        {
            return "{" + string.Join(", ", values.Select(v => v.Key + "=" + v.Value)) + "}";
        }
    }

    /// <summary>Storage is $EXTERNAL_STORAGE, or a temp folder when it is unset.</summary>
    public static class Environment
    {
        public const string DirectoryPictures = "Pictures";
        public const string DirectoryDcim = "DCIM";

        public static Java.IO.File ExternalStorageDirectory => new Java.IO.File(Device.StoragePath);

        public static Java.IO.File GetExternalStoragePublicDirectory(string type)
        {
            return new Java.IO.File(ExternalStorageDirectory, type);
        }
    }

    public static class SystemClock
    {
        public static long CurrentThreadTimeMillis()
        {
            return System.Environment.TickCount64;
        }
    }

    /// <summary>A policy has no effect here.</summary>
    public static class StrictMode
    {
        public static void SetVmPolicy(VmPolicy policy) { }

        public class VmPolicy
        {
            public class Builder
            {
                public Builder DetectFileUriExposure()
                {
                    return this;
                }

                public VmPolicy Build()
                {
                    return new VmPolicy();
                }
            }
        }
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        private readonly string text;

        private Uri(string text)
        {
            this.text = text;
        }

        public static Uri Parse(string uriString)
        {
            return new Uri(uriString);
        }

        public static Uri FromFile(Java.IO.File file)
        {
            return new Uri("file://" + file.Path);
        }

        public string Path => new System.Uri(text).LocalPath;

        public override string ToString()
        {
            return text;
        }
    }
}
