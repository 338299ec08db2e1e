/*
 * Finds the breadcrumb whose UTC timestamp is closest at or before a given time. Each lookup first
 * sorts the list in place by timestamp. It then builds a dictionary keyed by timestamp and scans
 * every key in it.
 */
using System;
using System.Collections.Generic;

namespace Eclipse.Logbook.Shared.Validation.Types
{
    public class BreadcrumbList : List<Eclipse.Logbook.Types.Breadcrumb>
    {


        public int IndexOnOrBefore(DateTime timestamp)
        {
            return -1;
        }

        /// <summary>
        /// Sorts the list itself, a lasting side effect, with untimed breadcrumbs last, then keys
        /// each timed one by its timestamp. For a repeated timestamp, the entry later in sorted
        /// order replaces the earlier one, and untimed entries are left out.
        /// </summary>
        private Dictionary<DateTime, Eclipse.Logbook.Types.Breadcrumb> MakeDictionary()
        {
            Dictionary<DateTime, Eclipse.Logbook.Types.Breadcrumb> local = new Dictionary<DateTime, Eclipse.Logbook.Types.Breadcrumb>();

            Sort((Eclipse.Logbook.Types.Breadcrumb x, Eclipse.Logbook.Types.Breadcrumb y) => 
                {
                    if (!x.TimestampUtc.HasValue)
                    {
                        return y.TimestampUtc.HasValue ? 1 : 0;
                    }
                    return !y.TimestampUtc.HasValue ? -1 : x.TimestampUtc.Value.CompareTo(y.TimestampUtc.Value);
                });

            for (int i = 0; i < base.Count; i++)
            {
                if (base[i].TimestampUtc.HasValue)
                {
                    if (local.ContainsKey(base[i].TimestampUtc.Value))
                    {
                        local[base[i].TimestampUtc.Value] = base[i];
                    }
                    else
                    {
                        local.Add(base[i].TimestampUtc.Value, base[i]);
                    }
                }
            }
            return local;
        }

        /// <summary>
        /// Linear scan that keeps the smallest non-negative gap. With keys 10:00, 10:05 and 10:10
        /// and 10:07 asked, 10:05 wins with 2 minutes, and asking 10:05 returns 10:05 itself.
        /// Asking 09:00 leaves span at MaxValue and returns null, as does an empty list.
        /// </summary>
        public Eclipse.Logbook.Types.Breadcrumb GetOnOrBefore(DateTime timestamp)
        {
            Dictionary<DateTime, Eclipse.Logbook.Types.Breadcrumb> breadcrumbDict = MakeDictionary();

            List<DateTime> list = new List<DateTime>(breadcrumbDict.Keys);

            int index = -1;
            TimeSpan span = TimeSpan.MaxValue;
            for (int i = 0; i < breadcrumbDict.Count; i++)
            {
                if (list[i] <= timestamp)
                {
                    TimeSpan span2 = timestamp - breadcrumbDict[list[i]].TimestampUtc.Value;
                    if (span2 < span)
                    {
                        index = i;
                        span = span2;
                    }
                }
            }
            if (span < TimeSpan.MaxValue)
            {
                return breadcrumbDict[list[index]];
            }
            return null;
        }
    }
}
