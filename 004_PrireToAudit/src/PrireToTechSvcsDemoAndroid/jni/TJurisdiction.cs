/*
 * Holds one rule set of hours-of-service limits as integers, most of them scaled by
 * TAuditGlobal.c1hr or cDate. Values come either from the property setters or from a
 * comma-separated config string. In that string, hour fields are multiplied by c1hr and several
 * zero limits are replaced by 15*TAuditGlobal.cDate. Multiday values are kept per tier. Setting
 * MultidayTierIndex copies the chosen tier's values into the flat fields, taken from the
 * MultidayTiers list when one is set and otherwise from the stored config fields. Dispose frees
 * the tier list.
 */
using System;

namespace PrireTo.Audit
{
	public class TJurisdiction : IDisposable
	{
		/// <summary>
		/// Holds the parsed config fields. They are kept after SetConfigString because
		/// SetMultidayTierIndex reads tier fields from them later.
		/// </summary>
		private TStringList FJurisFields;
		private bool FActive;
		private int FColor;
		private String FDescription;
		private int FEffectiveTimestamp; //Timestamp where this set of rules is in effect
		/// <summary>
		/// Only stored and handed back. Dispose drops the reference without freeing it.
		/// </summary>
		private Object FJurisdictions;
		private int FMinBreakSize; //Minimun size of on or off duty break
		private int FMaxDrivingSize; //Maximum driving this shift
		private int FMaxOnDutySize;
		private int FMaxShiftSize;
		private int FMaxShortRestLookbackUses;
		private int FMaxShortRestWorkSize;
		private int FMidRestStartHour;  //Middle rest start. Specific Hour of day
		private int FMidRestFinishHour; //Middle rest end
		private int FMidRestSize;
		private int FMinFullRestSize;
		private int FMinPrimarySplitRestSize;
		private int FMinShortRestSize;
		private int FMinSplitRestSize;
		private int FMaxUnbrokenDrivingSize; //Maximum driving before a break
		//Multiday limits
		private bool FMultidayResetIfOver;
		private int FMultidayResetSize;
		private int FMultidayDaysSize;
		private int FMultidayTierCount;
		/// <summary>
		/// Changed through the MultidayTierIndex property, which reloads every field that depends
		/// on the tier.
		/// </summary>
		private int FMultidayTierIndex;
		private int FMultidayHours;
		private int FMidRestAlternateMultidayHours;
		private string FName;
		/// <summary>
		/// Set from config field 6 or by SetRestTypeFromString, which gives 0, 1 or 2.
		/// </summary>
		private int FRestType;
		private String FRevisionName;
		private int FShiftExtensionSize; //Amount of extension available
		private int FShiftExtDaysPerCycle; //Number of in a time period
		private int FShiftExtUsesPerCycle; //Number of uses
		private int FShiftExtResetSize; //Required rest between uses
		private int FShiftExtDaysRequiredHome; //Required days at home after extension rules are used
		private bool FShiftExtCanWorkBeyondExt; //Allow some work after shift ext used up
		private int FShortRestLookbackLogCount;
		private bool FSplitableOffDuty;
		//"Per day" limits:"
		private int FDrivingPerDay;
		private int FOnDutyPerDay;
		private int FOffDutyPerDay;
		/// <summary>
		/// When not null, this list is used instead of the config fields as the source of tier
		/// values.
		/// </summary>
		private TObjectList FMultidayTiers;
		private int FOffDutyPerDaySecondaryRestSize;
		private int FOffDutyPerDayPrimaryRestSize;
		private int FOffDutyPerDayMinSecondaryRestSize;
		private int FOffDutyPerDayMaxDeferalRestSize;
		private int FOffDutyPerDayMinTwoDayRest;
		private int FMandatoryRestSize;
		private int FMandatoryRestLookback;
		private int FNumberOfMandatoryRestPeriods;
		private int FMultidayShorterResetSize;
		private int FResetLimitRequiredWindowStartHour; // the start of the window where day must start before beginning a reset
		private bool FResetLimitRequired; // a flag set if resets are limited or not. If false nothing is checked
		private int FResetLimitRequiredWindowEndHour; // the end of the window where day must start before beginning a reset
		private int FResetLimitMinDaysSize; // the size of the window to check if the reset max limit is broken
		private int FResetLimitMaxCount; // the max number of reset allowed during the reset size from above
		private int FMinPairedSleeperSize; // The amount of off/sleeper with another valid off/sleeper required to meet a full 10
		private int FMidRestMaxWorkHours; // The maximum amount of work before a mid-rest is required
		private int FLocalLogMaxShiftHours; //Maximum work in a shift for a log to be LocalLog excempt
		private bool FIsLocalLogJurisdiction; //Indicator of Local Log which sets the driver across ALL jurisdictions to be considered exempt and ignored by log
		private bool FBreakRequiredOverLocalShiftHours; //Indicator which determines if the break rules are to be followed if the driver qualifies for LocalLog
		private bool FAllowOnDutyBreaks; //Indicator which allows a break to be counted as onduty - Limited to New Brunswick where an OffDuty or OnDuty break must be taken every 4 hours
		private int FShortUnbrokenDrivingSize; //Maximum driving before a break - Used for New Brunswick or other jurisdictions which require an OffDuty or OnDuty break prior to 5 hours of driving in a 24 hour period
		private int FShortBreakSize; //Minimum size of the new OffDuty or OnDuty break - Used for New Brunswick or other jurisdictions which require an OffDuty or OnDuty break prior to 5 hours of driving in a 24 hour period

