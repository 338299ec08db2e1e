/*
 * Reads, writes and lists files under a root directory, addressing each file by a folder and a
 * filename relative to that root. The root comes from the static RootDirectory when it is set, and
 * otherwise from the user's ApplicationData folder; it is looked up again on every call. Write,
 * Append and Copy create the target folder first. Read lets a missing file throw, while
 * ReadOrDefault and Delete check for existence first.
 */
using System.IO;
using System.Linq;
using System.Collections.Generic;

namespace Eclipse.Plugin.FileSystem
{
	public class LocalFile : ILocalFile
	{
		static string rootDataPath;

		public static string RootDirectory {
			get {
				return rootDataPath;
			}
			// Setting the root also creates it on disk, and the value is shared by all instances.
			set {
				rootDataPath = value;
				System.IO.Directory.CreateDirectory (rootDataPath);
			}
		}
		string GetPath (string folder, string filename)
		{
			return Path.Combine (GetRootFolderPath (), folder, filename);
		}

		string GetPath (string folder)
		{
			// The trailing slash lets GetFilenames strip this prefix from full paths and leave
			// bare filenames.
			return Path.Combine (GetRootFolderPath (), folder) + "/";
		}

		void ForcePath (string path)
		{
			if (!Directory.Exists (path)) {
				Directory.CreateDirectory (path);
			}
		}

		public void Write (string filename, string folder, string content)
		{
			this.ForcePath (GetPath (folder));

			// File.CreateText replaces any existing content of the file.
			using (StreamWriter writer = File.CreateText (GetPath (folder, filename))) {			
				writer.Write (content);
			}
		}

		public void Append (string filename, string folder, string content)
		{
			this.ForcePath (GetPath (folder));
			using (StreamWriter writer = File.AppendText (GetPath (folder, filename))) {			
				writer.Write (content);
			}
		}

		public string ReadOrDefault (string filename, string folder)
		{
			// A missing file reads as an empty string.
			if (!Exists (filename, folder)) {
				return string.Empty;
			}

			return Read (filename, folder);
		}

		public string Read (string filename, string folder)
		{
			using (StreamReader reader = File.OpenText (GetPath (folder, filename))) {
				return reader.ReadToEnd ();
			}
		}

		public void Delete (string filename, string folder)
		{
			if (!Exists (filename, folder)) {
				return;
			}

			File.Delete (GetPath (folder, filename));
		}

		public void DeleteDirectory (string folder)
		{
			var tempPath = GetPath (folder);

			if (Directory.Exists (tempPath)) {
				// Recursive delete removes the folder together with all of its contents.
				Directory.Delete (tempPath, true);
			}
		}

		public string[] GetDirectories(string wildcard)
		{
			return Directory.GetDirectories (GetRootFolderPath (), wildcard);
		}

		public bool Exists (string filename, string folder)
		{
			return File.Exists (GetPath (folder, filename));
		}

		public bool DirectoryExists (string folder)
		{
			return Directory.Exists (GetPath (folder));
		}

		public string GetLatestFilename (string folder)
		{
			// Picks the newest file by last write time, and an empty folder gives an empty string.
			// A missing folder makes GetFiles throw.
			var item = Directory.GetFiles (GetPath (folder))
				.Select (each => new FileInfo (each))
				.OrderByDescending (each => each.LastWriteTime)
				.FirstOrDefault ();

			return (item == null ? string.Empty : item.Name);
		}

		public void Copy (string fromFolder, string fromFilename, string toFolder, string toFilename)
		{
			this.ForcePath (GetPath (toFolder));
			// File.Copy without the overwrite flag throws if the target file already exists.
			File.Copy (GetPath (fromFolder, fromFilename), GetPath (toFolder, toFilename));
		}

		public string GetRootFolderPath ()
		{
			if (!string.IsNullOrEmpty (LocalFile.RootDirectory)) {
				return LocalFile.RootDirectory;
			}

			return System.Environment.GetFolderPath (System.Environment.SpecialFolder.ApplicationData);
		}

		public IList<string> GetFilenames (string folder)
		{
			if (!Directory.Exists (GetPath (folder))) {
				return new List<string>();
			}

			// Example: with root /data and folder logs the prefix is /data/logs/, so
			// /data/logs/a.txt becomes a.txt.
			return Directory
				.GetFiles (GetPath (folder))
				.Select (file => file.Replace (GetPath (folder), ""))
				.ToList ();
		}
	}
}
