/*
 * Declares text file storage where each file is addressed by a filename and folder pair, covering
 * write, append, read, delete, copy and listing.
 */
using System.Collections.Generic;

namespace Eclipse.Plugin.FileSystem
{
    public interface ILocalFile
    {
        void Write(string filename, string folder, string content);

        void Append(string filename, string folder, string content);

        string ReadOrDefault(string filename, string folder);

        string Read(string filename, string folder);

        void Delete(string filename, string folder);

        void DeleteDirectory(string folder);

        /// <summary>
        /// Takes a wildcard pattern instead of a folder, unlike the other members.
        /// </summary>
        string[] GetDirectories(string wildcard);

        bool Exists(string filename, string folder);

        bool DirectoryExists(string folder);

        string GetLatestFilename(string folder);

        /// <summary>
        /// Puts each folder before its filename, the reverse of the other members' argument order.
        /// </summary>
        void Copy(string fromFolder, string fromFilename, string toFolder, string toFilename);

        string GetRootFolderPath();
        IList<string> GetFilenames(string folder);
    }
}
