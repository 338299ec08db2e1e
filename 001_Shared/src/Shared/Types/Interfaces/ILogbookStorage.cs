/*
 * Duty moment storage with an online check, saving, a commit attempt that returns a list, and
 * sorted history, either whole or between two times.
 */
using System;
using System.Collections.Generic;

namespace Eclipse.Logbook.Types.Interfaces
{
    public interface ILogbookStorage
    {
        bool IsOnline();
        void Save(List<DutyMoment> dutyMoments);
        List<DutyMoment> TryCommit(List<DutyMoment> dutyMoments);
        List<DutyMoment> GetSortedHistory();
        List<DutyMoment> GetSortedHistory(DateTime from, DateTime to);
    }
}
