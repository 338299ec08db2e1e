/*
 * Keeps edit authorizations in a list held in memory, as a flux collection. Records come in
 * through Add or AddRange. The list can be narrowed by edit time, and records are read back whole
 * or by commit time. Each Add raises AppendNotify for the new record unless IsLoading is set, so a
 * bulk load can fill the list without announcing anything. The owner, driver and tractor
 * properties are carried alongside the records, and no method here reads them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Eclipse.Logbook.Types
{
    public class EditAuthorizationList : IDisposable, IFluxCollection
    {
        List<EditAuthorization2> list;

        public EditAuthorizationList()
        {
            this.list = new List<EditAuthorization2>();
        }

        public void Dispose()
        {
            this.list.Clear();
            this.list = null;
        }

        public FluxOwnerType OwnerType { get; set; }
        public int DriverId { get; set; }
        public string TractorNumber { get; set; }
        public string PrettyName { get; set; }
        public bool IsLoading { get; set; }

        public int Count { get { return this.list.Count; } }

        public event EventHandler<AppendNotifyEditAuthorizationEventArgs> AppendNotify;

        public void Add(Object item)
        {
            var typedItem = item as EditAuthorization2;
            this.list.Add(typedItem);

            // Subscribers hear of a record only while IsLoading is false; records added during a
            // load are kept but not announced by this list.
            if (AppendNotify != null && !IsLoading)
            {
                AppendNotify(this, new AppendNotifyEditAuthorizationEventArgs(typedItem));
            }
        }

        /// <summary>
        /// A null list adds nothing. Each item goes through Add, so each one may raise
        /// AppendNotify.
        /// </summary>
        public void AddRange(IList items)
        {
            if (items != null)
            {
                foreach (var item in items)
                {
                    this.Add(item);
                }
            }
        }

        public void Clear()
        {
            this.list.Clear();
        }

        /// <summary>
        /// The range is half-open: with from 08:00 and to 09:00, an edit at 08:00 matches but one
        /// at 09:00 does not.
        /// </summary>
        public bool HasSettingsInRange(DateTime from, DateTime to)
        {
            return this.list.Any(each => each.TimeOfEditUtc >= from && each.TimeOfEditUtc < to);
        }

        /// <summary>
        /// Needs the edit time to match to the tick; gives null when nothing matches.
        /// </summary>
        public EditAuthorization2 FindExactByTimeOfEdit(DateTime timeOfEditUtc)
        {
            return this.list.FirstOrDefault(each => each.TimeOfEditUtc == timeOfEditUtc);
        }

        public bool ShouldClearOnNoTractor()
        {
            return false;
        }

        public string Last()
        {
            return "";
        }

        /// <summary>
        /// ToList builds a new list, so a caller changing the result leaves this collection alone.
        /// </summary>
        public IList AllRecords(Type objectType)
        {
            return this.list.ToList();
        }

        /// <summary>
        /// Includes records committed exactly at latestCommitted; the result is a new list.
        /// </summary>
        public IList CommittedOnOrAfter(Type objectType, DateTime latestCommitted)
        {
            return this.list.Where(each => each.CommittedUtc >= latestCommitted).ToList();
        }

        /// <summary>
        /// Removes in place and keeps edits from startingAt to endingBefore with both ends
        /// included, so an edit at exactly endingBefore stays.
        /// </summary>
        public void LimitByTimestampRange(Type objectType, DateTime startingAt, DateTime endingBefore)
        {
            this.list.RemoveAll(each => each.TimeOfEditUtc < startingAt || each.TimeOfEditUtc > endingBefore);
        }
    }

    public class AppendNotifyEditAuthorizationEventArgs : EventArgs
    {
        public EditAuthorization2 EditAuthorization2 { get; set; }

        public AppendNotifyEditAuthorizationEventArgs(EditAuthorization2 editAuthorization2)
        {
            EditAuthorization2 = editAuthorization2;
        }
    }
}
