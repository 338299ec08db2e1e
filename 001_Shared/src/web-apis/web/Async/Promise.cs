using System;

namespace Eclipse.Logbook.Async
{
    /// <summary>
    /// Work that delivers one value through a signal; run it with Execute() or the async extensions.
    /// </summary>
    public class Promise<T>
    {
        public Promise(Action<ISignal<T>> action)
        {
            Action = action;
        }

        public Action<ISignal<T>> Action { get; private set; }

        /// <summary>
        /// Runs the work here and waits for its value.
        /// </summary>
        public T Execute()
        {
            var signal = new TaskSignal<T>();
            Action(signal);
            return signal.Execute(this);
        }
    }

    public interface ISignal<T>
    {
        void Set(T value);
    }
}
