/*
 * This part of MainActivity calls the page script function test with a fixed latitude, longitude
 * and description.
 */
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Preferences;
using Android.Provider;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using PublicService.Android;
using SQLite;
using System.Globalization;

namespace DemoApp
{
    public partial class MainActivity : Android.Support.V7.App.AppCompatActivity
    {
        string fileArray = "";

        public void callback()
        {
            // Invariant culture keeps the decimal point, so 40.086476 is written as 40.086476
            // rather than 40,086476, which the script would read as two separate arguments.
            mWebView.EvaluateJavascript(
                    string.Format(CultureInfo.InvariantCulture, "test({0},{1},'{2}')", 40.086476, 116.227059, "北京市中关村软件园"),
                    null);
        }
    }
}
