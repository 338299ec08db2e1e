namespace Eclipse.Logbook.Core.View.DutyGridView
{
	using System;
	using System.Collections.Generic;
	using Eclipse.Logbook.Types;

	/// <summary>
	/// Keeps one current moment per UTC timestamp, a stack of earlier versions for each timestamp,
	/// and a view that holds only the current moments that are not deleted. Slot numbers always
	/// index that non-deleted view.
	/// </summary>
	public class DutyTimeline : IDisposable
	{
		#region Private Members

		/// <summary>
		/// Prior versions of a setting
		/// </summary>
		private EsSortedList<DateTime, List<DutyMoment>> priorMoments = new EsSortedList<DateTime, List<DutyMoment>>();

		/// <summary>
		/// Most current version of setting
		/// </summary>
		private EsSortedList<DateTime, DutyMoment> currentMoments = new EsSortedList<DateTime, DutyMoment>();

		/// <summary>
		/// The non-deleted settings only, by datetime -- can be same as currentSettings if no deleted settings involved
		/// </summary>
		private EsSortedList<DateTime, DutyMoment> nonDeletedMoments = new EsSortedList<DateTime, DutyMoment>();

		private DutyRowManager dutyRowManager = new DutyRowManager();

		private int foundslot;

		#endregion Private Members

		public DutyTimeline()
		{
		}

		public void Dispose()
		{
			priorMoments.Clear();
			priorMoments = null;
			currentMoments.Clear();
			currentMoments = null;
			nonDeletedMoments.Clear();
			nonDeletedMoments = null;
			dutyRowManager = null;
		}

		/// <summary>
		/// Requires a current entry at timestamp. Versions are appended, so the newest one is last,
		/// and Rollback restores them in reverse order of editing.
		/// </summary>
		private void TransferCurrentToHistory(DateTime timestamp)
		{
			// if there is a current entry at the timestamp, it has been replaced with an edit. Move the current to history.
			DutyMoment oldCurrent = currentMoments[timestamp];
			currentMoments.Remove(timestamp);
			List<DutyMoment> currentList = null;
			if (!priorMoments.ContainsKey(timestamp))
			{
				currentList = new List<DutyMoment>();
				priorMoments.Add(oldCurrent.TimestampUtc, currentList);
			}
			else
			{
				currentList = priorMoments[timestamp];
			}
			currentList.Add(oldCurrent);
		}

		public void Add(DutyMoment dutyMoment)
		{
			if (dutyMoment == null)
			{
				return;
			}
			// The replaced version goes to history first so that Rollback can restore it.
			if (currentMoments.ContainsKey(dutyMoment.TimestampUtc))
			{
				TransferCurrentToHistory(dutyMoment.TimestampUtc);
			}
			currentMoments.Add(dutyMoment.TimestampUtc, dutyMoment);
			// Must run after every change to currentMoments, or slots drift from the current
			// state.
			TrackIfCurrentSettingIsDeletedOrActive(dutyMoment.TimestampUtc);
		}

		private void TrackIfCurrentSettingIsDeletedOrActive(DateTime timestamp)
		{
			DutyMoment current = null;
			if (currentMoments.ContainsKey(timestamp))
			{
				current = currentMoments[timestamp];
			}
			bool isActive = (current != null && !current.IsDeleted);
			if (!isActive && nonDeletedMoments.ContainsKey(timestamp))
			{
				nonDeletedMoments.Remove(timestamp);
			}
			if (isActive)
			{
				if (nonDeletedMoments.ContainsKey(timestamp))
				{
					nonDeletedMoments.Remove(timestamp);
				}
				// The entry is removed and re-added so that the view holds the new moment object,
				// not the one it replaced.
				nonDeletedMoments.Add(timestamp, current);
			}
		}

		/// <summary>
		/// Returns null both for a timestamp that was never added and for a tombstoned one.
		/// </summary>
		public DutyMoment CurrentDutyMomentFor(DateTime timestamp)
		{
			if (nonDeletedMoments.ContainsKey(timestamp))
			{
				return currentMoments[timestamp];
			}
			return null;
		}

		/// <summary>
		/// Tombstones are included. Committed entries are always skipped, and persisted ones are
		/// skipped unless includePersisted is true.
		/// </summary>
		public List<DutyMoment> CurrentSettingsForEditedTimesInTimestampOrder(bool includePersisted)
		{
			List<DutyMoment> items = new List<DutyMoment>();
			foreach (var pair in currentMoments)
			{
				DutyMoment s = pair.Value;
				if (!s.IsCommitted)
				{
					bool accept = false;
					if (includePersisted)
					{
						accept = true;
					}
					else if (!s.IsPersisted)
					{
						accept = true;
					}
					if (accept)
					{
						items.Add(s);
					}
				}
			}
			return items;
		}

		/// <summary>
		/// Each call undoes one edit. With no history left, the timestamp ends up with no entry at
		/// all.
		/// </summary>
		public void Rollback(DateTime affectedTime)
		{
			if (currentMoments.ContainsKey(affectedTime))
			{
				currentMoments.Remove(affectedTime);
			}
			if (priorMoments.ContainsKey(affectedTime))
			{
				TransferMostRecentHistoryToCurrent(affectedTime);
			}
			TrackIfCurrentSettingIsDeletedOrActive(affectedTime);
		}

		/// <summary>
		/// A delete is stored as an edit, so it can be rolled back like any other change.
		/// </summary>
		public void Tombstone(DateTime timestamp)
		{
			DutyMoment d = new DutyMoment(timestamp);
			d.IsDeleted = true;
			Add(d);
		}

		/// <summary>
		/// Requires a non-empty list and no current entry at affectedTime. Empty lists are removed
		/// so that ContainsKey in Rollback means there is something to restore.
		/// </summary>
		private void TransferMostRecentHistoryToCurrent(DateTime affectedTime)
		{
			List<DutyMoment> oldMoments = priorMoments[affectedTime];
			DutyMoment lastMoment = oldMoments[oldMoments.Count - 1];
			currentMoments.Add(lastMoment.TimestampUtc, lastMoment);
			oldMoments.RemoveAt(oldMoments.Count - 1);
			if (oldMoments.Count == 0)
			{
				priorMoments.Remove(affectedTime);
			}
		}

		#region Enumeration

		private DateTime currentTimestampForSlot(int slot)
		{
			return nonDeletedMoments.Values[slot].TimestampUtc;
		}

		/// <summary>
		/// Slot on or before, -1 if before first setting
		/// </summary>
		/// <param name="timestamp"></param>
		/// <returns></returns>
		public int SlotOnOrBefore(DateTime timestamp)
		{
			// Relies on the view being in ascending timestamp order. The last slot is checked here
			// because the search compares each slot with the slot after it. Example: with moments
			// at 08:00, 10:00 and 12:00, a time of 11:00 gives 1 and 07:00 gives -1. An empty
			// timeline also gives -1.
			if (Count > 0 && timestamp >= currentTimestampForSlot(nonDeletedMoments.Count - 1))
			{
				return nonDeletedMoments.Count - 1;
			}
			int low = 0;
			int high = nonDeletedMoments.Count - 2;
			int middle;
			while (low <= high)
			{
				middle = (low + high) / 2;
				if (timestamp >= currentTimestampForSlot(middle) && timestamp < currentTimestampForSlot(middle + 1))
				{
					return middle;
				}
				if (timestamp < currentTimestampForSlot(middle))
				{
					high = middle - 1;
				}
				else
				{
					low = middle + 1;
				}
			}
			return -1;
		}

		public DutyMoment NextDutyMomentAfter(DateTime timestamp)
		{
			// A moment exactly at timestamp is skipped. A time before the first moment becomes
			// slot 0.
			int slot = SlotOnOrBefore(timestamp) + 1;
			if (slot < nonDeletedMoments.Count)
			{
				return DutyMoment(slot);
			}
			return null;
		}

		public DutyMoment FirstDutyMomentBefore(DateTime timestamp)
		{
			// Guards AddTicks(-1), which throws below DateTime.MinValue.
			if (timestamp == DateTime.MinValue)
			{
				return null;
			}
			// One tick earlier turns "on or before" into "strictly before".
			int slot = SlotOnOrBefore(timestamp.AddTicks(-1));
			if (slot >= 0 && slot < Count)
			{
				return DutyMoment(slot);
			}
			return null;
		}

		/// <summary>
		/// Get slot of setting at or closest to datetime
		/// </summary>
		/// <param name="timestamp"></param>
		/// <returns></returns>
		public int SlotNearest(DateTime timestamp)
		{
			if (Count == 0)
			{
				return -1;
			}
			// Times outside the range clamp to the first or last slot.
			if (Count == 1 || timestamp < currentTimestampForSlot(0))
			{
				return 0;
			}
			if (timestamp >= currentTimestampForSlot(nonDeletedMoments.Count - 1))
			{
				return (Count - 1);
			}
			int slot = SlotOnOrBefore(timestamp);
			// slot is between 0 and Count-2 here. A tie goes to the earlier slot: between 10:00
			// and 12:00, a time of 11:00 gives the 10:00 slot.
			if (timestamp.Subtract(currentTimestampForSlot(slot)) > currentTimestampForSlot(slot + 1).Subtract(timestamp))
			{
				slot++;
			}
			return slot;
		}

		/// <summary>
		/// Setting at slot
		/// </summary>
		/// <param name="slot"></param>
		/// <returns></returns>
		public DutyMoment DutyMoment(int slot)
		{
			if (slot >= 0 && slot < Count)
			{
				return nonDeletedMoments.Values[slot];
			}
			return null;
		}

		/// <summary>
		/// The number of non-deleted settings
		/// </summary>
		public int Count
		{
			get { return nonDeletedMoments.Count; }
		}

		/// <summary>
		/// The number of all settings - deleted and non-deleted
		/// </summary>
		public int CurrentMomentsCount
		{
			get { return currentMoments.Count; }
		}

		/// <summary>
		/// The number of prior settings - saved versions from previous edits
		/// </summary>
		public int PriorMomentsCount
		{
			get { return priorMoments.Count; }
		}

		public void SlotsInRange(DateTime start, DateTime finish, out int lowSlot, out int highSlot)
		{
			lowSlot = -1;
			highSlot = -1;
			if (Count == 0)
			{
				return;
			}
			// Both ends are inclusive. No moment inside [start, finish] gives -1/-1.
			lowSlot = nonDeletedMoments.IndexFirstOnOrAfter(start);
			highSlot = nonDeletedMoments.IndexFirstOnOrBefore(finish);
			if (lowSlot == -1 || lowSlot > highSlot)
			{
				highSlot = -1;
				lowSlot = -1;
				return;
			}
			if (highSlot >= Count)
			{
				highSlot = highSlot - 1;
			}
		}

		public int IndexFirstOnOrAfter(DateTime timestamp)
		{
			for (int i = 0; i < nonDeletedMoments.Values.Count; i++)
			{
				var setting = nonDeletedMoments.Values[i];
				if (setting.TimestampUtc >= timestamp)
				{
					return i;
				}
			}
			return -1;
		}

		public int IndexFirstOnOrBefore(DateTime timestamp)
		{
			for (int i = nonDeletedMoments.Values.Count - 1; i >= 0; i--)
			{
				var setting = nonDeletedMoments.Values[i];
				if (setting.TimestampUtc <= timestamp)
				{
					return i;
				}
			}
			return -1;
		}

		public List<DutyMoment> ItemsInRange(DateTime start, DateTime finish)
		{
			List<DutyMoment> items = new List<DutyMoment>();
			int lowSlot, highSlot;
			SlotsInRange(start, finish, out lowSlot, out highSlot);
			if (highSlot != -1)
			{
				for (int slot = lowSlot; slot <= highSlot; slot++)
				{
					items.Add(nonDeletedMoments.Values[slot]);
				}
			}
			return items;
		}

		public List<DutyMoment> ItemsInRangeWithFirstPrior(DateTime start, DateTime finish)
		{
			List<DutyMoment> items = ItemsInRange(start, finish);
			// Prepends the moment in force at start, so the state at start is known. Nothing is
			// added when the range is empty.
			if (items.Count > 0 && items[0].TimestampUtc > start)
			{
				// first item is not at the start
				DutyMoment s = FirstDutyMomentBefore(start);
				if (s != null)
				{
					items.Insert(0, s);
				}
			}
			return items;
		}

		public DutyMoment FindNearbyMoment(DateTime timestamp, TimeSpan tolerance)
		{
			// foundslot keeps the last result and is -1 when nothing lies within tolerance. A
			// difference equal to tolerance still matches.
			foundslot = SlotNearest(timestamp);
			DutyMoment nearbySetting = null;
			if (foundslot >= 0)
			{
				nearbySetting = DutyMoment(foundslot);
				TimeSpan difference = nearbySetting.TimestampUtc.Subtract(timestamp);
				if (difference < TimeSpan.Zero)
				{
					difference = new TimeSpan(-difference.Ticks);
				}
				if (difference > tolerance)
				{
					foundslot = -1;
					nearbySetting = null;
				}
			}
			return nearbySetting;
		}

		#endregion Enumeration

		#region Setting Queries

		public int StatusAt(DateTime timestamp)
		{
			// get on duty status at timestamp
			int slot = SlotOnOrBefore(timestamp);
			// Status 0 stands for the time before the first moment.
			if (slot < 0)
			{
				return 0;
			}
			return DutyMoment(slot).DutyStatus;
		}

		public bool IsDrivingAt(DateTime timestamp)
		{
			return dutyRowManager.FindByCode(StatusAt(timestamp)).IsDriving;
		}

		public bool IsRestingAt(DateTime timestamp)
		{
			return dutyRowManager.FindByCode(StatusAt(timestamp)).IsRest;
		}

		public DateTime? RestStartedAt(DateTime current)
		{
			DateTime? restStarted = null;
			// Returns the start of the unbroken run of rest moments that contains current. Returns
			// null if the moment in force is not rest.
			for (int slot = SlotOnOrBefore(current); slot >= 0; slot--)
			{
				if (!dutyRowManager.FindByCode(DutyMoment(slot).DutyStatus).IsRest)
				{
					break;
				}
				restStarted = DutyMoment(slot).TimestampUtc;
			}
			return restStarted;
		}

		public DateTime? SplittableRestStartedAt(DateTime current)
		{
			DateTime? restStarted = null;
			for (int slot = SlotOnOrBefore(current); slot >= 0; slot--)
			{
				if (!dutyRowManager.FindByCode(DutyMoment(slot).DutyStatus).IsSplittableRest)
				{
					break;
				}
				restStarted = DutyMoment(slot).TimestampUtc;
			}
			return restStarted;
		}

		/// <summary>
		/// Each known status starts at zero so that it is always in the result. Example: with
		/// status 1 at 08:00 and status 2 at 10:00, the range 09:00–11:00 gives 1h for status 1 and
		/// 1h for status 2.
		/// </summary>
		public Dictionary<int, TimeSpan> GetDutyStatusTotalsForRange(DateTime startUtc, DateTime finishUtc, IList<DutyStatus> knownStatuses)
		{
			Dictionary<int, TimeSpan> totals = new Dictionary<int, TimeSpan>();
			foreach (var knownStatus in knownStatuses)
			{
				totals.Add(knownStatus.IntCode, TimeSpan.Zero);
			}
			// start with duty on or prior to the start time
			int startSlot = SlotOnOrBefore(startUtc);
			if (startSlot == -1)
			{
				// there are no duty states on or prior to the start time, so use whatever is set as the duty state and count all the time from start to end
				if (!totals.ContainsKey(0))
				{
					totals.Add(0, TimeSpan.Zero);
				}
				// This replaces any earlier total for status 0 rather than adding to it.
				totals[0] = finishUtc.Subtract(startUtc);
				return totals;
			}
			DutyMoment dutyMoment = DutyMoment(startSlot);
			int currentState = dutyMoment.DutyStatus;
			DateTime startDate = dutyMoment.TimestampUtc;
			// if the duty started prior to the actual start, set the states start to the actual start
			if (startDate < startUtc)
			{
				startDate = startUtc;
			}
			DateTime finishDate = startDate;
			// while there are duty states remaining inside the range
			while (finishDate < finishUtc)
			{
				// find the end of the current state or the completion of the range
				startSlot++;
				if (startSlot < nonDeletedMoments.Count)
				{
					// end is the time of the next setting
					finishDate = nonDeletedMoments.Values[startSlot].TimestampUtc;
					// if the end of the state is after the end time, set it to the end time
					if (finishDate > finishUtc)
					{
						finishDate = finishUtc;
					}
				}
				else
				{
					// end is the end of range otherwise
					finishDate = finishUtc;
				}
				// add the time in this state to its totals
				if (totals.ContainsKey(currentState))
				{
					totals[currentState] += finishDate.Subtract(startDate);
				}
				else
				{
					totals.Add(currentState, finishDate.Subtract(startDate));
				}
				// set the dates for the next loop to this current date and set the current state
				startDate = finishDate;
				// After the last moment the state stays as it is, and the loop ends because
				// finishDate is now finishUtc.
				if (startSlot < nonDeletedMoments.Count)
				{
					currentState = nonDeletedMoments.Values[startSlot].DutyStatus;
				}
			}
			return totals;
		}

		#endregion Setting Queries
	}
}
