/*
 * Holds one crew member parsed from a "driverId,carrierId" entry. Input that does not split on
 * commas into exactly two parts leaves DriverGlobalId at 0 and IdFromCarrier null, and
 * TimelineCrew then drops the entry.
 */
using Eclipse.Logbook.Shared.Utility;
using System;
using System.Diagnostics.CodeAnalysis;
using SmartAssembly.Attributes;

namespace Eclipse.Logbook.Types
{
    [DoNotObfuscateType]
    public class CodriverSummary
    {
        public CodriverSummary() { }

        public CodriverSummary(string codriverString)
        {
            string[] numbers = codriverString.Split(',');
            if (numbers.Length != 2) return;

            // The first part goes through To(0) and the second part is kept as text, so "12,A7"
            // gives 12 and "A7".
            DriverGlobalId = numbers[0].To(0);
            IdFromCarrier = numbers[1];
        }

        public int DriverGlobalId { get; set; }
        public string IdFromCarrier { get; set; }
    }
}
