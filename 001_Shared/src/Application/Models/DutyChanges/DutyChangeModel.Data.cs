/*
 * Reads duty changes as models ordered by timestamp, and saves a model back. Save looks up the
 * duty change under write security; when Id is 0 it instead adds a new one for a writable person,
 * stamped with the model's commit time and the server's receipt time. It then copies status, time
 * and location and saves.
 */
using System;
using System.Linq;
using Eclipse.Logbook.Data;
using Eclipse.Logbook.Entities;
using Eclipse.Logbook.Extensions;
using Eclipse.Logbook.Security;

namespace Eclipse.Logbook.Application.Models.DutyChanges
{
    public partial class DutyChangeModel
    {
        public IQueryable<DutyChangeModel> Get(IQueryable<DutyChange> query)
        {
            return query.OrderBy(each => each.TimestampUtc).Select(each => new DutyChangeModel
            {
                Id = each.DutyChangeId,
                PersonId = each.PersonId,
                Status = each.DutyStatus,
                Timestamp = each.TimestampUtc,
                CommittedTime = each.CommittedUtc,
                ReceivedTime = each.ReceivedUtc,
                Location = each.Location
            });
        }

        public void Save()
        {
            var dutyChange = DataStore.Get<DutyChange>().WithSecurity(AccessTypes.Write).FirstOrDefault(each => each.DutyChangeId == Id);

            if (dutyChange == null)
            {
                // A nonzero Id with no match means the record is missing or not writable; only Id
                // 0 creates.
                if (Id != 0)
                {
                    throw new Exception("Duty change does not exist.");
                }

                var person = Person.Get(PersonId).WithSecurity(AccessTypes.Write).FirstOrDefault();
                if (person == null)
                {
                    throw new Exception("Invalid person: " + PersonId);
                }

                dutyChange = DataStore.Add(new DutyChange { Person = person, PersonId = person.PersonId, CommittedUtc = CommittedTime, ReceivedUtc = DateTime.UtcNow });
            }

            dutyChange.DutyStatus = Status;
            dutyChange.TimestampUtc = Timestamp;
            dutyChange.Location = Location;
            DataStore.Save();

            // Writing back gives the caller the id assigned on insert; on update ReceivedTime
            // becomes the stored receipt time.
            Id = dutyChange.DutyChangeId;
            ReceivedTime = dutyChange.ReceivedUtc;
        }
    }
}
