/*
 * Time-indexed setting values for one driver. Set and Upsert record values at UTC times.
 * StandardSettingAt and DisplayableSettingAt read the value for a time, and the displayable form
 * takes fallback text for blanks. Prior and next accessors reach the neighboring settings, and
 * events report clearing and appending.
 */
using System;
using System.Collections.Concurrent;

namespace Eclipse.Logbook.Types
{
    public interface ITimeline
    {
        int DriverId { get; set; }
        string PrettyName { get; set; }

        void Set(DateTime timestampUtc, string value);

        void Clear();

        string DisplayableSettingAt(DateTime timestampUtc, string resultIfBlank);

        Boolean HasPriorSetting { get;  }
        Boolean HasNextSetting { get;  }

        event EventHandler<ClearNotifyEventArgs> ClearNotify;

        event EventHandler<AppendNotifyTimelineEventArgs> AppendNotify;

        TimelineValueBase StandardSettingAt(DateTime timestampUtc);

        void Upsert(TimelineValueBase setting);

        TimelineValueBase PriorStandardSetting();

        TimelineValueBase NextStandardSetting();

        void Dispose();
    }
}
