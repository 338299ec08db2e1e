using System;

namespace PrireTo.Audit {
	#region TMultidayResetTimeline
	// A collection of TMultidayResetMoment instances, all in UTC
	// See the MultidayResets.cs file for details on building the list
	// Store items in chronological order so they can be efficiently located and used
#if CFBUILD
	public
#else
	internal
#endif
	class TMultidayResetTimeline : TMemoryTimeline {
		#region DescendantProperties
		public bool Manual {
			get {
				TMultidayResetTimeline _dummyResolver = this;
				return _dummyResolver.GetManual();
			}
			set {
				TMultidayResetTimeline _dummyResolver = this;
				_dummyResolver.SetManual(value);
			}
		}

		public int StartOfTotalRest {
			get {
				TMultidayResetTimeline _dummyResolver = this;
				return _dummyResolver.GetStartOfTotalRest();
			}
		}

		public int EndOfTotalRest {
			get {
				TMultidayResetTimeline _dummyResolver = this;
				return _dummyResolver.GetEndOfTotalRest();
			}
		}

		public int StartOfReset {
			get {
				TMultidayResetTimeline _dummyResolver = this;
				return _dummyResolver.GetStartOfReset();
			}
		}

		public int EndOfReset {
			get {
				TMultidayResetTimeline _dummyResolver = this;
				return _dummyResolver.GetEndOfReset();
			}
		}

		public bool Qualifies {
			get {
				TMultidayResetTimeline _dummyResolver = this;
				return _dummyResolver.GetQualifies();
			}
			set {
				TMultidayResetTimeline _dummyResolver = this;
				_dummyResolver.SetQualifies(value);
			}
		}

		public bool DisqualifiedTooFrequent {
			get {
				TMultidayResetTimeline _dummyResolver = this;
				return _dummyResolver.GetDisqualifiedTooFrequent();
			}
			set {
				TMultidayResetTimeline _dummyResolver = this;
				_dummyResolver.SetDisqualifiedTooFrequent(value);
			}
		}

		public bool DisqualifiedNotSpanningOneToFiveTwice {
			get {
				TMultidayResetTimeline _dummyResolver = this;
				return _dummyResolver.GetDisqualifiedNotSpanningOneToFiveTwice();
			}
			set {
				TMultidayResetTimeline _dummyResolver = this;
				_dummyResolver.SetDisqualifiedNotSpanningOneToFiveTwice(value);
			}
		}

		public string DisqualificationReason {
			get {
				TMultidayResetTimeline _dummyResolver = this;
				return _dummyResolver.GetDisqualificationReason();
			}
			set {
				TMultidayResetTimeline _dummyResolver = this;
				_dummyResolver.SetDisqualificationReason(value);
			}
		}

		public int HoursWorked {
			get {
				TMultidayResetTimeline _dummyResolver = this;
				return _dummyResolver.GetHoursWorked();
			}
		}

		public int MissingRestHours {
			get {
				TMultidayResetTimeline _dummyResolver = this;
				return _dummyResolver.GetMissingRestHours();
			}
		}

		#endregion
		#region DescendantMethods
		private bool GetManual() {
			TMultidayResetTimeline s = this;
			if ((FCurMomentSlot < 0) || (FCurMomentSlot >= FMomentList.Count))
				return false;
			else
				return s.CurMoment().Manual;
		}

		private void SetManual(bool value) {
			TMultidayResetTimeline s = this;
			if ((FCurMomentSlot >= 0) && (FCurMomentSlot < FMomentList.Count))
				s.CurMoment().Manual = value;
		}

		private bool GetQualifies() {
			TMultidayResetTimeline s = this;
			if ((FCurMomentSlot < 0) || (FCurMomentSlot >= FMomentList.Count))
				return false;
			else
				return s.CurMoment().Qualifies;
		}

		private void SetQualifies(bool value) {
			TMultidayResetTimeline s = this;
			if ((FCurMomentSlot >= 0) && (FCurMomentSlot < FMomentList.Count))
				s.CurMoment().Qualifies = value;
		}

		private int GetStartOfReset() {
			TMultidayResetTimeline s = this;
			if ((FCurMomentSlot < 0) || (FCurMomentSlot >= FMomentList.Count))
				return Int32.MinValue;
			else
				return s.CurMoment().StartOfReset;
		}

