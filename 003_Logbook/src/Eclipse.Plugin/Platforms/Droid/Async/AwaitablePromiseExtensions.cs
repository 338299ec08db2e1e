/*
 * Bridges a callback-style Promise to async/await: GetAsync hands the promise a fresh signal
 * object and awaits the task that signal exposes.
 */
using System.Threading.Tasks;
using Eclipse.Logbook.Async;

namespace Eclipse.Plugin.Async
{
	public static class AwaitablePromiseExtensions
    {
		public static async Task<D> GetAsync<D>(this Promise<D> promise)
        {
            var signal = new AsyncTaskSignal<D>();

            promise.Action(signal);

            return await signal.GetTask();
        }
    }
}
