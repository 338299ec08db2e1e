/*
 * Time-bounded assignment of a person to a vehicle, restricted by ApplySecurity to the session's
 * person. Release closes an assignment, ToScoutRecords turns it into text log records, and the
 * extensions filter assignments, pick the current vehicle and project rows into
 * VehiclePersonModel. An assignment counts as open when FinishUtc is null or equals the far-future
 * value the code compares against.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Eclipse.Logbook.Application.Models.Vehicles;
using Eclipse.Logbook.Data;
using Eclipse.Logbook.Security;

namespace Eclipse.Logbook.Entities
{
    public class VehiclePerson : BaseEntity<VehiclePerson>
    {
        #region Security

        public override IQueryable<VehiclePerson> ApplySecurity(IQueryable<VehiclePerson> source, AccessTypes permissionType)
        {
            var personId = LogbookSession.Current.PersonId;

            return source.Where(each => each.PersonId == personId);
        }

        #endregion

        /// <summary>
        /// The finish must be strictly later than the start, so an equal value throws; an already
        /// set FinishUtc is simply overwritten.
        /// </summary>
        public void Release(DateTime finishUtc)
        {
            if (finishUtc <= this.StartUtc)
                throw new Exception("Finish date must be greater than start date.");

            this.FinishUtc = finishUtc;
        }

        public int VehiclePersonId { get; set; }

        public DateTime StartUtc { get; set; }
        public DateTime? FinishUtc { get; set; }

        public Vehicle Vehicle { get; set; }
        public int VehicleId { get; set; }
        public Person Person { get; set; }
        public int PersonId { get; set; }

        /// <summary>
        /// Builds the scout log file records for this assignment: a start record and,
        /// once the assignment has been released, a finish record.
        /// Timestamps are written in the format yyyyMMddHHmmss.
        /// </summary>
        public IEnumerable<string> ToScoutRecords()
        {
            var records = new List<String>();

            // The start timestamp appears twice in the record. With PersonId 42 and vehicle number
            // "T7" it ends "|MASTER|TRACTOR|42||A|<timestamp>|T7". Vehicle must be loaded for its
            // number to be read.
            records.Add(String.Format("{0}| |MASTER|TRACTOR|{1}||A|{0}|{2}", StartUtc.ToString("yyyyMMddHHmmss"), PersonId, Vehicle.Number));

            // The finish record carries no vehicle number and is skipped both while the assignment
            // is open and when it holds the far-future finish value.
            if (FinishUtc.HasValue)
                if (FinishUtc.Value != DateTime.Parse("01/01/2100"))
                    records.Add(String.Format("{0}| |MASTER|TRACTOR|{1}||A|{0}|", FinishUtc.Value.ToString("yyyyMMddHHmmss"), PersonId));

            return records;
        }
    }

    public static class VehiclePersonExtensions
    {
        public static IQueryable<VehiclePerson> ByDateRange(this IQueryable<VehiclePerson> query, DateTime from, DateTime to, bool includePrior = false)
        {
            if (includePrior)
            {
                // With includePrior, the single latest assignment that started before from is
                // added to those starting inside the range, whose bounds are both inclusive.
                return (from each in query where each.StartUtc < @from orderby each.StartUtc descending select each).Take(1).Union(
                    from each in query where each.StartUtc >= @from && each.StartUtc <= to select each);
            }
            else
            {
                return from each in query where each.StartUtc >= @from && each.StartUtc <= to select each;
            }
        }


        public static IQueryable<VehiclePerson> ByPerson(this IQueryable<VehiclePerson> query, int personId)
        {
            return query.Where(each => each.PersonId == personId);           
        }

        public static Vehicle GetCurrentVehicle(this IEnumerable<VehiclePerson> vehiclePersons)
        {
            // Picks the most recently started open assignment and returns null when none is open;
            // this runs in memory over whatever rows were passed.
            var vehiclePerson = vehiclePersons.OrderByDescending(each => each.StartUtc).FirstOrDefault(each => each.FinishUtc == null || each.FinishUtc == new DateTime(2100, 1, 1));

            if (vehiclePerson == null)
                return null;

            return vehiclePerson.Vehicle;
        }

        public static IQueryable<VehiclePersonModel> ToModel(this IQueryable<VehiclePerson> query)
        {
            // EndDate passes FinishUtc through unchanged, and OwnerId becomes 0 for a vehicle with
            // no owner.
            return query.Select(each => new VehiclePersonModel
            {
                VehiclePersonId = each.VehiclePersonId,
                StartDate = each.StartUtc,
                EndDate = each.FinishUtc,
                VIN = each.Vehicle.VIN,
                Number = each.Vehicle.Number,
                OwnerId = each.Vehicle.VehicleOwnerId.HasValue ? each.Vehicle.VehicleOwnerId.Value : 0,
                VehicleId = each.VehicleId,
                PersonId = each.PersonId
            });
        }
    }
}
