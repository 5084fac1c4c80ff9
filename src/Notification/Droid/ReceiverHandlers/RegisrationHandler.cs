/*
 * Handles the REGISTRATION action by reading the device's registration id string from the bundle
 * into a local.
 */
using System;
using System.Text;

namespace Notification.Droid.ReceiverHandlers
{
    public class RegisrationHandler : BaseHandler
    {
        public override string Action => "cn.jpush.android.intent.REGISTRATION";

        public override void Handle(Android.OS.Bundle bundle)
        {
            string regId = bundle.GetString("cn.jpush.android.REGISTRATION_ID");
        }
    }
}
