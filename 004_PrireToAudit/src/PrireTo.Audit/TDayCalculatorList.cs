/*
 * A list that accepts only TDayCalculator items. Add throws for any other object, and the Items
 * indexer returns each item cast to TDayCalculator. The singleton MetaClass reports the list type
 * and creates new empty lists.
 */
using System;
using System.Runtime.CompilerServices;

namespace PrireTo.Audit
{
    [TSerializeAsClass]
    class TDayCalculatorList : TObjectList
    {
        protected TDayCalculator GetItem(int index)
        {
            // The as cast yields null rather than throwing if the slot holds some other type.
            return base[index] as TDayCalculator;
        }

        protected void SetItem(int index, TDayCalculator value)
        {
            base[index] = value;
        }

        public override int Add(object aObject)
        {
            // The is test is also false for null, so Add(null) throws as well.
            var result = aObject is TDayCalculator;
            if (!result)
            {
                throw new Exception("Only TDayCalculator type is allowed");
            }
            return base.Add(aObject);
        }

        /// <summary>
        /// IndexerName makes this indexer appear as Items, instead of the default Item, to
        /// reflection and to other .NET languages.
        /// </summary>
        [IndexerName("Items")]
        public new TDayCalculator this[int index]
        {
            get { return GetItem(index); }
            set { SetItem(index, value); }
        }

        public override TObjectList.MetaClass GetMetaClass()
        {
            return MetaClass.Instance;
        }

        public new class MetaClass : TObjectList.MetaClass
        {
            //constructor
            public MetaClass()
            { }

            internal static readonly MetaClass fInstance = new MetaClass();
            //singleton
            [TGetAccessor]
            public static new TDayCalculatorList.MetaClass Instance { get { return fInstance; } }

            [TGetAccessor]
            public override Type ActualType { get { return typeof(TDayCalculatorList); } }

            public override object @new()
            {
                return new TDayCalculatorList();
            }
        }
    }
}
