/*
 * Finds the span of the log that must be audited again around a given timestamp. Assigning
 * Timestamp saves the shared FLogData cursor and jumps to the timestamp. The subclass's
 * FindStartAndFinish then searches backward for the span's start and forward to the next full rest
 * for its end. The setter deletes that span from ShiftExtTimeline and restores the cursor. The
 * three subclasses differ only in the backward search: a fixed 122400 minimum rest, the
 * jurisdiction's MinFullRestSize, or a short-rest spin-up search. Each class has a singleton
 * MetaClass as its factory, and the abstract base's factory methods throw.
 */
using System;

namespace PrireTo.Audit
{
	/// <summary>
	/// Subclasses supply only FindStartAndFinish; the Timestamp setter and the result properties
	/// live here.
	/// </summary>
	[TSerializeAsClass]
    abstract class TReauditRangeCalculatorBase : TAuditClientObject
    {
        /// <summary>
        /// Results of the last Timestamp assignment. int.MinValue in all three means no segment was
        /// found at that timestamp; before any assignment they hold the default 0.
        /// </summary>
        protected int FFinish;
        protected int FStart;
        protected int FTarget;
        protected int FTimestamp;

        /// <summary>
        /// Must set FStart, FFinish and FTarget. It may move FLogData freely, because setTimestamp
        /// restores the cursor afterwards.
        /// </summary>
        protected abstract void FindStartAndFinish(int curTimestamp);

        void setTimestamp(int Value)
        {
            FTimestamp = Value;
            // Remembers the caller's position so the lookup leaves FLogData where it was found.
            int curStart = FLogData.Start;
            FLogData.JumpTo = FTimestamp;
            // A Start of int.MinValue after the jump means no segment covers the timestamp. In
            // that case the cursor is stepped with MoveOffRest(1) and all three results are set to
            // int.MinValue.
            if (FLogData.Start == int.MinValue)
            {
                FLogData.MoveOffRest(1);
                FStart = int.MinValue;
                FFinish = int.MinValue;
                FTarget = int.MinValue;
            }
            else
            {
                FindStartAndFinish(FTimestamp);
            }
            // Runs in both branches, so when no segment was found it is called with int.MinValue
            // for both bounds.
            FLogData.ShiftExtTimeline.DeleteRange(FStart, FFinish);
            // Restoring here undoes every move made by FindStartAndFinish and by the branch above.
            FLogData.JumpTo = curStart;
        }

        public int Finish
        {
            get { return FFinish; }
        }

        public int Start
        {
            get { return FStart; }
        }

        public int Target
        {
            get { return FTarget; }
        }

        /// <summary>
        /// Write-only: assigning it runs the whole calculation, so Start, Finish and Target mean
        /// something only after an assignment.
        /// </summary>
        public int Timestamp
        {
            set { setTimestamp(value); }
        }

        public override TAuditClientObject.MetaClass GetMetaClass()
        {
            return MetaClass.Instance;
        }

        protected internal TReauditRangeCalculatorBase(TLogData aLogData, TJurisdictions aJuris, TViolationGateway aViolationGateway)
            : base(aLogData, aJuris, aViolationGateway)
        {
        }

        protected internal TReauditRangeCalculatorBase(TLogData aLogData, TJurisdiction aJur, TViolationGateway aViolationGateway)
            : base(aLogData, aJur, aViolationGateway)
        {
        }

        protected internal TReauditRangeCalculatorBase(TLogData aLogData, TJurisdiction aJur, TViolationIndicator curRuleType, TViolationGateway aViolationGateway)
            : base(aLogData, aJur, curRuleType, aViolationGateway)
        {
        }

        new public class MetaClass : TAuditClientObject.MetaClass
        {
            //constructor
            public MetaClass()
            { }

            /// <summary>
            /// Created once when MetaClass is first used. Instance returns this same object and
            /// hides the parent's Instance with new.
            /// </summary>
            internal static readonly MetaClass fInstance = new MetaClass();
            //singleton
            [TGetAccessor]
            public static new TReauditRangeCalculatorBase.MetaClass Instance { get { return fInstance; } }

            [TGetAccessor]
            public override Type ActualType { get { return typeof(TReauditRangeCalculatorBase); } }

            public override object @new(TLogData aLogData, TJurisdictions aJuris, TViolationGateway aViolationGateway)
            {
                throw new Exception("abstract method");
            }

            public override object @new(TLogData aLogData, TJurisdiction aJur, TViolationGateway aViolationGateway)
            {
                throw new Exception("abstract method");
            }

            public override object @new(TLogData aLogData, TJurisdiction aJur, TViolationIndicator curRuleType, TViolationGateway aViolationGateway)
            {
                throw new Exception("abstract method");
            }
        }
    }


