/*
 * Carries a person's supporting document for an employment: its type, its moment in UTC and local
 * time with the zone, whether a time is known, its location and its submission time.
 */
using System;

namespace Eclipse.Logbook.Application.Models.SupportingDocument
{
    public class SupportingDocumentModel
    {
        public Guid Id { get; set; }
        public int PersonId { get; set; }
        public int EmploymentId { get; set; }
        public string DocumentType { get; set; }
        public DateTime TimestampUtc { get; set; }
        public DateTime TimestampLocal { get; set; }
        public string Timezone { get; set; }
        public bool HasTime { get; set; }
        public string Location { get; set; }
        public DateTime SubmittedUtc { get; set; }
    }
}
