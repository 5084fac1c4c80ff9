/*
 * Handles the MESSAGE_RECEIVED action. ReceiverHandler finds this class by reflection and calls
 * its Handle on a thread-pool thread.
 */
using System;
using System.Text;

namespace Notification.Droid.ReceiverHandlers
{
    public class MessageHandler : BaseHandler
    {
        public override string Action => "cn.jpush.android.intent.MESSAGE_RECEIVED";

        public override void Handle(Android.OS.Bundle bundle)
        {
            // Reads the custom message's six string fields from the bundle; Bundle.GetString
            // returns null for absent keys.
            string title = bundle.GetString("cn.jpush.android.TITLE");
            string message = bundle.GetString("cn.jpush.android.MESSAGE");
            string extras = bundle.GetString("cn.jpush.android.EXTRA");
            string contentType = bundle.GetString("cn.jpush.android.CONTENT_TYPE");
            string filepath = bundle.GetString("cn.jpush.android.FILE_PATH");
            string msgid = bundle.GetString("cn.jpush.android.MSG_ID");
        }
    }
}
