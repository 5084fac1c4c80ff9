/*
 * Handles the NOTIFICATION_OPENED action. ReceiverHandler finds this class by reflection, keys it
 * by Action and calls Handle off the receiver's thread.
 */
using System;
using System.Text;

namespace Notification.Droid.ReceiverHandlers
{
    public class NotificationOpenHandler : BaseHandler
    {
        public override string Action => "cn.jpush.android.intent.NOTIFICATION_OPENED";

        public override void Handle(Android.OS.Bundle bundle)
        {
            // Reads the opened notification's title, alert, extra, notification id and message id;
            // absent keys give null.
            string title = bundle.GetString("cn.jpush.android.NOTIFICATION_CONTENT_TITLE");
            string alert = bundle.GetString("cn.jpush.android.ALERT");
            string extra = bundle.GetString("cn.jpush.android.EXTRA");
            string notificationId = bundle.GetString("cn.jpush.android.NOTIFICATION_ID");
            string msgid = bundle.GetString("cn.jpush.android.MSG_ID");

        }
    }
}
