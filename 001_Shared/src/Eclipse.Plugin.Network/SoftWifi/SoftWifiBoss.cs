using Eclipse.Logbook.Scout.SSID;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Eclipse.Plugin.Network
{
    /// <summary>
    /// Simulated IWifiBoss. Index 0 is the "SoftWifi" internet hotspot, and index 1 is the
    /// simulated truck hotspot once one is on air. connectedTo is a position in AvailableHotspots,
    /// and -1 means disconnected.
    /// </summary>
    public class SoftWifiBoss : IWifiBoss, IDisposable
    {
        private WifiHotspots _availableHotspots;
        private int connectedTo;
        private string _simulatedSsid;
        private bool _isWifiEnabled = true;
        private string _simulatedTruckNumber = "";

        public SoftWifiBoss()
        {
            // connectedTo starts at 0, so a new instance reports itself connected to "SoftWifi".
            createInternetHotspot();
        }

        public void Dispose()
        {
        }

        public bool CanControlWifi
        {
            get { return true; }
        }

        public bool CanDisconnect
        {
            get { return false; }
        }

        public bool IsWifiEnabled
        {
            get { return _isWifiEnabled; }
        }

        public void EnableWifi()
        {
            _isWifiEnabled = true;
        }

        public void DisableWifi()
        {
            _isWifiEnabled = false;
        }

        private void createInternetHotspot()
        {
            _availableHotspots = new WifiHotspots();
           
            _availableHotspots.Add(new WifiHotspot()
            {
                SSID = "SoftWifi",
                SsidLength = 8
            });
        }

        /// <summary>
        /// With a truck simulated and only "SoftWifi" listed, adds the truck SSID as the second
        /// entry. With no truck, rebuilds the list with "SoftWifi" alone. Once two entries exist, a
        /// changed truck SSID is not added until the list has been rebuilt.
        /// </summary>
        public void StartScan()
        {
            if (_availableHotspots.Count < 2 && _simulatedTruckNumber != "")
            {
                _availableHotspots.Add(new WifiHotspot()
                {
                    SSID = _simulatedSsid,
                    SsidLength = (uint)_simulatedSsid.Length
                });
            }
            else if (_simulatedTruckNumber == "")
            {
                createInternetHotspot();
            }
        }

        public WifiHotspots AvailableHotspots
        {
           get { return _availableHotspots; }
        }

        public WifiHotspots RememberedHotspots
        {
            get
            { 
                var rememberedHotspots = new WifiHotspots();

                   rememberedHotspots.Add(new WifiHotspot()
                 {
                     Preferred = true,
                     SSID = "SoftWifi"
                 }   );

                 return rememberedHotspots;
            }
        }

        public bool IsConnected
        {
            get
            {
                if (connectedTo < 0)
                {
                    return false;
                }
                // Reading this getter resets an out-of-range position to 0, so the next read
                // reports connected.
                if (connectedTo > AvailableHotspots.Count - 1)
                {
                    connectedTo = 0;
                    return false;
                }
                return true;
            }
        }

        public WifiHotspot ConnectedTo
        {
            get
            {
                if (IsConnected)
                {
                    // The position follows the dictionary's enumeration order, the same order
                    // TryConnectTo scanned.
                    return AvailableHotspots.ElementAt(connectedTo).Value;
                }
                else
                {
                    return null;
                }
            }
        }

        public WifiConnectionState ConnectionState
        {
            get
            {
                if (!IsConnected)
                {
                    return WifiConnectionState.Disconnected;
                }
                else
                {
                    return WifiConnectionState.Connected;
                }
            }
        }

        /// <summary>
        /// Compares by SSID. On no match, the current connection is left unchanged. A null hotspot
        /// throws.
        /// </summary>
        public bool TryConnectTo(WifiHotspot hotspot)
        {
            var hotspots = AvailableHotspots;
            int iPos = -1;
            for (int i = 0; i < hotspots.Count; i++)
            {
                var item = hotspots.ElementAt(i);
                if (item.Value.SSID == hotspot.SSID)
                {
                    iPos = i;
                }
            }

            if (iPos != -1)
            {
               
                connectedTo = iPos;
            }
            return (iPos != -1);
        }

        public void Disconnect()
        {
            connectedTo = -1;
        }

        public List<string> GetAvailableNetworks()
        {
            return new List<string>{"WIFI"};
        }

        public string CheckInternetConnectionType()
        {
            return "WIFI";
        }

        public bool CheckInternetConnection()
        {
            return IsConnectedToInternet;
        }

        /// <summary>
        /// The flag is ignored.
        /// </summary>
        public void Disconnect(bool forgetCurrentConnection)
        {
            Disconnect();
        }

        public void Forget(WifiHotspot hotspot)
        {
            
        }


        public bool IsScout(WifiHotspot hotspot)
        {
            if (hotspot == null)
            {
                return false;
            }
            
            return SsidHelper.IsScout(hotspot.SSID);
        }


        /// <summary>
        /// Overwrites connectedTo from the list size alone. Reading IsConnectedToInternet,
        /// IsConnectedToScout or CheckInternetConnection therefore undoes any earlier Disconnect or
        /// TryConnectTo.
        /// </summary>
        private void determineConnection()
        {
            if (_availableHotspots.Count == 2)
            {
                connectedTo = 1; //simulate going from the internet hotspot to the EOBR.
            }
            else
            {
                connectedTo = 0;
            }
        }

        public bool IsConnectedToInternet
        {
            get
            {
                determineConnection();
                return connectedTo == 0;
            }
        }

        public bool IsConnectedToScout
        {
            get
            {
                determineConnection();
                return connectedTo == 1;
            }
        }


        public bool HasMultipleInterfaces
        {
            get { return false; }
        }

        public Dictionary<int, string> NetworkInterfaces
        {
            get 
            {
                Dictionary<int, string> interfaces = new Dictionary<int, string>();
                interfaces.Add(0, "Simulated Net Card");
                return interfaces;
            }
        }

        public void SetInterface(int interfaceIndex)
        {

        }
    


        /// <summary>
        /// Takes effect only on the next StartScan.
        /// </summary>
        public void SimulateEobrOnAir(string authority, string carrierNumber, string truckNumber)
        {
            _simulatedTruckNumber = truckNumber;
            _simulatedSsid = SsidHelper.BuildStandardSsid(truckNumber, authority, carrierNumber);
        }

        public void SimulateNoEobrOnAir()
        {
            _simulatedTruckNumber = "";
        }

        /// <summary>
        /// Fixed at -55, which WifiHotspot maps to "Good".
        /// </summary>
        public int RSSI
        {
            get { return -55; }
        }
    }
}
