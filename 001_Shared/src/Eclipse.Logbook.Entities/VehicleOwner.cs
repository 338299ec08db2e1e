/*
 * Ownership group linking a set of vehicles; a company and each vehicle may point to one.
 */
using System.Collections.Generic;

using Eclipse.Logbook.Data;
using Eclipse.Logbook.Security;

namespace Eclipse.Logbook.Entities
{
    public class VehicleOwner
    {
        public VehicleOwner()
        {
            Vehicles = new List<Vehicle>();
        }

        public int VehicleOwnerId { get; set; }
        public List<Vehicle> Vehicles { get; set; }
    }
}
