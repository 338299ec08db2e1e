using System;
using System.Linq;
using PrireTo.Tools;




namespace PrireTo.Audit
{
    ///summary>Checks a driver's log data against a jurisdiction's mandatory rest rule.</summary>
    internal class TMandatoryRestChecker : IDisposable
    {
        #region Fields
        ///summary>
        ///Full audit of a driver's log data.
        ///</summary>
        private TLogData FLogData;

        ///summary>
        ///Jurisdiction that is to be applied to the log data.
        ///</summary>
        private TJurisdiction FJurisdiction;

        ///summary>
        ///(push-only)
        ///</summary>
        private TViolationGateway FViolationGateway;

        ///summary>
        ///internal variable
        ///</summary>
        private bool disposed;

        #endregion

        #region Methods
        
        ///summary>Checks to see if any driving took place in the preceding 24-hour period.</summary>
        ///<param name="endOfDay">end of the day.</param>
        ///<returns>
        ///bool
        ///</returns>
        private bool HasSomeDrivingToday(int endOfDay)
        {
            // The cursor position is saved here and restored before returning, so callers see
            // FLogData where they left it. The scan walks backwards from endOfDay.
            int tmpPos;
            bool result;
            result = false;
            tmpPos = FLogData.Start;
            FLogData.JumpTo = endOfDay;
            FLogData.Prior();          // Driving at <= is not considered part of the day instance.
            // Only segments whose start lies in the cDate span before endOfDay are tested. A
            // segment that starts earlier but runs into that span is not examined.
            while (!(FLogData.Start < endOfDay - TAuditGlobal.cDate))
            {
                // There is no early exit: every segment in the span is visited even after a match,
                // and only duty status 3 sets the result.
                if (FLogData.DutyTimeline.DutyStatus == 3) result = true;
                FLogData.Prior();
            }
            FLogData.JumpTo = tmpPos;
            return result;
        }
        /// <summary>
        /// Only drops the three references. None of the referenced objects is disposed here,
        /// whatever the value of disposing.
        /// </summary>
        private void Dispose(bool disposing) 
        {
            if (!disposed)
            {
                if (disposing)
                {
                }
                
                FJurisdiction = null;
                FViolationGateway = null;
                FLogData = null;
            }
        }

        #endregion

        #region Constructors
        ///summary>
        ///Calling this will indicate that disposal has been taken care of, and run the destructor code.
        ///</summary>
        public void Dispose() 
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ///summary>
        ///Creates a mandatory rest checker for a specific jurisdiction.
        ///</summary>
        ///param name="aJurisdiction: TJurisdiction">
        ///jurisdiction to check.
        ///</param>
        ///<returns>
        ///An instance of this class.
        ///</returns>
        public TMandatoryRestChecker(TJurisdiction aJurisdiction)
        {
            // Log data and gateway are not set here. Call SetLogData and SetViolationGateway
            // before ReportAnyViolations, which dereferences both.
            disposed = false;
            FJurisdiction = aJurisdiction;
        }
        #endregion

        #region Properties
        
        /// <summary>
        /// These setters are virtual, and the LogData and ViolationGateway properties route through
        /// them, so an override sees every assignment.
        /// </summary>
        public virtual void SetViolationGateway(TViolationGateway val) => FViolationGateway = val;
        public virtual void SetLogData(TLogData val) => FLogData = val;
        
        #endregion
        
        #region Public
        
