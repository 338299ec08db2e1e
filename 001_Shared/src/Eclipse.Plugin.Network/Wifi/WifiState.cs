using System;
using System.Collections.Generic;

namespace Eclipse.Plugin.Network
{
    public class WifiState : IDisposable
    {
        public bool Enabled { get; set; }
        public bool Connected { get; set; }
        public WifiHotspot ConnectedTo { get; set; }
        public bool IsScout { get; set; }
        public bool IsInternet { get; set; }
        public WifiConnectionState ConnectionState { get; set; }
        public string HostForReachability { get; set; }
		public WifiHotspots AvailableNetworks { get; set; }
		public WifiHotspots RememberedNetworks { get; set; }
		public string Filters { get; set; }
        public bool InclusiveFilters {get;set;}
		public  bool OnlyRememberedNetworks {get;set;}

		
		/// <summary>
		/// Writes Filters and InclusiveFilters onto the chosen collection itself, so the settings
		/// stay on it. With no filter, the same instance is returned, not a copy.
		/// </summary>
		public WifiHotspots FilteredNetworks {
			get {

                WifiHotspots hotspots;
                if (OnlyRememberedNetworks)
                {
                    hotspots = RememberedNetworks;
                }
                else
                {
                    hotspots = AvailableNetworks;
                }
       			hotspots.Filters = Filters;
					hotspots.InclusiveFilters = InclusiveFilters;

					return hotspots.FilteredHotspots;
				}
		}

		public bool InternetConnected { get; set; } 
        public string InternetConnectionType { get; set; }
		public List<string> AvailableNetworkTypes 	{ get; set; }

        public string Instructions { get; set; }

        public WifiState()
        {
			AvailableNetworks = new WifiHotspots ();
			RememberedNetworks = new WifiHotspots ();
			
  
        }

		/// <summary>
		/// Disposes every hotspot in both collections. Afterwards both are null, and
		/// FilteredNetworks throws.
		/// </summary>
		public void Dispose()
		{
			RememberedNetworks.Dispose ();
			RememberedNetworks = null;
			AvailableNetworks.Dispose ();
			AvailableNetworks = null;
			
		}
    }

}
