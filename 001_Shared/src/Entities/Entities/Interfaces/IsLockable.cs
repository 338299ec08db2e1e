/*
 * An entity with a LockedUntil time that cannot be null.
 */
using System;

namespace Eclipse.Logbook.Entities.Interfaces
{
    public interface IsLockable
    {
        DateTime LockedUntil { get; set; }
    }
}
