/*
 * Status record for a received file, linked to a saved file and a serial number, with received and
 * latest timestamps. It also carries optional error-report fields. Nothing here keeps HasError in
 * step with those fields, and ErrorSubmissionDate may be null.
 */
using Eclipse.Logbook.Data;
using Eclipse.Logbook.Entities;
using Eclipse.Logbook.Extensions;
using System;

namespace Eclipse.Logbook.Application.Models.Files
{
    public class FluxFileModel
    {
        public int FluxFileId { get; set; }

        public int SavedFileId { get; set; }

        public string SerialNumber { get; set; }

        public string StorageId { get; set; }

        public string Status { get; set; }

        public DateTime ReceivedTimestamp { get; set; }

        public DateTime LatestTimestamp { get; set; }

        public bool HasError { get; set; }

        public int ErrorReportId { get; set; }

        public string ErrorType { get; set; }

        public string ErrorMessage { get; set; }

        public DateTime? ErrorSubmissionDate { get; set; }

        public string ErrorReferenceId { get; set; }
    }
}
