// Stand-in for Mono.Android's Android.Views, Android.Widget and Android.Webkit.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Content;
using StandIn;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
    }

    public class View : Java.Lang.Object
    {
        public View(Context context) { }

        public int Id { get; set; }

        public ViewStates Visibility { get; set; }

        public event EventHandler Click;

        public bool PerformClick()
        {
            Click?.Invoke(this, EventArgs.Empty);
            return Click != null;
        }
    }
}

namespace Android.Widget
{
    public class Button : Android.Views.View
    {
        public Button(Context context) : base(context) { }
    }
}

namespace Android.Webkit
{
    [AttributeUsage(AttributeTargets.Method)]
    public class JavascriptInterfaceAttribute : Attribute { }

    public interface IValueCallback { }

    public class WebSettings
    {
        public bool JavaScriptEnabled { get; set; }
    }

    public class WebViewClient : Java.Lang.Object
    {
        public virtual void OnPageFinished(WebView view, string url) { }
    }

    /// <summary>
    /// Keeps its pages and interfaces; runs no script: what it is asked to run is recorded.
    /// </summary>
    public class WebView : Android.Views.View
    {
        private readonly List<string> history = new List<string>();
        private readonly Dictionary<string, Java.Lang.Object> interfaces = new Dictionary<string, Java.Lang.Object>();
        private WebViewClient client;

        public WebView(Context context) : base(context) { }

        public WebSettings Settings { get; } = new WebSettings();

        public string Url => history.LastOrDefault();

        public void SetWebViewClient(WebViewClient client)
        {
            this.client = client;
        }

        public void AddJavascriptInterface(Java.Lang.Object obj, string interfaceName)
        {
            interfaces[interfaceName] = obj;
        }

        public void LoadUrl(string url)
        {
            history.Add(url);
            client?.OnPageFinished(this, url);
        }

        public bool CanGoBack()
        {
            return history.Count > 1;
        }

        public void GoBack()
        {
            history.RemoveAt(history.Count - 1);
            client?.OnPageFinished(this, Url);
        }

        public void EvaluateJavascript(string script, IValueCallback resultCallback)
        {
            Device.Record("script " + script);
        }

        /// <summary>
        /// What the page does for window.NAME.METHOD(args): runs the method exported as METHOD on the
        /// interface registered as NAME, and gives back what it returns.
        /// </summary>
        public object CallFromPage(string interfaceName, string method, params string[] args)
        {
            if (!interfaces.TryGetValue(interfaceName, out var target))
            {
                throw new ArgumentException("no interface " + interfaceName);
            }
            var exported = target.GetType().GetMethods()
                .FirstOrDefault(m => m.GetCustomAttribute<JavascriptInterfaceAttribute>() != null
                    && m.GetCustomAttribute<Java.Interop.ExportAttribute>()?.Name == method)
                ?? throw new ArgumentException("no method " + method);
            // Arguments the page leaves out arrive as null; extra ones are dropped.
            var values = new object[exported.GetParameters().Length];
            Array.Copy(args, values, Math.Min(args.Length, values.Length));
            try
            {
                return exported.Invoke(target, values);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }
    }
}
