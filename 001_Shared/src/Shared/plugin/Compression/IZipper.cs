/*
 * Zips a list of files or folders to an output path, given a password and a strip path.
 */
using System.Collections.Generic;
using Eclipse.Logbook.Configuration;

namespace Eclipse.Logbook.Plugin.Compression
{
    public interface IZipper
    {
        void Zip(string outPathname, string password, string stripPath, List<string> folderOrFiles);
    }
}
