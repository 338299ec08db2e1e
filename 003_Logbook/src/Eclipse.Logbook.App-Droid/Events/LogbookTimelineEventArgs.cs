/*
 * Event data for timeline interactions. The base type carries a gesture id and an optional UTC
 * timestamp. Subclasses add either an action string with a list of changed moments, or an earliest
 * allowed edit time, or nothing for a selection change. All properties stay writable after
 * construction.
 */
using System;
using System.Collections.Generic;
using Eclipse.Logbook.Types;

namespace Eclipse.Logbook.Application.Events
{
    public class LogbookTimelineEventArgs : EventArgs
    {
        public LogbookTimelineEventArgs(int gestureId, DateTime? timestampUtc)
        {
            this.GestureId = gestureId;
            this.TimestampUtc = timestampUtc;
        }

        public int GestureId { get; set; }
        public DateTime? TimestampUtc { get; set; }
    }

    public class LogbookTimelineDataChangeEventArgs : LogbookTimelineEventArgs
    {
        public LogbookTimelineDataChangeEventArgs(int gestureId, DateTime? timestampUtc, string action, List<DutyMoment> changedMoments)
            : base(gestureId, timestampUtc)
        {
            this.Action = action;
            // The list reference is stored as given, so later changes to the caller's list show
            // through here.
            this.ChangedMoments = changedMoments;
        }

        public string Action { get; set; }
        public List<DutyMoment> ChangedMoments { get; set; }
    }

    public class LogbookTimelineBeforeEarliestEditTimeEventArgs : LogbookTimelineEventArgs
    {
        /// <summary>
        /// The gesture id is always passed as 0 for this event, so handlers cannot tell gestures
        /// apart by it.
        /// </summary>
        public LogbookTimelineBeforeEarliestEditTimeEventArgs(DateTime? timestampUtc, DateTime earliestEditTime)
            : base(0, timestampUtc)
        {
            this.EarliestEditTime = earliestEditTime;
        }

        public DateTime EarliestEditTime { get; set; }
    }

    public class LogbookTimelineSelectionChangeEventArgs : LogbookTimelineEventArgs
    {
        public LogbookTimelineSelectionChangeEventArgs(int gestureId, DateTime? timestampUtc)
            : base(gestureId, timestampUtc)
        {
        }
    }
}