		private int GetEndOfReset() {
			TMultidayResetTimeline s = this;
			if ((FCurMomentSlot < 0) || (FCurMomentSlot >= FMomentList.Count))
				return Int32.MinValue;
			else
				return s.CurMoment().EndOfReset;
		}

		private int GetStartOfTotalRest() {
			TMultidayResetTimeline s = this;
			if ((FCurMomentSlot < 0) || (FCurMomentSlot >= FMomentList.Count))
				return Int32.MinValue;
			else
				return s.CurMoment().StartOfTotalRest;
		}

		private int GetEndOfTotalRest() {
			TMultidayResetTimeline s = this;
			if ((FCurMomentSlot < 0) || (FCurMomentSlot >= FMomentList.Count))
				return Int32.MaxValue;
			else
				return s.CurMoment().EndOfTotalRest;
		}

		private bool GetDisqualifiedTooFrequent() {
			TMultidayResetTimeline s = this;
			if ((FCurMomentSlot < 0) || (FCurMomentSlot >= FMomentList.Count))
				return false;
			else
				return s.CurMoment().DisqualifiedTooFrequent;
		}

		private void SetDisqualifiedTooFrequent(bool value) {
			TMultidayResetTimeline s = this;
			if ((FCurMomentSlot >= 0) && (FCurMomentSlot < FMomentList.Count))
				s.CurMoment().DisqualifiedTooFrequent = value;
		}

		private bool GetDisqualifiedNotSpanningOneToFiveTwice() {
			TMultidayResetTimeline s = this;
			if ((FCurMomentSlot < 0) || (FCurMomentSlot >= FMomentList.Count))
				return false;
			else
				return s.CurMoment().DisqualifiedNotSpanningOneToFiveTwice;
		}

		private void SetDisqualifiedNotSpanningOneToFiveTwice(bool value) {
			TMultidayResetTimeline s = this;
			if ((FCurMomentSlot >= 0) && (FCurMomentSlot < FMomentList.Count))
				s.CurMoment().DisqualifiedNotSpanningOneToFiveTwice = value;
		}

		private string GetDisqualificationReason() {
			TMultidayResetTimeline s = this;
			if ((FCurMomentSlot < 0) || (FCurMomentSlot >= FMomentList.Count))
				return "";
			else
				return s.CurMoment().DisqualificationReason;
		}

		private void SetDisqualificationReason(string value) {
			TMultidayResetTimeline s = this;
			if ((FCurMomentSlot >= 0) && (FCurMomentSlot < FMomentList.Count))
				s.CurMoment().DisqualificationReason = value;
		}

		private int GetHoursWorked() {
			TMultidayResetTimeline s = this;
			if ((FCurMomentSlot < 0) || (FCurMomentSlot >= FMomentList.Count))
				return 0;
			else
				return s.CurMoment().HoursWorked;
		}

		private TMultidayResetMoment CurMoment() {
			return (FMomentList[FCurMomentSlot] as TMultidayResetMoment);
		}

		private int GetMissingRestHours() {
			TMultidayResetTimeline s = this;
			if ((FCurMomentSlot < 0) || (FCurMomentSlot >= FMomentList.Count))
				return 0;
			else
				return s.CurMoment().MissingRestHours;
		}

		private void MoveOnOrAfterStartOfTotalRest(int searchTs) {
			if (Count() > 0) {
				if (FCurMomentSlot < 0)
					FCurMomentSlot = 0;
				else if (FCurMomentSlot >= Count())
					FCurMomentSlot = Count()-1;
				if ((FMomentList[FCurMomentSlot] as TMultidayResetMoment).StartOfTotalRest < searchTs) {
					while ((FCurMomentSlot < Count()) && 
						((FMomentList[FCurMomentSlot] as TMultidayResetMoment).StartOfTotalRest < searchTs)) {
						__Global.DoMoveOnOrAfterCount++;
						FCurMomentSlot++;
					}
				}
				else {
					while ((FCurMomentSlot-1 >= 0) && 
						((FMomentList[FCurMomentSlot-1] as TMultidayResetMoment).StartOfTotalRest >= searchTs)) {
						__Global.DoMoveOnOrAfterCount++;
						FCurMomentSlot--;
					}
				}
			}
			else {
				__Global.DoMoveOnOrAfterCount++;
				FCurMomentSlot = Count()+1;
			}
		}
		#endregion
		#region MemoryTimelineOverrides
		protected override TMoment NewMoment() {
			return new TMultidayResetMoment();
		}
		#endregion
		#region Methods
		public void ClearBetween(int earliest, int latest) {
			int holdSlot = FCurMomentSlot;
			if (FMomentList.Count == 0)
				return;
			for (int i = FMomentList.Count-1; i >= 0; i--) {
				if (((FMomentList[i] as TMultidayResetMoment).Timestamp >= earliest) && 
						((FMomentList[i] as TMultidayResetMoment).Timestamp <= latest))
					if (!(FMomentList[i] as TMultidayResetMoment).Manual)
						FMomentList.Delete(i);
			}
			FCurMomentSlot = holdSlot;
		}

