/*
 * Runs the promise's action on a thread-pool thread with a fresh TaskSignal, then passes the
 * signal's Execute result to the callback on that same thread.
 */
using System;
using System.Threading;

namespace Eclipse.Logbook.Async
{
    public static class ThreadPoolPromiseExtensions
    {
        public static void ExecuteAsync<D>(this Promise<D> promise, Action<D> callback)
        {
            ThreadPool.QueueUserWorkItem(obj =>
            {

                var signal = (obj as TaskSignal<D>);
                promise.Action.Invoke(signal);
                callback.Invoke(signal.Execute(promise));
            }, new TaskSignal<D>());
        }
    }
}
