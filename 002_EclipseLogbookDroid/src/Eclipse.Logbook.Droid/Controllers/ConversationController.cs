using System;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Eclipse.Logbook.Application;
using Eclipse.Logbook.Application.API;
using Eclipse.Logbook.Web;

namespace Eclipse.Logbook.Controllers
{
    /// <summary>
    /// The support conversation page: the signed-in driver's comments from the server, each with its alias, time and text.
    /// </summary>
    public class ConversationController
    {
        private const string logTag = "ConversationController";

        public DroidWebBrowser Browser { get; private set; }

        /// <summary>
        /// Builds the page off the UI thread. A failure is only logged and leaves the WebView as it
        /// was.
        /// </summary>
        public void Show(DroidWebBrowser browser)
        {
            Browser = browser;
            Task.Run(() =>
            {
                try
                {
                    var page = new StringBuilder("<html><body>");
                    // Oldest comment first.
                    foreach (var comment in LogbookWebSession.Comments().ToList().OrderBy(each => each.Time))
                    {
                        // Alias and text are HTML-encoded; the time is shown in local short "g"
                        // format.
                        page.Append("<p>" + WebUtility.HtmlEncode(comment.Alias) + " " + comment.Time.ToLocalTime().ToString("g") + "<br>" + WebUtility.HtmlEncode(comment.Text) + "</p>");
                    }
                    page.Append("</body></html>");
                    // WebView calls must run on the UI thread.
                    browser.Activity.RunOnUiThread(() => browser.WebView.LoadDataWithBaseURL(null, page.ToString(), "text/html", "utf-8", null));
                }
                catch (Exception ex)
                {
                    AppHelperBase.Logger.Error(logTag, ex.Message);
                }
            });
        }
    }
}
