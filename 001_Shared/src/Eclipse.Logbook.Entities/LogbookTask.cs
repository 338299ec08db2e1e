/*
 * Record of a task: its type, its status and status reason, its creation time and a LockedUntil
 * time, and it implements IsLockable.
 */
using System;
using Eclipse.Logbook.Application;
using Eclipse.Logbook.Types;
using Eclipse.Logbook.Entities.Interfaces;
using SQLite;

namespace Eclipse.Logbook.Entities
{
    public class LogbookTask:IsLockable
    {

        public int LogbookTaskId { get; set; }

        public TaskTypes TaskType { get; set; }

        public StatusTypes Status { get; set; }

        public DateTime LockedUntil { get; set; }

        public DateTime CreationTime { get; set; }

        public string StatusReason { get; set; }
    }
}
