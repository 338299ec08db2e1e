/*
 * An entity with a nullable ValidUntil time and a Delete operation.
 */
using System;

namespace Eclipse.Logbook.Entities.Interfaces
{
    public interface IsDeletable
    {
        DateTime? ValidUntil { get; set; }
        void Delete();
    }
}
