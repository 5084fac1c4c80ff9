using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Notification.Droid;
using Notification.Droid.ReceiverHandlers;
using StandIn;
using Xunit;

namespace DemoApp.Tests
{
    public class PushTests
    {
        private static Intent Notice(string action, string title, string alert)
        {
            return new Intent(action)
                .PutExtra("cn.jpush.android.NOTIFICATION_CONTENT_TITLE", title)
                .PutExtra("cn.jpush.android.ALERT", alert);
        }

        [Theory]
        [InlineData("cn.jpush.android.intent.NOTIFICATION_RECEIVED")]
        [InlineData("cn.jpush.android.intent.NOTIFICATION_OPENED")]
        public void Receiver_StoresTitleAndAlert_WhichThePageThenReads(string action)
        {
            var activity = Phone.Launch();

            new Receiver().OnReceive(activity.ApplicationContext, Notice(action, "预警", "暴雨"));

            var bridge = new AndroidMethod(activity);
            Assert.Equal("预警", bridge.GetJpushTitle());
            Assert.Equal("暴雨", bridge.GetJpushContent());

            // The app's process lives on after its task is gone.
            Device.Reset();
            new Receiver().OnReceive(activity.ApplicationContext, Notice(action, "解除", "雨停"));
            Assert.Equal("解除", bridge.GetJpushTitle());
        }

        [Fact]
        public void Receiver_OnOpenedWhileAnotherAppIsInFront_BringsTheAppForward()
        {
            Phone.Launch();
            Device.Home();

            Device.Broadcast(Notice("cn.jpush.android.intent.NOTIFICATION_OPENED", "t", "a"));

            Assert.Equal("DemoApp.DemoApp", Device.Tasks[0].TopActivity.PackageName);
            Assert.Contains("task to front DemoApp.DemoApp", Device.Records);
        }

        private class ReadBundle : Bundle
        {
            public readonly List<string> Keys = new List<string>();

            public override string GetString(string key)
            {
                lock (Keys) Keys.Add(key);
                return base.GetString(key);
            }
        }

        private class BrokenBundle : Bundle
        {
            public override string GetString(string key) => throw new System.InvalidOperationException(key);
        }

        [Fact]
        public async Task ReceiverHandler_ReachesTheHandlerForTheAction_AndIgnoresBlankActionOrMissingExtras()
        {
            var bundle = new ReadBundle();
            await ReceiverHandler.Handle("cn.jpush.android.intent.REGISTRATION", bundle);
            Assert.Equal(new[] { "cn.jpush.android.REGISTRATION_ID" }, bundle.Keys);

            var ignored = new ReadBundle();
            await ReceiverHandler.Handle(" ", ignored);
            await ReceiverHandler.Handle("cn.jpush.android.intent.CONNECTION", ignored);
            await ReceiverHandler.Handle("cn.jpush.android.intent.MESSAGE_RECEIVED", null);
            Assert.Empty(ignored.Keys);

            // A handler's fault is swallowed.
            await ReceiverHandler.Handle("cn.jpush.android.intent.REGISTRATION", new BrokenBundle());
        }
    }
}
