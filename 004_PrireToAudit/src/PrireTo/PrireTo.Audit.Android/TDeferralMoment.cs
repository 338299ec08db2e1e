/*
 * A timeline moment that adds an integer deferral day to TMoment's data. The day is filled from
 * the third text field or through the property, and a nested MetaClass singleton creates instances
 * and reports the concrete type.
 */
using System;

namespace PrireTo.Audit
{
    class TDeferralMoment : TMoment
    {
        protected int FDeferralDay;


        public TDeferralMoment()
        {
            // A fresh moment reads as day 0 until fields or the property set it.
            FDeferralDay = 0;
        }


        public override void SetDataFromFields(TStringList TextFields)
        {
            base.SetDataFromFields(TextFields);
            // The third field is converted with __Global.StrToInt; the fields before it are left
            // to the base class.
            FDeferralDay = __Global.StrToInt(TextFields[2]);
        }


        public int DeferralDay
        {
            get { return FDeferralDay; }
            set { FDeferralDay = value; }
        }


        public override TMoment.MetaClass GetMetaClass()
        {
            return TDeferralMoment.MetaClass.fInstance;
        }


        public class MetaClass : TMoment.MetaClass
        {
            internal static readonly TDeferralMoment.MetaClass fInstance;

            public MetaClass()
            {
            }

            public static TDeferralMoment.MetaClass Instance
            {
                get
                {
                    return TDeferralMoment.MetaClass.fInstance;
                }
            }

            public override Type ActualType
            {
                get
                {
                    return typeof(TDeferralMoment);
                }
            }

            static MetaClass()
            {
                TDeferralMoment.MetaClass.fInstance = new TDeferralMoment.MetaClass();
            }

            public override object @new()
            {
                return new TDeferralMoment();
            }
        }
    }
}
