/*
 * Handles the NOTIFICATION_RECEIVED action. ReceiverHandler discovers this class by reflection and
 * calls Handle on a thread-pool thread after Receiver has already stored the title and alert.
 */
using System;
using System.Text;

namespace Notification.Droid.ReceiverHandlers
{
    public class NotificationReceivedHandler : BaseHandler
    {
        public override string Action => "cn.jpush.android.intent.NOTIFICATION_RECEIVED";

        public override void Handle(Android.OS.Bundle bundle)
        {
            // Reads eight string fields from the bundle, including HTML path and resource values;
            // GetString returns null for any key that is absent.
            string title = bundle.GetString("cn.jpush.android.NOTIFICATION_CONTENT_TITLE");
            string alert = bundle.GetString("cn.jpush.android.ALERT");
            string extra = bundle.GetString("cn.jpush.android.EXTRA");
            string notificationId = bundle.GetString("cn.jpush.android.NOTIFICATION_ID");
            string msgid = bundle.GetString("cn.jpush.android.MSG_ID");
            string contentType = bundle.GetString("cn.jpush.android.CONTENT_TYPE");
            string htmlPath = bundle.GetString("cn.jpush.android.HTML_PATH");
            string htmlres = bundle.GetString("cn.jpush.android.HTML_RES");
        }
    }
}
