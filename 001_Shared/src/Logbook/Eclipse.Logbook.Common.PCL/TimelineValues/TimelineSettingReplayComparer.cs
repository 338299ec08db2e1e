/*
 * Orders timeline values for replay. Earlier TimestampUtc comes first; on equal timestamps,
 * uncommitted entries (null CommittedUtc) come before committed ones, and committed ones are
 * ordered by commit time. The generic comparer serves types that also implement IEldRecord; the
 * non-generic one applies the same logic to any TimelineValueBase.
 */
using System;
using System.Collections;
using Eclipse.Logbook.Shared.Validation.Types.Interfaces;
using System.Collections.Generic;
using Eclipse.Logbook.Types.Utility;

namespace Eclipse.Logbook.Types
{


    public class TimelineSettingReplayComparer<T> : IComparer<T> where T : TimelineValueBase, IEldRecord
    {
        public int Compare(T x, T y)
        {
            //This logic is in two places, TimelineSettingReplayComparer and TimelineSettingReplayComparer<T>

            if (x.TimestampUtc == y.TimestampUtc)
            {
                // Timestamps come from the stored whole-second integer, so entries within the same
                // second tie here. Returning 1 puts a committed x after an uncommitted y.
                if (x.CommittedUtc != null && y.CommittedUtc == null)
                {
                    return 1; //lower committed value earlier
                }

                if (x.CommittedUtc == null && y.CommittedUtc != null)
                {
                    return -1; //lower committed value earlier
                }

                if (x.CommittedUtc == null && y.CommittedUtc == null)
                {
                    // Two uncommitted entries with equal timestamps compare as equal, so an
                    // unstable sort such as List.Sort may leave them in either order.
                    return 0;
                }

                return x.CommittedUtc.Value.CompareTo(y.CommittedUtc.Value);
            }
            return x.TimestampUtc.CompareTo(y.TimestampUtc);
        }
    }

    public class TimelineSettingReplayComparer : IComparer<TimelineValueBase>
    {
        public int Compare(TimelineValueBase x, TimelineValueBase y)
        {
            //This logic is in two places, TimelineSettingReplayComparer and TimelineSettingReplayComparer<T>

            if (x.TimestampUtc == y.TimestampUtc)
            {
                if (x.CommittedUtc != null && y.CommittedUtc == null)
                {
                    return 1; //lower committed value is earlier
                }

                if (x.CommittedUtc == null && y.CommittedUtc != null)
                {
                    return -1; //lower committed value is earlier
                }

                if (x.CommittedUtc == null && y.CommittedUtc == null)
                {
                    return 0;
                }

                return x.CommittedUtc.Value.CompareTo(y.CommittedUtc.Value);
            }
            return x.TimestampUtc.CompareTo(y.TimestampUtc);
        }
    }


}
