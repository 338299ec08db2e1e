/*
 * Treats SupportLevels as an int bitmask of SupportLevelFlags. SetSupportLevels ORs the given
 * flags into a cleared mask, HasSupportLevel requires every bit of a flag to be set, and
 * GetSupportLevels lists the names of whichever of One through Five are present, in that order.
 */
using System.Collections.Generic;

namespace Eclipse.Logbook.Entities.Interfaces
{
    public static class SupportLevelExtensions
    {
        public static List<string> GetSupportLevels(this ProvidesSupport support)
        {
            var list = new List<string>();

            if (support.HasSupportLevel(SupportLevelFlags.One))
                list.Add(SupportLevelFlags.One.ToString());
            if (support.HasSupportLevel (SupportLevelFlags.Two))
                list.Add (SupportLevelFlags.Two.ToString());
            if (support.HasSupportLevel(SupportLevelFlags.Three))
                list.Add(SupportLevelFlags.Three.ToString());
            if (support.HasSupportLevel(SupportLevelFlags.Four))
                list.Add(SupportLevelFlags.Four.ToString());
            if (support.HasSupportLevel(SupportLevelFlags.Five))
                list.Add(SupportLevelFlags.Five.ToString());

            return list;
        }

        public static bool HasSupportLevel(this ProvidesSupport support, SupportLevelFlags supportLevel)
        {
            // If a flag had value 4 and the mask were 5, then 5 & 4 = 4 equals the flag and the
            // test passes; with mask 1 it fails.
            return (support.SupportLevels & (int)supportLevel) == (int)supportLevel;
        }

        public static void SetSupportLevels(this ProvidesSupport support, params SupportLevelFlags[] levels)
        {
            // Clears the mask first, so a call with no levels leaves none, and repeating a level
            // just sets the same bit again.
            support.SupportLevels = 0;
            foreach (var level in levels)
                support.SupportLevels = support.SupportLevels | (int)level;
        }
    }
}
