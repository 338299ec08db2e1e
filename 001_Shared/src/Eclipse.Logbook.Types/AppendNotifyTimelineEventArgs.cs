/*
 * Carries the data that Timeline<T> sends to AppendNotify handlers when Add stores a setting
 * outside loading: the setting type and the setting itself.
 */
using System;

namespace Eclipse.Logbook.Types
{
    public class AppendNotifyTimelineEventArgs : EventArgs
    {
        public Type SettingType { get; set; }
        public TimelineValueBase TimelineSetting { get; set; }

        public AppendNotifyTimelineEventArgs(Type settingType, TimelineValueBase timelineSetting)
        {
            SettingType = settingType;
            TimelineSetting = timelineSetting;
        }
    }
}