        ///summary>
        ///Scans the log data for prior periods of non-driving that are long enough to qualified as
        ///mandatory rest periods, and checks to see if the data violates the mandatory rest rule as
        ///follows:
        ///A violation may exist if at least one driving period occurs today AND there were not
        /// enough mandatory rest periods in the prior x days, where:
        ///    x = period length from jurisdiction
        ///    ('number of days', not rest length).
        ///
        /// The algorithm is as follows: move back in time, one mandatory rest period at a time,
        /// counting those periods. If enough mandatory rest periods are found to qualify,
        /// there is *not* a violation.  If we run out of time (before lookback hits: lookback =
        /// x * 86400), or if we reach the start of the log, then we will have a violation.
        ///</summary>
        public virtual void ReportAnyViolations()
        {
            #region Locals
            int cur_at; 
            int lookback_at;
            int rest_at;
            int priorMin_at;
            int priorMinLength; 
            int found_in_days;
            int anchorDate;
            // DecodeEsTimestamp fills both dates, but only the first date's year, month and day
            // are used below.
            ushort y1 = 0, m1 = 0, d1 = 0, 
                y2 = 0, m2 = 0, d2 = 0;
            bool nullTimeline;
            bool alreadyShared;
            bool jurisIsMR;
            int violationDate = 0;
            int violationFinish;
            int curDate;
            #endregion Locals

            #region precheck
            // Make sure our preconditions are met.
            if (LogData.Start <= Int32.MinValue || Jurisdiction.MandatoryRestSize == 0)
                return;
            #endregion
            // This position is restored by JumpTo after the rest scan and before
            // HasSomeDrivingToday runs.
            cur_at = FLogData.Start;      // save current position
            
            // The prior Shared value is kept so it can be put back exactly after the loop, rather
            // than forced to false.
            alreadyShared = LogData.LogStartTimeline.Shared;
            LogData.LogStartTimeline.Shared = true;
            // violationDate is the log-day start for the current position. curDate, one cDate
            // earlier, only chooses the calendar day reported.
            violationDate = __Global.GetLogStartForTimestamp(cur_at, FLogData.LogStartTime);
            curDate = violationDate - TAuditGlobal.cDate;
            // Set our anchors.
            lookback_at = violationDate - Jurisdiction.MandatoryRestLookback;
            // This lookback anchor stays in AnchorTimeline afterwards. Only the violationDate
            // anchor below is deleted.
            FLogData.AnchorTimeline.QuickInsert(lookback_at);
            FLogData.JumpTo = violationDate;
            nullTimeline = false;
            // If the segment found at violationDate does not start there, an anchor is added and
            // the jump repeated. nullTimeline records that this anchor must be removed after the
            // scan.
            if (FLogData.Start != violationDate)  // then we're inside a duty change... need to look at the entire day
            {
                FLogData.AnchorTimeline.QuickInsert(violationDate);  // need to look at the current day too
                FLogData.JumpTo = violationDate;
                nullTimeline = true;
            }
            // The call walks back from the current position, violationDate here, and returns the
            // cursor to it. It must therefore run before the loop moves FLogData.
            jurisIsMR = IsMandatoryRestJurisdiction();  //  do this while FLogData.JurisdictionTimeline is a clean copy of jurisdictions list
            found_in_days = 0;   

            // Starting above any real start guarantees one pass whenever
            // NumberOfMandatoryRestPeriods is positive. With a count of 0 the loop is skipped and
            // no violation is possible, because found_in_days is never below it.
            rest_at = Int32.MaxValue;       //  impossible tp get this value from a normal start time
            while (rest_at > lookback_at && found_in_days < Jurisdiction.NumberOfMandatoryRestPeriods)
            {
                FLogData.FindPriorMinRest(Jurisdiction.MandatoryRestSize);
                FLogData.MoveToStartOfCurrentRest();
                rest_at = FLogData.Start;
                // Clamping counts only the part of a rest inside the lookback. It also ends the
                // loop, since rest_at equal to lookback_at fails rest_at > lookback_at.
                if (rest_at < lookback_at)  // move it up to the edge of the lookback
                    rest_at = lookback_at;

                // NEXT: move off the rest
                FLogData.MoveOffRest(1);
                priorMin_at = FLogData.Start;
                priorMinLength = priorMin_at - rest_at;
                // Integer division counts whole cDate units only. A rest of 2.5 cDate adds 2, and
                // one shorter than cDate adds 0, yet the scan still moves back past it. One long
                // rest can satisfy several periods.
                found_in_days += priorMinLength / TAuditGlobal.cDate;

                // Jump back
                FLogData.JumpTo = rest_at;
            }
            //  restore LogStarts
            LogData.LogStartTimeline.Shared = alreadyShared;

            //  jump back to original position
            FLogData.JumpTo = cur_at;

            //  restore AnchorTimeline
            if(nullTimeline)
                FLogData.AnchorTimeline.DeleteRange(violationDate,violationDate);
            #region ValidationCheck
            // All three tests must hold. HasSomeDrivingToday runs only if the count is short, and
            // it runs after the cursor and anchors are restored.
            if (found_in_days < Jurisdiction.NumberOfMandatoryRestPeriods && HasSomeDrivingToday(violationDate) && jurisIsMR) 
            {
                // The violation is pinned to curDate's calendar day at 00:00:00 and spans one
                // cDate from there.
                __Global.DecodeEsTimestamp(curDate, ref y1, ref m1, ref d1, ref y2, ref m2, ref d2);
                anchorDate = __Global.EncodeEsTimestamp(y1, m1, d1, 0, 0, 0);       // put it at midnight
                violationFinish = anchorDate + TAuditGlobal.cDate;
                // The last three values are the total rest required (size × count), the size of
                // one rest, and the lookback in whole cDate units (integer division).
                FViolationGateway.NoteViolation(FLogData.DriverCode, FJurisdiction.Name,
                                                TViolationIndicator.MandatoryRest,
                                                anchorDate,
                                                violationFinish,
                                                0, 0, 0, 0,
                                                Jurisdiction.MandatoryRestSize *
                                                Jurisdiction.NumberOfMandatoryRestPeriods,
                                                Jurisdiction.MandatoryRestSize,
                                                Jurisdiction.MandatoryRestLookback / TAuditGlobal.cDate );
            }
            #endregion
        }
       ///summary>
        ///Checks to see if the current jurisdiction has mandatory rest parameters.
        ///</summary>
        ///<returns>
        ///bool
        ///</returns>
        #region public
        public bool IsMandatoryRestJurisdiction()
        {
            int cur_at;
            TJurisdiction curJur;
            // If Jurisdictions is not a TJurisdictions, jurList is null. The first lookup then
            // throws inside the try, which leaves the result false.
            TJurisdictions jurList = FJurisdiction.Jurisdictions as TJurisdictions;
            bool jurisOk;

            // save current position
            cur_at = FLogData.Start;
            jurisOk = false;
            // Segments are visited backwards from the entry segment while their start is within
            // one cDate of the entry position.
            while (FLogData.Start > cur_at - TAuditGlobal.cDate)
            {
                try
                {
                    // Any exception for a segment is swallowed and leaves jurisOk unchanged. One
                    // qualifying segment is enough, and a later failure cannot undo a true.
                    curJur = jurList.FindByNameAndEffectiveDate(FLogData.JurisdictionTimeline.JurisCode,
                                                                FLogData.Start);
                    // A jurisdiction with exactly these three per-day values does not count. Any
                    // other combination does.
                    if (!(curJur.DrivingPerDay == 1296000 && curJur.OnDutyPerDay == 1296000 &&
                        curJur.OffDutyPerDay == 0))
                        jurisOk = true;
                }
                catch (Exception)
                {
                }				// pass, keep false (as default assumption)

                // next iteration
                FLogData.Prior();
            }

            // restore position
            FLogData.JumpTo = cur_at;
            return jurisOk;
        }
        #endregion
        #endregion Methods

