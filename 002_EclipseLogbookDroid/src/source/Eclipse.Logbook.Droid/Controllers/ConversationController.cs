using Eclipse.Logbook.Web;

namespace Eclipse.Logbook.Controllers
{
    /// <summary>
    /// The support conversation page.
    /// </summary>
    public class ConversationController
    {
        public DroidWebBrowser Browser { get; private set; }

        public void Show(DroidWebBrowser browser)
        {
            Browser = browser;
        }
    }
}