		/// <summary>
		/// Example: Name "Required" with RevisionName "A" gives "Required A". An empty RevisionName
		/// gives just the name.
		/// </summary>
		private string GetFullname()
		{
			string result;
			result = Name;
			if (RevisionName!="") result = result + " " + RevisionName;
			return result;
		}

		private void SetActive(bool value)
		{
			FActive = value;
		}

		/// <summary>
		/// Reads fields 0 to 29 by position. When MultidayTiers is null, the final
		/// MultidayTierIndex = 0 also reads fields 30 to 36. Limits that no field covers keep their
		/// current values: mandatory rest, off-duty rest sizes, paired sleeper size, and the
		/// local-log and break settings.
		/// </summary>
		private void SetConfigString(string value)
		{
			FJurisFields.CommaText = value;
			FName = FJurisFields[0];
			FRevisionName = FJurisFields[1];
			// Stays Int32.MinValue when field 2 is empty or StrToEsTimestamp throws. The exception
			// is caught so that a bad date does not stop the rest of the parse.
			FEffectiveTimestamp = Int32.MinValue;
			if (FJurisFields[2]!="") 
			{
				try
				{
					FEffectiveTimestamp= FatigueAnalyzerAndroid.StrToEsTimestamp(FJurisFields[2]);
				}
				catch (Exception)
				{
				}
			}
			// Flag fields are true only for the exact text "1"; any other text gives false.
			FActive = (FJurisFields[3]=="1");
			FDescription = FJurisFields[4];
			FColor = FatigueAnalyzerAndroid.StrToInt(FJurisFields[5]);
			FRestType = FatigueAnalyzerAndroid.StrToInt(FJurisFields[6]);
			FSplitableOffDuty = (FJurisFields[7]=="1");
			// Hour fields are read as floats, multiplied by TAuditGlobal.c1hr and rounded. Field
			// 10 feeds MinSplitRestSize and field 9 feeds MinPrimarySplitRestSize, the reverse of
			// the order of these lines.
			FMinFullRestSize = FatigueAnalyzerAndroid.Round(FatigueAnalyzerAndroid.StrToFloat(FJurisFields[8]) * TAuditGlobal.c1hr);
			FMinSplitRestSize = FatigueAnalyzerAndroid.Round(FatigueAnalyzerAndroid.StrToFloat(FJurisFields[10]) * TAuditGlobal.c1hr);
			FMinPrimarySplitRestSize = FatigueAnalyzerAndroid.Round(FatigueAnalyzerAndroid.StrToFloat(FJurisFields[9]) * TAuditGlobal.c1hr);
			FMaxDrivingSize = FatigueAnalyzerAndroid.Round(FatigueAnalyzerAndroid.StrToFloat(FJurisFields[11]) * TAuditGlobal.c1hr);
			FMaxOnDutySize = FatigueAnalyzerAndroid.Round(FatigueAnalyzerAndroid.StrToFloat(FJurisFields[12]) * TAuditGlobal.c1hr);
			// A zero in fields 12, 13, 14, 15 or 27 is replaced by 15*TAuditGlobal.cDate, the same
			// value the constructor uses as a default. MaxDrivingSize, OffDutyPerDay and
			// MinBreakSize keep a zero as read.
			if (FMaxOnDutySize==0) FMaxOnDutySize = (15*TAuditGlobal.cDate);
			FMaxShiftSize = FatigueAnalyzerAndroid.Round(FatigueAnalyzerAndroid.StrToFloat(FJurisFields[13]) * TAuditGlobal.c1hr);
			if (FMaxShiftSize == 0) FMaxShiftSize = (15 * TAuditGlobal.cDate);
			FDrivingPerDay = FatigueAnalyzerAndroid.Round(FatigueAnalyzerAndroid.StrToFloat(FJurisFields[14]) * TAuditGlobal.c1hr);
			if (FDrivingPerDay==0) FDrivingPerDay = (15*TAuditGlobal.cDate);
			FOnDutyPerDay = FatigueAnalyzerAndroid.Round(FatigueAnalyzerAndroid.StrToFloat(FJurisFields[15]) * TAuditGlobal.c1hr);
			if (FOnDutyPerDay==0) FOnDutyPerDay = (15*TAuditGlobal.cDate);
			FOffDutyPerDay = FatigueAnalyzerAndroid.Round(FatigueAnalyzerAndroid.StrToFloat(FJurisFields[16]) * TAuditGlobal.c1hr);
			// The shift-extension values go through property setters that only store them. Fields
			// 18, 19 and 21 are counts, so they are rounded without the c1hr scale.
			ShiftExtensionSize = FatigueAnalyzerAndroid.Round(FatigueAnalyzerAndroid.StrToFloat(FJurisFields[17]) * TAuditGlobal.c1hr);
			ShiftExtDaysPerCycle = FatigueAnalyzerAndroid.Round(FatigueAnalyzerAndroid.StrToFloat(FJurisFields[18]));
			ShiftExtUsesPerCycle = FatigueAnalyzerAndroid.Round(FatigueAnalyzerAndroid.StrToFloat(FJurisFields[19]));
			ShiftExtResetSize = FatigueAnalyzerAndroid.Round(FatigueAnalyzerAndroid.StrToFloat(FJurisFields[20]) * TAuditGlobal.c1hr);
			ShiftExtDaysRequiredHome = FatigueAnalyzerAndroid.Round(FatigueAnalyzerAndroid.StrToFloat(FJurisFields[21]));
			ShiftExtCanWorkBeyondExt = (FJurisFields[22]=="1");
			FMinShortRestSize = FatigueAnalyzerAndroid.Round(FatigueAnalyzerAndroid.StrToFloat(FJurisFields[23]) * TAuditGlobal.c1hr);
			FMaxShortRestWorkSize = FatigueAnalyzerAndroid.Round(FatigueAnalyzerAndroid.StrToFloat(FJurisFields[24]) * TAuditGlobal.c1hr);
			// Fields 25 and 26 are also counts and are not scaled.
			FShortRestLookbackLogCount = FatigueAnalyzerAndroid.Round(FatigueAnalyzerAndroid.StrToFloat(FJurisFields[25]));
			FMaxShortRestLookbackUses = FatigueAnalyzerAndroid.Round(FatigueAnalyzerAndroid.StrToFloat(FJurisFields[26]));
			FMaxUnbrokenDrivingSize = FatigueAnalyzerAndroid.Round(FatigueAnalyzerAndroid.StrToFloat(FJurisFields[27]) * TAuditGlobal.c1hr);
			if (FMaxUnbrokenDrivingSize==0) FMaxUnbrokenDrivingSize = (15*TAuditGlobal.cDate);
			FMinBreakSize = FatigueAnalyzerAndroid.Round(FatigueAnalyzerAndroid.StrToFloat(FJurisFields[28]) * TAuditGlobal.c1hr);
			// Field 29 is read as an integer and is not scaled.
			FMultidayTierCount = FatigueAnalyzerAndroid.StrToInt(FJurisFields[29]);
			// Must come after FJurisFields is filled. With no MultidayTiers list, this loads tier
			// 0 from fields 30 to 36.
			MultidayTierIndex = 0;
			// No config field sets this, so it goes back to the constructor default.
			FLocalLogMaxShiftHours = (15*TAuditGlobal.cDate);
		}

