using System;

namespace Eclipse.Plugin.Network
{
	public class WifiHotspot : IDisposable
	{
		public string SSID 		{ get; set; }
		public uint SsidLength 		{ get; set; }
		public bool Preferred 		{ get; set; }
		public Type RawDataType 		{ get; set; }
		public object RawData		{ get; set; }

        public int Rssi { get; set; }
			
        public WifiAuthMode AuthMode { get; set; }
        public WifiWepStatus Privacy { get; set; }
        public string PassPhrase { get; set; }
        public WifiEapType EapType { get; set; }

		
		public override string ToString ()
		{
            return SSID + "(auth: " + AuthMode + " p: " + Privacy + " s: " + SignalStrength + ")";
		}

        /// <summary>
        /// Buckets: 0 to -20 gives 0, -21 to -40 gives 1, -41 to -70 gives 2, -71 to -90 gives 3,
        /// and -91 to -100 gives 4. Positive values or values below -100 give -1. For example, -55
        /// gives 2, which is "Good".
        /// </summary>
        public int SignalStrengthInteger
        {
            get
            {
                if (Rssi <= 0 && Rssi >= -20) return 0;
                if (Rssi < -20 && Rssi >= -40) return 1;
                if (Rssi < -40 && Rssi >= -70) return 2;
                if (Rssi < -70 && Rssi >= -90) return 3;
                if (Rssi < -90 && Rssi >= -100) return 4;
                return -1;
            }
        }

        public string SignalStrength
        {
            get
            {
                switch (SignalStrengthInteger)
                {
                    case 0: return "Excellent";
                    case 1: return "Very Good";
                    case 2: return "Good";
                    case 3: return "Low";
                    case 4: return "Very Low";
                    default: return "Unknown";
                }
               
            }
            
        }
        /// <summary>
        /// Only drops RawData; the other properties stay readable.
        /// </summary>
        public void Dispose()
        {
            RawData = null;
        }

        
        /// <summary>
        /// Equality uses only SSID, compared case-sensitively, which matches how WifiHotspots keys
        /// its entries. A null SSID throws here and in GetHashCode.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null || !(obj is WifiHotspot))
            {
                return false;
            }
            else
            {
                WifiHotspot a = (WifiHotspot)obj;
                return SSID.Equals(a.SSID);
            }
        }


        public override int GetHashCode()
        {
            return SSID.GetHashCode();
        }
    }
}
