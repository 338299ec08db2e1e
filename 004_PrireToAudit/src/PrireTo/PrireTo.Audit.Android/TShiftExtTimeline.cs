/*
 * A boolean timeline whose state is read as IsExtended. Adding and caching moments come unchanged
 * from TBooleanTimeline, and a MetaClass singleton creates instances.
 */
using System;

namespace PrireTo.Audit
{
    class TShiftExtTimeline : TBooleanTimeline
    {
        public bool IsExtended
        {
            get
            {
                // False whenever the cursor is outside the moment list, including on an empty
                // timeline.
                return GetState();
            }
        }


        public override TTimeline.MetaClass GetMetaClass()
        {
          return TShiftExtTimeline.MetaClass.fInstance;
        }


        public TShiftExtTimeline()
    {
    }

    public class MetaClass : TBooleanTimeline.MetaClass
    {
      internal static readonly TShiftExtTimeline.MetaClass fInstance;

      public MetaClass()
      {
      }

      public static TShiftExtTimeline.MetaClass Instance
      {
        get
        {
          return TShiftExtTimeline.MetaClass.fInstance;
        }
      }

      public override Type ActualType
      {
        get
        {
          return typeof (TShiftExtTimeline);
        }
      }

      static MetaClass()
      {
        // Created once in the static constructor and shared by every GetMetaClass call.
        TShiftExtTimeline.MetaClass.fInstance = new TShiftExtTimeline.MetaClass();
      }

      public override object @new()
      {
        return new TShiftExtTimeline();
      }
    }
  }
}
