/*
 * Abstract cursor over timestamped entries. Subclasses supply GetTimestamp and the four movement
 * methods, and the Timestamp property reads the current position through GetTimestamp. The class
 * also carries a driver code, a log start time and a shared flag. Setting DriverCode goes through
 * the virtual SetDriverCode, so a subclass can react, as TMemoryTimeline does by clearing itself.
 */
using System;

namespace PrireTo.Audit
{
	internal abstract class TTimeline
	{
		#region MetaClass

		public class MetaClass
		{
			internal static readonly MetaClass fInstance;
			#region Constructor(s)

			public MetaClass()
			{
			}
			static MetaClass()
			{
				fInstance = new TTimeline.MetaClass();
			} 
			#endregion

			#region Property(s)

			public static MetaClass Instance
			{
				get { return fInstance; }
			}


			public virtual Type ActualType
			{
				get { return typeof(TTimeline); }
			}

			#endregion

			#region Method(s)

			public virtual Object @new()
			{
				throw new Exception("abstract method");
			}

			#endregion
		}

		#endregion

        protected string FDriverCode;
        protected int FLogStartTime; // EsTimestamp
		protected bool FShared;

		protected abstract int GetTimestamp();
        public abstract void MoveOnOrAfter(int searchTs);
        public abstract void MoveOnOrBefore(int searchTs);
        public abstract void Next();
        public abstract void Prior();

		/// <summary>
		/// Overrides should call this base method so that FDriverCode is still stored.
		/// </summary>
		protected virtual void SetDriverCode(string value) {
            FDriverCode = value;
		}

		public TTimeline()
		{
			FDriverCode = "";
            FLogStartTime = 0;
            FShared = false;
		}

		/// <summary>
		/// Does nothing here. Subclasses reset their own state and then call this method.
		/// </summary>
		public virtual void Clear()
		{

		}

		public string DriverCode
		{
			get
			{
				return FDriverCode;
			}
			set
			{
				this.SetDriverCode(value);
			}
		}

		public int LogStartTime
		{
			get
			{
				return FLogStartTime;
			}
			set
			{
				FLogStartTime = value;
			}
		}

		public bool Shared
		{
			get
			{
				return FShared;
			}
			set
			{
				FShared = value;
			}
		}

		/// <summary>
		/// Read-only, and computed on every access by the subclass, so its value follows cursor
		/// moves.
		/// </summary>
		public int Timestamp
		{
			get
			{
				return this.GetTimestamp();
			}
		}

		/// <summary>
		/// Polymorphic metaclass access.
		/// </summary>

		public virtual MetaClass GetMetaClass()
		{
			return MetaClass.fInstance;
		}

	}
}