		public void Upsert(int aTimestamp, int aStartOfReset, int aEndOfReset, int aStartOfTotalRest, 
				int aEndOfTotalRest, bool aManual, bool aQualifies, bool aDisqualifiedTooFrequent, 
				bool aDisqualifiedNotSpanningOneToFiveTwice, string aDisqualificationReason, int aHoursWorked, int aMissingRestHours) {
			TMultidayResetTimeline s = this;
			bool found = false;
			int i = 0;
			while((!found) && (i<FMomentList.Count)) {
				if ((FMomentList[i] as TMultidayResetMoment).StartOfTotalRest == aStartOfTotalRest) {
					found = true;
					(FMomentList[i] as TMultidayResetMoment).Timestamp = aTimestamp;
					(FMomentList[i] as TMultidayResetMoment).StartOfReset = aStartOfReset;
					(FMomentList[i] as TMultidayResetMoment).EndOfReset = aEndOfReset;
					(FMomentList[i] as TMultidayResetMoment).StartOfTotalRest = aStartOfTotalRest;
					(FMomentList[i] as TMultidayResetMoment).HoursWorked = aHoursWorked;
					(FMomentList[i] as TMultidayResetMoment).MissingRestHours = aMissingRestHours;
					if ((FMomentList[i] as TMultidayResetMoment).EndOfTotalRest != aEndOfTotalRest) {
						(FMomentList[i] as TMultidayResetMoment).Manual = aManual;
						(FMomentList[i] as TMultidayResetMoment).Qualifies = aQualifies;
						(FMomentList[i] as TMultidayResetMoment).DisqualifiedTooFrequent = aDisqualifiedTooFrequent;
						(FMomentList[i] as TMultidayResetMoment).DisqualifiedNotSpanningOneToFiveTwice = aDisqualifiedNotSpanningOneToFiveTwice;
						(FMomentList[i] as TMultidayResetMoment).DisqualificationReason = aDisqualificationReason;
					}
					(FMomentList[i] as TMultidayResetMoment).EndOfTotalRest = aEndOfTotalRest;
				}
				i++;
			}
			if (!found)
				s.QuickInsert(aTimestamp, aStartOfReset, aEndOfReset, aStartOfTotalRest, aEndOfTotalRest, 
					aManual, aQualifies, aDisqualifiedTooFrequent, aDisqualifiedNotSpanningOneToFiveTwice, 
					aDisqualificationReason, aHoursWorked, aMissingRestHours);
		}

		public void UpdateQualifies(int aTimestamp, bool aQualifies, bool aDisqualifiedTooFrequent, 
				bool aDisqualifiedNotSpanningOneToFiveTwice, string aDisqualificationReason, int aMissingRestHours = 0) {
			bool found = false;
			int i = 0;
			while((!found) && (i<FMomentList.Count)) {
				if ((FMomentList[i] as TMultidayResetMoment).EndOfTotalRest == aTimestamp) {
					found = true;
					if ((FMomentList[i] as TMultidayResetMoment).Manual)
						return;
					(FMomentList[i] as TMultidayResetMoment).Qualifies = aQualifies;
					if (!aQualifies) {
						if (aDisqualifiedTooFrequent)
							(FMomentList[i] as TMultidayResetMoment).DisqualifiedTooFrequent = true;
						if (aDisqualifiedNotSpanningOneToFiveTwice)
							(FMomentList[i] as TMultidayResetMoment).DisqualifiedNotSpanningOneToFiveTwice = true;
						if (((FMomentList[i] as TMultidayResetMoment).DisqualificationReason ?? "").Length > 0)
							(FMomentList[i] as TMultidayResetMoment).DisqualificationReason = 
								(FMomentList[i] as TMultidayResetMoment).DisqualificationReason + " ";
						(FMomentList[i] as TMultidayResetMoment).DisqualificationReason = 
							(FMomentList[i] as TMultidayResetMoment).DisqualificationReason + 
							aDisqualificationReason;
						if (aMissingRestHours != 0)
							(FMomentList[i] as TMultidayResetMoment).MissingRestHours = 
								aMissingRestHours;
					}
					else {
						(FMomentList[i] as TMultidayResetMoment).DisqualifiedTooFrequent = false;
						(FMomentList[i] as TMultidayResetMoment).DisqualifiedNotSpanningOneToFiveTwice = false;
						(FMomentList[i] as TMultidayResetMoment).DisqualificationReason = "";
					}
				}
				i++;
			}
		}

