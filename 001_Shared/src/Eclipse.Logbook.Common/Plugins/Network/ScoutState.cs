using Eclipse.Logbook.Scout.SSID;
using System.Collections.Generic;

namespace Eclipse.Plugin.Network
{
    public class ScoutState
    {
        public bool TryOnAnyConnection { get; set; }
        public bool IsConnected { get; set; }
        public bool IsConnectedToAnyScout { get; set; }
        public bool IsConnectedToCorrectScout { get; set; }
        public bool IsConnectedToInternet { get; set; }
        public WifiHotspot ConnectedTo { get; set; }
        public WifiConnectionState ConnectionState { get; set; }

        /// <summary>
        /// User-facing status text. Several states share one message, and any value not listed
        /// falls through to "Please wait.".
        /// </summary>
        public string PrettyConnectionState
        {
            get
            {
                switch (ConnectionState)
                {
                    case WifiConnectionState.Scanning:
                        return "Scanning.";
                    case WifiConnectionState.Authenticating:
                        return "Searching.";
                    case WifiConnectionState.Associated:
                        return "Searching.";
                    case WifiConnectionState.Associating:
                        return "Searching.";
                    case WifiConnectionState.Other:
                        return "Please wait.";
                    case WifiConnectionState.Inactive:
                        return "Please enable Wi-Fi for this device. It is inactive.";
                    case WifiConnectionState.InterfaceDisabled:
                        return "Please enable Wi-Fi for this device. It is inactive.";
                    case WifiConnectionState.Disconnected:
                        return "Not connected.";
                    case WifiConnectionState.Dormant:
                        return "Not connected.";
                    case WifiConnectionState.Uninitalized:
                        return "Searching.";
                    // When connected but not to the internet, the text names the truck parsed from
                    // the SSID. With no ConnectedTo the number is empty.
                    case WifiConnectionState.Connected:
                        if (IsConnectedToInternet)
                        {
                            return "Still connected to internet.";
                        }
                        else
                        {
                            return "Synching with truck " + TruckNumber + "...";
                        }
                }
                return "Please wait.";
            }
        }

        public Dictionary<string, WifiHotspot> VisibleScouts { get; set; }

        public string TruckNumber
        {
            get
            {
                if (ConnectedTo == null)
                {
                    // Empty rather than null, so the status text never contains "null".
                    return "";
                }
                return SsidHelper.ParseTruckNumber(ConnectedTo.SSID);
            }
        }

        /// <summary>
        /// Starts with an empty VisibleScouts and TryOnAnyConnection on. All other flags default to
        /// false and ConnectedTo to null.
        /// </summary>
        public ScoutState()
        {
            VisibleScouts = new Dictionary<string, WifiHotspot>();
            TryOnAnyConnection = true;
        }

    }
}
