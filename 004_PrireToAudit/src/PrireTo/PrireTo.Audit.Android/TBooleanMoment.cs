/*
 * A timeline moment that adds one on/off state to TMoment's data. The state is parsed from text
 * fields or set directly, and a nested MetaClass singleton creates instances and reports the
 * concrete type without the caller naming it.
 */
using System;

namespace PrireTo.Audit
{
    class TBooleanMoment : TMoment
    {
        protected bool FState;


        public TBooleanMoment()
        {
            FState = false;
        }


        public override void SetDataFromFields(TStringList TextFields)
        {
            base.SetDataFromFields(TextFields);
            // Only the exact text "1" in the third field gives true; any other text, including "0"
            // or "true", gives false.
            FState = TextFields[2] == "1";
        }


        public bool State
        {
            get { return FState; }
            set { FState = value; }
        }


        public override TMoment.MetaClass GetMetaClass()
        {
            return TBooleanMoment.MetaClass.fInstance;
        }


        public class MetaClass : TMoment.MetaClass
        {
            /// <summary>
            /// Built once by the static constructor, so every GetMetaClass call returns this same
            /// object.
            /// </summary>
            internal static readonly TBooleanMoment.MetaClass fInstance;

            public MetaClass()
            {
            }

            public static TBooleanMoment.MetaClass Instance
            {
                get
                {
                    return TBooleanMoment.MetaClass.fInstance;
                }
            }

            public override Type ActualType
            {
                get
                {
                    return typeof(TBooleanMoment);
                }
            }

            static MetaClass()
            {
                TBooleanMoment.MetaClass.fInstance = new TBooleanMoment.MetaClass();
            }

            public override object @new()
            {
                return new TBooleanMoment();
            }
        }
    }
}