		public void QuickInsert(int aTimestamp, int aStartOfReset, int aEndOfReset, int aStartOfTotalRest, 
				int aEndOfTotalRest, bool aManual, bool aQualifies, bool aDisqualifiedTooFrequent, 
				bool aDisqualifiedNotSpanningOneToFiveTwice, string aDisqualificationReason, int aHoursWorked, int aMissingRestHours) {
			TMultidayResetMoment moment = new TMultidayResetMoment();
			moment.Timestamp = aTimestamp;
			moment.StartOfReset = aStartOfReset;
			moment.EndOfReset = aEndOfReset;
			moment.StartOfTotalRest = aStartOfTotalRest;
			moment.EndOfTotalRest = aEndOfTotalRest;
			moment.HoursWorked = aHoursWorked;
			moment.MissingRestHours = aMissingRestHours;
			moment.Manual = aManual;
			moment.Qualifies = aQualifies;
			moment.DisqualifiedTooFrequent = aDisqualifiedTooFrequent;
			moment.DisqualifiedNotSpanningOneToFiveTwice = aDisqualifiedNotSpanningOneToFiveTwice;
			moment.DisqualificationReason = aDisqualificationReason;
			Insert(moment);
		}

		public bool FindByEndOfReset(int aEndOfReset) {
			bool found = false;
			int i = 0;
			while((!found) && (i<FMomentList.Count)) {
				if ((FMomentList[i] as TMultidayResetMoment).EndOfReset == aEndOfReset) {
					found = true;
					FCurMomentSlot = i;
				}
				else
					i++;
            }
			return found;
		}

		public bool FindByEndOfTotalRest(int aEndOfTotalRest) {
			bool found = false;
			int i = 0;
			while((!found) && (i<FMomentList.Count)) {
				if ((FMomentList[i] as TMultidayResetMoment).EndOfTotalRest == aEndOfTotalRest) {
					found = true;
					FCurMomentSlot = i;
				}
				else
					i++;
            }
			return found;
		}

		public bool FindByStartOfTotalRest(int aStartOfTotalRest) {
			bool found = false;
			int i = 0;
			while((!found) && (i<FMomentList.Count)) {
				if ((FMomentList[i] as TMultidayResetMoment).StartOfTotalRest == aStartOfTotalRest) {
					found = true;
					FCurMomentSlot = i;
				}
				else
					i++;
            }
			return found;
		}

		public int FindPriorQualifyingReset() {
			TMultidayResetTimeline s = this;
			do {
				s.Prior();
			} while (!((s.CurMomentSlot < 0) || (s.Qualifies)));
			if (s.CurMomentSlot < 0)
				return Int32.MinValue;
			else
				return s.StartOfTotalRest;
		}

		public int FindEndOfPriorQualifyingReset(int fromTimestamp) {
			TMultidayResetTimeline s = this;
			int curSlot = FCurMomentSlot;
			s.MoveOnOrBefore(fromTimestamp);
			while (!((s.CurMomentSlot < 0) || (s.Qualifies))) {
				s.Prior();
			}
			int result;
			if (s.CurMomentSlot < 0)
				result = Int32.MinValue;
			else
				result = s.EndOfTotalRest;
			FCurMomentSlot = curSlot;
			return result;
		}

		public int FindStartOfNextQualifyingReset(int fromTimestamp) {
			TMultidayResetTimeline s = this;
			int curSlot = FCurMomentSlot;
			s.MoveOnOrAfterStartOfTotalRest(fromTimestamp+1);
			while (!((s.CurMomentSlot >= FMomentList.Count) || (s.Qualifies))) {
				s.Next();
			}
			int result;
			if (s.CurMomentSlot >= FMomentList.Count)
				result = Int32.MaxValue;
			else
				result = s.StartOfTotalRest;
			FCurMomentSlot = curSlot;
			return result;
		}

