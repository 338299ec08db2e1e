using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Eclipse.Logbook.Types
{
    /// <summary>
    /// A window of log days around MainDate. Logs holds one entry per day with its UTC bounds in
    /// Timezone.
    /// </summary>
    public class DateRange : INotifyPropertyChanged
    {
        public List<Log> Logs = new List<Log>();

        public bool IsLoading; 

        public DateRange() 
        {
            // new DateTime() is MinValue, which ReverseIfNeeded treats as unset.
            from = new DateTime();
            to = new DateTime();
        }
        public DateRange(DateTime from, DateTime to): this()
        {
            From = from;
            To = to;
        }
		/// <summary>
		/// The counts must be in place before MainDate is assigned, because its setter derives
		/// From, To and Logs from them. Fields are written directly to skip the property side
		/// effects.
		/// </summary>
		public DateRange(int daysBack, int daysForward, DateTime mainDate)
		{
			this.daysBack = daysBack;
            this.daysForward = daysForward;
			MainDate = mainDate;
		}

        private DateTime mainDate = DateTime.MinValue;

        /// <summary>
        /// Typically the log measured as the first window from the top of the screen
        /// </summary>
        public DateTime MainDate
        {
            get
            {
                return mainDate;
            }
            set
            {
                mainDate = value;
                // MainDate is the last of the DaysBack days: with DaysBack 7, From is MainDate
                // minus 6 days. The field is written directly, so no swap check runs, and the
                // event is raised by hand below.
                from = mainDate.AddDays(-DaysBack + 1); // a log starts when the log previous log stopped
                To = mainDate.AddDays(DaysForward);
                OnPropertyChanged("From");
                // Logs are rebuilt only after From and To hold the new window.
                calcLogDatesAndTimes();
            }
        }

        // Created for website and the dateselector. this is supposed to store the values
        // when a user picks them but the user may select them out of order in which case this will reverse
        // this code says ReverseIfNeeded();
        //
        // as far as I know someone making a website will only use From, To, MainDate
        private DateTime from;

        /// <summary>
        /// This date is displayed at the top of the screen, regardless of what timezone is being viewed.
        /// </summary>
        public DateTime From
        {
            get { return from; }
            set
            {
                from = value;
                // Either setter may swap the pair when both are set and out of order. Only the
                // property being set raises PropertyChanged.
                ReverseIfNeeded();
                OnPropertyChanged("From");
            }
        }

        public DateTime FromUtc
        {
            get
            {
                // This converts with the current Timezone, so changing Timezone changes FromUtc
                // while From stays the same.
                return CurrentTime.LocalToUtc(From, timezone);
            }
        }

        private DateTime to;

        /// <summary>
        /// This date is displayed at the bottom of the screen, regardless of what timezone is being viewed.
        /// </summary>
        public DateTime To
        {
            get { return to; }
            set
            {
                to = value;
                ReverseIfNeeded();
                OnPropertyChanged("To");
            }
        }

        public DateTime ToUtc
        {
            get
            {
                return CurrentTime.LocalToUtc(To, timezone);
            }
        }



        private int daysBack = 0;
        public int DaysBack
        {
            get
            {
                return daysBack;
            }
            set
            {
                daysBack = value;
                // Before MainDate is set, only the count is stored; nothing is derived.
                if (mainDate != DateTime.MinValue) // main gets calc'd by From
                {
                    From = MainDate.AddDays(-daysBack + 1);
                    calcLogDatesAndTimes();
                }
            }
        }

        private int daysForward = 0;
        public int DaysForward
        {
            get
            {
                return daysForward;
            }
            set
            {
                daysForward = value;
                if (mainDate != DateTime.MinValue) // main gets calc'd by From
                    To = MainDate.AddDays(daysForward);
            }
        }

        private string timezone;
        /// <summary>
        /// A specific Timezone_Id
        /// </summary>
        public string Timezone 
        {
            get
            {
                return timezone;
            }
            set 
            {
                timezone = value;
                // Logs are rebuilt because each log's UTC bounds depend on the zone.
                calcLogDatesAndTimes();
            }
        }

        /// <summary>
        /// Update the log chart after someone tells us what the correct settings should be
        /// </summary>
        void calcLogDatesAndTimes()
        {
            // New Log objects are created on every rebuild. When DaysBack + DaysForward is zero or
            // less, Logs stays empty.
            Logs.Clear();

            for (int daysSince = 0; daysSince < (DaysBack + DaysForward); daysSince++)
            {
                // With DaysBack 7 and DaysForward 1, this makes 8 logs, from MainDate minus 6
                // through MainDate plus 1. Each carries MainDate's time of day.
                DateTime daysSinceStart = mainDate.AddDays(-DaysBack + daysSince + 1);
                Logs.Add(new Log()
                {
                    LocalDate = daysSinceStart,
                    DayStartUtc = CurrentTime.LocalToUtc(daysSinceStart, Timezone),
                    DayFinishUtc = CurrentTime.LocalToUtc(daysSinceStart.AddDays(1), Timezone)
                });

            }
        }

        void ReverseIfNeeded()
        {
            // Nothing is swapped until both ends are set, that is, not MinValue.
            if ((from != new DateTime()) && (to != new DateTime()))
            {
                if (from > to)
                {
                    DateTime temp = from;
                    from = to;
                    to = temp;
                }
            }
        }

        /// <summary>
        /// Amount of time in this range
        /// </summary>
        public TimeSpan Length
        {
            get
            {
                return To - From;
            }
        }

        public override string ToString()
        {
            return ToString("");
        }

        public string ToString(string format)
        {
            return From.ToString(format) + " - " + To.ToString(format);
        }

        public override int GetHashCode()
        {
            // The hash uses only From and To, matching Equals. Changing either while the range
            // sits in a hash set makes it unfindable.
            return From.GetHashCode() + To.GetHashCode() * 13;
        }

        public override bool Equals(object obj)
        {
            if (obj == null || !(obj is DateRange))
                return false;
            DateRange other = obj as DateRange;
            // Equality ignores MainDate, the day counts, Timezone and Logs.
            return ((other.From == From) && (other.To == To));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            var handle = PropertyChanged;

            // While IsLoading is true, every notification is dropped. None are replayed
            // afterwards.
            if (handle != null && !IsLoading)
                handle(this, new PropertyChangedEventArgs(propertyName));
        }



        public List<string> ToStringList(bool includeFutureDates)
        {
            var outList = new List<string>();

            var end = MainDate;
            if (includeFutureDates)
                end = MainDate.AddDays(DaysForward);

            // With DaysBack 3 and no future dates, this gives MainDate minus 2, minus 1 and
            // MainDate. The "d" format follows the current culture.
            for (var date = MainDate.AddDays(-DaysBack + 1); date <= end; date = date.AddDays(1))
                outList.Add(date.ToString("d"));

            // Newest first.
            outList.Reverse();
            return outList;
        }
        public List<DateTime> ToDateTimeList(bool includeFutureDates)
        {
            var outList = new List<DateTime>();

            var end = MainDate;
            if (includeFutureDates)
                end = MainDate.AddDays(DaysForward);

            for (var date = MainDate.AddDays(-DaysBack + 1); date <= end; date = date.AddDays(1))
                outList.Add(date);

            outList.Reverse();
            return outList;
        }
    }
}
