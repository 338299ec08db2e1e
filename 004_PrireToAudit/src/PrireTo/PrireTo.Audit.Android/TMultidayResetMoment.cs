/*
 * Holds the data for one reset: start and end of the total rest and of the reset itself,
 * qualification and manual flags, hours worked, missing rest hours, a disqualification reason and
 * two disqualification flags. It is a plain holder. Each property reads and writes its field with
 * no checks, and there is no SetDataFromFields override, so these values arrive only through the
 * properties. The nested MetaClass singleton creates instances and reports the concrete type.
 */
using System;

namespace PrireTo.Audit
{
    class TMultidayResetMoment : TMoment
    {
        /// <summary>
        /// The four timestamps are stored independently. Nothing here checks that a start precedes
        /// its end or that the reset lies inside the total rest.
        /// </summary>
        private int FStartOfTotalRest;
        private int FEndOfTotalRest;
        private int FStartOfReset;
        private int FEndOfReset;
        /// <summary>
        /// Qualifies is not derived from the disqualification flags or the reason, so callers must
        /// keep them consistent.
        /// </summary>
        private bool FQualifies;
        private bool FManual;
        /// <summary>
        /// Stays null on a new moment until assigned, unlike TStopMoment's location id, which
        /// starts as an empty string.
        /// </summary>
        private string FDisqualificationReason;
        private int FHoursWorked;
        private int FMissingRestHours;
        
        /// <summary>
        /// Two separate disqualification flags, each set on its own and independent of Qualifies.
        /// </summary>
        private bool FDisqualifiedNotSpanningOneToFiveTwice;
        private bool FDisqualifiedTooFrequent;

        public string DisqualificationReason
        {
            get { return FDisqualificationReason; }
            set { FDisqualificationReason = value; }
        }


        public bool Manual
        {
            get
            { 
                return FManual; 
            }
            set
            { 
                FManual = value; 
            }
        }


        public int StartOfTotalRest
        {
            get
            { 
                return FStartOfTotalRest; 
            }
            set
            { 
                FStartOfTotalRest = value; 
            }
        }


        public int EndOfTotalRest
        {
            get
            { 
                return FEndOfTotalRest; 
            }
            set
            {
                FEndOfTotalRest = value;
            }
        }


        public int StartOfReset
        {
            get
            { 
                return FStartOfReset; 
            }
            set
            {
                FStartOfReset = value;
            }
        }


        public int EndOfReset
        {
            get
            { 
                return FEndOfReset; 
            }
            set
            { 
                FEndOfReset = value; 
            }
        }


        public bool Qualifies
        {
            get
            { 
                return FQualifies; 
            }
            set
            { 
                FQualifies = value; 
            }
        }


        public bool DisqualifiedTooFrequent
        {
            get
            { 
                return FDisqualifiedTooFrequent; 
            }
            set
            {
                FDisqualifiedTooFrequent = value;
            }
        }


        public bool DisqualifiedNotSpanningOneToFiveTwice
        {
            get
            {
                return FDisqualifiedNotSpanningOneToFiveTwice;
            }
            set
            {
                FDisqualifiedNotSpanningOneToFiveTwice = value;
            }
        }


        public int HoursWorked
        {
            get { return FHoursWorked; }
            set { FHoursWorked = value; }
        }


        public int MissingRestHours
        {
            get { return FMissingRestHours; }
            set { FMissingRestHours = value; }
        }

        public override TMoment.MetaClass GetMetaClass()
        {
          return TMultidayResetMoment.MetaClass.fInstance;
        }
        /// <summary>
        /// All fields keep their defaults: integers 0 and flags false.
        /// </summary>
        public TMultidayResetMoment()
        {
        }
        public class MetaClass : TMoment.MetaClass
        {
          internal static readonly TMultidayResetMoment.MetaClass fInstance;

          public MetaClass()
          {
          }

          public static TMultidayResetMoment.MetaClass Instance
          {
            get
            {
              return TMultidayResetMoment.MetaClass.fInstance;
            }
          }

          public override Type ActualType
          {
            get
            {
              return typeof (TMultidayResetMoment);
            }
          }

          static MetaClass()
          {
            TMultidayResetMoment.MetaClass.fInstance = new TMultidayResetMoment.MetaClass();
          }

          public override object @new()
          {
            return new TMultidayResetMoment();
          }
        }
    }
}
