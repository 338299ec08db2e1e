using System;
using SQLite;

namespace Eclipse.Logbook.Types
{
    /// <summary>
    /// A named value of the app's own settings, kept in SQLite
    /// </summary>
    public class NameValueSetting
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        [Indexed]
        public string Category { get; set; }

        [Indexed]
        public string Name { get; set; }

        public string Value { get; set; }

        public DateTime LastModified { get; set; }
    }
}