		/// <summary>
		/// Copies the chosen tier's values into the flat fields so the plain properties report that
		/// tier. The value is not checked against MultidayTierCount here, so callers keep it within
		/// the available tiers.
		/// </summary>
		private void SetMultidayTierIndex(int value)
		{
			int tierBaseIndex;
			FMultidayTierIndex = value;
			if (MultidayTiers != null) {
				TJurisdictionMultidayTier myTier;
				// A tier object's values are copied without scaling. The tier's ResetLimitRequired
				// is worked out in that class: it is true unless both window hours are zero.
				myTier = MultidayTiers[FMultidayTierIndex] as TJurisdictionMultidayTier;
				FMultidayHours = myTier.MultidayHours;
				FMidRestAlternateMultidayHours = myTier.MidRestAlternateMultidayHours;
				FMultidayDaysSize = myTier.MultidayDays;
				FMultidayResetSize = myTier.MultidayResetHours;
				FMultidayShorterResetSize = myTier.MultidayShorterResetHours;
				FMultidayResetIfOver = myTier.IsMultidayResetIfOverHours;
				FMidRestStartHour = myTier.MiddleRestStartHour;
				FMidRestFinishHour = myTier.MiddleRestFinishHour;
				FMidRestSize = myTier.MiddleRestHours;
				FResetLimitRequiredWindowStartHour = myTier.ResetLimitRequiredWindowStartHour;
				FResetLimitRequired = myTier.ResetLimitRequired;
				FResetLimitRequiredWindowEndHour = myTier.ResetLimitRequiredWindowEndHour;
				FResetLimitMinDaysSize = myTier.ResetLimitMinDaysSize;
				FResetLimitMaxCount = myTier.ResetLimitMaxCount;
				FMidRestMaxWorkHours = myTier.MidRestMaxWorkHours;
			}
			else {
				// Each tier takes 7 config fields after the 30 fixed ones. Tier 0 uses fields 30
				// to 36 and tier 1 uses fields 37 to 43.
				tierBaseIndex = 30 + (value * 7);
				FMultidayHours = FatigueAnalyzerAndroid.Round(FatigueAnalyzerAndroid.StrToFloat(FJurisFields[tierBaseIndex + 0]) * TAuditGlobal.c1hr);
				// Offset 1 is a day count, so it is scaled by TAuditGlobal.cDate rather than c1hr.
				FMultidayDaysSize = FatigueAnalyzerAndroid.Round(FatigueAnalyzerAndroid.StrToFloat(FJurisFields[tierBaseIndex + 1]) * TAuditGlobal.cDate);
				FMultidayResetSize = FatigueAnalyzerAndroid.Round(FatigueAnalyzerAndroid.StrToFloat(FJurisFields[tierBaseIndex + 2]) * TAuditGlobal.c1hr);
				FMultidayResetIfOver = (FJurisFields[tierBaseIndex + 3]=="1");
				FMidRestStartHour = FatigueAnalyzerAndroid.Round(FatigueAnalyzerAndroid.StrToFloat(FJurisFields[tierBaseIndex + 4]) * TAuditGlobal.c1hr);
				FMidRestFinishHour = FatigueAnalyzerAndroid.Round(FatigueAnalyzerAndroid.StrToFloat(FJurisFields[tierBaseIndex + 5]) * TAuditGlobal.c1hr);
				FMidRestSize = FatigueAnalyzerAndroid.Round(FatigueAnalyzerAndroid.StrToFloat(FJurisFields[tierBaseIndex + 6]) * TAuditGlobal.c1hr);
				// The config string has no reset-limit, mid-rest-work or alternate-hours fields,
				// so these are cleared. MultidayShorterResetSize is left untouched and keeps its
				// earlier value.
				FResetLimitRequiredWindowStartHour = 0;
				FResetLimitRequiredWindowEndHour = 0;
				FResetLimitRequired = false;
				FResetLimitMinDaysSize = 0;
				FResetLimitMaxCount = 0;
				MidRestMaxWorkHours = 0;
				FMidRestAlternateMultidayHours = 0;
			}
			return;
		}

