/*
 * Duty change record with status, start and optional end times, commit and receive times, and
 * location. The parameterless Get reads every DutyChange from the data store and filters it for
 * read access through WithSecurity. It then passes the result to the Get overload that takes a
 * query, which does the projection.
 */
using Eclipse.Logbook.Data;
using Eclipse.Logbook.Entities;
using System;
using System.Linq;
using Eclipse.Logbook.Security;
using Eclipse.Logbook.Interfaces;
using Eclipse.Logbook.Extensions;

namespace Eclipse.Logbook.Application.Models.DutyChanges
{
    public partial class DutyChangeModel : IDataModel<DutyChange, DutyChangeModel>
    {
        public IQueryable<DutyChangeModel> Get() 
        {
            return Get(DataStore.Get<DutyChange>().WithSecurity(AccessTypes.Read));
        }

        public int Id { get; set; }

        public int PersonId { get; set; }

        public DutyStatusTypes Status { get; set; }

        public DateTime Timestamp { get; set; }

        public DateTime? EndTimestamp { get; set; }

        public DateTime CommittedTime { get; set; }

        public DateTime ReceivedTime { get; set; }

        public string Location { get; set; }
    }
}
