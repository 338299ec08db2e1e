/*
 * Collects the parsed parts of one flux upload (records, lines, device, signature and newest
 * submit) and offers typed views over the records. AddRecord numbers records by position. Each
 * typed list property filters Records by its Type field on every access and then casts, so a
 * record's Type must match its runtime class or the cast throws. GetReceipt combines the device
 * identity with the newest record commit time and sets a next-required-submit time 14 days from
 * now. SetSubmit keeps only the newest submit seen.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Eclipse.Logbook.Shared.Flux.Domain;
using Eclipse.Logbook.Shared.Utility;

namespace Eclipse.Logbook.Shared.Flux
{
    public class FluxDocument
    {
        public FluxDocument()
        {
            Records = new List<FluxRecord>();
            Lines = new List<FluxLine>();
        }

        /// <summary>
        /// The receipt's LatestSubmit comes from the newest record commit time, not from the
        /// LatestSubmit property. NextRequiredSubmit is cut to whole seconds, so a current time of
        /// 10:15:42.678 gives 10:15:42 fourteen days later.
        /// </summary>
        public FluxSubmitReceipt GetReceipt()
        {
            var latestSynch = GetLatestSynch();
            return new FluxSubmitReceipt
            {
                DeviceSerialNumber = GetDeviceSerialNumber(),
                TractorNumber = GetTractorNumber(),                
                LatestSubmit = latestSynch == null ? DateTime.MinValue : latestSynch.Value,
                NextRequiredSubmit = DateTime.UtcNow.AddDays(14).Truncate(TimeSpan.FromSeconds(1)),
            };
        }

        /// <summary>
        /// Returns -1 when no device has been set. The importer passes this value on as the device
        /// id lookup key.
        /// </summary>
        public int GetDeviceSerialNumber()
        {
            return Device == null ? -1 : Device.SerialNumber;
        }

        public string GetTractorNumber()
        {
            return Device == null ? "" : Device.TractorNumber;
        }

        /// <summary>
        /// Stamped when the document is constructed. The importer uses it as the received time for
        /// duty changes and as the SUBMIT setting value.
        /// </summary>
        public DateTime ReceivedUtc = DateTime.UtcNow;
        public List<FluxLine> Lines { get; set; }
        public List<FluxRecord> Records { get; set; }
        public FluxDevice Device { get; set; }
        public FluxSignature Signature { get; set; }
        public FluxSubmit LatestSubmit { get; private set; }

        public void AddRecord(FluxRecord record)
        {
            // The Index equals the record's position in Records, so the first record gets 0. This
            // holds only while records are added through this method.
            record.Index = Records.Count();
            Records.Add(record);
        }

        public void SetDevice(FluxDevice device)
        {
            Device = device;
        }

        public void SetSignature(FluxSignature signature)
        {
            Signature = signature;
        }

        // Will only set the submit if its the newest one recorded so far
        public void SetSubmit(FluxSubmit submit)
        {
            if (submit == null) return;
            // Ties are ignored, so the first of several submits with the same SubmittedUtc is the
            // one kept. A comparison against a null SubmittedUtc is false, so such a submit never
            // replaces the stored one. The first non-null submit is always accepted.
            if (LatestSubmit != null && !(submit.SubmittedUtc > LatestSubmit.SubmittedUtc)) return;
            LatestSubmit = submit;
        }

        public List<FluxSetting> Settings
        {
            // Unlike the other views, this one merges two record types and drops records flagged
            // with errors. Records of both types must be FluxSetting instances.
            get { return Records.Where(each => (each.Type == FluxRecordTypes.Setting || each.Type == FluxRecordTypes.PersonalUse) && !each.HasError).Cast<FluxSetting>().ToList(); }
        }

        public List<FluxDutyChange> DutyChanges
        {
            get { return Records.Where(each => each.Type == FluxRecordTypes.DutyChange).Cast<FluxDutyChange>().ToList(); }
        }

        public List<FluxWaypoint> Waypoints
        {
            get { return Records.Where(each => each.Type == FluxRecordTypes.Waypoint).Cast<FluxWaypoint>().ToList(); }
        }

        public List<FluxVehicleDefect> VehicleDefects
        {
            get { return Records.Where(each => each.Type == FluxRecordTypes.VehicleDefect).Cast<FluxVehicleDefect>().ToList(); }
        }

        public List<FluxEditAuthorization> EditAuthorizations
        {
            get { return Records.Where(each => each.Type == FluxRecordTypes.EditAuthorization).Cast<FluxEditAuthorization>().ToList(); }
        }

        public List<FluxDataDiagnostic> DataDiagnostics
        {
            get { return Records.Where(each => each.Type == FluxRecordTypes.DataDiagnostics).Cast<FluxDataDiagnostic>().ToList(); }
        }

        public List<FluxRecord> RecordsWithErrors
        {
            get { return Records.Where(each => each.HasError).ToList(); }
        }

        public DateTime GetLatestSubmit()
        {
            return (LatestSubmit == null || LatestSubmit.SubmittedUtc == null)
                       ? DateTime.MinValue
                       : LatestSubmit.SubmittedUtc.Value;
        }

        /// <summary>
        /// Scans every record for the largest CommittedUtc. It returns DateTime.MinValue rather
        /// than null when no record has been committed.
        /// </summary>
        public DateTime? GetLatestSynch()
        {
            DateTime? latest = null;
            foreach (var each in Records)
            {
                if (each.CommittedUtc != null)
                    if ((latest == null) || (each.CommittedUtc > latest)) latest = each.CommittedUtc;
            }
            return latest == null ? DateTime.MinValue : latest;
        }

        public DateTime? GetLatestEldSynch()
        {
            DateTime? latest = null;
            foreach (var each in Records)
            {
                // Only records whose Author is not "MASTER" can update latest, so the result is
                // the newest commit among the other authors.
                if (each.CommittedUtc != null)
                    if ((latest == null) || (each.CommittedUtc > latest))
                        if (each.Author != "MASTER") latest = each.CommittedUtc;
            }
            return latest == null ? DateTime.MinValue : latest;
        }

        public bool HasErrors
        {
            // Rebuilds the error list on every read.
            get { return RecordsWithErrors.Any(); }
        }

    }
}