		protected bool disposed;
		/// <summary>
		/// Guarded by disposed, so repeat calls do nothing. Only the tier list is freed, and only
		/// when disposing is true. The config fields and the Jurisdictions reference are just
		/// dropped.
		/// </summary>
		protected void Dispose(bool disposing)
		{
			if(!disposed)
			{
				if(disposing)
				{
					if (FMultidayTiers != null)
						FMultidayTiers.Dispose();
				}
				FMultidayTiers = null;
				FJurisFields = null;
				FJurisdictions = null;
				disposed = true;
			}  
		}

		public virtual void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		/// <summary>
		/// Limits with no value start at 15*TAuditGlobal.cDate. MinFullRestSize, MultidayTierCount,
		/// MultidayHours and MultidayDaysSize start at -1. MultidayTierIndex is not assigned here,
		/// so no tier is loaded, and the mid-rest and reset-limit fields stay zero until
		/// ConfigString or MultidayTiers is set.
		/// </summary>
		public TJurisdiction()
		{
			disposed=false;
			FJurisFields = new TStringList();
			this.Name = "Required";
			this.EffectiveTimestamp = Int32.MinValue;
			this.Active = true;
			this.MinFullRestSize = -1;
			this.MaxDrivingSize = (15*TAuditGlobal.cDate);
			this.MaxOnDutySize = (15*TAuditGlobal.cDate);
			this.MaxShiftSize = (15*TAuditGlobal.cDate);
			this.DrivingPerDay = (15*TAuditGlobal.cDate);
			this.OnDutyPerDay = (15*TAuditGlobal.cDate);
			this.OffDutyPerDay = 0;
			this.MaxUnbrokenDrivingSize = (15*TAuditGlobal.cDate);
			this.MinBreakSize = 0;
			this.MultidayTierCount = -1;
			this.MultidayHours = -1;
			this.MultidayDaysSize = -1;
			this.MultidayResetIfOver = true;
			this.OffDutyPerDayMinSecondaryRestSize = 0;
			this.OffDutyPerDaySecondaryRestSize = 0;
			this.NumberOfMandatoryRestPeriods = 1;
			this.MandatoryRestSize = 0;
			this.MandatoryRestLookback = 0;
			this.MidRestAlternateMultidayHours = 0;
			this.LocalLogMaxShiftHours = (15*TAuditGlobal.cDate);
			this.IsLocalLogJurisdiction = false;
			this.BreakRequiredOverLocalShiftHours = true;
			this.ShortUnbrokenDrivingSize = (15*TAuditGlobal.cDate);
			this.ShortBreakSize = 0;
			this.AllowOnDutyBreaks = false;
		}

