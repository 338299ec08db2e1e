using System;
using System.Collections.Generic;

namespace Eclipse.Plugin.Network
{

    public class WifiHotspots:  Dictionary<string, WifiHotspot>, IDisposable
	{
		public string Filters { get; set; }
		public bool InclusiveFilters {get;set;}


		/// <summary>
		/// Keyed by SSID, so a second hotspot with the same SSID replaces the first. A null SSID
		/// throws.
		/// </summary>
		public void Add (WifiHotspot hotspot)
		{
			if (ContainsKey (hotspot.SSID)) {
					this [hotspot.SSID] = hotspot;
			} else {		
					Add (hotspot.SSID, hotspot);
			}
		}

		/// <summary>
		/// Filters is '|'-separated, and each part is matched case-sensitively as a substring of
		/// the key. Inclusive keeps the matches; otherwise the rest are kept. An empty part, as in
		/// "a||b", matches every key.
		/// </summary>
		public WifiHotspots FilteredHotspots {
			get {
				
                var h = new WifiHotspots();
				

				if (String.IsNullOrEmpty (Filters)) {
					// Returns this instance, not a copy.
					return this;
				}
				var filts = Filters.Split (new char[]{'|'});
							
				foreach (var hotspot in this) {
						
					var match = false;
					foreach (var filt in filts) {
						if (hotspot.Key.Contains (filt)) {
							match = true;
						}
					}

					if (InclusiveFilters) {
						if (match) {
							h.Add (hotspot.Value);
						}
					} else {
						if (!match) {
							h.Add (hotspot.Value);
						}
					}
						
				}

				return h;



			}
		}

		public void Dispose()
		{
			foreach (var hotspot in this) {
					hotspot.Value.Dispose ();
			}
			this.Clear ();
		}

	}
}
