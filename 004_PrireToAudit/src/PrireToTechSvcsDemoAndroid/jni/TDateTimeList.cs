/*
 * Keeps time-stamped string entries in date order. Insert walks from the front to the first entry
 * that is not earlier than the new time and puts the new entry there. Each entry can report its
 * time converted by FatigueAnalyzerAndroid.TimestampSysToEs.
 */
using System;

namespace PrireTo.Audit
{
	public class TDateTimeObject {
		protected string FData;
		protected DateTime FDateTime;

		protected int GetEsTimestamp()
		{
			// Worked out on every read from the current DateTime, so it follows any later change
			// to it.
			return FatigueAnalyzerAndroid.TimestampSysToEs(FDateTime);
		}

		public String Data {
			get { return FData; }
			set { FData = value; }
		}
		public DateTime DateTime {
			get { return FDateTime; }
			set { FDateTime = value; }
		}
		public int EsTimestamp {
			get { return GetEsTimestamp(); }
		}


	} 

	public class TDateTimeList : TObjectList {

		protected TDateTimeObject GetItem(int index) {
			// The as cast gives null for an element that is not a TDateTimeObject.
			return (base[index] as TDateTimeObject);
		}

		protected void SetItem(int index, TDateTimeObject value) {
			base[index] = value;
		}

		public void Insert(DateTime aDateTime)
		{
			Insert(aDateTime, "");
		}
	
		/// <summary>
		/// Example: with entries at 08:00 and 10:00, inserting 10:00 stops at i=1 and goes before
		/// the existing 10:00. An empty list inserts at 0. Order holds only while items come in
		/// through Insert, because the indexer setter stores at any position.
		/// </summary>
		public new void Insert (DateTime aDateTime, String aData) {
			int i;
			TDateTimeObject dateTimeObject;
			i = 0;
			while (true) {
				if (!((i < Count) && (this[i].DateTime < aDateTime))) {
					break;
				}
				i++;
			}
	        dateTimeObject = new TDateTimeObject();
	        dateTimeObject.DateTime = aDateTime;
			dateTimeObject.Data = aData;
			base.Insert(i, dateTimeObject);
		}	

		[System.Runtime.CompilerServices.IndexerName("Items")]
		new public TDateTimeObject this[int index] {
			get { return GetItem(index); }
			set { SetItem(index, value); }
		}

		public class MetaClass : TObjectList.MetaClass {
			internal static readonly TDateTimeList.MetaClass fInstance;
			public MetaClass() {}
			public static TDateTimeList.MetaClass Instance {
				get { return fInstance; }
			}
			public override Type ActualType {
			get { return typeof( TDateTimeList ); }
			}
			static MetaClass() {
				fInstance = new TDateTimeList.MetaClass();
			}
			public override System.Object @new() {
				return new TDateTimeList();
			}
		}
		public override TObjectList.MetaClass GetMetaClass() {
			return TDateTimeList.MetaClass.fInstance;
		}
	}
}
