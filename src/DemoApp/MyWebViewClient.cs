/*
 * Makes the WebView visible once a page finishes loading, then lets the base WebViewClient handle
 * the event.
 */
using Android.Content;
using Android.Views;
using Android.Webkit;

namespace DemoApp
{
    public class MyWebViewClient : WebViewClient
    {

        public override void OnPageFinished(Android.Webkit.WebView view, string url)
        {

       
            view.Visibility = ViewStates.Visible;

            base.OnPageFinished(view, url);
        }



    }
}
