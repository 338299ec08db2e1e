using Android.App;
using Android.Webkit;

namespace Eclipse.Logbook.Web
{
    /// <summary>
    /// The web view the support chat runs in, with the activity showing it.
    /// </summary>
    public class DroidWebBrowser
    {
        public DroidWebBrowser(WebView webView, Activity activity)
        {
            WebView = webView;
            Activity = activity;
        }

        public WebView WebView { get; private set; }

        public Activity Activity { get; private set; }

        /// <summary>
        /// A controller of pages shown in this browser.
        /// </summary>
        public T RegisterController<T>() where T : new()
        {
            // Each call builds a new T, and nothing is registered or kept, so two calls give two
            // separate controllers.
            return new T();
        }
    }
}
