/*
 * Holds one rule's audit result in platform types: DateTime for moments, TimeSpan for durations
 * and a string for the rule. TAuditSnapshotItem.ToAuditSnapshot fills every property from its
 * integer fields, so this class does no computing of its own; each property just reads or writes
 * its backing field.
 */
using System;
namespace PrireTo.Audit
{
	public class AuditSnapshot
	{
		private string fJurisdiction;
		private string fRule;
		private DateTime fTimestamp;
		private string fRuleType;
		/// <summary>
		/// Used, Available and Limit are converted from the item's integer durations by
		/// __Global.ElapsedTimeEsToSys.
		/// </summary>
		private TimeSpan fUsed;
		private TimeSpan fAvailable;
		private TimeSpan fLimit;
		/// <summary>
		/// Copied unchanged from the item, where statuses 0, 1 and 2 count as rest and 3 and 4
		/// drive the decrement rules.
		/// </summary>
		private int fCurrentDutyStatus;
		private bool fAtOrBeyondRestBreak;
		private bool fAtOrBeyondFullRest;
		private bool fAtOrBeyondReset;
		/// <summary>
		/// Holds the value the item computed at conversion time; setting it here recomputes
		/// nothing.
		/// </summary>
		private bool fShouldDecrement;
		private DateTime fStartOfCurrentStatus;
		/// <summary>
		/// True when the item's duty status was 0, 1 or 2.
		/// </summary>
		private bool fIsRest;
		private DateTime fStartOfRest;

		public string Jurisdiction
		{
			get
			{
				return this.fJurisdiction;
			}
			set { this.fJurisdiction = value; }
		}

		public string Rule
		{
			get
			{
				return this.fRule;
			}
			set { this.fRule = value; }
		}

		public DateTime Timestamp
		{
			get
			{
				return this.fTimestamp;
			}
			set { this.fTimestamp = value; }
		}

		public string RuleType
		{
			get
			{
				return this.fRuleType;
			}
			set { this.fRuleType = value; }
		}

		public TimeSpan Used
		{
			get
			{
				return this.fUsed;
			}
			set { this.fUsed = value; }
		}

		public TimeSpan Available
		{
			get
			{
				return this.fAvailable;
			}
			set { this.fAvailable = value; }
		}

		public TimeSpan Limit
		{
			get
			{
				return this.fLimit;
			}
			set { this.fLimit = value; }
		}

		public int CurrentDutyStatus
		{
			get
			{
				return this.fCurrentDutyStatus;
			}
			set { this.fCurrentDutyStatus = value; }
		}

		public bool AtOrBeyondRestBreak
		{
			get
			{
				return this.fAtOrBeyondRestBreak;
			}
			set { this.fAtOrBeyondRestBreak = value; }
		}

		public bool AtOrBeyondFullRest
		{
			get
			{
				return this.fAtOrBeyondFullRest;
			}
			set { this.fAtOrBeyondFullRest = value; }
		}

		public bool AtOrBeyondReset
		{
			get
			{
				return this.fAtOrBeyondReset;
			}
			set { this.fAtOrBeyondReset = value; }
		}

		public bool ShouldDecrement
		{
			get
			{
				return this.fShouldDecrement;
			}
			set { this.fShouldDecrement = value; }
		}

		public DateTime StartOfCurrentStatus
		{
			get
			{
				return this.fStartOfCurrentStatus;
			}
			set { this.fStartOfCurrentStatus = value; }
		}

		public bool IsRest
		{
			get
			{
				return this.fIsRest;
			}
			set { this.fIsRest = value; }
		}

		public DateTime StartOfRest
		{
			get
			{
				return this.fStartOfRest;
			}
			set { this.fStartOfRest = value; }
		}
	}
}
