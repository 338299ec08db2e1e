/*
 * Logs to the Android log and also writes each message, prefixed with its level, to a text file at
 * the root of external storage. The file write happens when the message's tag is an enabled debug
 * category or when the category list holds all. It also times named tasks: StartTask records a
 * start time per name, and EndTask logs the elapsed time under the timers tag and forgets the
 * name. Task times and file access are guarded by separate locks.
 */
using System;
using System.Collections.Generic;
using Android.Util;
using Android.OS;
using System.IO;

namespace Eclipse.Plugin.Logging
{
	public class Logger : ILogger {
    /// <summary>
    /// Maps each task name to its start time; a name restarted before it ends has its time
    /// overwritten.
    /// </summary>
    private readonly Dictionary<string, DateTime> taskStartLookup = new Dictionary<string, DateTime>();
    
    /// <summary>
    /// Entries are compared against lowercased tags, so an entry must be lowercase to match.
    /// </summary>
    public List<string> debugCategories;

    public Logger()
		{
			debugCategories = new List<string>();
			debugCategories.Add ("");
			AddDebugCategory ("comm");
		}

		public void Debug(string tag, string message)
		{
			Log.Debug (tag, message);
			WriteToFile(tag, "Debug - " + message);
		}

		public void Info(string tag, string message)
		{
			Log.Info (tag, message);
			WriteToFile(tag, "Info - " + message);
		}

		public void Warning(string tag, string message)
		{
			Log.Warn (tag, message);
			WriteToFile(tag, "Warning - " + message);
		}

		public void Error(string tag, string message)
		{
			Log.Error (tag, message);
			WriteToFile(tag, "Error - " + message);
		}

			/// <summary>
			/// Serialises appends to the log file and its deletion.
			/// </summary>
			private object locker = new object();

		public void StartTask (string taskName, string category, bool showMessageOnStart)
		{
			lock (this.taskStartLookup) {
				if (this.taskStartLookup.ContainsKey (taskName)) {
					this.taskStartLookup [taskName] = DateTime.Now;
				} else {
					this.taskStartLookup.Add (taskName, DateTime.Now);
				}
			}

			if (showMessageOnStart) {
				this.Debug (category, taskName + " start...");
			}
		}

		public void StartTask (string taskName)
		{
			this.StartTask (taskName, "", false);
		}

		public void EndTask (string taskName)
		{
			lock (this.taskStartLookup) {
				if (!this.taskStartLookup.ContainsKey (taskName)) {
					return;
				}
			
				// Example: a start at 10:00:00 and an end at 10:00:02.5 logs 00:00:02.5000000.
				var timeSpan = DateTime.Now - taskStartLookup [taskName];

				// This line reaches the file only if timers or all is an enabled category.
				this.Debug ("timers", taskName + " took: " + timeSpan.ToString ());

				// Because the entry is removed, a second EndTask for the same name logs nothing.
				this.taskStartLookup.Remove (taskName);
			}
		}

		public void AddDebugCategory(string category)
		{
			debugCategories.Add (category);
		}

		public void ResetLogFile()
		{
			lock (locker) {
				var path = Android.OS.Environment.ExternalStorageDirectory.AbsolutePath;
				// Same path that WriteToFile appends to, so this clears the written log.
				path = System.IO.Path.Combine (path, "PrireToEldDebugLog.txt");
				if (System.IO.File.Exists (path)) {
					System.IO.File.Delete (path);
				}
			}
		}

		private void WriteToFile(string message)
		{
			WriteToFile ("", message);
		}

		private void WriteToFile(string category, string message)
		{
			lock (locker)
			{
				// The tag is lowercased before the check, so a tag Comm matches the comm category.
				if (debugCategories.Contains (category.ToLower ()) || debugCategories.Contains ("all")) {
					var path = Android.OS.Environment.ExternalStorageDirectory.AbsolutePath;
					string filePath = System.IO.Path.Combine (path, "PrireToEldDebugLog.txt");
					// Opens in append mode and creates the file when it is absent.
					using (StreamWriter writer = new StreamWriter (filePath, true)) {
						writer.WriteLine (message);
					}
				}
			}
		}
	}
}
