/*
 * Records the approval of an edited duty change: it finds the writable duty change with this id
 * that has an editor, and sets its approval date and notes.
 */
using System;
using System.Linq;
using Eclipse.Logbook.Data;
using Eclipse.Logbook.Entities;
using Eclipse.Logbook.Extensions;
using Eclipse.Logbook.Security;

namespace Eclipse.Logbook.Application.Models.DutyChanges
{
    public partial class EditedDutyChangeModel
    {
        /// <summary>
        /// Approves the edit: keeps the approval date and notes on the edited duty change.
        /// </summary>
        public void Save()
        {
            var dutyChange = DataStore.Get<DutyChange>().WithSecurity(AccessTypes.Write).FirstOrDefault(each => each.DutyChangeId == DutyChangeId && each.EditedBy != null);
            if (dutyChange == null)
            {
                throw new Exception("Edited duty change does not exist.");
            }

            // Without an approval date, the approval is stamped with the current UTC time.
            dutyChange.ApprovalDate = ApprovalDate ?? DateTime.UtcNow;
            dutyChange.ApprovalNotes = ApprovalNotes;
            DataStore.Save();
        }
    }
}
