/*
 * Looks in a pilot timeline for the next stint of a given driver after a time and reports that
 * stint through the static Starts and Finishes, which each HasPiloting call overwrites. SettingAt
 * separately reads the setting at a time as an integer driver id.
 */
using System;
using Eclipse.Logbook.Types;
namespace Eclipse.Logbook.Core
{
	public static class PilotingFinder
	{
		public static bool HasPiloting(Timeline<TimelinePilot> Pilots, string driverGlobalId, DateTime since, DateTime lastMovingOrNow)
		{
			// Finishes stays at lastMovingOrNow when no later setting ends the stint.
			Finishes = lastMovingOrNow;
			var pilot = Pilots.SettingAt (since);
			// The search starts after the setting in force at since, or at the first setting when
			// none is in force.
			if (pilot != null) {
				pilot = Pilots.NextSetting ();
			} else {
				pilot = Pilots.FirstSetting ();
			}
			while (pilot != null && pilot.Value != driverGlobalId)
			{
				pilot = Pilots.NextSetting();
			}
			if (pilot != null) {
				Starts = pilot.TimestampUtc;
				if (Pilots.HasNextSetting) {
					Finishes = Pilots.NextSetting ().TimestampUtc;
				}
			}
			// Caps the stint so it never ends after lastMovingOrNow.
			if (lastMovingOrNow < Finishes) {
				Finishes = lastMovingOrNow;
			}
			return pilot != null;
		}

		public static DateTime Starts {get;set;}
		public static DateTime Finishes {get;set;}

		/// <summary>
		/// Returns defaultDriverId when no setting exists, its value is empty, or the value is not
		/// an integer.
		/// </summary>
		public static int SettingAt (Timeline<TimelinePilot> pilots, DateTime since, int defaultDriverId = 0)
		{
			var s = pilots.SettingAt (since);
			if (s == null) {
				return defaultDriverId;
			}
			if (string.IsNullOrEmpty (s.Value)) {
				return defaultDriverId;
			}
			int driverId = defaultDriverId;
			if (int.TryParse (s.Value, out driverId))
			{
				return driverId;
			}
			return defaultDriverId;
		}
	}
}
