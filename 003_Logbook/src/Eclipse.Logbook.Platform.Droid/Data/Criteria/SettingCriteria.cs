/*
 * Narrows name/value settings by category and name, comparing against upper-cased values to match
 * the upper-cased keys that SettingsRepository stores.
 */
using System.Collections.Generic;
using System.Linq;
using Eclipse.Logbook.Data;
using Eclipse.Logbook.Types;

namespace Eclipse.Logbook.Data.Criteria
{
	public class SettingCriteria
	{
		public string Category { get; set; }
		public string Name { get; set; }

		public IEnumerable<NameValueSetting> Filter(IEnumerable<NameValueSetting> settings)
		{
			if (!string.IsNullOrEmpty(Category))
			{
				// The property itself is upper-cased, so the criteria object keeps the converted
				// value after Filter.
				Category = Category.ToUpper();
				settings = settings.Where(each => each.Category == Category);
			}

			if (!string.IsNullOrEmpty(Name))
			{
				Name = Name.ToUpper();
				settings = settings.Where(each => each.Name == Name);
			}

			return settings;
		}
	}
}
