/*
 * Reads and writes whole text files by path.
 */
namespace Eclipse.Logbook.Utilities
{
    public interface IPclAdapter
    {
        string ReadFile(string path);
        void WriteFile(string path, string text);
    }
}