	[TSerializeAsClass]
    class TShiftExtensionReauditRangeCalculator : TReauditRangeCalculatorBase
    {
        protected override void FindStartAndFinish(int curTimestamp)
        {
            // Steps with MoveOffRest(-1) and keeps the resulting Start so the forward search can
            // begin from it.
            FLogData.MoveOffRest(-1);
            int currentPosition = FLogData.Start;
            // Unlike the standard calculator, the backward search uses the fixed 122400 instead of
            // FJur.MinFullRestSize. MoveOffRest(+1) then steps forward, and that segment's Start
            // becomes FStart.
            FLogData.FindPriorMinRest(122400);
            FLogData.MoveOffRest(+1);
            FStart = FLogData.Start;
            // Jumping back makes FindNextTotalRest begin at the original point, not at the prior
            // rest just found. The Finish of the next rest of MinFullRestSize becomes FFinish.
            FLogData.JumpTo = currentPosition;
            FLogData.FindNextTotalRest(FJur.MinFullRestSize);
            FFinish = FLogData.Finish;
            // FTarget is the assigned timestamp itself, with no search.
            FTarget = curTimestamp;
        }

        public override TAuditClientObject.MetaClass GetMetaClass()
        {
            return MetaClass.Instance;
        }

        public TShiftExtensionReauditRangeCalculator(TLogData aLogData, TJurisdictions aJuris, TViolationGateway aViolationGateway)
            : base(aLogData, aJuris, aViolationGateway)
        {
        }

        public TShiftExtensionReauditRangeCalculator(TLogData aLogData, TJurisdiction aJur, TViolationGateway aViolationGateway)
            : base(aLogData, aJur, aViolationGateway)
        {
        }

        public TShiftExtensionReauditRangeCalculator(TLogData aLogData, TJurisdiction aJur, TViolationIndicator curRuleType, TViolationGateway aViolationGateway)
            : base(aLogData, aJur, curRuleType, aViolationGateway)
        {
        }

        new public class MetaClass : TReauditRangeCalculatorBase.MetaClass
        {
            //constructor
            public MetaClass()
            { }

            internal static readonly MetaClass fInstance = new MetaClass();
            //singleton
            [TGetAccessor]
            public static new TShiftExtensionReauditRangeCalculator.MetaClass Instance { get { return fInstance; } }

            [TGetAccessor]
            public override Type ActualType { get { return typeof(TShiftExtensionReauditRangeCalculator); } }

            public override object @new(TLogData aLogData, TJurisdictions aJuris, TViolationGateway aViolationGateway)
            {
                return new TShiftExtensionReauditRangeCalculator(aLogData, aJuris, aViolationGateway);
            }

            public override object @new(TLogData aLogData, TJurisdiction aJur, TViolationGateway aViolationGateway)
            {
                return new TShiftExtensionReauditRangeCalculator(aLogData, aJur, aViolationGateway);
            }

            public override object @new(TLogData aLogData, TJurisdiction aJur, TViolationIndicator curRuleType, TViolationGateway aViolationGateway)
            {
                return new TShiftExtensionReauditRangeCalculator(aLogData, aJur, curRuleType, aViolationGateway);
            }
        }
    }

	[TSerializeAsClass]
    class TStandardReauditRangeCalculator : TReauditRangeCalculatorBase
    {
        /// <summary>
        /// Same steps as the shift-extension calculator, except that the backward search looks for
        /// a prior rest of FJur.MinFullRestSize. As a result, both ends of the span are bounded by
        /// a full rest.
        /// </summary>
        protected override void FindStartAndFinish(int curTimestamp)
        {
            FLogData.MoveOffRest(-1);
            int currentPosition = FLogData.Start;
            FLogData.FindPriorMinRest(FJur.MinFullRestSize);
            FLogData.MoveOffRest(+1);
            FStart = FLogData.Start;
            // Returning to the saved position makes the forward search independent of how far back
            // the prior rest lay.
            FLogData.JumpTo = currentPosition;
            FLogData.FindNextTotalRest(FJur.MinFullRestSize);
            FFinish = FLogData.Finish;
            FTarget = curTimestamp;
        }

        public override TAuditClientObject.MetaClass GetMetaClass()
        {
            return MetaClass.Instance;
        }

        public TStandardReauditRangeCalculator(TLogData aLogData, TJurisdictions aJuris, TViolationGateway aViolationGateway)
            : base(aLogData, aJuris, aViolationGateway)
        {
        }

        public TStandardReauditRangeCalculator(TLogData aLogData, TJurisdiction aJur, TViolationGateway aViolationGateway)
            : base(aLogData, aJur, aViolationGateway)
        {
        }

