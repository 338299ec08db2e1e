/*
 * A timeline moment that adds a location id string to TMoment's data. The id is taken verbatim
 * from the third text field or set through the property, and a nested MetaClass singleton creates
 * instances and reports the type.
 */
using System;

namespace PrireTo.Audit
{
    class TStopMoment : TMoment
    {
        protected string FLocationId;


        public TStopMoment()
        {
            // Starts as an empty string rather than null, so readers get "" until fields or the
            // property set it.
            FLocationId = "";
        }


        public override void SetDataFromFields(TStringList TextFields)
        {
            base.SetDataFromFields(TextFields);
            // No trimming or conversion is applied: the field text becomes the id as it is.
            FLocationId = TextFields[2];
        }


        public string LocationId
        {
            get { return FLocationId; }
            set { FLocationId = value; }
        }


        public override TMoment.MetaClass GetMetaClass()
        {
            return TStopMoment.MetaClass.fInstance;
        }


        public class MetaClass : TMoment.MetaClass
        {
            internal static readonly TStopMoment.MetaClass fInstance;

            public MetaClass()
            {
            }

            public static TStopMoment.MetaClass Instance
            {
                get
                {
                    return TStopMoment.MetaClass.fInstance;
                }
            }

            public override Type ActualType
            {
                get
                {
                    return typeof(TStopMoment);
                }
            }

            static MetaClass()
            {
                TStopMoment.MetaClass.fInstance = new TStopMoment.MetaClass();
            }

            public override object @new()
            {
                return new TStopMoment();
            }
        }
    }
}
