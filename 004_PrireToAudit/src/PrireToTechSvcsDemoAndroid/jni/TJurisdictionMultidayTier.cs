namespace PrireTo.Audit
{
	/// <summary>
	/// Settings for one multiday tier. SetMultidayTierIndex copies them into TJurisdiction with no
	/// unit scaling.
	/// </summary>
	internal class TJurisdictionMultidayTier
	{
		private int FMultidayHours;
		private int FMidRestAlternateMultidayHours;
		private int FMiddleRestHours;
		private int FMultidayResetHours;
		private int FMultidayShorterResetHours;
		private int FMultidayDays;
		private int FMiddleRestFinishHour;
		private int FMiddleRestStartHour;
		private bool FIsMultidayResetIfOverHours;
		private int FResetLimitMaxCount; // the max number of reset allowed during the reset size from above
		private int FResetLimitMinDaysSize; // the size of the window to check if the reset max limit is broken
		private int FResetLimitRequiredWindowStartHour; // the start of the window where day must start before beginning a reset
		private int FResetLimitRequiredWindowEndHour; // the end of the window where day must start before beginning a reset
		private int FMidRestMaxWorkHours; // The maximum amount of work before a mid-rest is required
		private bool FMultidayViolateNoDriving;

		/// <summary>
		/// -1 for hours and days and true for reset-if-over match the TJurisdiction defaults;
		/// fields not set here start at 0.
		/// </summary>
		public TJurisdictionMultidayTier()
		{
			FMultidayHours = -1;
			FMultidayDays = -1;
			FIsMultidayResetIfOverHours = true;
			FResetLimitMaxCount = 0;
			FResetLimitMinDaysSize = 0;
			FMidRestMaxWorkHours = 0;
			FMidRestAlternateMultidayHours = 0;
		}

		/// <summary>
		/// True unless both window hours are zero: start 0 and end 0 give false, start 0 and end 4
		/// give true. There is no setter; TJurisdiction.ResetLimitRequired takes this value when
		/// the tier is loaded.
		/// </summary>
		private bool GetResetLimitRequired()
		{
			bool result;
			result = !((ResetLimitRequiredWindowStartHour == 0) && 
			           (ResetLimitRequiredWindowEndHour == 0));
			return result;
		}

		public int MultidayHours
		{
			get { return FMultidayHours; }
			set { FMultidayHours = value; }
		}
		public int MidRestAlternateMultidayHours {
			get { return FMidRestAlternateMultidayHours; }
			set { FMidRestAlternateMultidayHours = value; }
		}
		public int MultidayDays
		{
			get { return FMultidayDays; }
			set { FMultidayDays = value; }
		}
		public int MultidayResetHours
		{
			get { return FMultidayResetHours; }
			set { FMultidayResetHours = value; }
		}
		public int MultidayShorterResetHours
		{
			get { return FMultidayShorterResetHours; }
			set { FMultidayShorterResetHours = value; }
		}
		public bool IsMultidayResetIfOverHours
		{
			get { return FIsMultidayResetIfOverHours; }
			set { FIsMultidayResetIfOverHours = value; }
		}
		public int MiddleRestStartHour
		{
			get { return FMiddleRestStartHour; }
			set { FMiddleRestStartHour = value; }
		}
		public int MiddleRestFinishHour
		{
			get { return FMiddleRestFinishHour; }
			set { FMiddleRestFinishHour = value; }
		}
		public int MiddleRestHours
		{
			get { return FMiddleRestHours; }
			set { FMiddleRestHours = value; }
		}
		public int ResetLimitMaxCount
		{
			get { return FResetLimitMaxCount; }
			set { FResetLimitMaxCount = value; }
		}
		public int ResetLimitMinDaysSize
		{
			get { return FResetLimitMinDaysSize; }
			set { FResetLimitMinDaysSize = value; }
		}
		public int ResetLimitRequiredWindowStartHour
		{
			get { return FResetLimitRequiredWindowStartHour; }
			set { FResetLimitRequiredWindowStartHour = value; }
		}
		public int ResetLimitRequiredWindowEndHour
		{
			get { return FResetLimitRequiredWindowEndHour; }
			set { FResetLimitRequiredWindowEndHour = value; }
		}
		public bool ResetLimitRequired
		{
			get { return GetResetLimitRequired(); }
		}
		public int MidRestMaxWorkHours {
			get { return FMidRestMaxWorkHours; }
			set { FMidRestMaxWorkHours = value; }
		}
	}
}
