using Eclipse.Logbook.Types.Utility;
using SQLite;
using System;

namespace Eclipse.Logbook.Types
{
    /// <summary>
    /// The orgnaization can send down available vehciles you could choose to pilot
    /// </summary>
    public class Vehicle
    {
        /// <summary>
        /// The id of the vehicle. Please don't touch this;
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int VehicleId { get; set; }
       
        /// <summary>
        /// The alphanumeric truck number
        /// </summary>
        public string TractorNumber { get; set; }

        /// <summary>
        /// The vehile identification number
        /// </summary>
        public string Vin { get; set; }

        /// <summary>
        /// Check here for when it's time to trim the list in case we'll sync 10000s of vehicles
        /// </summary>
        [Indexed]
        public long LastJoinedInt { get; set; }

        /// <summary>
        /// Check here for when it's time to trim the list in case we'll sync 10000s of vehicles
        /// </summary>
        [Ignore]
        public DateTime LastJoined
        {
            get
            {
                // Only LastJoinedInt is stored and indexed, and Ignore keeps this out of the
                // table. Trimming queries must filter on the int column.
                return BriefTimeFormats.ToFluxTimeInt(LastJoinedInt);
            }
            set
            {
                // Writing the DateTime updates the indexed column directly, so there is no
                // separate stored value to keep in sync.
                LastJoinedInt = BriefTimeFormats.ToFluxTimeInt(value);
            }
        }
    }
}
