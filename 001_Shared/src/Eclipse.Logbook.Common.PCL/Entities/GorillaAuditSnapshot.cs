/*
 * Captures one comparison for auditing: a ForecastRequest's availability figures against the
 * values computed here. The constructor copies the request's time and jurisdiction. It stores each
 * of the request's available and used durations, and each passed-in available duration, as
 * TimeSpan strings. It also records the gap between the two available figures in minutes.
 * SessionId and the id are not set by the constructor and stay at their defaults.
 */
using Eclipse.Logbook.Application.Models.Audit;
using System;

namespace Eclipse.Logbook.Entities
{
	public class GorillaAuditSnapshot : BaseEntity<GorillaAuditSnapshot>
	{
		/// <summary>
		/// Leaves every field at its default, so the entity can be built without a request.
		/// </summary>
		public GorillaAuditSnapshot()
		{
		}

		public GorillaAuditSnapshot(ForecastRequest request, TimeSpan restBreakAvailable, TimeSpan drivingAvailable, TimeSpan shiftAvailable, TimeSpan cycleAvailable)
		{
			AsOf = request.AsOf;
			Jurisdiction = request.Jurisdiction;

			GorillaRestBreakAvailableString = request.RestBreakAvailable.ToString();
			GorillaRestBreakUsedString = request.RestBreakUsed.ToString();
			GorillaDrivingAvailableString = request.DrivingAvailable.ToString();
			GorillaDrivingUsedString = request.DrivingUsed.ToString();
			GorillaShiftAvailableString = request.ShiftAvailable.ToString();
			GorillaShiftUsedString = request.ShiftUsed.ToString();
			GorillaCycleAvailableString = request.CycleAvailable.ToString();
			GorillaCycleUsedString = request.CycleUsed.ToString();

			// The difference is the passed-in value minus the request's value: 2:00 against 1:30
			// gives "30", and 1:00 against 1:30 gives "-30". Fractional minutes give decimals such
			// as "30.5", formatted with the current culture.
			RestBreakAvailableDifferenceString = (restBreakAvailable - request.RestBreakAvailable).TotalMinutes.ToString();
			DrivingAvailableDifferenceString = (drivingAvailable - request.DrivingAvailable).TotalMinutes.ToString();
			ShiftAvailableDifferenceString = (shiftAvailable - request.ShiftAvailable).TotalMinutes.ToString();
			CycleAvailableDifferenceString = (cycleAvailable - request.CycleAvailable).TotalMinutes.ToString();
		
			// Stored as TimeSpan strings, for example "01:30:00", in the same form as the
			// request's values above.
			EclipseRestBreakAvailableString = restBreakAvailable.ToString();
			EclipseDrivingAvailableString = drivingAvailable.ToString();
			EclipseShiftAvailableString = shiftAvailable.ToString();
			EclipseCycleAvailableString = cycleAvailable.ToString();
		}
		
		public int GorillaAuditSnapshotId { get; set; }
		public Guid SessionId { get; set; }
		public DateTime AsOf { get; set; }
		public string Jurisdiction { get; set; }

		public string GorillaRestBreakAvailableString { get; set; }
		public string GorillaRestBreakUsedString { get; set; }
		public string GorillaDrivingAvailableString { get; set; }
		public string GorillaDrivingUsedString { get; set; }
		public string GorillaShiftAvailableString { get; set; }
		public string GorillaShiftUsedString { get; set; }
		public string GorillaCycleAvailableString { get; set; }
		public string GorillaCycleUsedString { get; set; }
		
		public string EclipseRestBreakAvailableString { get; set; }
		public string EclipseDrivingAvailableString { get; set; }
		public string EclipseShiftAvailableString { get; set; }
		public string EclipseCycleAvailableString { get; set; }
		
		public string RestBreakAvailableDifferenceString { get; set; }
		public string DrivingAvailableDifferenceString { get; set; }
		public string ShiftAvailableDifferenceString { get; set; }
		public string CycleAvailableDifferenceString { get; set; }

	}
}