        #region Properties

        ///Full audit of a driver's log data.
        public TLogData LogData
        { 
            get => FLogData;
            set => SetLogData(value);
        }

        ///(push-only)       
        public TViolationGateway ViolationGateway
        { 
            get => FViolationGateway;
            set => SetViolationGateway(value);
        }
        
        ///Jurisdiction that is to be applied to the log data.
        public TJurisdiction Jurisdiction
        { 
            get => FJurisdiction;
            // Unlike the other two properties, this assigns the field directly with no virtual
            // setter.
            set => FJurisdiction = value;
        }
        #endregion

        #region Class Creator
        public virtual MetaClass GetMetaClass() => MetaClass.fInstance;
        public class MetaClass
        {
            internal readonly static TMandatoryRestChecker.MetaClass fInstance;
            public MetaClass() {
            }
            public static TMandatoryRestChecker.MetaClass Instance { get => fInstance; }
            public virtual Type ActualType => typeof(TMandatoryRestChecker);
            static MetaClass() => fInstance = new TMandatoryRestChecker.MetaClass();
            /// <summary>
            /// The factory passes only the jurisdiction, so log data and gateway must still be set
            /// on the new checker.
            /// </summary>
            public virtual object @new(TJurisdiction aJurisdiction) => new TMandatoryRestChecker(aJurisdiction);
        }
        #endregion
    }
}
