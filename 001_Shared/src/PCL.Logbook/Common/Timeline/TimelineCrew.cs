/*
 * Crew setting held in a Timeline<TimelineCrew>. It reports the setting type CREW and, after the
 * base checks, rejects an empty TractorNumber. Value is a string of "driverId,carrierId" entries
 * joined by backslashes, and each set re-parses it into the keyed crew list. Membership checks and
 * the two string builders read that list. The builders return a new Value string rather than
 * changing this setting, so callers must store the result themselves.
 */
using System;
using Eclipse.Logbook.Shared.Utility;
using SmartAssembly.Attributes;

namespace Eclipse.Logbook.Types
{
    [DoNotObfuscateType]
    public class TimelineCrew : TimelineValueBase, IDisposable
    {
        public static string CrewSettingType = "CREW";
        public static string CrewPrettyName = "Crew";

        public TimelineCrew()
        {
            // crew starts empty, so Contains works before Value is first set.
            crew = new EsSortedList<int, CodriverSummary>();
        }

        public override string RealSettingType
        {
            get { return CrewSettingType; }
        }

        public override ValidationResponse Validate()
        {
            ValidationResponse response = base.Validate();
            if (!response.Successful) return response;

            response.Successful = !String.IsNullOrEmpty(TractorNumber);
            if (!response.Successful) response.Information = "TruckNumber cannot be blank.";

            return response;
        }

        /// <summary>
        /// Members in our representation string should be stored as: driverID,carrierID\driverID,carrierID\driverID,carrierID
        /// </summary>
        private string _value;
        public override string Value
        {
            get { return _value; }
            set
            {
                // The text and the parsed list are always set together, so crew reflects the
                // current Value.
                _value = value;
                crew = CrewFromString(value);
            }
        }

        private EsSortedList<int, CodriverSummary> crew;

        /// <summary>
        /// Splits on backslashes. Entries that do not yield a nonzero DriverGlobalId are dropped,
        /// so "12,A7\bad\34,B9" gives drivers 12 and 34.
        /// </summary>
        private EsSortedList<int, CodriverSummary> CrewFromString(string s)
        {
            string[] codriverInformation = s.Split('\\');

            EsSortedList<int, CodriverSummary> codrivers = new EsSortedList<int, CodriverSummary>();
            foreach (string entry in codriverInformation)
            {
                CodriverSummary codriver = new CodriverSummary(entry);
                if (codriver.DriverGlobalId == 0) continue;

                codrivers.Add(codriver.DriverGlobalId, codriver);
            }
            return codrivers;
        }

        /// <summary>
        /// Serializes the list in its iteration order, with a backslash only between entries. An
        /// empty list gives "".
        /// </summary>
        private string CrewAsString(EsSortedList<int, CodriverSummary> codrivers)
        {
            string result = "";

            string separator = "";
            foreach (var codriver in codrivers)
            {
                result += String.Format("{0}{1},{2}", separator, codriver.Key, codriver.Value.IdFromCarrier);
                separator = "\\";
            }

            return result;
        }

        /// <summary>
        /// Checks the list that is passed in, not necessarily this setting's own crew.
        /// </summary>
        public bool Contains(int driverGlobalId, EsSortedList<int, CodriverSummary> crew)
        {
            return crew.ContainsKey(driverGlobalId);
        }

        public bool Contains(int driverGlobalId)
        {
            return Contains(driverGlobalId, crew);
        }

        /// <summary>
        /// Returns the unchanged Value when the driver is already a member. Otherwise it copies the
        /// crew, adds the driver, and serializes the copy, so adding 34 with carrier id "B9" to
        /// "12,A7" yields both entries joined by a backslash.
        /// </summary>
        public string SettingStringAfterAdding(int driverGlobalId, string carriersDriverId)
        {
            if (Contains(driverGlobalId)) return Value;

            var newCrew = new EsSortedList<int, CodriverSummary>();
            foreach (var codriver in crew)
            {
                newCrew.Add(codriver.Key, codriver.Value);
            }
            var newCodriver = new CodriverSummary()
            {
                DriverGlobalId = driverGlobalId,
                IdFromCarrier = carriersDriverId
            };
            newCrew.Add(driverGlobalId, newCodriver);
            return CrewAsString(newCrew);
        }

        /// <summary>
        /// Returns the crew string with the given driver removed, or the unchanged Value when that
        /// driver is not a member.
        /// </summary>
        public string CodriversStringFor(int driverGlobalId)
        {
            if (!Contains(driverGlobalId)) return Value;

            var newCrew = new EsSortedList<int, CodriverSummary>();
            foreach (var codriver in crew)
            {
                if (codriver.Key != driverGlobalId)
                {
                    newCrew.Add(codriver.Key, codriver.Value);
                }
            }

            return CrewAsString(newCrew);
        }
    }
}
