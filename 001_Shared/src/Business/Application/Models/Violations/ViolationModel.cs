/*
 * Describes a violation recorded against a person: its type, date, comment, severity and points.
 */
using System;

namespace Eclipse.Logbook.Application.Models.Violations
{
    public class ViolationModel
    {
        public int ViolationId { get; set; }
        public int PersonId { get; set; }
        public ViolationTypes Type { get; set; }
        public DateTime Date { get; set; }
        public string Comment { get; set; }
        public int Severity { get; set; }
        public int Points { get; set; }
    }
}
