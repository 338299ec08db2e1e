/*
 * Queries and controls Wi-Fi and connectivity on Android, using a WifiManager fetched lazily from
 * the application context and reused until Dispose. Hotspots are matched by SSID. Android stores
 * configured SSIDs wrapped in double quotes, so lookups wrap the plain SSID in quotes before
 * comparing and ConnectedTo strips them. ConnectivityManager and TelephonyManager are fetched on
 * each call. Internet and scout status combine an active network with whether the connected SSID
 * is a scout name.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using Android.Net;
using Android.Net.Wifi;
using Android.Telephony;
using Android.App;
using Android.Content;
using System.Linq;

namespace Eclipse.Plugin.Network
{
	public class WifiBoss: IWifiBoss, IDisposable
	{
		/// <summary>
		/// Null until the WifiManager property is first used; Dispose resets it, so the next access
		/// fetches a new one.
		/// </summary>
		WifiManager wifiManager;

		public WifiBoss()
		{
			wifiManager = null;
		}

		public void Dispose()
		{
			wifiManager?.Dispose();
			wifiManager = null;
		}

		public bool CanControlWifi
		{
			get
			{
				return true;
			}
		}

		public bool CanDisconnect
		{
			get
			{
				return true;
			}
		}

		public void StartScan()
		{
			// Only requests a scan; AvailableHotspots reads whatever results Android currently
			// holds.
			WifiManager.StartScan();
		}

		private WifiManager WifiManager
		{
			get
			{
				if (this.wifiManager == null)
				{
					this.wifiManager = (WifiManager)Android.App.Application.Context.GetSystemService(Android.App.Application.WifiService);
				}

				return this.wifiManager;
			}
		}

		public WifiHotspots AvailableHotspots
		{
			get
			{
				var wifiSpots = new WifiHotspots();

				// The raw ScanResult and its type are kept for callers that need more than the
				// SSID.
				foreach (ScanResult scanResult in WifiManager.ScanResults)
				{
					wifiSpots.Add(new WifiHotspot
					{
						SSID = scanResult.Ssid,
						RawData = scanResult,
						RawDataType = scanResult.GetType()
					});
				}

				return wifiSpots;
			}
		}

		public WifiHotspots RememberedHotspots
		{
			get
			{
				var records = new WifiHotspots();

				foreach (WifiConfiguration wifiConfig in WifiManager.ConfiguredNetworks)
				{
					// Keyed by the stored SSID, which still carries Android's surrounding quotes.
					records.Add(wifiConfig.Ssid, new WifiHotspot
					{
						SSID = wifiConfig.Ssid,
						RawData = wifiConfig,
						RawDataType = wifiConfig.GetType()
					});
				}

				return records;
			}

		}

		public bool IsConnected
		{
			get
			{
				var info = WifiManager.ConnectionInfo;
				// Only the Completed supplicant state counts as connected; associating or scanning
				// states do not.
				var isConnected = info.SupplicantState == SupplicantState.Completed;
				// The Java-backed WifiInfo wrapper is disposed once it has been read.
				info.Dispose();
				return isConnected;
			}
		}

		public WifiHotspot ConnectedTo
		{
			get
			{
				if (!IsConnected) return null;

				var info = WifiManager.ConnectionInfo;
				var networkSsid = info.SSID;
				// Example: "Depot" with quotes becomes Depot; an unquoted SSID is left unchanged.
				if (networkSsid.StartsWith("\""))
				{
					networkSsid = networkSsid.TrimStart('"');
					networkSsid = networkSsid.TrimEnd('"');
				}

				var hotspot = new WifiHotspot
				{
					SSID = networkSsid,
					RawData = info,
					RawDataType = info.GetType(),
					Preferred = true
				};
				info.Dispose();
				return hotspot;
			}
		}

		public WifiConnectionState ConnectionState
		{
			get
			{
				// Each listed supplicant state maps to its counterpart, and any state not listed
				// falls to Other.
				var s = WifiManager.ConnectionInfo.SupplicantState;

				if (s == SupplicantState.Associated)
				{
					return WifiConnectionState.Associated;
				}
				else if (s == SupplicantState.Associating)
				{
					return WifiConnectionState.Associating;
				}
				else if (s == SupplicantState.Completed)
				{
					return WifiConnectionState.Connected;
				}
				else if (s == SupplicantState.Disconnected)
				{
					return WifiConnectionState.Disconnected;
				}
				else if (s == SupplicantState.Dormant)
				{
					return WifiConnectionState.Dormant;
				}
				else if (s == SupplicantState.Inactive)
				{
					return WifiConnectionState.Inactive;
				}
				else if (s == SupplicantState.Scanning)
				{
					return WifiConnectionState.Scanning;
				}
				else if (s == SupplicantState.Uninitialized)
				{
					return WifiConnectionState.Uninitalized;
				}
				else
				{
					return WifiConnectionState.Other;
				}
			}
		}

		public bool IsWifiEnabled
		{
			get
			{
				return WifiManager.IsWifiEnabled;
			}
		}

		public void EnableWifi()
		{
			WifiManager.SetWifiEnabled(true);
		}

		public void DisableWifi()
		{
			WifiManager.SetWifiEnabled(false);
		}

		public bool TryConnectTo(WifiHotspot hotspot)
		{
			var conf = new WifiConfiguration();
			// Quoted in the form Android uses for stored SSIDs.
			conf.Ssid = "\"" + hotspot.SSID + "\"";

			var wifiConfigs = WifiManager.ConfiguredNetworks;
			var alreadyPresent = false;
			foreach (var wifiSsid in wifiConfigs)
			{
				// A saved network with this SSID is reused: disconnect, enable it with
				// attemptConnect set so the others are disabled, then reconnect.
				if (wifiSsid.Ssid != null && wifiSsid.Ssid == "\"" + hotspot.SSID + "\"")
				{
					WifiManager.Disconnect();
					WifiManager.EnableNetwork(wifiSsid.NetworkId, true);
					WifiManager.Reconnect();
					alreadyPresent = true;
					break;
				}
			}

			if (!alreadyPresent)
			{
				// A network not yet saved is added as an open network with no key management, then
				// enabled.
				conf.AllowedKeyManagement.Set((int)KeyManagementType.None);
				WifiManager.EnableNetwork(WifiManager.AddNetwork(conf), true);
			}

			// True means the network was already saved, not that the connection succeeded.
			return alreadyPresent;
		}

		public void Disconnect()
		{
			WifiManager.Disconnect();
		}

		public bool HasCellular
		{
			get
			{
				var tMan = ((TelephonyManager)Android.App.Application.Context.GetSystemService(Context.TelephonyService));
					// A device without a telephony radio reports PhoneType.None.
					return tMan.PhoneType != PhoneType.None;

			}
		}

		public List<string> GetAvailableNetworks()
		{
			var connectivityManager = (ConnectivityManager)Android.App.Application.Context.GetSystemService(Context.ConnectivityService);
			return connectivityManager.GetAllNetworkInfo()
				.Where(network => network.IsAvailable)
				.Select(network => network.TypeName)
				.ToList();
		}

		public string CheckInternetConnectionType()
		{
			var connectivityManager = (ConnectivityManager)Android.App.Application.Context.GetSystemService(Context.ConnectivityService);
			var wifiInfo = connectivityManager.GetNetworkInfo(ConnectivityType.Wifi);
			var mobileInfo = connectivityManager.GetNetworkInfo(ConnectivityType.Mobile);
			
			var status = "";
			// Wi-Fi takes precedence over mobile; otherwise the result is the active network's
			// type name, or NONE when there is no active network.
			if (wifiInfo.IsConnected)
				status = "WIFI";
			else if (mobileInfo != null && mobileInfo.IsConnected)
				status = "MOBILE";
			else if (connectivityManager.ActiveNetworkInfo == null)
				status = "NONE";
			else
				status = connectivityManager.ActiveNetworkInfo.TypeName;
			
			return status;
		}
		
		public bool CheckInternetConnection()
		{
			var connectivityManager = (ConnectivityManager)Android.App.Application.Context.GetSystemService(Context.ConnectivityService);
			if(connectivityManager.ActiveNetworkInfo == null)
				return false;
			// if state is connected return true
			return connectivityManager.ActiveNetworkInfo.IsConnectedOrConnecting;

		}

		public void Disconnect(bool forgetCurrentConnection)
		{
			// Does nothing when not connected; only a saved network matching the current SSID is
			// disconnected and, if asked, removed.
			var currentSsid = ConnectedTo;
			if(currentSsid == null)
				return;

			var wifiConfigs = WifiManager.ConfiguredNetworks;

			foreach (var wifiSsid in wifiConfigs)
			{
				if (wifiSsid.Ssid != null && wifiSsid.Ssid == "\"" + currentSsid.SSID + "\"")
				{
					WifiManager.Disconnect();
					if (forgetCurrentConnection)
					{
						WifiManager.RemoveNetwork (wifiSsid.NetworkId);
					}

					break;
				}
			}
		}

		public void Forget (WifiHotspot hotspot)
		{
			var wifiConfigs = WifiManager.ConfiguredNetworks;

			foreach (var wifiSsid in wifiConfigs)
			{
				if (wifiSsid.Ssid != null && wifiSsid.Ssid == "\"" + hotspot.SSID + "\"")
				{
					WifiManager.RemoveNetwork (wifiSsid.NetworkId);
					break;
				}
			}
		}

		public bool IsScout(WifiHotspot hotspot)
		{
			if (hotspot == null)
			{
				return false;
			}

			// Case-insensitive prefix check, so for example eld-123 counts as a scout.
			var upper = hotspot.SSID.ToUpper();

			return upper.StartsWith("EOBR") || upper.StartsWith("ELD");
		}

		public bool IsConnectedToInternet
		{
			get
			{
				var result = false;
				// True only for an active connection whose Wi-Fi SSID is not a scout; an active
				// network without a Wi-Fi connection gives false.
				if (CheckInternetConnection ()) 
				{
					if (ConnectedTo == null) {
						return false;
					}
					result = !Eclipse.Logbook.Scout.SSID.SsidHelper.IsScout (ConnectedTo.SSID);
				}
				return result;
			}
		}

		public bool IsConnectedToScout
		{
			get
			{
				var result = false;
				// Same checks as IsConnectedToInternet, with the scout test inverted.
				if (CheckInternetConnection ()) 
				{
					if (ConnectedTo == null) {
						return false;
					}
					result = Eclipse.Logbook.Scout.SSID.SsidHelper.IsScout (ConnectedTo.SSID);
				}
				return result;
			}
		}

		public bool HasMultipleInterfaces
		{
			get
			{
				return false;
			}
		}

		public Dictionary<int, string> NetworkInterfaces
		{
			get
			{
				var networkInterfaces = new Dictionary<int, string> ();
				return networkInterfaces;
			}
		}

		public void SetInterface (int interfaceIndex)
		{
			
		}

		public void SimulateEobrOnAir (string authority, string carrierNumber, string truckNumber)
		{
		}
		public void SimulateEobrOnAir(string truckNumber)
		{
		}
		public void SimulateNoEobrOnAir()
		{
		}

		public int RSSI
		{
			get
			{
				return -55;
			}
		}
	}
}
