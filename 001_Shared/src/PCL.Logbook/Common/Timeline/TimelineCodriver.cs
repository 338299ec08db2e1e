/*
 * Co-driver setting held in a Timeline<TimelineCodriver>. It reports the setting type CODRIVER
 * and, once the base Validate passes, rejects a DriverGlobalId of 0. Its Value is either a plain
 * string or is split into name and employee-number parts.
 */
using System;
using Eclipse.Logbook.Shared.Utility;
using SmartAssembly.Attributes;
using SQLite;

namespace Eclipse.Logbook.Types
{
    [DoNotObfuscateType]
    public class TimelineCodriver : TimelineValueBase, IDisposable
    {
        public static string CodriverSettingType = "CODRIVER";
        public static string CodriverPrettyName = "Co-Driver";

        public TimelineCodriver() { }

        public override string RealSettingType
        {
            get { return CodriverSettingType; }
        }

        public override ValidationResponse Validate()
        {
            ValidationResponse response = base.Validate();
            if (!response.Successful) return response;

            response.Successful = DriverGlobalId != 0;
            if (!response.Successful) response.Information = "DriverGlobalId cannot be zero.";

            return response;
        }

        private string _value = "";
        public override string Value
        {
            get
            {
                // When LastName is set, the value is rebuilt from the parts, so the plain _value
                // is ignored.
                if (String.IsNullOrEmpty(LastName)) return _value;
                return LastName + ", " + FirstName + " (" + EmployeeNumber + ")";
            }
            set
            {
                // Input containing both a comma and "(" is parsed into parts instead of being
                // stored as-is. Tracing "AAA, BB (123)": the comma at 3 gives LastName "AAA", the
                // first name starts at 5, and "(" at 8 gives length 2, so "BB". The digits between
                // "(" and ")" give "123".
                if (value.Contains(",") && value.Contains("("))
                {
                    LastName = value.Substring(0, value.IndexOf(','));
                    var startOfFirstName = value.IndexOf(',') + 2;
                    // Math.Max keeps the first-name length from going negative.
                    var endOfFirstName = Math.Max(0, value.IndexOf('(') - startOfFirstName - 1);
                    FirstName = value.Substring(startOfFirstName, endOfFirstName);
                    var startOfEmployeeNumber = value.IndexOf('(') + 1;
                    var endOfEmployeeNumber = value.IndexOf(')') - startOfEmployeeNumber;
                    EmployeeNumber = value.Substring(startOfEmployeeNumber, endOfEmployeeNumber);
                    return;
                }
                _value = value;
            }
        }

        /// <summary>
        /// [Ignore] keeps SQLite from mapping these parts as columns; they are filled only when
        /// Value is set in the parsed form.
        /// </summary>
        [Ignore]
        public string LastName { get; set; }

        [Ignore]
        public string FirstName { get; set; }

        [Ignore]
        public string EmployeeNumber { get; set; }
    }
}
