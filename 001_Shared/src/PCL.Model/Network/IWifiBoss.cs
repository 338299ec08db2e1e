using System.Collections.Generic;

namespace Eclipse.Plugin.Network
{
    /// <summary>
    /// Interface for WiFi access.
    /// </summary>
    public interface IWifiBoss
    {
        bool CanControlWifi { get; }
        bool CanDisconnect { get; }
        bool IsWifiEnabled { get; }
        void EnableWifi();
        void DisableWifi();

        void StartScan();
        WifiHotspots AvailableHotspots { get; }
        WifiHotspots RememberedHotspots { get; }

        bool IsConnected { get; }

        WifiHotspot ConnectedTo { get; }
        WifiConnectionState ConnectionState { get; }
        bool TryConnectTo(WifiHotspot hotspot);
        void Disconnect();
        List<string> GetAvailableNetworks();
        string CheckInternetConnectionType();
        bool CheckInternetConnection();
        void Disconnect(bool forgetCurrentConnection);
        void Forget(WifiHotspot hotspot);

        bool IsScout(WifiHotspot hotspot);
        bool IsConnectedToInternet { get; }
        bool IsConnectedToScout { get; }
        bool HasMultipleInterfaces { get; }
        Dictionary<int, string> NetworkInterfaces { get; }

        void SetInterface(int interfaceIndex);

        void SimulateEobrOnAir(string authority, string carrierNumber, string truckNumber);
        void SimulateNoEobrOnAir();

        int RSSI { get; }
    }

    /// <summary>
    /// Values are explicit and not consecutive, so keep them as they are when adding members.
    /// </summary>
    public enum WifiEapType
    {
        MD5 = 4,
        /// <summary>
        /// Default and TLS are both 13, so they are one value. A switch cannot list both as cases,
        /// and a name lookup for 13 may return either.
        /// </summary>
        Default = 13,
        TLS = 13,
        PEAP = 25,
        MSCHAPv2 = 26
    }


    /// <summary>
    /// Members take implicit values in order from zero, so Uninitalized is the value of an unset
    /// field. Inserting or reordering members changes the stored numbers.
    /// </summary>
    public enum WifiConnectionState
    {
        /// <summary>
        ///     Wifi in uninitialized state.
        /// </summary>
        Uninitalized,

        /// <summary>
        ///     In process of scanning.
        /// </summary>
        Scanning,

        /// <summary>
        ///     In process of associating with an access point.
        /// </summary>
        Associating,

        /// <summary>
        ///     Associated with an access point, but not yet authenticated.
        /// </summary>
        Associated,

        /// <summary>
        ///     In process of authentication process.
        /// </summary>
        Authenticating,

        /// <summary>
        ///     Successfully connected to a network.
        /// </summary>
        Connected,

        /// <summary>
        ///     Not connected because not attempting to or not allowed.
        /// </summary>
        Disconnected,

        /// <summary>
        ///     Idle. Disconnected, but ready to associate.
        /// </summary>
        Dormant,

        /// <summary>
        ///     Inactive.
        /// </summary>
        Inactive,

        /// <summary>
        ///     Failed or disabled.
        /// </summary>
        InterfaceDisabled,

        /// <summary>
        ///     Any other state.
        /// </summary>
        Other
    }
}
