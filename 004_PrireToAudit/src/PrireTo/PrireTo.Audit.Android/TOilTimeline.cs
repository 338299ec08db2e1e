/*
 * A boolean timeline whose state is read as AtOilField. Adding and caching moments come unchanged
 * from TBooleanTimeline, and a MetaClass singleton creates instances.
 */
using System;

namespace PrireTo.Audit
{
    class TOilTimeline : TBooleanTimeline
    {
        public bool AtOilField
        {
            // False whenever the cursor is outside the moment list, including on an empty
            // timeline.
            get
            {
                return GetState();
            }
        }


        public override TTimeline.MetaClass GetMetaClass()
        {
          return TOilTimeline.MetaClass.fInstance;
        }


        public TOilTimeline()
    {
    }

    public class MetaClass : TBooleanTimeline.MetaClass
    {
      internal static readonly TOilTimeline.MetaClass fInstance;

      public MetaClass()
      {
      }

      public static TOilTimeline.MetaClass Instance
      {
        get
        {
          return TOilTimeline.MetaClass.fInstance;
        }
      }

      public override Type ActualType
      {
        get
        {
          return typeof (TOilTimeline);
        }
      }

      static MetaClass()
      {
        // Created once in the static constructor and shared by every GetMetaClass call.
        TOilTimeline.MetaClass.fInstance = new TOilTimeline.MetaClass();
      }

      public override object @new()
      {
        return new TOilTimeline();
      }
    }
  }
}
