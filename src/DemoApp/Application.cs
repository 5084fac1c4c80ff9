/*
 * Registers the Android application class, declaring the JPush channel and app key as manifest
 * metadata, and on startup installs a StrictMode VM policy built from a fresh builder.
 */
using System;
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Util;

namespace DemoApp
{
    [Application]
    [MetaData("JPUSH_CHANNEL", Value = "developer-default")]
    [MetaData("JPUSH_APPKEY", Value = "YOUR_JPUSH_APPKEY")]
    public class Application : Android.App.Application
    {
        public const string JPUSH_MESSAGE_PERMISSION = "DemoApp.DemoApp.permission.JPUSH_MESSAGE";
        /// <summary>
        /// The Android runtime uses this constructor to wrap the existing Java application object.
        /// </summary>
        public Application(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
        public override void OnCreate()
        {
            base.OnCreate();
            StrictMode.VmPolicy.Builder builder = new StrictMode.VmPolicy.Builder(); StrictMode.SetVmPolicy(builder.Build());
            builder.DetectFileUriExposure();

        }

    }
}
