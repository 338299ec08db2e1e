using System;
using System.IO;

namespace PrireTo.Audit
{
	/// <summary>
	/// An in-memory timeline, a list of moment in time.
	/// </summary>

	internal class TMemoryTimeline
		: TTimeline
	{
		/// <summary>
		/// Moments are expected in ascending timestamp order. Add appends without checking, so
		/// out-of-order data must go through Insert.
		/// </summary>
		protected TObjectList FMomentList;
		/// <summary>
		/// A slot of -1 means before the first moment, and Count or more means past the last one.
		/// GetTimestamp maps these to int.MinValue and int.MaxValue.
		/// </summary>
		protected int FCurMomentSlot;

		// -- Temporary objects ------------------------------

		protected TStringList FTextFields;

		// -- Private support methods

		private int GetEarliestTimestamp()
		{
			// An empty timeline reports int.MinValue as both its earliest and latest timestamp.
			int result = int.MinValue;

			if (Count() > 0)
			{
				result = ((TMoment)(FMomentList[0])).Timestamp;
			}
			return result;
		}

		private int GetLatestTimestamp()
		{
			int result = int.MinValue;

			if (Count() > 0)
			{
				result = ((TMoment)(FMomentList[Count() - 1])).Timestamp;
			}

			return result;
		}

		// -- Protected Methods -------------------------------

		protected TMoment CurMoment()
		{
			// Precondition: the cursor must be on a real slot, because there is no range check
			// here.
			return (TMoment)(FMomentList[FCurMomentSlot]);
		}

		protected override int GetTimestamp()
		{
			if (FCurMomentSlot < 0)
			{
				return int.MinValue;
			}
			else if (FCurMomentSlot >= FMomentList.Count)
			{
				return int.MaxValue;
			}
			else
			{
				return ((TMoment)(FMomentList[FCurMomentSlot])).Timestamp;
			}
		}

		protected virtual TMoment NewMoment()
		{
			return new TMoment();
		}

		protected override void SetDriverCode(string value)
		{
			base.SetDriverCode(value);
			// Switching driver drops every moment.
			Clear();
		}

		// -- Public Access methods

		public TMemoryTimeline()
		{
			FMomentList = new TObjectList();
            // The objects are on the heap, I expect them to be cleaned up

			FMomentList.OwnsObjects = true;
			// The list owns the moments, so Clear and Delete release them.
			Clear();

            // Temporary space
			FTextFields = new TStringList();
		}

		public virtual void Add(TMoment aMoment)
		{
			FMomentList.Add(aMoment);
		}

		public virtual void Insert(TMoment aMoment)
		{
            // Insert is a linear scan that places the new moment before the first moment at or
            // after its timestamp. For example, inserting 20 into [10,20,30] puts it at slot 1,
            // ahead of the existing 20.
            int savedTs = Timestamp;

            MoveOnOrBefore(int.MinValue);

            while (Timestamp < aMoment.Timestamp)
            {
                Next();
            }
            if (FCurMomentSlot == -1)
            {
                FMomentList.Insert(0, aMoment);
            }
            else
            {
                FMomentList.Insert(FCurMomentSlot, aMoment);
            }

            // move back into place as best you can
            MoveOnOrBefore(savedTs);
		}

		public override void Clear()
		{
            FMomentList.Clear();
			FCurMomentSlot = -1;

			base.Clear();
		}

		public virtual int Count()
		{
			return FMomentList.Count;
		}

		public virtual void DeleteRange(int earliest, int latest)
		{
            int tempTs = Timestamp;

            // MoveOnOrAfter is virtual, so a subclass override runs on every step of this loop.
            MoveOnOrAfter(earliest);

			// The int.MaxValue test stops at the past-the-end cursor even when latest is
			// int.MaxValue. For example, DeleteRange(15,25) on [10,20,30] removes only 20.
			while (Timestamp <= latest && Timestamp < int.MaxValue)
			{
				FMomentList.Delete(FCurMomentSlot);
				MoveOnOrAfter(earliest);
			}

            MoveOnOrAfter(tempTs);
		}

		public virtual void First()
		{
			FCurMomentSlot = -1;
		}

		public virtual void Last()
		{
			FCurMomentSlot = FMomentList.Count - 1;
		}

        /// <summary>
        /// Load, a duty status timeline from a file.
        /// </summary>

        public virtual void LoadTimelineFromFile(string Filename)
		{
			TMoment aMoment;
			StreamReader inputFile;

			inputFile = __Global.Reset(Filename);

			string strLine;

            while(!inputFile.EndOfStream)
            {
				strLine = inputFile.ReadLine();

                // Blank lines and lines starting with '!' are skipped. Every other line is split
                // on commas into fields.
                if ((__Global.Trim(strLine) != "")
					&& (__Global.Copy(strLine, 1, 1) != "!"))
				{
					aMoment = NewMoment();
					FTextFields.CommaText = strLine;
					aMoment.SetDataFromFields(FTextFields);
					Add(aMoment);
				}
			}

			__Global.CloseFile(inputFile);
		}

		/// <summary>
		/// Move the current slot to the 'timestamp'. If the timestamp does not
		/// exist in the timeline, move to the timestamp that's on, or before,
		/// that which you request.
		/// </summary>
		/// <param name="searchTs"></param>

		public override void MoveOnOrBefore(int searchTs)
		{
			// zip to the last timestamp or set results to nil

			if (Count() > 0)
			{
				// set the buffer

				if (FCurMomentSlot < 0)
				{
					FCurMomentSlot = 0;
				}
				else if (FCurMomentSlot >= Count())
				{
					FCurMomentSlot = (Count() - 1);
				}

				// zip up or down

				if (((TMoment)(FMomentList[FCurMomentSlot])).Timestamp < searchTs)
				{
					// Stops on the last moment at or before searchTs. If every moment is later,
					// the cursor ends at -1.
					while (FCurMomentSlot + 1 < Count()
                        && ((TMoment)(FMomentList[FCurMomentSlot + 1])).Timestamp <= searchTs)
					{
                        __Global.DoMoveOnOrBeforeCount++;
						FCurMomentSlot++;
					}
				}
				else
				{
					while (FCurMomentSlot >= 0
                        && ((TMoment)(FMomentList[FCurMomentSlot])).Timestamp > searchTs)
					{
                        __Global.DoMoveOnOrBeforeCount++;
						FCurMomentSlot--;
					}
				}
			}
			else
			{
                __Global.DoMoveOnOrBeforeCount++;
				FCurMomentSlot = -1;
			}
		}

		/// <summary>
		/// Set the timeline to the moment on, or after, the 'timestamp' you wish
		/// to search for. If (and only if) the timestamp can not be found will 
		/// this method move the current timeline position after the moment you 
		/// specifically requested.
		/// </summary>
		/// <param name="searchTs"></param>

		public override void MoveOnOrAfter(int searchTs)
		{
			if (Count() > 0)
			{
				// set the buffer

				if (FCurMomentSlot < 0)
				{
					FCurMomentSlot = 0;
				}
				else if (FCurMomentSlot >= Count())
				{
					FCurMomentSlot = (Count() - 1);
				}

				// zip up or down

				if (((TMoment)(FMomentList[FCurMomentSlot])).Timestamp < searchTs)
				{
					// May stop at Count, meaning no moment is on or after searchTs.
					while ((FCurMomentSlot < Count()) 
						&& (((TMoment)(FMomentList[FCurMomentSlot])).Timestamp < searchTs))
					{
                        __Global.DoMoveOnOrAfterCount++;
						FCurMomentSlot++;
					}
				}
				else
				{
					while (FCurMomentSlot - 1 >= 0
						&& ((TMoment)(FMomentList[FCurMomentSlot - 1])).Timestamp >= searchTs)
					{
                        __Global.DoMoveOnOrAfterCount++;
						FCurMomentSlot--;
					}
				}
			}
			else
			{
                __Global.DoMoveOnOrAfterCount++;
				// On an empty list this sets the slot to 1, which is past the end, so Timestamp
				// reads int.MaxValue.
				FCurMomentSlot = Count() + 1;
			}
		}

		public override void Next()
		{
            // The cursor can step to Count, one past the last moment. Prior stops at -1.
            if (FCurMomentSlot <= (FMomentList.Count - 1))
			{
                FCurMomentSlot++;
			}
		}

		public override void Prior()
		{
            if (FCurMomentSlot >= 0)
			{
                FCurMomentSlot--;
			}
		}

		/// <summary>
		/// Add. No optimization by checking to see if the moment must be added to the end of the list.
		/// </summary>
		/// <param name="aTimestamp"></param>
		public virtual void QuickAdd(int aTimestamp)
		{
			TMoment aMoment = new TMoment();
			aMoment.Timestamp = aTimestamp;
			this.Add(aMoment);

		}

		/// <summary>
		/// Insert with no optimizations
		/// </summary>
		/// <param name="aTimestamp"></param>
		public virtual void QuickInsert(int aTimestamp)
		{
			TMoment aMoment = new TMoment();
			aMoment.Timestamp = aTimestamp;
			this.Insert(aMoment);
		}

		/// <summary>
		/// The counters are global and are shared by every timeline instance.
		/// </summary>
		public static void ResetDoMoveCounts()
		{
			MetaClass.fInstance.ResetDoMoveCounts();
		}

		public static int GetDoMoveOnOrBeforeCount()
		{
			return MetaClass.fInstance.GetDoMoveOnOrBeforeCount();
		}

		public static int GetDoMoveOnOrAfterCount()
		{
			return MetaClass.fInstance.GetDoMoveOnOrAfterCount();
		}

        /// <summary>
        /// The list of all the moments.
        /// </summary>

        public TObjectList Moments
        {
            get
            {
                return FMomentList;
            }
        }

		public int CurMomentSlot
		{
			get
			{
				return FCurMomentSlot;
			}
			set
			{
				FCurMomentSlot = value;
			}
		}

		public int EarliestTimestamp
		{
			get
			{
				return GetEarliestTimestamp();
			}
		}

		public int LatestTimestamp
		{
			get
			{
				return GetLatestTimestamp();
			}
		}


		#region MetaClass

		public new class MetaClass : TTimeline.MetaClass
		{
			internal static readonly MetaClass fInstance;

			#region Constructor(s)

			public MetaClass()
				: base() // Call the base constructor(s)
			{
			}

			static MetaClass()
			{
				fInstance = new TMemoryTimeline.MetaClass();
			}

			#endregion

			#region Property(s)

			public static new MetaClass Instance
			{
				get { return fInstance; }
			}

			public override Type ActualType
			{
				get { return typeof(TMemoryTimeline); }
			}

			#endregion

			#region Method(s)

			public override Object @new()
			{
				return new TMemoryTimeline();
			}

			public virtual void ResetDoMoveCounts()
			{
                __Global.DoMoveOnOrBeforeCount = 0;
                __Global.DoMoveOnOrAfterCount = 0;
			}

			public virtual int GetDoMoveOnOrBeforeCount()
			{
				return __Global.DoMoveOnOrBeforeCount;
			}

			public virtual int GetDoMoveOnOrAfterCount()
			{
				return __Global.DoMoveOnOrAfterCount;
			}

			#endregion
		}

		#endregion

		/// <summary>
		/// Polymorphic metaclass access.
		/// </summary>

		public override TTimeline.MetaClass GetMetaClass()
		{
			return MetaClass.fInstance;
		}

	}
}
