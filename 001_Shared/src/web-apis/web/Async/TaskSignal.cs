using System.Threading.Tasks;

namespace Eclipse.Logbook.Async
{
    /// <summary>
    /// The signal a promise's work sets; Execute waits for the value.
    /// </summary>
    public class TaskSignal<T> : ISignal<T>
    {
        protected readonly TaskCompletionSource<T> source = new TaskCompletionSource<T>();

        public void Set(T value)
        {
            source.TrySetResult(value);
        }

        public T Execute(Promise<T> promise)
        {
            return source.Task.Result;
        }
    }

    /// <summary>
    /// The signal to await: GetTask completes when the value is set.
    /// </summary>
    public class AsyncTaskSignal<T> : TaskSignal<T>
    {
        public Task<T> GetTask()
        {
            return source.Task;
        }
    }
}
