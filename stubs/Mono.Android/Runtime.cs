// Stand-in for the Android/Java libraries (Mono.Android): Android.Runtime, Java.Lang, Java.IO and Java.Util,
// with only the members the app calls, plus StandIn, the settings and the UI-thread queue that a host drives.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;

namespace Android.Runtime
{
	public enum JniHandleOwnership { }

	[AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.Property)]
	public sealed class GeneratedEnumAttribute : Attribute
	{
	}

	public static class ResourceIdManager
	{
		public static void UpdateIdValues()
		{
		}
	}

	/// <summary>
	/// What a host sets and drives: the app's Resource class and resources folder, the data folder, the one UI thread
	/// (a queue the host pumps), the toasts shown, the Wi-Fi names announced and the file the next camera request returns.
	/// </summary>
	public static partial class StandIn
	{
		static readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
		static Thread uiThread;

		/// <summary>The app's Resource class (nested classes Id, Layout, Menu, Drawable, String, Color, Dimension, Styleable, Attribute).</summary>
		public static Type ResourceClass { get; set; }

		/// <summary>The app's Resources folder (layout/, menu/, values/, drawable/).</summary>
		public static string ResourcesFolder { get; set; }

		static string dataFolder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "android-data");

		/// <summary>
		/// The folder standing in for the device's storage: external storage and Pictures under sdcard/, the app's
		/// files (Personal; ApplicationData is its .config/) under data/data/com.prireto.eld/files/, as on Android.
		/// </summary>
		public static string DataFolder
		{
			get { return dataFolder; }
			set
			{
				dataFolder = System.IO.Path.GetFullPath(value);
				var files = System.IO.Path.Combine(dataFolder, "data", "data", "com.prireto.eld", "files");
				System.IO.Directory.CreateDirectory(System.IO.Path.Combine(files, ".config"));
				System.IO.Directory.CreateDirectory(System.IO.Path.Combine(files, ".local", "share"));
				System.Environment.SetEnvironmentVariable("HOME", files);
				System.Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", files);
				System.Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", null);
				System.Environment.SetEnvironmentVariable("XDG_DATA_HOME", null);
			}
		}

		/// <summary>Text of each Toast shown, in order; the host prints and clears it.</summary>
		public static readonly List<string> Toasts = new List<string>();

		/// <summary>Wi-Fi names the WifiManager's scan lists (a host or the ELD stand-in adds to it).</summary>
		public static readonly List<string> WifiNetworks = new List<string>();

		/// <summary>The file the next camera request returns (null: the request is cancelled).</summary>
		public static string NextPhoto { get; set; }

		/// <summary>Errors thrown by work run on the UI thread; a host prints them.</summary>
		public static readonly List<Exception> Errors = new List<Exception>();

		public static bool IsUiThread
		{
			get { return uiThread == null || uiThread == Thread.CurrentThread; }
		}

		/// <summary>Makes the calling thread the UI thread; async continuations on it queue back to it.</summary>
		public static void BecomeUiThread()
		{
			uiThread = Thread.CurrentThread;
			SynchronizationContext.SetSynchronizationContext(new UiSynchronizationContext());
		}

		public static void Post(Action action)
		{
			queue.Add(action);
		}

		public static void RunOnUiThread(Action action)
		{
			if (IsUiThread && uiThread != null)
				Run(action);
			else
				Post(action);
		}

		/// <summary>Runs queued work until nothing new arrives for quietMilliseconds (or maxMilliseconds pass).</summary>
		public static void RunUntilIdle(int quietMilliseconds = 200, int maxMilliseconds = 30000)
		{
			if (uiThread == null)
				BecomeUiThread();
			var end = DateTime.UtcNow.AddMilliseconds(maxMilliseconds);
			Action action;
			do
			{
				while (DateTime.UtcNow < end && queue.TryTake(out action, quietMilliseconds))
					Run(action);
				Android.App.Activity.RunTraversals();
			}
			while (DateTime.UtcNow < end && queue.Count > 0); // a layout posts its selection events: run them and lay out again
		}

		/// <summary>Runs queued work as it arrives for the given time (timers and background work go on meanwhile).</summary>
		public static void RunFor(TimeSpan time)
		{
			if (uiThread == null)
				BecomeUiThread();
			var end = DateTime.UtcNow + time;
			Action action;
			while (true)
			{
				var left = (int)(end - DateTime.UtcNow).TotalMilliseconds;
				if (left <= 0)
					break;
				if (queue.TryTake(out action, left))
					Run(action);
			}
			RunUntilIdle(50);
		}

		static void Run(Action action)
		{
			try
			{
				action();
			}
			catch (Exception e)
			{
				lock (Errors)
					Errors.Add(e);
			}
		}

		class UiSynchronizationContext : SynchronizationContext
		{
			public override void Post(SendOrPostCallback d, object state)
			{
				StandIn.Post(() => d(state));
			}

			public override void Send(SendOrPostCallback d, object state)
			{
				if (IsUiThread)
					d(state);
				else
				{
					using (var done = new ManualResetEventSlim())
					{
						StandIn.Post(() => { try { d(state); } finally { done.Set(); } });
						done.Wait();
					}
				}
			}

			public override SynchronizationContext CreateCopy()
			{
				return this;
			}
		}
	}
}

