/*
 * Accumulates one day's driving and on-duty totals from segments, alongside relevant totals that
 * count only segments starting at or after a given reset end. WorkTime and RelevantWorkTime are
 * sums computed on read, and PlatformDate converts the integer Date.
 */
using System;
using System.Runtime.CompilerServices;
namespace PrireTo.Audit
{
	public struct TDayRecord
	{
		private int FDate;
		private int FDrivingTime;
		private int FOnDutyTime;
		private int FPriorResetTimestamp;
		private int FRelevantDrivingTime;
		private int FRelevantOnDutyTime;

		/// <summary>
		/// Chains to this() so every field is assigned before the properties are used;
		/// PriorResetTimestamp starts at int.MinValue.
		/// </summary>
		public TDayRecord(int aDate) : this()
		{
			this.Date = aDate;
			this.OnDutyTime = 0;
			this.DrivingTime = 0;
			this.RelevantDrivingTime = 0;
			this.RelevantOnDutyTime = 0;
			this.PriorResetTimestamp = -2147483648;
		}

		private DateTime GetPlatformDate()
		{
			return __Global.TimestampEsToSys(this.Date);
		}

		private int GetWorkTime()
		{
			return (this.DrivingTime + this.OnDutyTime);
		}

		private int GetRelevantWorkTime()
		{
			return (this.RelevantDrivingTime + this.RelevantOnDutyTime);
		}

		/// <summary>
		/// Counts duty status 3 as driving and 4 as on-duty and ignores all others. Example: status
		/// 3, length 60, start 1000, reset end 900 adds 60 to both DrivingTime and
		/// RelevantDrivingTime; start 800 adds only to DrivingTime. As this is a struct, calling it
		/// on a copy changes only the copy.
		/// </summary>
		public void AddSegment(int aStart, int aFinish, int aLength, int endOfNearestReset, int dutyStatus)
		{
			switch (dutyStatus)
			{
				case 3:
					this.DrivingTime = this.DrivingTime + aLength;
					if (aStart >= endOfNearestReset)
					{
						this.RelevantDrivingTime = this.RelevantDrivingTime + aLength;
					}
					break;
				case 4:
					this.OnDutyTime = this.OnDutyTime + aLength;
					if (aStart >= endOfNearestReset)
					{
						this.RelevantOnDutyTime = this.RelevantOnDutyTime + aLength;
					}
					break;
			}
		}

		public int Date
		{
			get
			{
				return this.FDate;
			}
			set { this.FDate = value; }
		}

		public DateTime PlatformDate
		{
			get { return GetPlatformDate(); }
		}

		public int DrivingTime
		{
			get
			{
				return this.FDrivingTime;
			}
			set { this.FDrivingTime = value; }
		}

		public int OnDutyTime
		{
			get
			{
				return this.FOnDutyTime;
			}
			set { this.FOnDutyTime = value; }
		}

		public int WorkTime
		{
			get { return GetWorkTime(); }
		}

		public int RelevantDrivingTime
		{
			get
			{
				return this.FRelevantDrivingTime;
			}
			set { this.FRelevantDrivingTime = value; }
		}

		public int RelevantOnDutyTime
		{
			get
			{
				return this.FRelevantOnDutyTime;
			}
			set { this.FRelevantOnDutyTime = value; }
		}

		public int RelevantWorkTime
		{
			get { return GetRelevantWorkTime(); }
		}

		public int PriorResetTimestamp
		{
			get
			{
				return this.FPriorResetTimestamp;
			}
			set { this.FPriorResetTimestamp = value; }
		}
	}
}
