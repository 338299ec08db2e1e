using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Core;
using System.Linq;

namespace Eclipse.Logbook.Plugin.Compression
{
    public class Zipper : IZipper
    {
        /// <summary>
        /// Zips target files and folders, sets password, and creates new zip file with the filename passed as the first parameter. When a directory
        /// is the target, the strip path will be removed from the start of the filename when packed in the archive.
        /// </summary>
        /// <param name="outPathname">Name of the zip file to create</param>
        /// <param name="password">Archive password</param>
        /// <param name="stripPath">Path removed from the names of the packed entries</param>
        /// <param name="folderOrFiles">Files and folders to compress</param>
        public void Zip(string outPathname, string password, string stripPath, List<string> folderOrFiles)
        {
            // SharpZipLib stream over a new file; any existing file at outPathname is overwritten.
            FileStream fsOut = File.Create(outPathname);
            ZipOutputStream zipStream = new ZipOutputStream(fsOut);

            // Level 3 trades compression ratio for speed.
            zipStream.SetLevel(3); //0-9, 9 being the highest level of compression
            zipStream.Password = password;  // optional. Null is the same as not setting. Required if using AES.

            foreach (String folderOrFile in folderOrFiles)
            {
                if (File.Exists(folderOrFile))
                {
                    //target is a single file
                    CompressFile(folderOrFile, zipStream, stripPath);
                }
                else if (Directory.Exists(folderOrFile))
                {
                    //target is a path
                    CompressFolder(folderOrFile, zipStream, stripPath);
                }
                else
                {
                    // the destination does not exist as a folder or file
                    // see if there is a subfolder match to what was intended
                    // ex. target: MyLogs
                    // ex. target: MyLogs_XyZ <-- Will be packed because of MyLogs*
                    // every sibling folder whose path contains the search string is packed.
                    string dest = folderOrFile.Substring(0, folderOrFile.LastIndexOf(Path.DirectorySeparatorChar));
                    string filter = folderOrFile.Substring(folderOrFile.LastIndexOf(Path.DirectorySeparatorChar) + 1, folderOrFile.Length - folderOrFile.LastIndexOf(Path.DirectorySeparatorChar) - 1).Replace("*", "");
                    foreach (string path in Directory.GetDirectories(dest))
                    {
                        if (path.Contains(filter))
                        {
                            CompressFolder(path, zipStream, stripPath);
                        }
                    }
                }
            }

            // Makes the Close also close the underlying file stream
            zipStream.IsStreamOwner = true;
            zipStream.Close();
        }

        /// <summary>
        /// Add a file to an open stream
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="zipStream"></param>
        private void CompressFile(string filename, ZipOutputStream zipStream, string stripPath)
        {
            // stripPath must be non-empty; string.Replace throws on an empty or null old value.
            FileInfo fi = new FileInfo(filename);

            // Every occurrence of stripPath is removed, not just a leading one. Example:
            // "/data/app/" on "/data/app/logs/a.txt" gives "logs/a.txt".
            ZipEntry entry = new ZipEntry(ZipEntry.CleanName(fi.FullName.Replace(stripPath, "")));
            entry.DateTime = fi.LastWriteTime;

            // Set Size to the unCompressed file size before writing your data.
            entry.Size = fi.Length;

            zipStream.PutNextEntry(entry);

            byte[] buffer = new byte[4096];
            using (FileStream streamReader = File.OpenRead(filename))
            {
                StreamUtils.Copy(streamReader, zipStream, buffer);
            }
            // Closing the entry finalises its data before the next PutNextEntry.
            zipStream.CloseEntry();
        }

        /// <summary>
        /// Recursively add the contents of a folder to an open stream
        /// </summary>
        /// <param name="path"></param>
        /// <param name="zipStream"></param>
        private void CompressFolder(string path, ZipOutputStream zipStream, string stripPath)
        {
            // Files come before subfolders, depth-first. Empty folders add no entry.
            foreach (var file in Directory.GetFiles(path))
            {
                CompressFile(file, zipStream, stripPath);
            }

            foreach (var folder in Directory.GetDirectories(path))
            {
                CompressFolder(folder, zipStream, stripPath);
            }
        }
    }
}
