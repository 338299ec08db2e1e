/*
 * Carries the data that Timeline<T>.OnClearNotify sends to handlers: the setting type T and, from
 * that path, the timeline's DriverId.
 */
using System;

namespace Eclipse.Logbook.Types
{
    public class ClearNotifyEventArgs : EventArgs
    {
        public Type SettingType { get; set; }
        public int? GlobalDriverId { get; set; }

        public ClearNotifyEventArgs(Type settingType, int? globalDriverId)
        {
            SettingType = settingType;
            GlobalDriverId = globalDriverId;
        }
    }
}
