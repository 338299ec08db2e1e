/*
 * Declares a single operation that pauses the caller for a number of milliseconds.
 */
namespace Eclipse.Plugin.Threading
{
    public interface IThreadHelper
    {
        void Sleep(int ms);
    }
}
