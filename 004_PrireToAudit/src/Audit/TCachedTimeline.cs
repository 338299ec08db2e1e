using System;

using PrireTo.Audit;

namespace PrireTo.Audit
{

/// <summary>

	/// A timeline with data that does not live in memory until 'needed'.

	/// </summary>

	internal class TCachedTimeline
		: TMemoryTimeline, IDisposable
	{
		/// <summary>
		/// AddMoment clears this flag so that its own delete-and-re-add of a moment raises no
		/// OnClearDataForTimeRange or OnDataAdded events.
		/// </summary>
		protected bool FNotifyOfChanges = true;

		protected bool FLoading = false;
		/// <summary>
		/// An empty cache is Earliest = int.MaxValue and Latest = int.MinValue, as set by Clear.
		/// When a request brings no data, the bound is pushed to int.MinValue or int.MaxValue so
		/// that side is never requested again.
		/// </summary>
		protected int FEarliestCachedTimestamp;
		protected int FLatestCachedTimestamp;

		protected TClearDataForTimeRangeEvent FOnClearDataForTimeRange;
		protected TDataAddedEvent FOnDataAdded;
		protected TNeedMoreDataEvent FOnNeedMoreData;
        protected bool FDisposed = false;


		// --- Private Supporting Methods

        /// <summary>
        /// return true if the object holds no data.
        /// </summary>
        /// <returns></returns>

        protected bool CacheIsEmpty()
		{
			// Only the latest bound is tested, because Clear sets it to int.MinValue and any later
			// UpdateCacheBoundaries call raises it.
			return (FLatestCachedTimestamp == int.MinValue);
		}

        /// <summary>
        /// Let the owner know data has been added to the object.
        /// </summary>
        /// <param name="aTimestamp"></param>
        /// <param name="data"></param>

        protected void NotifyDataAdded(int aTimestamp, string data)
		{
			if (FNotifyOfChanges && (FOnDataAdded != null))
			{
				// Timestamps are held internally in Es form and converted back to system form
				// before they reach the owner.
				FOnDataAdded(__Global.TimestampEsToSys(aTimestamp), data);
			}
		}

        /// <summary>
        /// Add a moment, appending it when it is not before the latest cached timestamp.
        /// </summary>
        /// <param name="aTimestamp"></param>
        protected void QuickAdd(int aTimestamp)
        {
            TMoment aMoment = new TMoment();
            aMoment.Timestamp = aTimestamp;
            // Appending is cheap, while Insert scans from the start of the list. A timestamp equal
            // to the latest bound is appended after the existing moments.
            if (aMoment.Timestamp >= FLatestCachedTimestamp)
            {
                Add(aMoment);
            }
            else
            {
                Insert(aMoment);
            }
            // The data is always empty here. When called from AddMoment, the notification is
            // suppressed by FNotifyOfChanges.
            NotifyDataAdded(aTimestamp, "");
        }

        /// <summary>
        /// If the timestamp is not in the cache, ask for more data. Handle the scenario
        /// where dataset given is empty (so you don't ask anymore) and handle simple
        /// boundary changes.
        /// </summary>
        /// <param name="aTimestamp"></param>
        
        protected void RequestMoreDataIfNeeded(int aTimestamp)
        {
            // This is a re-entry guard. The owner's OnNeedMoreData handler may add moments or move
            // the cursor, which would call back into this method.
            if (FLoading != true)
            {
                FLoading = true;

                // These snapshots show afterwards whether the handler actually widened the cache.
                int PreEarliest = FEarliestCachedTimestamp;
                int PreLatest = FLatestCachedTimestamp;

                int RequestEarliest;
                int RequestLatest;
                int Direction;
                bool AskForMore = true;

                if (CacheIsEmpty())
                {
                    // With nothing cached, only the single requested timestamp is asked for, with
                    // Direction 0.
                    RequestEarliest = aTimestamp;
                    RequestLatest = RequestEarliest;
                    Direction = 0;
                }
                else
                {
                    if (aTimestamp > FLatestCachedTimestamp)
                    {// boundary moved, get delta and adjust the latest boundary
                        // Only the gap is requested. For example, with a cache of 100..200 and a
                        // request for 250, this asks for 200..250 with Direction 1.
                        RequestEarliest = FLatestCachedTimestamp;
                        RequestLatest = aTimestamp;
                        Direction = 1;
                    }
                    else if (aTimestamp < FEarliestCachedTimestamp)
                    {// boundary moved, get delta and adjust the earliest boundary
                        RequestEarliest = aTimestamp;
                        RequestLatest = FEarliestCachedTimestamp;
                        Direction = -1;
                    }
                    else
                    {// timestamp is in the cache
                        // FLoading must be reset before this early return, otherwise every later
                        // request would be skipped.
                        FLoading = false;
                        Direction = -2;
                        AskForMore = false;
                        return;
                    }
                }

                if (AskForMore && (FOnNeedMoreData != null))
                {
                    FOnNeedMoreData(__Global.TimestampEsToSys(RequestEarliest), __Global.TimestampEsToSys(RequestLatest), Direction);
                }

                // If the bounds did not move, the handler had no data for that side. The side is
                // marked fully cached so the same request is not repeated on every move.
                if ((FEarliestCachedTimestamp == PreEarliest)
                    && (FLatestCachedTimestamp == PreLatest))
                {
                    switch (Direction)
                    {
                        case -1:
                            {
                                FEarliestCachedTimestamp = int.MinValue;
                            }
                            break;
                        case 1:
                            {
                                FLatestCachedTimestamp = int.MaxValue;
                            }
                            break;
                        case 0:
                            {
                                FEarliestCachedTimestamp = int.MinValue;
                                // An empty answer to a first request marks the whole range as
                                // cached, so TimestampInCache is true from then on.
                                FLatestCachedTimestamp = int.MaxValue;
                            }
                            break;
                    }
                }
                FLoading = false;
            }
        }

        /// <summary>
        /// Return true if the timestamp is between the earliest and latest timestamps
        /// stored in the in-memory cache.
        /// </summary>
        /// <param name="aTimestamp"></param>
        /// <returns></returns>

        protected bool TimestampInCache(int aTimestamp)
		{
			return (aTimestamp >= FEarliestCachedTimestamp) && (aTimestamp <= FLatestCachedTimestamp);
		}

        /// <summary>
        /// Update the cache with the aTimestamp.
        /// </summary>
        /// <param name="aTimestamp"></param>
        
        protected void UpdateCacheBoundaries(int aTimestamp)
		{
			UpdateCacheBoundaries(aTimestamp, aTimestamp);
		}

        /// <summary>
        /// Update the cache with the start & finish timestamps.
        /// </summary>
        /// <param name="aStart"></param>
        /// <param name="aFinish"></param>
        
        protected void UpdateCacheBoundaries(int aStart, int aFinish)
		{
            if (aStart < FEarliestCachedTimestamp)
			{
				FEarliestCachedTimestamp = aStart;
			}
            if (aFinish > FLatestCachedTimestamp)
			{
				FLatestCachedTimestamp = aFinish;
			}
		}


		#region IDisposable implementation

		~TCachedTimeline()
		{
			Dispose(true);
		}

		protected virtual void Dispose(bool disposing)
		{
			if(!this.FDisposed)
			{
			   if(disposing)
			   {
			   }

                // Releases the owner's handlers so no events fire after disposal.
                FOnClearDataForTimeRange = null;
                FOnDataAdded = null;
                FOnNeedMoreData = null;
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		#endregion


		public TCachedTimeline()
		{
			Clear();
		}


		public override void Clear()
		{
			base.Clear();
			// Inverted bounds mark the cache as empty. The first UpdateCacheBoundaries(500) then
			// gives 500..500.
			FEarliestCachedTimestamp = int.MaxValue;
			FLatestCachedTimestamp = int.MinValue;
		}

		public virtual void AddMoment(DateTime aTimestamp)
		{
			// Events are off so that replacing a moment is not reported to the owner as a clear
			// plus an add.
			FNotifyOfChanges = false;
			int ets = __Global.TimestampSysToEs(aTimestamp);
            // A moment already at this timestamp is replaced rather than duplicated. This is
            // checked only inside the cached bounds.
            if (TimestampInCache(ets))
            {
                DeleteRange(ets, ets);
            }

			QuickAdd(ets);

            
			// This must come after QuickAdd, because QuickAdd compares against the latest bound as
			// it was before the add.
			UpdateCacheBoundaries(ets);

			FNotifyOfChanges = true;
		}

		public override void DeleteRange(int earliest, int latest)
		{
			base.DeleteRange(earliest, latest);
			if (FNotifyOfChanges && (FOnClearDataForTimeRange != null))
			{
                FOnClearDataForTimeRange(__Global.TimestampEsToSys(earliest), __Global.TimestampEsToSys(latest));
			}
		}


        /// <summary>
        /// Load the audit timegraph in ESTimestamp format
        /// </summary>
        /// <param name="Filename"></param>

		public override void LoadTimelineFromFile(string Filename)
		{
            base.LoadTimelineFromFile(Filename);

			// A loaded file counts as the complete timeline, so OnNeedMoreData is never raised for
			// it.
			FEarliestCachedTimestamp = int.MinValue;
			FLatestCachedTimestamp = int.MaxValue;
		}

		public override void MoveOnOrAfter(int searchTs)
		{
			// Data is fetched before the base search so that the search sees any moments the
			// handler added.
			RequestMoreDataIfNeeded(searchTs);

			base.MoveOnOrAfter(searchTs);
		}

		public override void MoveOnOrBefore(int searchTs)
		{
			RequestMoreDataIfNeeded(searchTs);

			base.MoveOnOrBefore(searchTs);
		}

		public override void Next()
		{
			// Checks that the timestamp just after the current moment is covered before stepping.
			RequestMoreDataIfNeeded(Timestamp + 1);

			base.Next();
		}

		public override void Prior()
		{
            RequestMoreDataIfNeeded(Timestamp - 1);

			base.Prior();
		}

		/// <summary>
		/// Setting this from outside also controls the re-entry guard in RequestMoreDataIfNeeded.
		/// </summary>
		public bool Loading
		{
			get
			{
				return FLoading;
			}
			set
			{
				FLoading = value;
			}
		}

		public TClearDataForTimeRangeEvent OnClearDataForTimeRange
		{
			get
			{
				return FOnClearDataForTimeRange;
			}
			set
			{
				this.FOnClearDataForTimeRange = value;
			}
		}

		public TDataAddedEvent OnDataAdded
		{
			get
			{
				return FOnDataAdded;
			}
			set
			{
				FOnDataAdded = value;
			}
		}

		public TNeedMoreDataEvent OnNeedMoreData
		{
			get
			{
				return FOnNeedMoreData;
			}

			set
			{
				this.FOnNeedMoreData = value;
			}
		}

		#region MetaClass

		public new class MetaClass : TMemoryTimeline.MetaClass
		{
			internal static readonly MetaClass fInstance;

			#region Constructor(s)

			public MetaClass()
				: base() // Call the base constructor(s)
			{
			}

			static MetaClass()
			{
				fInstance = new TCachedTimeline.MetaClass();
			}

			#endregion

			#region Property(s)

			public static new MetaClass Instance
			{
				get { return fInstance; }
			}

			public override Type ActualType
			{
				get { return typeof(TCachedTimeline); }
			}

			#endregion

			#region Method(s)

			public override Object @new()
			{
				return new TCachedTimeline();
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