		public int FindStartOfPriorQualifyingReset(int fromTimestamp) {
			TMultidayResetTimeline s = this;
			int curSlot = FCurMomentSlot;
			s.MoveOnOrBefore(fromTimestamp);
			while (!((s.CurMomentSlot < 0) || (s.Qualifies))) {
				s.Prior();
			}
			int result;
			if (s.CurMomentSlot < 0)
				result = Int32.MinValue;
			else
				result = s.StartOfTotalRest;
			FCurMomentSlot = curSlot;
			return result;
		}

		public int FindEndOfNextQualifyingReset(int fromTimestamp) {
			TMultidayResetTimeline s = this;
			int curSlot = FCurMomentSlot;
			s.MoveOnOrAfterStartOfTotalRest(fromTimestamp+1);
			while (!((s.CurMomentSlot >= FMomentList.Count) || (s.Qualifies))) {
				s.Next();
			}
			int result;
			if (s.CurMomentSlot >= FMomentList.Count)
				result = Int32.MaxValue;
			else
				result = s.EndOfTotalRest;
			FCurMomentSlot = curSlot;
			return result;
		}

		public void NotifyOfDataChanges(int start, int finish) {
			if (FOnMultidayResetAdded != null) {
				int curSlot = FCurMomentSlot;
				if (FOnMultidayResetClearRange != null) {
					DateTime dtStart = __Global.TimestampEsToSys(start);
					DateTime dtFinish = __Global.TimestampEsToSys(finish);
					FOnMultidayResetClearRange(dtStart, dtFinish);
				}
				if (FMomentList.Count == 0)
					return;
				for (int i = 0; i < FMomentList.Count; i++) {
					if (((FMomentList[i] as TMultidayResetMoment).Timestamp >= start) && 
							((FMomentList[i] as TMultidayResetMoment).Timestamp <= finish))
						FOnMultidayResetAdded(__Global.TimestampEsToSys((FMomentList[i] as TMultidayResetMoment).Timestamp), 
							__Global.TimestampEsToSys((FMomentList[i] as TMultidayResetMoment).StartOfReset), 
							__Global.TimestampEsToSys((FMomentList[i] as TMultidayResetMoment).EndOfReset), 
							__Global.TimestampEsToSys((FMomentList[i] as TMultidayResetMoment).StartOfTotalRest), 
							__Global.TimestampEsToSys((FMomentList[i] as TMultidayResetMoment).EndOfTotalRest), 
							(FMomentList[i] as TMultidayResetMoment).Manual, 
							(FMomentList[i] as TMultidayResetMoment).Qualifies, 
							(FMomentList[i] as TMultidayResetMoment).DisqualifiedTooFrequent, 
							(FMomentList[i] as TMultidayResetMoment).DisqualifiedNotSpanningOneToFiveTwice, 
							(FMomentList[i] as TMultidayResetMoment).DisqualificationReason,
							__Global.ElapsedTimeToHours((FMomentList[i] as TMultidayResetMoment).HoursWorked),
							__Global.ElapsedTimeToHours((FMomentList[i] as TMultidayResetMoment).MissingRestHours));
				}
				FCurMomentSlot = curSlot;
			}
		}

		#endregion
		#region Events
		public TMultidayResetAddedEvent OnMultidayResetAdded {
			get { return FOnMultidayResetAdded; }
			set { FOnMultidayResetAdded = value; }
		}

		public TClearDataForTimeRangeEvent OnMultidayResetClearRange {
			get { return FOnMultidayResetClearRange; }
			set { FOnMultidayResetClearRange = value; }
		}

		#endregion
		#region MetaClass
public		new class MetaClass : TMemoryTimeline.MetaClass {
        	internal static readonly TMultidayResetTimeline.MetaClass fInstance;

			public static TMultidayResetTimeline.MetaClass Instance { 
				get { return fInstance; }
			}

			static MetaClass() {
				fInstance = new TMultidayResetTimeline.MetaClass();
			}

			public MetaClass() {}

			public override System.Type ActualType {
				get { return typeof(TMultidayResetTimeline); }
			}

			public override object @new() {
				return new TMultidayResetTimeline();
			}
		}

		public override TTimeline.MetaClass GetMetaClass() {
			return TMultidayResetTimeline.MetaClass.Instance;
		}
		
		private TMultidayResetAddedEvent FOnMultidayResetAdded = null;
		private TClearDataForTimeRangeEvent FOnMultidayResetClearRange = null;
		#endregion
	}
	#endregion
}
