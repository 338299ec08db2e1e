namespace Eclipse.Logbook.Types
{
	/// <summary>
	/// One duty status of the grid (see DutyRowManager)
	/// </summary>
	public class DutyStatus
	{
		/// <summary>
		/// These codes match values 1 to 4 of DutyStatuses. Codes 5 and 6 have no member in that
		/// enum.
		/// </summary>
		public const int OffDuty = 1;
		public const int Sleeper = 2;
		public const int Driving = 3;
		public const int OnDuty = 4;
		public const int OffDutyDriving = 5;
		public const int OffDutyOilfield = 6;

		public int IntCode { get; set; }
		public string StringCode { get; set; }
		public string Description { get; set; }
		public int Order { get; set; }
		public bool UserSelectable { get; set; }
		public bool IsRest { get; set; }
		public bool IsSplittableRest { get; set; }
		public bool IsWork { get; set; }
		public bool IsDriving { get; set; }
	}

	/// <summary>
	/// The duty status codes of DutyMoment.DutyStatus
	/// </summary>
	public enum DutyStatuses
	{
		Deleted = -1,
		Unknown = 0,
		OffDuty = 1,
		Sleeper = 2,
		Driving = 3,
		OnDutyNotDriving = 4,
		/// <summary>
		/// OnDuty is an alias with the same value 4 as OnDutyNotDriving, so the name that ToString
		/// returns for 4 is not fixed.
		/// </summary>
		OnDuty = 4
	}
}