		/// <summary>
		/// Example: a DrivingPerDay of 13*c1hr gives 26*c1hr. When DrivingPerDay equals
		/// 15*TAuditGlobal.cDate, that value is returned as it is instead of being doubled.
		/// </summary>
		public int GetMaxDrivingPerTwoDaysWhenDeferring()
		{
			int result;
			result = 15*TAuditGlobal.cDate;
			if(DrivingPerDay!=(15*TAuditGlobal.cDate))
				result = 2 * DrivingPerDay;
			return result;
		}

		/// <summary>
		/// A zero paired sleeper size falls back to MinFullRestSize, so the MinPairedSleeperSize
		/// getter can return something other than what was last set.
		/// </summary>
		public int GetMinPairedSleeperSize()
		{
			int result;
			if(FMinPairedSleeperSize==0)
				result = MinFullRestSize;
			else
				result = FMinPairedSleeperSize;
			return result;
		}

		/// <summary>
		/// The old list is freed through FreeAndNil before the new one is stored. A null Value
		/// throws when its Count is read. Setting the index to 0 afterwards loads tier 0 from the
		/// new list.
		/// </summary>
		public void SetMultidayTiers(TObjectList Value)
		{
			if(FMultidayTiers!=null)
			{
				object oldTiers = FMultidayTiers;
				FatigueAnalyzerAndroid.FreeAndNil(ref oldTiers);
				FMultidayTiers = oldTiers as TObjectList;
			}
			FMultidayTiers = Value;
			FMultidayTierCount = Value.Count;
			MultidayTierIndex = 0;
		}