namespace Java.Lang
{
	public class Object : IDisposable
	{
		bool disposed;

		public Object()
		{
		}

		public Object(IntPtr handle, Android.Runtime.JniHandleOwnership transfer)
		{
			Handle = handle;
		}

		public IntPtr Handle { get; private set; }

		/// <summary>As in Xamarin, Dispose only lets go of the Java peer: the object stays usable.</summary>
		public void Dispose()
		{
			if (disposed)
				return;
			disposed = true;
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
		}

		/// <summary>Wraps a plain .NET value (adapter items, tags) as Xamarin does.</summary>
		internal static Object Wrap(object value)
		{
			return value as Object ?? (value == null ? null : new Holder(value));
		}

		class Holder : Object
		{
			public Holder(object value)
			{
				Value = value;
			}

			public object Value { get; private set; }

			public override string ToString()
			{
				return Value.ToString();
			}
		}
	}

	public class Integer : Object
	{
		readonly int value;

		public Integer(int value)
		{
			this.value = value;
		}

		public int IntValue()
		{
			return value;
		}

		public override string ToString()
		{
			return value.ToString();
		}
	}

	public class Thread : Object
	{
		public static void Sleep(long milliseconds)
		{
			System.Threading.Thread.Sleep((int)milliseconds);
		}
	}
}

namespace Java.IO
{
	public class File : Java.Lang.Object
	{
		public File(string path)
		{
			AbsolutePath = System.IO.Path.GetFullPath(path);
		}

		public File(File parent, string child)
			: this(System.IO.Path.Combine(parent.AbsolutePath, child))
		{
		}

		public string AbsolutePath { get; private set; }

		public bool Exists()
		{
			return System.IO.File.Exists(AbsolutePath) || System.IO.Directory.Exists(AbsolutePath);
		}

		public bool Mkdirs()
		{
			if (Exists())
				return false;
			System.IO.Directory.CreateDirectory(AbsolutePath);
			return true;
		}

		public bool SetReadable(bool readable, bool ownerOnly)
		{
			return true;
		}

		public override string ToString()
		{
			return AbsolutePath;
		}
	}

	public class FileNotFoundException : System.IO.IOException
	{
		public FileNotFoundException(string message)
			: base(message)
		{
		}
	}

	public class FileDescriptor : Java.Lang.Object
	{
		internal string Path { get; set; }
	}
}

namespace Java.Util
{
	public class BitSet : Java.Lang.Object
	{
		readonly HashSet<int> bits = new HashSet<int>();

		public void Set(int index)
		{
			bits.Add(index);
		}
	}
}
