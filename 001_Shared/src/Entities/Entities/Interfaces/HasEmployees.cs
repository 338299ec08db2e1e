/*
 * An entity that exposes a settable list of its Employment records.
 */
using System.Collections.Generic;

namespace Eclipse.Logbook.Entities.Interfaces
{
    public interface HasEmployees
    {
        List<Employment> Employees { get; set; }
    }
}
