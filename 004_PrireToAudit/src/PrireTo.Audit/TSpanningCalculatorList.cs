/*
 * A typed list of spanning calculators that combines their reaudit ranges and resets their audit
 * progress. CalculateReauditRange gives each calculator's range calculator the same timestamp and
 * keeps the earliest start and the latest finish. Both are seeded with the timestamp itself, so
 * the combined range always contains it, and on an empty list both equal the timestamp.
 */
namespace PrireTo.Audit
{
	internal class TSpanningCalculatorList : TObjectList
	{
		public override TObjectList.MetaClass GetMetaClass()
		{
			return PrireTo.Audit.TSpanningCalculatorList.MetaClass.fInstance;
		}
		
		
		/// <summary>
		/// Uses as, so an element that is not a TSpanningCalculator reads as null.
		/// </summary>
		protected TSpanningCalculator GetItem(int index)
		{
			return base[index] as TSpanningCalculator;
		}
		
		
		protected void SetItem(int index, TSpanningCalculator value)
		{
			base[index] = value;
		}
		
		
		/// <summary>
		/// Example: timestamp 100 with ranges 80 to 120 and 90 to 150 gives an earliest start of 80
		/// and a latest finish of 150.
		/// </summary>
		public void CalculateReauditRange(int aTimestamp)
		{
			this.FEarliestReauditRangeStart = aTimestamp;
			this.FLatestReauditRangeFinish = aTimestamp;
			int rangeStart;
			int rangeFinish;
			int lastIndex = this.Count - 1;
			int num = 0;
			// The count check skips the do-while on an empty list; lastIndex is then raised to one
			// past the end to serve as the loop's stop value.
			if (num <= lastIndex)
			{
				lastIndex++;
				do
				{
					this[num].ReauditRangeCalculator.Timestamp = aTimestamp;
					rangeStart = this[num].ReauditRangeCalculator.Start;
					if (rangeStart < this.FEarliestReauditRangeStart)
						this.FEarliestReauditRangeStart = rangeStart;
					rangeFinish = this[num].ReauditRangeCalculator.Finish;
					if (rangeFinish > this.FLatestReauditRangeFinish)
						this.FLatestReauditRangeFinish = rangeFinish;
					num++;
				} while (num != lastIndex);
			}
		}
		
		
		/// <summary>
		/// Resetting to int.MinValue lets the next CalcFullReauditRange on each calculator set
		/// AuditedThrough to its new end of range.
		/// </summary>
		public void ClearAuditedThrough()
		{
			int num;
			int lastIndex = this.Count - 1;
			num = 0;
			if (num <= lastIndex)
			{
				lastIndex++;
				do
				{
					this[num].AuditedThrough = int.MinValue;
					num++;
				} while (num != lastIndex);
			}
		}
		
		
		[System.Runtime.CompilerServices.IndexerName("Items")]
		public TSpanningCalculator this[int index] { get {
				return this.GetItem(index);
			}
			set {
				this.SetItem(index, value);
			}
		}
		
		
		public int EarliestReauditRangeStart { get {
				return this.FEarliestReauditRangeStart;
			}
			}
		public int LatestReauditRangeFinish { get {
				return this.FLatestReauditRangeFinish;
			}
			}
		
		public TSpanningCalculatorList()
			: base()
		{
		}
		
		private int FEarliestReauditRangeStart;
		private int FLatestReauditRangeFinish;
		public class MetaClass : PrireTo.Audit.TObjectList.MetaClass
		{
			internal static readonly TSpanningCalculatorList.MetaClass fInstance;
			
			
			public MetaClass()
				: base()
			{
				
			}
			
			public override object @new()
			{
				return new TSpanningCalculatorList();
			}
			
			
			public static TSpanningCalculatorList.MetaClass Instance { get {
					return PrireTo.Audit.TSpanningCalculatorList.MetaClass.fInstance;
				}
				}
			public override System.Type ActualType { get {
					return typeof(TSpanningCalculatorList);
				}
				}
			static MetaClass()
			{
				fInstance = new PrireTo.Audit.TSpanningCalculatorList.MetaClass();
			}
		}
	}
}
