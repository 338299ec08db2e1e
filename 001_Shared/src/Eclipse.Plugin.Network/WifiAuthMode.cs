/*
 * Two enums give Wi-Fi authentication modes, and WEP, TKIP and AES key states, explicit numbers
 * from 0 to 7.
 */
namespace Eclipse.Plugin.Network
{
    public enum WifiAuthMode
    {
        Open = 0,
        Shared = 1,
        AutoSwitch = 2,
        WPA = 3,
        WPAPSK = 4,
        WPANone = 5,
        WPA2 = 6,
        WPA2PSK = 7
    }

    public enum WifiWepStatus
    {
        WEPEnabled = 0,
        WEPDisabled = 1,
        WEPKeyAbsent = 2,
        WEPNotSupported = 3,
        TKIPEnabled = 4,
        TKIPKeyAbsent = 5,
        AESEnabled = 6,
        AESKeyAbsent = 7
    }
}
