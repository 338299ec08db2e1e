/*
 * Searches the log data for short-rest possibilities and leaves the cursor where the search ends,
 * rather than restoring it. Execute repeatedly calls FindShortRestPossibility, which returns a
 * short-rest start and the end of a zone where no short rest is possible. Each time a possibility
 * is found, it re-bases the log start on that zone end. It stops once the distance from that log
 * start to the short-rest start reaches LookBackLogCount days.
 */
using System;

namespace PrireTo.Audit
{
    internal class TShortRestSpinupStartFinder:TLogExplorer
    {
       #region "class vars and protected method definitions"

        protected int FFullRestSize;
        protected int FLogStartTime;
        protected int FLookBackLogCount;
        protected int FMaxWorkTime;
        protected int FMinShortRestSize;
        #endregion "class vars and protected method definitions"

        public override void Execute()
        {
          int noShortRestZoneFinish;
          int sRestStart;
          int startLog;

          noShortRestZoneFinish = 0;
          sRestStart = 0;
          // Begins from the log containing the cursor. Each pass must change sRestStart or
          // noShortRestZoneFinish, or the exit test never changes.
          startLog = __Global.GetLogStartForTimestamp(FLogData.Start,FLogStartTime);

          // The exit test measures LookBackLogCount whole days in seconds; for example, 14 logs is
          // 1209600 seconds.
          do
          {
            // When a possibility is found, the log start moves to the log containing the end of
            // its no-short-rest zone.
            if (FLogData.FindShortRestPossibility(FullRestSize,MinShortRestSize,MaxWorkTime, ref sRestStart, ref noShortRestZoneFinish))
              startLog = __Global.GetLogStartForTimestamp(noShortRestZoneFinish,FLogStartTime);
          }
          while (!(__Global.EsTimestampDiff(startLog,sRestStart) >= LookBackLogCount*24*60*60));
          FLogData.MoveOffRest(1);/*Hack to get through the bug that comes after insert (it thinks it's rest) if it's right at the end of rest*/
        }

        /// <summary>
        /// Parameters come in this order: full rest, minimum short rest, maximum work, log start,
        /// look-back count. Each is stored through its property before the run.
        /// </summary>
        public virtual void Execute(int curFullRestSize, int curMinShortRestSize, int curMaxWorkTime, int curLogStartTime, int curLookBackLogCount)
        {
          FullRestSize = curFullRestSize;
          MinShortRestSize = curMinShortRestSize;
          MaxWorkTime = curMaxWorkTime;
          LogStartTime = curLogStartTime;
          LookBackLogCount = curLookBackLogCount;
          Execute();
        }

        #region "properties"
        public int FullRestSize
        {
          get
          {
            return FFullRestSize;
          }
          set
          {
            FFullRestSize = value;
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

        public int LookBackLogCount
        {
          get
          {
            return FLookBackLogCount;
          }
          set
          {
            FLookBackLogCount = value;
          }
        }

        public int MaxWorkTime
        {
          get
          {
            return FMaxWorkTime;
          }
          set
          {
            FMaxWorkTime = value;
          }
        }

        public int MinShortRestSize
        {
          get
          {
            return FMinShortRestSize;
          }
          set
          {
            FMinShortRestSize = value;
          }
        }
        #endregion "properties"

        public TShortRestSpinupStartFinder(TLogData aLogData) : base(aLogData)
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
              return typeof(TShortRestSpinupStartFinder);
            }
          }

          public override object @new(TLogData aLogData)
          {
            return new TShortRestSpinupStartFinder(aLogData);
          }
        }

        public override TLogExplorer.MetaClass GetMetaClass()
        {
          return TShortRestSpinupStartFinder.MetaClass.fInstance;
        }       
        #endregion "metaclass methods"
   
    }
}
