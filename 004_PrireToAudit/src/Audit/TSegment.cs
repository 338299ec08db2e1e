/*
 * Represents a stretch of time with a duty status; Length is Finish minus Start, computed on each
 * read, so it is negative when Finish precedes Start.
 */
using System.Runtime.CompilerServices;
namespace PrireTo.Audit
{
	internal class TSegment
	{
		private int FFinish;
		private int FStart;
		private int FDutyStatus;

		private int GetLength()
		{
			return (this.Finish - this.Start);
		}

		public TSegment()
		{
		}

		public int Start
		{
			get
			{
				return this.FStart;
			}
			set { this.FStart = value; }
		}

		public int Finish
		{
			get
			{
				return this.FFinish;
			}
			set { this.FFinish = value; }
		}

		public int Length
		{
			get
			{
				return this.GetLength();
			}
		}

		public int DutyStatus
		{
			get
			{
				return this.FDutyStatus;
			}
			set { this.FDutyStatus = value; }
		}
	}
}
