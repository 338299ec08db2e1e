/*
 * Limits for LogbookWebRequest.Get: Timeout is milliseconds per wait and RetryAttempts caps the
 * loop, with defaults of 3 and 5000.
 */
namespace Eclipse.Logbook.Shared.WebRequests
{
    public class WebRequestSettings
    {
        public WebRequestSettings()
        {
            RetryAttempts = 3;
            Timeout = 5000;
        }

        public WebRequestSettings(int retryAttempts, int timeout)
        {
            RetryAttempts = retryAttempts;
            Timeout = timeout;
        }

        public int Timeout { get; set; }

        public int RetryAttempts { get; set; }
    }
}
