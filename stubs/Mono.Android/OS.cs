// Stand-in for the Android/Java libraries (Mono.Android): Android.OS, Android.Provider, Android.Media, Android.Locations
// and Android.Nfc. Storage folders lie under StandIn.DataFolder; handlers post to the one UI thread.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Runtime;

namespace Android.OS
{
	public interface IParcelable
	{
	}

	public interface IBinder
	{
	}

	public class Binder : Java.Lang.Object, IBinder
	{
	}

	public class Bundle : Java.Lang.Object
	{
		readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public void PutString(string key, string value)
		{
			values[key] = value;
		}

		public string GetString(string key)
		{
			object value;
			return values.TryGetValue(key, out value) ? value as string : null;
		}

		public bool ContainsKey(string key)
		{
			return values.ContainsKey(key);
		}

		public void PutLong(string key, long value)
		{
			values[key] = value;
		}

		public long GetLong(string key)
		{
			object value;
			return values.TryGetValue(key, out value) && value is long ? (long)value : 0;
		}
	}

	/// <summary>External storage is &lt;DataFolder&gt;/sdcard, the data directory &lt;DataFolder&gt;/data.</summary>
	public static class Environment
	{
		public const string DirectoryPictures = "Pictures";

		public static Java.IO.File ExternalStorageDirectory
		{
			get { return Folder("sdcard"); }
		}

		public static Java.IO.File DataDirectory
		{
			get { return Folder("data"); }
		}

		public static Java.IO.File GetExternalStoragePublicDirectory(string type)
		{
			return Folder(System.IO.Path.Combine("sdcard", type));
		}

		static Java.IO.File Folder(string name)
		{
			var path = System.IO.Path.Combine(StandIn.DataFolder, name);
			// Creates the folder on every call, whereas Android returns these paths whether or not
			// they exist yet.
			System.IO.Directory.CreateDirectory(path);
			return new Java.IO.File(path);
		}
	}

	public static class Process
	{
		public static int MyPid()
		{
			return System.Environment.ProcessId;
		}

		/// <summary>Ends the app as Android would, with no lifecycle calls.</summary>
		public static void KillProcess(int pid)
		{
			if (pid == MyPid())
				System.Environment.Exit(0);
		}
	}

	public class Vibrator : Java.Lang.Object
	{
		/// <summary>
		/// Does nothing, whereas Android would vibrate.
		/// </summary>
		public void Vibrate(long milliseconds)
		{
		}
	}

	public class Handler : Java.Lang.Object
	{
		public Handler()
		{
		}

		public bool PostDelayed(Action action, long delayMillis)
		{
			Task.Delay(TimeSpan.FromMilliseconds(delayMillis)).ContinueWith(t => StandIn.Post(action));
			return true;
		}
	}
}

namespace Android.Provider
{
	public static class MediaStore
	{
		public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE";
		public const string ExtraOutput = "output";
	}
}

namespace Android.Media
{
	/// <summary>Plays nothing: a video is prepared and at once complete.</summary>
	public class MediaPlayer : Java.Lang.Object
	{
		IOnCompletionListener completion;

		public void SetOnCompletionListener(IOnCompletionListener listener)
		{
			completion = listener;
		}

		public void SetDataSource(Java.IO.FileDescriptor fd, long offset, long length)
		{
		}

		public void SetDisplay(Android.Views.ISurfaceHolder sh)
		{
		}

		public void Prepare()
		{
		}

		public void Release()
		{
			completion = null;
		}

		public void Start()
		{
			var listener = completion;
			if (listener != null)
				StandIn.Post(() => listener.OnCompletion(this));
		}

		public interface IOnPreparedListener
		{
			void OnPrepared(MediaPlayer mp);
		}

		public interface IOnCompletionListener
		{
			void OnCompletion(MediaPlayer mp);
		}
	}
}

namespace Android.Locations
{
	public enum Accuracy { Fine = 1 }

	public enum Availability { }

	public class Criteria : Java.Lang.Object
	{
		public Accuracy Accuracy { get; set; }
	}

	public class Location : Java.Lang.Object
	{
		public double Latitude { get; set; }
		public double Longitude { get; set; }
	}

	public interface ILocationListener
	{
		void OnLocationChanged(Location location);
		void OnProviderDisabled(string provider);
		void OnProviderEnabled(string provider);
		void OnStatusChanged(string provider, Availability status, Android.OS.Bundle extras);
	}

	/// <summary>The phone has no location provider: the truck's position comes from the ELD.</summary>
	public class LocationManager : Java.Lang.Object
	{
		public IList<string> GetProviders(Criteria criteria, bool enabledOnly)
		{
			return new List<string>();
		}

		public void RequestLocationUpdates(string provider, long minTime, float minDistance, ILocationListener listener)
		{
		}

		public void RemoveUpdates(ILocationListener listener)
		{
		}
	}

	public class Address : Java.Lang.Object
	{
		public string Locality { get; set; }
		public string AdminArea { get; set; }
	}

	public class Geocoder : Java.Lang.Object
	{
		public Geocoder(Android.Content.Context context)
		{
		}

		public Task<IList<Address>> GetFromLocationAsync(double latitude, double longitude, int maxResults)
		{
			// Always an empty list, whereas Android's Geocoder looks the position up.
			return Task.FromResult<IList<Address>>(new List<Address>());
		}
	}
}

namespace Android.Nfc
{
	// HomeActivity imports this namespace and uses none of it; the one type keeps the namespace in being.
	public class NfcAdapter : Java.Lang.Object
	{
	}
}
