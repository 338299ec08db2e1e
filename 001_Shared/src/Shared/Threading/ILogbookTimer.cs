/*
 * A disposable timer that is started with a callback and a timeout.
 */
using System;

namespace Eclipse.Logbook.Threading
{
    public interface ILogbookTimer: IDisposable
    {
        void Start(Action callback, TimeSpan timeout);
    }
}