        public TStandardReauditRangeCalculator(TLogData aLogData, TJurisdiction aJur, TViolationIndicator curRuleType, TViolationGateway aViolationGateway)
            : base(aLogData, aJur, curRuleType, aViolationGateway)
        {
        }

        new public class MetaClass : TReauditRangeCalculatorBase.MetaClass
        {
            //constructor
            public MetaClass()
            { }

            internal static readonly MetaClass fInstance = new MetaClass();
            //singleton
            [TGetAccessor]
            public static new TStandardReauditRangeCalculator.MetaClass Instance { get { return fInstance; } }

            [TGetAccessor]
            public override Type ActualType { get { return typeof(TStandardReauditRangeCalculator); } }

            public override object @new(TLogData aLogData, TJurisdictions aJuris, TViolationGateway aViolationGateway)
            {
                return new TStandardReauditRangeCalculator(aLogData, aJuris, aViolationGateway);
            }

            public override object @new(TLogData aLogData, TJurisdiction aJur, TViolationGateway aViolationGateway)
            {
                return new TStandardReauditRangeCalculator(aLogData, aJur, aViolationGateway);
            }

            public override object @new(TLogData aLogData, TJurisdiction aJur, TViolationIndicator curRuleType, TViolationGateway aViolationGateway)
            {
                return new TStandardReauditRangeCalculator(aLogData, aJur, curRuleType, aViolationGateway);
            }
        }
    }

	[TSerializeAsClass]
    class TShortRestReauditRangeCalculator : TReauditRangeCalculatorBase
    {
        /// <summary>
        /// Start comes from FindShortRestSpinupStart, using the jurisdiction's full-rest,
        /// short-rest, short-rest work and lookback limits plus the log start time. Unlike the
        /// other two calculators there is no MoveOffRest(+1) afterwards, so FStart is the Start
        /// where that search leaves the cursor.
        /// </summary>
        protected override void FindStartAndFinish(int curTimestamp)
        {
            FLogData.MoveOffRest(-1);
            int currentPosition = FLogData.Start;
            // If MoveOffRest(-1) left no segment (Start is int.MinValue), the search is skipped
            // and FStart becomes int.MinValue. FFinish is still searched from that position.
            if (FLogData.Start > int.MinValue)
            {
                FLogData.FindShortRestSpinupStart(FJur.MinFullRestSize,
                    FJur.MinShortRestSize, FJur.MaxShortRestWorkSize,
                    FLogData.LogStartTime, FJur.ShortRestLookbackLogCount);
            }
            FStart = FLogData.Start;
            FLogData.JumpTo = currentPosition;
            FLogData.FindNextTotalRest(FJur.MinFullRestSize);
            FFinish = FLogData.Finish;
            FTarget = curTimestamp;
        }

        public override TAuditClientObject.MetaClass GetMetaClass()
        {
            return MetaClass.Instance;
        }

        public TShortRestReauditRangeCalculator(TLogData aLogData, TJurisdictions aJuris, TViolationGateway aViolationGateway)
            : base(aLogData, aJuris, aViolationGateway)
        {
        }

        public TShortRestReauditRangeCalculator(TLogData aLogData, TJurisdiction aJur, TViolationGateway aViolationGateway)
            : base(aLogData, aJur, aViolationGateway)
        {
        }

        public TShortRestReauditRangeCalculator(TLogData aLogData, TJurisdiction aJur, TViolationIndicator curRuleType, TViolationGateway aViolationGateway)
            : base(aLogData, aJur, curRuleType, aViolationGateway)
        {
        }

        new public class MetaClass : TReauditRangeCalculatorBase.MetaClass
        {
            //constructor
            public MetaClass()
            { }

            internal static readonly MetaClass fInstance = new MetaClass();
            //singleton
            [TGetAccessor]
            public static new TShortRestReauditRangeCalculator.MetaClass Instance { get { return fInstance; } }

            [TGetAccessor]
            public override Type ActualType { get { return typeof(TShortRestReauditRangeCalculator); } }

            public override object @new(TLogData aLogData, TJurisdictions aJuris, TViolationGateway aViolationGateway)
            {
                return new TShortRestReauditRangeCalculator(aLogData, aJuris, aViolationGateway);
            }

            public override object @new(TLogData aLogData, TJurisdiction aJur, TViolationGateway aViolationGateway)
            {
                return new TShortRestReauditRangeCalculator(aLogData, aJur, aViolationGateway);
            }

            public override object @new(TLogData aLogData, TJurisdiction aJur, TViolationIndicator curRuleType, TViolationGateway aViolationGateway)
            {
                return new TShortRestReauditRangeCalculator(aLogData, aJur, curRuleType, aViolationGateway);
            }
        }
    }
}
