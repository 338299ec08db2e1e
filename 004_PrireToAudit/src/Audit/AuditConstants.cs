/*
 * Gathers the integer codes the audit compares against: rest codes, duty statuses under several
 * alias names, rest and split-rest codes, and time spans in seconds. It also declares three
 * member-less marker attributes, part of DelphiString and the TLogDutyStatus enum.
 */
using System;

namespace PrireTo.Audit
{
	/// <summary>The rest codes of TLogData.IsRest: no data, off duty, sleeper.</summary>
	internal static class LogExplorer
	{
		public const int CNT_PS = 0;
		public const int CNT_SLEEP_OFF_DUTY_PORT = 1;
		public const int CNT_SLEEP_OFF_DUTY_SLEEPER = 2;
	}

	internal static class TAuditGlobal
	{
		/// <summary>
		/// Counts are seconds, the same unit as Es timestamps: a day, one hour and five hours.
		/// </summary>
		public const int cDate = 86400;
		public const int c1hr = 3600;
		public const int c5hrs = 18000;
	}

	/// <summary>Duty status codes under the names of the three ports (0 = no data).</summary>
	internal static class TDutyStatus
	{
		public const int dsNone = 0;
		public const int kDriving = 0; // the "no data" slot of the rest finders, not Driving
		/// <summary>
		/// Each alias shares one value, so any of these names compares equal to TLogDutyStatus and
		/// to HomeScreenController.SwitchDutyStatusEvent.Event (1 to 4).
		/// </summary>
		public const int OffDuty = 1, dsOffDuty = 1, kOffDuty = 1;
		public const int Sleeper = 2, dsSleeping = 2, kSleeper = 2;
		public const int Driving = 3, dsDriving = 3;
		public const int OnDuty = 4, dsOnDuty = 4;
		public const int YardMoves = 5;
	}

	internal static class TStatus
	{
		public const int DRIVING = 3;
		public const int ONDUTY = 4;
	}

	/// <summary>Rest-timeline codes.</summary>
	internal static class TRestType
	{
		public const int RTNone = 0;
		public const int RTSplit = 1;
		public const int Short = 2;
		public const int RTMegasleeper = 4;
		public const int RTSplitNear = 5;
		public const int RTSplitNear2 = 6;
		public const int RTSplitNear3 = 7;
	}

	internal static class TLogRestType
	{
		public const int Qualified = 1;
		public const int Shorter = 3;
		public const int Paired = 5;
	}

	internal static class TSplitRestStatus
	{
		/// <summary>
		/// These take the same values as TRestType.RTSplitNear to RTSplitNear3 (5, 6, 7), so codes
		/// from the two sets compare equal.
		/// </summary>
		public const int kSleeperType1 = 5;
		public const int kSleeperType2 = 6;
		public const int kSleeperType3 = 7;
	}

	internal static class TShiftRestType
	{
		public const int None = 0;
	}

	internal static class TViolationStatus
	{
		public const int Resolved = 1;
	}

	/// <summary>
	/// Marker attributes with no members; AttributeTargets.All lets them sit on any declaration.
	/// </summary>
	[AttributeUsage(AttributeTargets.All)]
	internal class TGetAccessorAttribute : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.All)]
	internal class TSerializeAsClassAttribute : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.All)]
	internal class TSerializePropAttribute : Attribute
	{
	}

	internal sealed partial class DelphiString
	{
		private char[] fChars;
	}
}

namespace PrireTo.Audit.LogData
{
	internal enum TLogDutyStatus
	{
		OffDuty = 1,
		Sleeper = 2,
		Driving = 3,
		OnDuty = 4
	}
}

namespace PrireTo.Tools
{
}
