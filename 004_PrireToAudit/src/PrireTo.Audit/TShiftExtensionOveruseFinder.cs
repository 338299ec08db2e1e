/*
 * Decides whether shift extensions have been used too often as of the log data's current position.
 * Execute sets the start of a look-back window to the later of two points: the log start a set
 * number of days before the current log, and the start of the prior minimum rest. It then walks
 * the shift-extension timeline backward, counting extended entries. The result is left in
 * ShiftExtOverUsed, and the main cursor goes back to where it began.
 */
using System;

namespace PrireTo.Audit
{
    internal class TShiftExtensionOveruseFinder:TLogExplorer
    {
        #region "class vars and protected method definitions"

        protected int FDaysPerCycle;
        protected int FLogStartTime;
        protected bool FShiftExtOverUsed;
        protected int FShiftExtResetSize;
        protected int FUsesPerCycle;
        #endregion "class vars and protected method definitions"
        public override void Execute()
        {
          int i;
          int startLog; 
          int firstValidRestStart;
          int limit;
          int count;

          i = FLogData.Start;

          // Shifts the current log's start back DaysPerCycle days; for example, 7 days is 604800
          // seconds earlier.
          startLog = __Global.GetLogStartForTimestamp(i, FLogStartTime) - 24 * 60 * 60 * FDaysPerCycle;

          // Moves the cursor to the prior rest of at least ShiftExtResetSize; if that rest starts
          // later than the window start, the window begins there instead.
          FLogData.FindPriorMinRest(FShiftExtResetSize);
          firstValidRestStart = FLogData.Start;

          if (firstValidRestStart > startLog)
            startLog = firstValidRestStart;

          // Counting starts from the extension entry at or before the original position.
          FLogData.ShiftExtTimeline.MoveOnOrBefore(i);
          count = 0;
          if (FLogData.ShiftExtTimeline.IsExtended)
            count++;
          // Stops as soon as UsesPerCycle extended entries are counted or the timeline reaches the
          // window start. With UsesPerCycle 2, an extension now plus one earlier in the window
          // gives true. With UsesPerCycle 0, the result is true without any walk.
          while ((count < FUsesPerCycle) && (FLogData.ShiftExtTimeline.Timestamp > startLog))
          {
            FLogData.ShiftExtTimeline.Prior();
            if (FLogData.ShiftExtTimeline.IsExtended)
              count++;
          }

          FLogData.JumpTo = i;
          FShiftExtOverUsed = count >= FUsesPerCycle;
        }

        /// <summary>
        /// Stores the four inputs and runs; the properties can instead be set separately before
        /// calling the parameterless Execute.
        /// </summary>
        public void Execute(int aLogStartTime, int aDaysPerCycle, int aUsesPerCycle, int aShiftExtResetSize)
        {
          FLogStartTime = aLogStartTime;
          FDaysPerCycle = aDaysPerCycle;
          FUsesPerCycle = aUsesPerCycle;
          FShiftExtResetSize = aShiftExtResetSize;
          Execute();
        }

        #region "properties"
        public int DaysPerCycle
        {
          get
          {
            return FDaysPerCycle;
          }
          set
          {
            FDaysPerCycle = value;
          }
        }

        public int LogStartTime
        {
          get
          {
            return FLogStartTime;
          }
          set
          {
            FLogStartTime = value;
          }
        }

        public bool ShiftExtOverUsed
        {
          get
          {
            return FShiftExtOverUsed;
          }
          set
          {
            FShiftExtOverUsed = value;
          }
        }

        public int ShiftExtResetSize
        {
          get
          {
            return FShiftExtResetSize;
          }
          set
          {
            FShiftExtResetSize = value;
          }
        }

        public int UsesPerCycle
        {
          get
          {
            return FUsesPerCycle;
          }
          set
          {
            FUsesPerCycle = value;
          }
        }
        #endregion "properties"

        public TShiftExtensionOveruseFinder(TLogData aLogData) : base(aLogData)
        {
        }

        #region "metaclass methods"
        new public class MetaClass : TLogExplorer.MetaClass
        {
          internal static readonly MetaClass fInstance = new MetaClass();

          public MetaClass()
          {
          }

          public static MetaClass Instance
          {
            get
            {
              return fInstance;
            }
          }

          public override Type ActualType
          {
            get
            {
              return typeof(TShiftExtensionOveruseFinder);
            }
          }

          public override object @new(TLogData aLogData)
          {
            return new TShiftExtensionOveruseFinder(aLogData);
          }
        }

        public override TLogExplorer.MetaClass GetMetaClass()
        {
          return TShiftExtensionOveruseFinder.MetaClass.fInstance;
        }
        #endregion "metaclass methods"
    }
}
