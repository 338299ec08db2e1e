/*
 * Runs a callback once after a delay on a thread-pool timer, replacing any pending timer when
 * restarted and cancelling it on Stop or Dispose.
 */
using System;
using System.Threading;
using Eclipse.Logbook;

namespace Eclipse.Logbook.Threading
{
    public class LogbookTimer : ILogbookTimer, IDisposable
    {
        public void Start(Action callback, TimeSpan timeout)
        {
            Stop();

            // A period of -1 milliseconds disables repeating, so the timer fires only once.
            Timer = new Timer((state) =>
            {
                callback();
            },
            new object(),
            timeout,
            TimeSpan.FromMilliseconds(-1));
        }

        public void Stop()
        {
            if (Timer != null)
            {
                Timer.Dispose();
                Timer = null;
            }
        }

        public void Dispose()
        {
            Stop();
        }

        Timer Timer
        {
            get;
            set;
        }
    }
}
