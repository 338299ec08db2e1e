/*
 * The logging contract: tagged messages at four levels, named tasks that are started and ended,
 * debug categories to add, and a reset of the log file.
 */
namespace Eclipse.Plugin.Logging
{
    public interface ILogger
    {
        void Debug(string tag, string message);

        void Info(string tag, string message);

        void Warning(string tag, string message);

        void Error(string tag, string message);

        void StartTask(string taskName, string category, bool showMessageOnStart);

        void StartTask(string taskName);

        void EndTask(string taskName);

        void AddDebugCategory(string category);

        void ResetLogFile();
    }
}
