// Stand-in for the Android/Java libraries (Mono.Android): Android.Net, Android.Net.Wifi and Android.Telephony.
// A Wi-Fi scan lists this machine's network and StandIn.WifiNetworks, and joining one of them succeeds; this machine's network
// counts as connected Wi-Fi while Wi-Fi is on and no other is joined; ConnectivityManager reports Wi-Fi connected while it is on.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Runtime;

namespace Android.Net
{
	public enum ConnectivityType { Mobile = 0, Wifi = 1 }

	public class Uri : Java.Lang.Object, Android.OS.IParcelable
	{
		public string Path { get; private set; }

		/// <summary>The content:// form a FileProvider hands out for the file at Path (null for a file:// URI).</summary>
		internal string Content { get; set; }

		public static Uri FromFile(Java.IO.File file)
		{
			return new Uri { Path = file.AbsolutePath };
		}

		internal static Uri FromContent(string authority, Java.IO.File file)
		{
			return new Uri { Path = file.AbsolutePath, Content = "content://" + authority + "/files/" + System.IO.Path.GetFileName(file.AbsolutePath) };
		}

		public override string ToString()
		{
			return Content ?? "file://" + Path;
		}
	}

	public class NetworkInfo : Java.Lang.Object
	{
		public string TypeName { get; internal set; }
		public bool IsAvailable { get; internal set; }
		public bool IsConnected { get; internal set; }
		public bool IsConnectedOrConnecting { get { return IsConnected; } }
	}

	public class ConnectivityManager : Java.Lang.Object
	{
		static readonly NetworkInfo mobile = new NetworkInfo { TypeName = "MOBILE" };

		/// <summary>Wi-Fi as the WifiManager has it: while it is on, this machine's network or the joined one is connected.</summary>
		static NetworkInfo Wifi
		{
			get
			{
				var enabled = new Wifi.WifiManager().IsWifiEnabled;
				return new NetworkInfo { TypeName = "WIFI", IsAvailable = enabled, IsConnected = enabled };
			}
		}

		public NetworkInfo ActiveNetworkInfo
		{
			get { return Wifi.IsConnected ? Wifi : null; }
		}

		public NetworkInfo[] GetAllNetworkInfo()
		{
			return new[] { mobile, Wifi };
		}

		public NetworkInfo GetNetworkInfo(ConnectivityType networkType)
		{
			return networkType == ConnectivityType.Wifi ? Wifi : mobile;
		}
	}
}

namespace Android.Net.Wifi
{
	public enum KeyManagementType { None = 0 }

	public sealed class SupplicantState : Java.Lang.Object
	{
		readonly string name;

		SupplicantState(string name)
		{
			this.name = name;
		}

		public static readonly SupplicantState Associated = new SupplicantState("ASSOCIATED");
		public static readonly SupplicantState Associating = new SupplicantState("ASSOCIATING");
		public static readonly SupplicantState Completed = new SupplicantState("COMPLETED");
		public static readonly SupplicantState Disconnected = new SupplicantState("DISCONNECTED");
		public static readonly SupplicantState Dormant = new SupplicantState("DORMANT");
		public static readonly SupplicantState Inactive = new SupplicantState("INACTIVE");
		public static readonly SupplicantState Scanning = new SupplicantState("SCANNING");
		public static readonly SupplicantState Uninitialized = new SupplicantState("UNINITIALIZED");

		public override string ToString()
		{
			return name;
		}
	}

	public class ScanResult : Java.Lang.Object
	{
		public string Ssid { get; internal set; }
	}

	public class WifiConfiguration : Java.Lang.Object
	{
		public string Ssid { get; set; }
		public int NetworkId { get; internal set; } = -1;
		public Java.Util.BitSet AllowedKeyManagement { get; } = new Java.Util.BitSet();
	}

	public class WifiInfo : Java.Lang.Object
	{
		public string SSID { get; internal set; }
		public SupplicantState SupplicantState { get; internal set; }
	}

	/// <summary>Scans list this machine's network and StandIn.WifiNetworks; enabling a configured network that is listed connects to it.</summary>
	public class WifiManager : Java.Lang.Object
	{
		/// <summary>This machine's network: the Wi-Fi the device is on while it has joined no other.</summary>
		public static readonly string MachineNetwork = Environment.MachineName;

		static readonly List<WifiConfiguration> configured = new List<WifiConfiguration>();
		static WifiConfiguration connected;
		static bool enabled = true;
		static int nextId;

		public bool IsWifiEnabled
		{
			get { return enabled; }
		}

		public bool SetWifiEnabled(bool value)
		{
			enabled = value;
			if (!value)
				connected = null;
			return true;
		}

		public bool StartScan()
		{
			return enabled;
		}

		public IList<ScanResult> ScanResults
		{
			get
			{
				lock (StandIn.WifiNetworks)
					return enabled ? new[] { MachineNetwork }.Concat(StandIn.WifiNetworks).Select(s => new ScanResult { Ssid = s }).ToList() : new List<ScanResult>();
			}
		}

		public IList<WifiConfiguration> ConfiguredNetworks
		{
			get
			{
				lock (configured)
					return configured.ToList();
			}
		}

		public WifiInfo ConnectionInfo
		{
			get
			{
				var network = connected;
				return network == null
					? (enabled ? new WifiInfo { SSID = "\"" + MachineNetwork + "\"", SupplicantState = SupplicantState.Completed } : new WifiInfo { SSID = "<unknown ssid>", SupplicantState = SupplicantState.Inactive })
					: new WifiInfo { SSID = network.Ssid, SupplicantState = SupplicantState.Completed };
			}
		}

		public int AddNetwork(WifiConfiguration config)
		{
			lock (configured)
			{
				config.NetworkId = nextId++;
				configured.Add(config);
				return config.NetworkId;
			}
		}

		public bool RemoveNetwork(int netId)
		{
			lock (configured)
			{
				if (connected != null && connected.NetworkId == netId)
					connected = null;
				return configured.RemoveAll(c => c.NetworkId == netId) > 0;
			}
		}

		public bool EnableNetwork(int netId, bool disableOthers)
		{
			lock (configured)
			{
				var network = configured.FirstOrDefault(c => c.NetworkId == netId);
				if (network == null || !enabled)
					return false;
				var ssid = (network.Ssid ?? "").Trim('"');
				if (ScanResults.Any(result => result.Ssid == ssid))
					connected = network;
				return true;
			}
		}

		public bool Disconnect()
		{
			connected = null;
			return true;
		}

		public bool Reconnect()
		{
			return true;
		}
	}
}

namespace Android.Telephony
{
	public enum PhoneType { None = 0 }

	/// <summary>The device has no phone.</summary>
	public class TelephonyManager : Java.Lang.Object
	{
		public PhoneType PhoneType
		{
			get { return PhoneType.None; }
		}
	}
}
