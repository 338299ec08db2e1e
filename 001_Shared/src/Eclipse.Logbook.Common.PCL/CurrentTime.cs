using System;

namespace Eclipse.Logbook.Types
{
	using Utility;

	/// <summary>
	/// A wrapper class to return when the right time is
	/// Used right now when we want to speed up time.
	/// </summary>
    public static class CurrentTime
    {
		/// <summary>
		/// Only the Speed setter sets this. Now and InternalUtcNow measure accelerated time from
		/// it.
		/// </summary>
		private static DateTime start;
		private static int speed = 0;
		private static DateTime todayOverride = DateTime.MinValue;
		private static TimeSpan goldenStandardUtcDiff = TimeSpan.Zero;

		public static int Speed
		{
			get
			{
				return speed;
			}

			set
			{
				// Setting Speed restarts the clock from real now. With Speed 60, two real minutes
				// later Now is start plus 120 minutes.
				start = DateTime.Now;
				speed = value;
			}
		}

		public static DateTime TodayOverride
		{
			get
			{
				return todayOverride;
			}

			set
			{
				todayOverride = value;
			}
		}

        public static DateTime Now
        {
			get
			{
				// Speed wins over TodayOverride; the two are never combined.
				if (Speed != 0)
				{
					TimeSpan elapsed = DateTime.Now - start;
					return start.AddMinutes(elapsed.TotalMinutes * speed);
				}
				else if (TodayOverride != DateTime.MinValue)
				{
					// The real time of day is kept and only the day is shifted. If TodayOverride
					// is three days after today, Now is real time plus three days. Any time part
					// in TodayOverride shifts it further.
					TimeSpan difference = TodayOverride - DateTime.Today;
					return DateTime.Now + difference;
				}
				return DateTime.Now;
			}
		}

		public static void GoldenStandardReset()
		{
			goldenStandardUtcDiff = TimeSpan.Zero;
		}

		/// <summary>
		/// Sometimes we need to force all calls of UtcNow to be a converted new time of this.
		/// </summary>
		public static DateTime GoldenStandardUtcNow
		{
			set
			{
				// This stores how far the internal clock is ahead of value. If InternalUtcNow is 5
				// minutes ahead, every later UtcNow is 5 minutes behind it. After that it advances
				// from value at the internal clock's rate.
				goldenStandardUtcDiff = InternalUtcNow - value;
			}
		}
		/// <summary>
		/// This is the accessor to use at all times.
		/// When the Golden-Standard has been set, it will use a modified InternalUtcNow, to always match the golden-standard.
		/// </summary>
		public static DateTime UtcNow
		{
			get
			{
				// A forced value beats both speed and golden standard, and it stays frozen, never
				// advancing.
				if (ForceAndStayOnUtc.HasValue)
				{
					return ForceAndStayOnUtc.Value;
				}
				if (goldenStandardUtcDiff == TimeSpan.Zero)
				{
					return InternalUtcNow;
				}
				return InternalUtcNow - goldenStandardUtcDiff;
			}
		}
		/// <summary>
		/// This is where the actual UtcNow logic lives. Set speed to something bigger then 0 to jump ahead in time.
		/// </summary>
		internal static DateTime InternalUtcNow
		{
			get
			{
				// Only Speed affects UTC time. TodayOverride is ignored here.
				if (Speed != 0)
				{
					DateTime utcStart = start.ToUniversalTime();
					TimeSpan elapsed = DateTime.UtcNow - utcStart;
					// This is the same scaling as Now, applied in UTC so the zone offset does not
					// distort elapsed time.
					return utcStart.AddMinutes(elapsed.TotalMinutes * speed);
				}
				return DateTime.UtcNow;
			}
		}


        /// <summary>
        /// Convert Local to Utc
        /// </summary>
        /// <param name="localTimestamp"></param>
        /// <param name="localTimezone"></param>
        /// <returns></returns>
        public static DateTime LocalToUtc(DateTime localTimestamp, string localTimezone)
        {
            return TimeLocalizer.LocalToUtc(localTimezone, localTimestamp, true);
        }

        /// <summary>
        /// Convert Utc to Local
        /// </summary>
        /// <param name="utcTimestamp"></param>
        /// <param name="localTimezone"></param>
        /// <returns></returns>
        public static DateTime UtcToLocal(DateTime utcTimestamp, string localTimezone)
        {
            return TimeLocalizer.UtcToLocal(localTimezone, utcTimestamp, true);
        }

        /// <summary>
        /// The Local timestamp but using the log start time
        /// </summary>
        /// <param name="localTimestamp"></param>
        /// <param name="logStartHour"></param>
        /// <returns></returns>
        public static DateTime LocalLogStartFor(DateTime localTimestamp, int logStartHour)
        {
            // logStartHour must be 0 to 23, or DateTime throws. With hour 6, a 03:00 timestamp
            // belongs to the log that started at 06:00 the day before.
            var localDayStart = new DateTime(localTimestamp.Year, localTimestamp.Month, localTimestamp.Day, logStartHour, 0, 0);
            if (localTimestamp < localDayStart)
                localDayStart = localDayStart.AddDays(-1);

            return localDayStart;
        }

		/// <summary>
		/// Convert difference between Local Time of the timezone in string and utc
		/// </summary>
		/// <param name="localTimezone"></param>
		/// <returns></returns>
        public static TimeSpan TimeOffsetFromUtc(string localTimezone)
        {
            return TimeLocalizer.TimeOffsetFromUtc(localTimezone);
        }

        /// <summary>
        /// The current time
        /// </summary>
        /// <value>The today.</value>
        public static DateTime Today
        {
            get
            {
                // The override is returned as set, including any time part, unlike DateTime.Today.
                if (TodayOverride != DateTime.MinValue)
                    return TodayOverride;
                else
                    return DateTime.Today;
            }
        }

        /// <summary>
        /// Allows the forcing of all utcNow calls (which is really only used in the audit) to give the corresponding date.
        /// </summary>
        public static DateTime? ForceAndStayOnUtc { get; set; }

        /// <summary>
		/// Given a random utc timestamp and a timezone, return the utc start of that day
        /// </summary>
        public static DateTime UtcDayStartFromUtc(DateTime utc, string timezone)
        {
            DateTime itsLocal = UtcToLocal(utc, timezone);
            // Truncate in the local zone, then convert back. The result is the UTC instant of
            // local midnight, not UTC midnight.
            DateTime localDayStart = new DateTime(itsLocal.Year, itsLocal.Month, itsLocal.Day);
            return LocalToUtc(localDayStart, timezone);
        }

        public static DateTime UtcDayEndFromUtc(DateTime utc, string timezone)
        {
            DateTime itsLocal = UtcToLocal(utc, timezone);
            DateTime localDayStart = new DateTime(itsLocal.Year, itsLocal.Month, itsLocal.Day);
            // The end is the next local midnight, so it equals the following day's start and works
            // as an exclusive bound.
            return LocalToUtc(localDayStart.AddDays(1), timezone);
        }

		/// <summary>
		/// returns the utc start of the day for the datetime provided with the specified timezone
		/// </summary>
		/// <param name="localDateTime"></param>
		/// <param name="timezone"></param>
		/// <returns></returns>
		public static DateTime UtcDayStartsFromLocal(DateTime localDateTime, string timezone)
		{
			// .Date drops the time, so any moment of a local day gives that day's UTC start.
			return LocalToUtc(localDateTime.Date, timezone);
		}
	}
}
