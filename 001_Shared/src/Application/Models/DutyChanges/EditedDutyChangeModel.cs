/*
 * Projects edited duty changes into a model carrying the person, the UTC timestamps and the
 * approval details.
 */
using Eclipse.Logbook.Entities;
using System;
using System.Linq;
using Eclipse.Logbook.Security;
using Eclipse.Logbook.Types;
using Eclipse.Logbook.Interfaces;
using Eclipse.Logbook.Data;

namespace Eclipse.Logbook.Application.Models.DutyChanges
{
    public partial class EditedDutyChangeModel : IDataModel<DutyChange, EditedDutyChangeModel>
    {
        public int DutyChangeId { get; set; }

        public int PersonId { get; set; }

        public DateTime Timestamp { get; set; }

        public DateTime CommittedTime { get; set; }

        public DateTime ReceivedTime { get; set; }

        public DateTime? ApprovalDate { get; set; }

        public string ApprovalNotes { get; set; }

        /// <summary>
        /// Rows whose EditedBy is null are filtered out, so unedited duty changes never appear. The
        /// UTC columns map onto the unsuffixed properties, for example TimestampUtc to Timestamp.
        /// ApprovalDate stays null when the entity has none.
        /// </summary>
        public IQueryable<EditedDutyChangeModel> Get(IQueryable<DutyChange> query) 
        {
            return 
                from each in query
                where each.EditedBy != null
                select new EditedDutyChangeModel()
                {
                    DutyChangeId = each.DutyChangeId,
                    PersonId = each.PersonId,
                    Timestamp = each.TimestampUtc,
                    CommittedTime = each.CommittedUtc,
                    ReceivedTime = each.ReceivedUtc,
                    ApprovalDate = each.ApprovalDate,
                    ApprovalNotes = each.ApprovalNotes
                };
        }
    }
}
