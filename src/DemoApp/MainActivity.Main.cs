using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Webkit;
using PublicService.Android;

namespace DemoApp
{
    /// <summary>
    /// The main screen: one web view showing the page, which calls back into AndroidMethod.
    /// </summary>
    [Activity(Label = "DemoApp", MainLauncher = true, Theme = "@style/AppTheme.NoActionBar")]
    public partial class MainActivity
    {
        WebView mWebView;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            mWebView = new WebView(this);
            mWebView.Settings.JavaScriptEnabled = true;
            mWebView.SetWebViewClient(new MyWebViewClient());
            // MyWebViewClient shows the view once the page has loaded.
            mWebView.Visibility = ViewStates.Invisible;
            mWebView.AddJavascriptInterface(new AndroidMethod(this), "AndroidMethod");
            SetContentView(mWebView);
            AppContext.MainWebView = mWebView;

            AppContext.MyLocation = new MyLocation(ApplicationContext);
            AppContext.MyLocation.InitLocationOption();

            mWebView.LoadUrl("file:///android_asset/index.html");
        }

        /// <summary>
        /// Request 9 is the camera opened by TakeAPicture, which waits on PhotographEnd.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            if (requestCode == 9)
            {
                AppContext.PhotographEnd = resultCode == Result.Ok ? 1 : 2;
            }
        }

        /// <summary>
        /// Back closes the screen only just after the page called Exit; otherwise the page goes back.
        /// </summary>
        public override void OnBackPressed()
        {
            if (AppContext.NextToExit)
            {
                Finish();
            }
            else if (mWebView.CanGoBack())
            {
                mWebView.GoBack();
            }
        }
    }
}
