/*
 * Receives JPush broadcasts for the listed actions in category DemoApp.DemoApp. For received and
 * opened notifications it copies the title and alert text into DemoApp.AppContext fields. If a
 * notification is opened while the app is not in front, it also brings the app's task forward.
 * Every broadcast, whatever its action, is then passed with its extras to ReceiverHandler.Handle,
 * which picks a handler by action string.
 */
using System;
using System.Linq;
using System.Text;
using Android.App;
using Android.Content;
using Android.Util;
using CN.Jpush.Android.Service;

namespace Notification.Droid
{
    [BroadcastReceiver(Enabled = true)]
    [IntentFilter(new[] {
        "cn.jpush.android.intent.REGISTRATION",
        "cn.jpush.android.intent.UNREGISTRATION",
        "cn.jpush.android.intent.MESSAGE_RECEIVED",
        "cn.jpush.android.intent.NOTIFICATION_RECEIVED" ,
        "cn.jpush.android.intent.NOTIFICATION_OPENED",
        "cn.jpush.android.intent.ACTION_RICHPUSH_CALLBACK",
        "cn.jpush.android.intent.CONNECTION"},
        Categories = new[] { "DemoApp.DemoApp" })]
    public class Receiver: PushReceiver
    {
        // Marked async void, so Android's call returns at the final incomplete await and does not
        // wait for the handler dispatch to finish.
        public async override void OnReceive(Context ctx, Intent intent)
        {

            
            base.OnReceive(ctx, intent);
            var action = intent.Action;
            var extras = intent.Extras;
          
            if ("cn.jpush.android.intent.REGISTRATION".Equals(action))
            {

            }
            else if ("cn.jpush.android.intent.MESSAGE_RECEIVED".Equals(action))
            {
            }
            else if ("cn.jpush.android.intent.NOTIFICATION_RECEIVED".Equals(action))
            {
                // The read is wrapped so that null extras or a failed read leaves the stored
                // values unchanged and processing continues.
                try
                {
                    string notificationTitle = extras.GetString("cn.jpush.android.NOTIFICATION_CONTENT_TITLE");
                    string notificationContent = extras.GetString("cn.jpush.android.ALERT");
                    DemoApp.AppContext.LastedPushNotificationTitle = notificationTitle;
                    DemoApp.AppContext.LastedPushAlert = notificationContent;
                }
                catch (Exception)
                {
                }
                if (isRunningForeground(ctx))
                {

                }
            }
            else if ("cn.jpush.android.intent.NOTIFICATION_OPENED".Equals(action))
            {
                try
                {
                    string notificationTitle = extras.GetString("cn.jpush.android.NOTIFICATION_CONTENT_TITLE");
                    string notificationContent = extras.GetString("cn.jpush.android.ALERT");
                    DemoApp.AppContext.LastedPushNotificationTitle = notificationTitle;
                    DemoApp.AppContext.LastedPushAlert = notificationContent;
                }
                catch (Exception)
                {
                }
                // Scans up to 100 running tasks and moves the first one whose top activity is in
                // this app's package to the front; if none matches, nothing happens.
                if (!isRunningForeground(ctx))
                {
                    var activityManager = (Android.App.ActivityManager)ctx.GetSystemService(Context.ActivityService);
                    var lstTaskInfo = activityManager.GetRunningTasks(100);
                    foreach (var item in lstTaskInfo)
                    {
                        if (item.TopActivity.PackageName.Equals(ctx.PackageName))
                        {
                            activityManager.MoveTaskToFront(item.Id, 0);
                            break;
                        }
                    }
                }
            }

            // Runs for every action, including those handled above; actions without a registered
            // handler, or null extras, are ignored inside Handle.
            await ReceiverHandlers.ReceiverHandler.Handle(intent.Action, extras);
        }

        // True only when the most recent task's top activity belongs to package "DemoApp.DemoApp";
        // with no task at all it is false.
        private bool isRunningForeground(Context context)
        {
            var am = (Android.App.ActivityManager)context.GetSystemService(Context.ActivityService);
            var packageName = am.GetRunningTasks(1).FirstOrDefault()?.TopActivity.PackageName;

            if (!string.IsNullOrWhiteSpace(packageName) && packageName.Equals("DemoApp.DemoApp"))
            {
                return true;
            }
            return false;
        }
    }
}
