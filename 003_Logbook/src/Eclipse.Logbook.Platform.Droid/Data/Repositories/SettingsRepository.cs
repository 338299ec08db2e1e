/*
 * Stores and reads name/value settings by category and name, upper-casing both keys on every read
 * and write so lookups ignore the caller's letter case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eclipse.Logbook.Data;
using Eclipse.Logbook.Data.Adapters;
using Eclipse.Logbook.Data.Criteria;
using Eclipse.Logbook.Shared.Domain;
using Eclipse.Logbook.Types;

namespace Eclipse.Logbook.Data.Repositories
{
	public class SettingsRepository : BaseRepository
	{
		public SettingsRepository(IDatabaseAdapter adapter) : base(adapter)
		{
		}

		public List<NameValueSetting> Query(SettingCriteria criteria)
		{
			if (criteria == null)
			{
				criteria = new SettingCriteria();
			}

			return criteria.Filter(Get<NameValueSetting>()).ToList();
		}

		public void SetActiveDriver(int employmentId)
		{
			// Stored under category STATE and name ACTIVEDRIVER, with the id as text.
			Set("State", "ActiveDriver", employmentId.ToString());
		}

		public T Get<T>(string category, string name, T defaultValue)
		{
			var item = Get(category, name);
			// A missing setting returns defaultValue; a present one is converted from its stored
			// string.
			if (item == null)
			{
				return defaultValue;
			}

			return item.Value.To<T>();
		}

		public NameValueSetting Get(string category, string name)
		{
			// Both keys must be non-null, because ToUpper is called on them.
			category = category.ToUpper();
			name = name.ToUpper();
			return Get<NameValueSetting>().FirstOrDefault(x => x.Category.Equals(category) && x.Name.Equals(name));
		}

		public void Set(string category, string name, string value)
		{
			// Reusing the existing row makes Set an update rather than a second entry for the same
			// keys.
			var setting = Get(category, name) ?? new NameValueSetting();
			setting.Category = category.ToUpper();
			setting.Name = name.ToUpper();
			setting.Value = value;
			setting.LastModified = CurrentTime.UtcNow;
			Save<NameValueSetting>(setting);
		}
	}
}
