/*
 * Holds one rule's status at a moment as integers (timestamps and durations in the program's own
 * units) and converts it to an AuditSnapshot with platform DateTime and TimeSpan values. Two
 * values are derived rather than stored: ShouldDecrement is chosen by the numeric rule value from
 * the duty status or the rest flags, and IsRest tests the duty status. Compare orders items by
 * Available alone.
 */
using System.Runtime.CompilerServices;
namespace PrireTo.Audit
{
	internal class TAuditSnapshotItem
	{
		private TViolationIndicator FRule;
		private int FTimestamp;
		private string FRuleType;
		private int FAvailable;
		private int FLimit;
		private int FUsed;
		private string FJurisdiction;
		private int FCurrentDutyStatus;
		private bool FAtOrBeyondReset;
		private bool FAtOrBeyondFullRest;
		private bool FAtOrBeyondRestBreak;
		private int FStartOfCurrentStatus;
		private int FStartOfRest;

		/// <summary>
		/// Copies each argument into its field unchanged, without range checks; most parameters are
		/// int, so arguments passed in the wrong order go undetected.
		/// </summary>
		public TAuditSnapshotItem(TViolationIndicator aRule, int aTimestamp, string aJurisdiction, string aRuleType, int aAvailable, int aUsed, int aLimit, int aCurrentDutyStatus, bool aAtOrBeyondRestBreak, bool aAtOrBeyondFullRest, bool aAtOrBeyondReset, int aStartOfCurrentStatus, int aStartOfRest)
		{
			this.FJurisdiction = aJurisdiction;
			this.FRule = aRule;
			this.FTimestamp = aTimestamp;
			this.FRuleType = aRuleType;
			this.FAvailable = aAvailable;
			this.FUsed = aUsed;
			this.FLimit = aLimit;
			this.FCurrentDutyStatus = aCurrentDutyStatus;
			this.FAtOrBeyondRestBreak = aAtOrBeyondRestBreak;
			this.FAtOrBeyondFullRest = aAtOrBeyondFullRest;
			this.FAtOrBeyondReset = aAtOrBeyondReset;
			this.FStartOfCurrentStatus = aStartOfCurrentStatus;
			this.FStartOfRest = aStartOfRest;
		}

		/// <summary>
		/// Rules 0 and 9 give true only while duty status is 3; rules 1, 4 and 10 while status is 3
		/// or 4; rule 2 until full rest is reached; rule 3 until a rest break is reached; rules 5
		/// to 8 and 11 to 13 never; any other value always. Example: rule 4 with status 4 gives
		/// true, with status 1 false.
		/// </summary>
		private bool GetShouldDecrement()
		{
			switch ((int) this.Rule)
			{
				case 0:
				case 9:
					return this.CurrentDutyStatus == 3;
				case 1:
				case 4:
				case 10:
					return (this.CurrentDutyStatus == 3) || (this.CurrentDutyStatus == 4);
				case 2:
					return !this.AtOrBeyondFullRest;
				case 3:
					return !this.AtOrBeyondRestBreak;
				case 5:
				case 6:
				case 7:
				case 8:
				case 11:
				case 12:
				case 13:
					return false;
				default:
					return true;
			}
		}

		/// <summary>
		/// Statuses 0, 1 and 2 count as rest; 3, 4 and any other value do not.
		/// </summary>
		private bool GetIsRest()
		{
			int status = this.CurrentDutyStatus;
			return (status == 0) || (status == 1) || (status == 2);
		}

		/// <summary>
		/// Returns 1, 0 or -1 by Available only; Rule and Timestamp do not affect the order.
		/// </summary>
		public int Compare(TAuditSnapshotItem other)
		{
			if (this.Available > other.Available)
			{
				return 1;
			}
			if (this.Available == other.Available)
			{
				return 0;
			}
			return -1;
		}

		/// <summary>
		/// Builds a new AuditSnapshot on each call: the rule becomes text, the three timestamps go
		/// through TimestampEsToSys and the three durations through ElapsedTimeEsToSys, while
		/// ShouldDecrement and IsRest are evaluated now and stored as plain values.
		/// </summary>
		public AuditSnapshot ToAuditSnapshot()
		{
			AuditSnapshot snapshot = new AuditSnapshot();
			snapshot.Jurisdiction = this.Jurisdiction;
			snapshot.Rule = __Global.ViolationIndicatorToStr(this.Rule);
			snapshot.Timestamp = __Global.TimestampEsToSys(this.Timestamp);
			snapshot.RuleType = this.RuleType;
			snapshot.Available = __Global.ElapsedTimeEsToSys(this.Available);
			snapshot.Used = __Global.ElapsedTimeEsToSys(this.Used);
			snapshot.Limit = __Global.ElapsedTimeEsToSys(this.Limit);
			snapshot.CurrentDutyStatus = this.CurrentDutyStatus;
			snapshot.AtOrBeyondRestBreak = this.AtOrBeyondRestBreak;
			snapshot.AtOrBeyondFullRest = this.AtOrBeyondFullRest;
			snapshot.AtOrBeyondReset = this.AtOrBeyondReset;
			snapshot.ShouldDecrement = this.ShouldDecrement;
			snapshot.StartOfCurrentStatus = __Global.TimestampEsToSys(this.StartOfCurrentStatus);
			snapshot.IsRest = this.IsRest;
			snapshot.StartOfRest = __Global.TimestampEsToSys(this.StartOfRest);
			return snapshot;
		}

		public string Jurisdiction
		{
			get
			{
				return this.FJurisdiction;
			}
			set { this.FJurisdiction = value; }
		}

		public TViolationIndicator Rule
		{
			get
			{
				return this.FRule;
			}
			set { this.FRule = value; }
		}

		public int Timestamp
		{
			get
			{
				return this.FTimestamp;
			}
			set { this.FTimestamp = value; }
		}

		public string RuleType
		{
			get
			{
				return this.FRuleType;
			}
			set { this.FRuleType = value; }
		}

		public int Available
		{
			get
			{
				return this.FAvailable;
			}
			set { this.FAvailable = value; }
		}

		public int Used
		{
			get
			{
				return this.FUsed;
			}
			set { this.FUsed = value; }
		}

		public int Limit
		{
			get
			{
				return this.FLimit;
			}
			set { this.FLimit = value; }
		}

		public int CurrentDutyStatus
		{
			get
			{
				return this.FCurrentDutyStatus;
			}
			set { this.FCurrentDutyStatus = value; }
		}

		public bool AtOrBeyondRestBreak
		{
			get
			{
				return this.FAtOrBeyondRestBreak;
			}
			set { this.FAtOrBeyondRestBreak = value; }
		}

		public bool AtOrBeyondFullRest
		{
			get
			{
				return this.FAtOrBeyondFullRest;
			}
			set { this.FAtOrBeyondFullRest = value; }
		}

		public bool AtOrBeyondReset
		{
			get
			{
				return this.FAtOrBeyondReset;
			}
			set { this.FAtOrBeyondReset = value; }
		}

		public bool ShouldDecrement
		{
			get
			{
				return this.GetShouldDecrement();
			}
		}

		public int StartOfCurrentStatus
		{
			get
			{
				return this.FStartOfCurrentStatus;
			}
			set { this.FStartOfCurrentStatus = value; }
		}

		public bool IsRest
		{
			get
			{
				return this.GetIsRest();
			}
		}

		public int StartOfRest
		{
			get
			{
				return this.FStartOfRest;
			}
			set { this.FStartOfRest = value; }
		}
	}
}
