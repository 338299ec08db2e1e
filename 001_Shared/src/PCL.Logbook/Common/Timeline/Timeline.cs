using Eclipse.Logbook.Shared.Utility;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Eclipse.Logbook.Types
{
    public class Timeline<T> : ITimeline, IFluxCollection, IDisposable
        where T : TimelineValueBase, IDisposable, new()
    {
        public int DriverId { get; set; }
        public string TractorNumber { get; set; }
        public string PrettyName { get; set; }

        private DateTime NullTimestamp;

        internal EsSortedList<DateTime, T> ByTimestampUtc;
        internal List<T> ByCommittedUtc;
        private int currentSlot;

        public bool IsLoading { get; set; }

        public Timeline()
        {
            NullTimestamp = DateTime.MinValue.AddHours(1);
            ByTimestampUtc = new EsSortedList<DateTime, T>();
            ByCommittedUtc = new List<T>();
            IsLoading = false;
        }

        public Timeline(IEnumerable<T> settings, int driverGlobalId, string tractorNumber, string prettyName) : this()
        {
            DriverId = driverGlobalId;
            PrettyName = prettyName;
            TractorNumber = tractorNumber;

            IsLoading = true;
            foreach (var setting in settings)
            {
                if (setting.DriverGlobalId != driverGlobalId) continue;

                Add(setting);
            }
            IsLoading = false;
        }

        public void Dispose()
        {
            ByTimestampUtc.Clear();
            ByTimestampUtc = null;
        }


        public void Add(T setting)
        {
            var validationResponse = setting.Validate();
            if (!validationResponse.Successful) throw new Exception($"Invalid {setting.SettingType} record. Reason: {validationResponse.Information}");
            if (DriverId != 0 && setting.DriverGlobalId != 0 && setting.DriverGlobalId != DriverId)
                throw new Exception($"Invalid {setting.SettingType} record. Reason: Expected driver {DriverId} but was {setting.DriverGlobalId}");

            setting.TimestampUtc = setting.TimestampUtc.Truncate(TimeSpan.FromSeconds(1));

            ByTimestampUtc[setting.TimestampUtc] = setting;
            ByCommittedUtc.Add(setting);

            if (!IsLoading) OnAppendNotify(setting);
        }

        public void Add(IEnumerable<T> settings)
        {
            foreach (var setting in settings)
            {
                Add(setting);
            }
        }

        public void Add(Timeline<T> settings)
        {
            foreach (var setting in settings.ByTimestampUtc.Values)
            {
                Add(setting);
            }
        }

        public void Set(DateTime timestampUtc, string value)
        {
            T setting = new T()
            {
                TimestampUtc = timestampUtc,
                DriverGlobalId = DriverId,
                TractorNumber = this.TractorNumber,
                Value = value
            };

            Add(setting);
        }

        public int Count { get { return ByTimestampUtc.Count; } }
        public int CountByCommitted { get { return ByCommittedUtc.Count; } }

        public void Clear()
        {
            ByTimestampUtc.Clear();
            ByCommittedUtc.Clear();
        }

        public List<string> UniqueSettingsInRange(DateTime from, DateTime to)
        {
            List<string> stringList = new List<string>();
            Dictionary<string, string> valueDictionary = new Dictionary<string, string>();

            foreach (T setting in TimestampRangeWithHardStartSpinup<T>(from, to))
            {
                if (!String.IsNullOrEmpty(setting.Value) && !valueDictionary.ContainsKey(setting.Value))
                {
                    valueDictionary.Add(setting.Value, "");
                    stringList.Add(setting.Value);
                }
            }

            if (stringList.Count == 0) stringList.Add("None");

            return stringList;
        }

        public List<T> SettingsInRange(DateTime onOrAfter, DateTime before)
        {
            List<T> settings = new List<T>();

            for (int i = ByTimestampUtc.IndexFirstOnOrAfter(onOrAfter); (i < ByTimestampUtc.Count) && (ByTimestampUtc.Values[i].TimestampUtc < before); i++)
            {
                settings.Add(ByTimestampUtc.Values[i]);
            }

            return settings;
        }

        public T SettingAt(DateTime timestampUtc)
        {
            currentSlot = ByTimestampUtc.IndexFirstOnOrBefore(timestampUtc);

            if (currentSlot < 0) return null;

            T setting = ByTimestampUtc.Values[currentSlot];

            if (setting.TimestampUtc < timestampUtc) currentSlot++;

            return setting;
        }

        public string DisplayableSettingAt(DateTime timestampUtc, string resultIfBlank)
        {
            string result = resultIfBlank;

            T setting = SettingAt(timestampUtc);
            if (setting != null && !string.IsNullOrEmpty(setting.Value)) result = setting.Value;

            return result;
        }

        public string DisplayableSettingAtExact(DateTime timestampUtc, string resultIfBlank)
        {
            string result = resultIfBlank;

            T setting = SettingAtExact(timestampUtc);
            if (setting != null && !string.IsNullOrEmpty(setting.Value)) result = setting.Value;

            return result;
        }

        public void Upsert(T setting)
        {
            ByTimestampUtc[setting.TimestampUtc] = setting;
            ByCommittedUtc.Add(setting);
        }

        public bool HasNextSetting { get { return ByTimestampUtc.Count > 0 && currentSlot < ByTimestampUtc.Count - 1; } }

        public T NextSetting()
        {
            if (currentSlot < ByTimestampUtc.Count - 1)
            {
                currentSlot++;
                return ByTimestampUtc.Values[currentSlot];
            }
            return null;
        }

        public bool HasPriorSetting { get { return (currentSlot > 0) && (ByTimestampUtc.Count > 0); } }

        public T PriorSetting()
        {
            if (currentSlot > 0)
            {
                currentSlot--;
                return ByTimestampUtc.Values[currentSlot];
            }

            return null;
        }

        public T FirstSetting()
        {
            currentSlot = -1;

            if (ByTimestampUtc.Count == 0) return null;

            currentSlot = 0;
            return ByTimestampUtc.Values[0];
        }

        public T LastSetting()
        {
            currentSlot = -1;

            if (ByTimestampUtc.Count == 0) return null;

            currentSlot = ByTimestampUtc.Count - 1;
            return ByTimestampUtc.Values[currentSlot];
        }

        public List<T> CommittedRangeWithSpinup(DateTime from, DateTime to)
        {
            List<T> list = new List<T>();

            ByCommittedUtc.Sort((p1, p2) => (p1.CommittedUtc ?? DateTime.MinValue).CompareTo(p2.CommittedUtc ?? DateTime.MinValue));

            foreach (var setting in ByCommittedUtc)
            {
                if ((setting.CommittedUtc != null) && ((setting.CommittedUtc ?? DateTime.MinValue) >= from))
                {
                    if ((setting.CommittedUtc != null) && ((setting.CommittedUtc ?? DateTime.MinValue) <= to)) list.Add(setting);
                }
            }

            return list;
        }

        public List<T1> TimestampRangeWithHardStartSpinup<T1>(DateTime startingAt, DateTime endingBefore)
        {
            return this.TimestampRangeWithHardStartSpinup(startingAt, endingBefore).ToList().Cast<T1>().ToList();
        }

        public List<T> TimestampRangeWithHardStartSpinup(DateTime startingAt, DateTime endingBefore)
        {
            List<T> settings = this.TimestampRangeWithSpinup(startingAt, endingBefore);
            if (settings.Count == 0) return settings;

            T spinupSetting = settings[0];
            if (spinupSetting.TimestampUtc < startingAt)
            {
                settings[0] = new T()
                {
                    CommittedUtc = spinupSetting.CommittedUtc,
                    DriverGlobalId = spinupSetting.DriverGlobalId,
                    TimestampUtc = startingAt,
                    TractorNumber = spinupSetting.TractorNumber,
                    Value = spinupSetting.Value
                };
            }

            return settings;
        }

        public bool HasSettingsInRange(DateTime from, DateTime to)
        {
            int firstOnOrAfter = this.ByTimestampUtc.IndexFirstOnOrAfter(from);

            if (firstOnOrAfter < 0 || firstOnOrAfter >= this.Count) return false;
            return (this.ByTimestampUtc.Values[firstOnOrAfter].TimestampUtc < to);
        }

        public T FirstOnOrBefore(DateTime timestamp)
        {
            int firstOnOrBefore = this.ByTimestampUtc.IndexFirstOnOrBefore(timestamp);
            if (firstOnOrBefore == -1) return null;
            return this.ByTimestampUtc.Values[firstOnOrBefore];
        }

        public bool HasSettingInRangeInclusive(DateTime from, DateTime to)
        {
            int firstOnOrAfter = this.ByTimestampUtc.IndexFirstOnOrAfter(from);
            if (firstOnOrAfter >= this.Count) return false;
            return (this.ByTimestampUtc.Values[firstOnOrAfter].TimestampUtc <= to);
        }

        public List<T> TimestampRangeWithSpinup(DateTime from, DateTime to)
        {
            var list = new List<T>();            
            int index = ByTimestampUtc.IndexFirstOnOrBefore(from);
            if (index == -1) index = 0;

            while (index < ByTimestampUtc.Count && ByTimestampUtc.Values[index].TimestampUtc <= to)
            {
                list.Add(ByTimestampUtc.Values[index]);
                index++;
            }
            return list;
        }

        public DateTime? LatestNonBlankBetween(DateTime from, DateTime to)
        {
            var settings = TimestampRangeWithHardStartSpinup(from, to);

            DateTime? result = null;
            foreach (var setting in settings)
            {
                if (setting.Value != "")
                {
                    result = setting.TimestampUtc;
                }
            }
            return result;
        }

        public bool HasExactSetting(DateTime timestamp, string value)
        {
            var setting = SettingAt(timestamp.Truncate(TimeSpan.FromSeconds(1)));
            if (setting == null) return false;
            return (setting.TimestampUtc == timestamp && setting.Value == value);
        }

        public List<T> SettingsAtExact(DateTime timestampUtc)
        {
            List<T> settings = new List<T>();

            foreach (var setting in ByCommittedUtc)
            {
                if (setting.TimestampUtc == timestampUtc) settings.Add(setting);
            }

            return settings;
        }

        public T SettingAtExact(DateTime timestampUtc)
        {
            currentSlot = ByTimestampUtc.IndexFirstOnOrBefore(timestampUtc);
            if (currentSlot < 0) return null;

            T setting = ByTimestampUtc.Values[currentSlot];
            if (setting.TimestampUtc != timestampUtc) return null;

            return setting;
        }

        public string GetLastSettingOrDefault(string defaultValue)
        {
            var lastSetting = LastSetting();
            if (lastSetting == null) return defaultValue;
            if (lastSetting.Value == "") return defaultValue;
            return lastSetting.Value;
        }

        public event EventHandler<AppendNotifyTimelineEventArgs> AppendNotify;

        protected void OnAppendNotify(T setting)
        {
            if (AppendNotify != null && !IsLoading)
            {
                var e = new AppendNotifyTimelineEventArgs(typeof(T), setting);
                AppendNotify(this, e);
            }
        }

        public event EventHandler<ClearNotifyEventArgs> ClearNotify;

        protected void OnClearNotify()
        {
            if (ClearNotify != null)
            {
                var e = new ClearNotifyEventArgs(typeof(T), DriverId);
                ClearNotify(this, e);
            }
        }

        public int CountForTimestampUtc(DateTime equals)
        {
            int count = 0;

            foreach (var setting in ByCommittedUtc)
            {
                if (setting.TimestampUtc == equals) count++;
            }

            return count;
        }

        public TimelineValueBase PriorStandardSetting()
        {
            return PriorSetting();
        }

        public TimelineValueBase NextStandardSetting()
        {
            return NextSetting();
        }

        public void Upsert(TimelineValueBase setting)
        {
            Upsert((T)setting);
        }

        public TimelineValueBase StandardSettingAt(DateTime timestampUtc)
        {
            return SettingAt(timestampUtc);
        }

        public void AddRange(List<T> list)
        {
            foreach (var item in list)
            {
                Add(item);
            }
        }

        public FluxOwnerType OwnerType { get; set; }

        public void Add(object item)
        {
            Add((T)item);
        }

        public void AddRange(IList items)
        {
            foreach (object item in items)
            {
                Add(item);
            }
        }

        public bool ShouldClearOnNoTractor() { return true; }

        public string Last()
        {
            if (ByTimestampUtc.Count <= 0) return "None";
            var item = ByTimestampUtc.Values[ByTimestampUtc.Count - 1];
            return $"Committed: {item.CommittedUtc} Timestamp: {item.TimestampUtc} Value: {item.Value}";
        }

        public IList AllRecords(Type objectType)
        {
            return ByCommittedUtc.OrderBy(s => s.CommittedUtc).ToList();
        }

        public IList CommittedOnOrAfter(Type objectType, DateTime latestCommitted)
        {
            var list = new List<T>();

            ByCommittedUtc.Sort((p1, p2) => (p1.CommittedUtc ?? DateTime.MinValue).CompareTo(p2.CommittedUtc ?? DateTime.MinValue));

            foreach (var setting in ByCommittedUtc)
            {
                if ((setting.CommittedUtc != null) && ((setting.CommittedUtc ?? DateTime.MinValue) >= latestCommitted))
                {
                    list.Add(setting);
                }
            }

            return list;
        }

        public void LimitByTimestampRange(Type objectType, DateTime startingAt, DateTime endingBefore)
        {
            for (int i = 0; i < ByTimestampUtc.Count;)
            {
                var item = ByTimestampUtc.Keys[i];
                if (item < startingAt || item > endingBefore)
                {
                    ByTimestampUtc.RemoveAt(i);
                }
                else
                {
                    i++;
                }
            }

            ByCommittedUtc.Clear();
            foreach (T item in ByTimestampUtc.Values)
            {
                ByCommittedUtc.Add(item);
            }
            ByCommittedUtc.Sort((p1, p2) => (p1.CommittedUtc ?? DateTime.MinValue).CompareTo(p2.CommittedUtc ?? DateTime.MinValue));
        }
    }
}