		/// <summary>
		/// Needs an exact, case-sensitive match. Any other text, including an empty string, leaves
		/// RestType at 0.
		/// </summary>
		public void SetRestTypeFromString(String aRestType)
		{
			FRestType = 0;
			if (aRestType=="rest with splits") FRestType = 1;
			else if (aRestType=="rest with short rests") FRestType = 2;
		}

		/// <summary>
		/// Example: with a shorter reset of 0 or less and MultidayResetSize at 34*c1hr, the result
		/// is 34*c1hr. A positive shorter reset is returned as it is.
		/// </summary>
		public int GetMultidayShorterResetSize()
		{
			int result;
			if (FMultidayShorterResetSize>0)
				result = FMultidayShorterResetSize;
			else
				result = MultidayResetSize;
			return result;
		}

		public bool Active
		{
		  get {return FActive;}
		  set {SetActive(value);}
		}
		public int Color
		{
			get { return FColor; }
			set { FColor = value; }
		}
		/// <summary>
		/// Write-only. Assigning it parses the whole string through SetConfigString and overwrites
		/// most limits.
		/// </summary>
		public String ConfigString
		{
			set{SetConfigString(value);}
		}
		public String Description
		{
			  get {return FDescription;}
			  set {FDescription = value;}
		}
		public int EffectiveTimestamp
		{
			get { return FEffectiveTimestamp; }
			set { FEffectiveTimestamp = value; }
		}
		public String FullName
		{
			get { return GetFullname(); }
		}
		public Object Jurisdictions
		{
			get { return FJurisdictions; }
			set { FJurisdictions = value; }
		}
		public int MaxDrivingSize
		{
			get { return FMaxDrivingSize; }
			set { FMaxDrivingSize = value; }
		}
		public int MaxOnDutySize
		{
			get { return FMaxOnDutySize; }
			set { FMaxOnDutySize = value; }
		}
		public int MaxShiftSize
		{
			get { return FMaxShiftSize; }
			set { FMaxShiftSize = value; }
		}
		public int MaxShortRestLookbackUses
		{
			get { return FMaxShortRestLookbackUses; }
			set { FMaxShortRestLookbackUses = value; }
		}
		public int MaxShortRestWorkSize
		{
			get { return FMaxShortRestWorkSize; }
			set { FMaxShortRestWorkSize = value; }
		}
		public int MaxUnbrokenDrivingSize
		{
			get { return FMaxUnbrokenDrivingSize; }
			set { FMaxUnbrokenDrivingSize = value; }
		}
		/// <summary>
		/// MidRestSize, MidRestStartHour, MidRestFinishHour, RestType and ResetLimitRequired have
		/// no setters. They change only through ConfigString, SetRestTypeFromString or the tier
		/// index.
		/// </summary>
		public int MidRestSize
		{
			get { return FMidRestSize; }
		}
		public int MidRestStartHour
		{
			get { return FMidRestStartHour; }
		}
		public int MidRestFinishHour
		{
			get { return FMidRestFinishHour; }
		}
		public int MinBreakSize
		{
			get { return FMinBreakSize; }
			set { FMinBreakSize = value; }
		}
		public int MinFullRestSize
		{
			get { return FMinFullRestSize; }
			set { FMinFullRestSize = value; }
		}
		public int MinPrimarySplitRestSize
		{
			get { return FMinPrimarySplitRestSize; }
			set { FMinPrimarySplitRestSize = value; }
		}
		public int MinShortRestSize
		{
			get { return FMinShortRestSize; }
			set { FMinShortRestSize = value; }
		}
		public int MinSplitRestSize
		{
			get { return FMinSplitRestSize; }
			set { FMinSplitRestSize = value; }
		}
		public int MinPairedSleeperSize
		{
			get { return GetMinPairedSleeperSize(); }
			set { FMinPairedSleeperSize = value; }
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
		public bool MultidayResetIfOver
		{
			get { return FMultidayResetIfOver; }
			set { FMultidayResetIfOver = value; }
		}
		public int MultidayResetSize
		{
			get { return FMultidayResetSize; }
			set { FMultidayResetSize = value; }
		}
		public int MultidayShorterResetSize
		{
			get { return GetMultidayShorterResetSize(); }
			set { FMultidayShorterResetSize = value; }
		}
		public int MultidayDaysSize
		{
			get { return FMultidayDaysSize; }
			set { FMultidayDaysSize = value; }
		}
		public int MultidayTierCount
		{
			get { return FMultidayTierCount; }
			set { FMultidayTierCount = value; }
		}
		/// <summary>
		/// Setting it, even to the same value, reloads every field that depends on the tier.
		/// </summary>
		public int MultidayTierIndex
		{
			get { return FMultidayTierIndex; }
			set { SetMultidayTierIndex(value); }
		}
		public String Name
		{
			get { return FName; }
			set { FName = value; }
		}
		public String RevisionName
		{
			get { return FRevisionName; }
			set { FRevisionName = value; }

		}
		public int RestType
		{
			get { return FRestType; }
		}
		public int ShiftExtensionSize
		{
			get { return FShiftExtensionSize; }
			set { FShiftExtensionSize = value; }
		}
		public int ShiftExtDaysPerCycle
		{
			get { return FShiftExtDaysPerCycle; }
			set { FShiftExtDaysPerCycle = value; }
		}
		public int ShiftExtUsesPerCycle
		{
			get { return FShiftExtUsesPerCycle; }
			set { FShiftExtUsesPerCycle = value; }
		}
		public int ShiftExtResetSize
		{
			get { return FShiftExtResetSize; }
			set { FShiftExtResetSize = value; }
		}
		public int ShiftExtDaysRequiredHome
		{
			get { return FShiftExtDaysRequiredHome; }
			set { FShiftExtDaysRequiredHome = value; }
		}
		public bool ShiftExtCanWorkBeyondExt
		{
			get { return FShiftExtCanWorkBeyondExt; }
			set { FShiftExtCanWorkBeyondExt = value; }
		}
		public int ShortRestLookbackLogCount
		{
			get { return FShortRestLookbackLogCount; }
			set { FShortRestLookbackLogCount = value; }
		}
		public bool SplitableOffDuty
		{
			get { return FSplitableOffDuty; }
			set { FSplitableOffDuty = value; }
		}
		public int DrivingPerDay
		{
			get { return FDrivingPerDay; }
			set { FDrivingPerDay = value; }
		}
		public int OnDutyPerDay
		{
			get { return FOnDutyPerDay; }
			set { FOnDutyPerDay = value; }
		}
		public int OffDutyPerDay
		{
			get { return FOffDutyPerDay; }
			set { FOffDutyPerDay = value; }
		}
		/// <summary>
		/// Setting it frees the previous list, updates MultidayTierCount and selects tier 0.
		/// </summary>
		public TObjectList MultidayTiers
		{
			get { return FMultidayTiers; }
			set { SetMultidayTiers(value); }
		}
		public int OffDutyPerDaySecondaryRestSize
		{
			get { return FOffDutyPerDaySecondaryRestSize; }
			set { FOffDutyPerDaySecondaryRestSize = value; }
		}
		public int OffDutyPerDayPrimaryRestSize
		{
			get { return FOffDutyPerDayPrimaryRestSize; }
			set { FOffDutyPerDayPrimaryRestSize = value; }
		}
		public int OffDutyPerDayMinSecondaryRestSize
		{
			get { return FOffDutyPerDayMinSecondaryRestSize; }
			set { FOffDutyPerDayMinSecondaryRestSize = value; }
		}
		public int OffDutyPerDayMaxDeferalRestSize
		{
			get { return FOffDutyPerDayMaxDeferalRestSize; }
			set { FOffDutyPerDayMaxDeferalRestSize = value; }
		}
		public int OffDutyPerDayMinTwoDayRest
		{
			get { return FOffDutyPerDayMinTwoDayRest; }
			set { FOffDutyPerDayMinTwoDayRest = value; }
		}
		public int MaxDrivingPerTwoDaysWhenDeferring
		{
			get { return GetMaxDrivingPerTwoDaysWhenDeferring(); }
		}
		public int MandatoryRestSize
		{
			get { return FMandatoryRestSize; }
			set { FMandatoryRestSize = value; }
		}
		public int MandatoryRestLookback
		{
			get { return FMandatoryRestLookback; }
			set { FMandatoryRestLookback = value; }
		}
		public int NumberOfMandatoryRestPeriods
		{
			get { return FNumberOfMandatoryRestPeriods; }
			set { FNumberOfMandatoryRestPeriods = value; }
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
			get { return FResetLimitRequired; }
		}
		public int MidRestMaxWorkHours {
			get { return FMidRestMaxWorkHours; }
			set { FMidRestMaxWorkHours = value; }
		}
		public int LocalLogMaxShiftHours {
			get { return FLocalLogMaxShiftHours; }
			set { FLocalLogMaxShiftHours = value; }
		}
		public bool IsLocalLogJurisdiction {
			get { return FIsLocalLogJurisdiction; }
			set { FIsLocalLogJurisdiction = value; }
		}
		public bool BreakRequiredOverLocalShiftHours {
			get { return FBreakRequiredOverLocalShiftHours; }
			set { FBreakRequiredOverLocalShiftHours = value; }
		}
		public int ShortUnbrokenDrivingSize {
			get { return FShortUnbrokenDrivingSize; }
			set { FShortUnbrokenDrivingSize = value; }
		}
		public int ShortBreakSize {
			get { return FShortBreakSize; }
			set { FShortBreakSize = value; }
		}
		public bool AllowOnDutyBreaks {
			get { return FAllowOnDutyBreaks; }
			set { FAllowOnDutyBreaks = value; }
		}
	}
}
