/*
 * Defines an activity labelled "预警通知" that only inflates the layout_notify layout when it is
 * created and adds no behavior of its own.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using CN.Jpush.Android.Api;
using Java.Lang;

namespace DemoApp
{
    [Activity(Label = "预警通知")]
    public class NotifyActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.layout_notify);
        }

    }
}
