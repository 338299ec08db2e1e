/*
 * Copies a parsed flux document into an EobrFlux store, creating a new store when none is passed.
 * Execute runs fixed conversion steps for device properties, settings, waypoints, duty changes,
 * defects, edit authorizations and data diagnostics, and each step files records under a driver id
 * and a truck string. Settings are converted before waypoints because each waypoint's driver is
 * read from the pilot timeline already held in the flux. Each record is converted inside its own
 * try block, so a record that throws, including one of an unrecognized type, is dropped silently
 * while the rest continue.
 */
using Eclipse.Logbook.Shared.Flux;
using Eclipse.Logbook.Shared.Flux.Domain;
using Eclipse.Logbook.Types;
using Eclipse.Logbook.Shared.Validation.Types;
using System;

namespace Eclipse.Logbook.Core.Flux
{
    public static class FluxDocumentToEobrFluxConverter
    {
        /// <summary>
        /// The shorter overloads fill in a new flux, driver id 0 and an empty truck source.
        /// </summary>
        public static EobrFlux Execute(FluxDocument document)
        {
            return Execute(document, null, 0, "");
        }

        public static EobrFlux Execute(FluxDocument document, EobrFlux flux)
        {
            return Execute(document, flux, 0, "");
        }

        public static EobrFlux Execute(FluxDocument document, EobrFlux flux, int driverId)
        {
            return Execute(document, flux, driverId, "");
        }

        public static EobrFlux Execute(FluxDocument document, string truckSource)
        {
            return Execute(document, null, 0, truckSource);
        }

        public static EobrFlux Execute(FluxDocument document, int driverId)
        {
            return Execute(document, null, driverId, "");
        }

        public static EobrFlux Execute(FluxDocument document, EobrFlux flux, int driverId, string truckSource)
        {
            // Passing an existing flux adds the document's records to it and returns that same
            // instance.
            if (flux == null)
                flux = new EobrFlux();

            ConvertFluxProperties(document, flux, driverId, truckSource);
            ConvertSettings(document, flux, truckSource);
            ConvertWaypoints(document, flux, driverId, truckSource);
            ConvertDutyMoments(document, flux);
            ConvertDefects(document, flux);
            ConvertEditAuthorizations(document, flux);
            ConvertDataDiagnostics(document, flux, truckSource);

            return flux;
        }

        private static void ConvertFluxProperties(FluxDocument document, EobrFlux flux, int driverId, string truckSource)
        {
            // One try covers every step, so if any step throws, the properties after it are left
            // unset and no error surfaces.
            try
            {
                var latestSync = document.GetLatestSynch();
                // A missing sync time is stored as DateTime.MinValue rather than skipped.
                var bLatestSync = latestSync.HasValue ? latestSync.Value : DateTime.MinValue;
                flux.SetLatestSync(driverId, truckSource, bLatestSync);

                var eldSync = document.GetLatestEldSynch();
                var bEldSync = eldSync.HasValue ? eldSync.Value : DateTime.MinValue;
                flux.SetLatestEldSync(driverId, truckSource, bEldSync);

                var fluxReceipt = document.GetReceipt();
                // The document's receipt fields are copied into a SubmitReceipt, which is stored
                // as the latest submission.
                var receipt = new SubmitReceipt
                    {
                        SubmittedUtc = fluxReceipt.LatestSubmit, 
                        DeviceSerialNumber = fluxReceipt.DeviceSerialNumber, 
                        NextRequiredSubmitUtc = fluxReceipt.NextRequiredSubmit, 
                        Signature = fluxReceipt.Signature
                    };
                flux.SetLatestSubmit(driverId, truckSource, receipt);

                var device = document.Device;

                // Device properties are set only when the document carries a device section.
                if (device != null)
                    flux.SetDeviceProperties(device.FluxVersion, device.SerialNumber, device.EthernetMac, device.Ssid, device.TractorNumber, driverId, truckSource);

            }
            catch (Exception)
            {
            }
        }

        private static void ConvertSettings(FluxDocument document, EobrFlux flux, string truckSource)
        {
            foreach (var rawSetting in document.Settings)
            {
                // Each setting has its own try, so one failing setting does not stop the others.
                try
                {
                    ConvertSetting(rawSetting, flux, truckSource);
                }
                catch (Exception)
                {
                }
            }
        }

        private static void ConvertSetting(FluxSetting fluxSetting, EobrFlux flux, string truckSource)
        {
            // An unknown setting type yields null, so the first assignment below throws a
            // NullReferenceException. ConvertSettings catches it and the setting is dropped.
            var setting = CreateSettingObjectFor(fluxSetting.SettingType);

            setting.TimestampUtc          = fluxSetting.TimestampUtc;
            setting.CommittedUtc          = fluxSetting.CommittedUtc;
            // The setting is filed under the driver id from the record itself. The truck key is
            // the caller's truckSource, even when the record names another tractor.
            setting.DriverGlobalId        = fluxSetting.DriverId;
            setting.TractorNumber         = fluxSetting.Tractor;
            setting.Value                 = fluxSetting.Value;
            setting.SequenceId            = fluxSetting.SequenceId;

            // Only an empty string counts as missing here, so a null tractor on a PERSONAL record
            // stays null. For example, a PERSONAL record with Tractor "" read with truckSource
            // "T12" gets tractor T12.
            if (fluxSetting.RecordType == "PERSONAL" && setting.TractorNumber == "")
                setting.TractorNumber = truckSource;

            // The runtime type of the created object, such as TimelinePilot, selects which
            // timeline receives the value.
            flux.Add(setting.GetType(), fluxSetting.DriverId, truckSource, setting);
        }

        private static TimelineValueBase CreateSettingObjectFor(string settingType)
        {
            TimelineValueBase setting = null;

            switch (settingType)
            {
                // SHIPDOC and SHIPDOCS are treated as the same type, and any string not listed
                // leaves the result null.
                case "SHIPDOC":
                case "SHIPDOCS":
                    setting = new TimelineShippingDocument();
                    break;
                case "SENSORFAIL":
                    setting = new TimelineSensorFailure();
                    break;
                case "CREW":
                    setting = new TimelineCrew();
                    break;
                case "TRACTOR":
                    setting = new TimelineTractor();
                    break;
                case "TRAILER":
                    setting = new TimelineTrailer();
                    break;
                case "CODRIVER":
                    setting = new TimelineCodriver();
                    break;
                case "SIGNATURE":
                    setting = new TimelineSignature();
                    break;
                case "PRETRIP":
                    setting = new TimelinePreTrip();
                    break;
                case "POSTTRIP":
                    setting = new TimelinePostTrip();
                    break;
                case "PILOT":
                    setting = new TimelinePilot();
                    break;
                case "PERSONAL":
                    setting = new TimelinePersonalUse();
                    break;
                case "PERS_REQ":
                    setting = new TimelinePersonalUseRequest();
                    break;
                case "EDIT":
                    setting = new TimelineEditedMoment();
                    break;
                case "JURIS":
                    setting = new TimelineJurisdiction();
                    break;
                case "NOTATION":
                    setting = new TimelineNotation();
                    break;
                case "LOCATION":
                    setting = new TimelineLocation();
                    break;
                case "LOGIN":
                    setting = new TimelineLogin();
                    break;
                case FluxConstants.AUTODUTYMARKER:
                    setting = new TimelineAutoDutyChangeMarker();
                    break;
            }

            return setting;
        }

        private static void ConvertWaypoints(FluxDocument document, EobrFlux flux, int driverId, string truckSource)
        {
            foreach (var flt in document.Waypoints)
            {
                try
                {
                    // The record's own tractor takes precedence and the caller's truckSource is
                    // the fallback. A waypoint with neither is skipped.
                    var truck = string.IsNullOrEmpty(flt.Tractor) ? truckSource : flt.Tractor;
                    if (string.IsNullOrEmpty(truck))
                        continue;

                    // A missing odometer is stored as 0.0. The driver is resolved only when a
                    // commit time exists and is otherwise 0.
                    var breadcrumb = new Breadcrumb
                        {
                            TimestampUtc  = flt.CommittedUtc,
                            Latitude      = flt.Latitude,
                            Longitude     = flt.Longitude,
                            Odometer      = flt.Odometer ?? 0.0,
                            IsMoving      = flt.IsMoving,
                            Truck         = truck,
                            SequenceId    = flt.SequenceId,
                            Type          = flt.RecordType,
                            DriverGlobalId = flt.CommittedUtc.HasValue ? PilotFor(flux, truckSource, flt.CommittedUtc.Value) : 0
                        };

                    // Breadcrumbs are filed under the caller's driverId and truckSource, not under
                    // the resolved truck.
                    flux.Add(driverId, truckSource, breadcrumb);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Asks the pilot timeline kept for driver 0 and the given truck for its setting at the
        /// timestamp, then parses that setting's value as an integer id. A value of "1234" gives
        /// 1234, while a non-numeric value or no pilot gives 0.
        /// </summary>
        private static int PilotFor(EobrFlux flux, string truck, DateTime timestamp)
        {
            var pilot = ((Timeline<TimelinePilot>)flux.Locate<TimelinePilot>(0, truck)).SettingAt(timestamp);
            if (pilot == null)
                return 0;

            var pilotId = 0;
            
            return int.TryParse(pilot.Value, out pilotId) ? pilotId : 0;
        }

        private static void ConvertDutyMoments(FluxDocument document, EobrFlux flux)
        {
            foreach (var record in document.DutyChanges)
            {
                try
                {
                    // Duty changes without a commit time are skipped. The others are filed under
                    // their own driver id with an empty truck.
                    if (!record.CommittedUtc.HasValue)
                        continue;

                    var moment = new DutyMoment
                        {
                            CommittedUtc  = record.CommittedUtc.Value,
                            TimestampUtc  = record.TimestampUtc,
                            DriverId      = record.DriverId,
                            DutyStatus    = (int)record.DutyStatus,
                            SequenceId    = record.SequenceId,            
                            Author        = record.Author
                        };

                    flux.Add(record.DriverId, "", moment);
                }
                catch (Exception)
                {
                }
            }
        }

        private static void ConvertDefects(FluxDocument document, EobrFlux flux)
        {
            foreach (var record in document.VehicleDefects)
            {
                try
                {
                    // Defects without a commit time are skipped.
                    if (!record.CommittedUtc.HasValue)
                        continue;

                    var defect = new VehicleDefect
                        {
                            CommittedUtc        = record.CommittedUtc.Value,
                            TimestampUtc        = record.TimestampUtc,
                            ReportingDriverId   = record.ReportingDriverId,
                            VehicleNumber       = record.Tractor,
                            Description         = record.Description,
                            Status              = (VehicleDefectStatus)record.Status,
                            SequenceId          = record.SequenceId
                        };

                    // Defects are filed under driver 0 and the vehicle number, so they are kept
                    // per vehicle rather than per reporting driver.
                    flux.Add(0, defect.VehicleNumber, defect);
                }
                catch (Exception)
                {
                }
            }
        }

        private static void ConvertEditAuthorizations(FluxDocument document, EobrFlux flux)
        {
            foreach (var record in document.EditAuthorizations)
            {
                try
                {
                    // Authorizations without a commit time are skipped. Each of the others is
                    // filed under its creator's driver id with an empty truck.
                    if (!record.CommittedUtc.HasValue)
                        continue;

                    var authorization = new EditAuthorization2
                        {
                            CommittedUtc            = record.CommittedUtc.Value,
                            TimeOfEditUtc           = record.TimeOfEditUtc,
                            CreatorDriverId         = record.CreatorDriverId,
                            Reason                  = record.Reason,
                            ApprovalTimestampUtc    = record.ApprovalTimestamp,
                            ApproverPersonId        = record.ApproverPersonId,
                            ApprovalNotes           = record.ApprovalNotes,
                            SequenceId              = record.SequenceId
                        };

                    flux.Add(record.CreatorDriverId, "", authorization);
                }
                catch (Exception)
                {
                }
            }
        }

        private static void ConvertDataDiagnostics(FluxDocument document, EobrFlux flux, string truckSource)
        {
            foreach (var rawSetting in document.DataDiagnostics)
            {
                // Each diagnostic has its own try. An unknown record type makes the factory return
                // null, and the resulting exception drops only that record.
                try
                {
                    ConvertDataDiagnostic(rawSetting, flux, truckSource);
                }
                catch (Exception)
                {
                }
            }
        }

        private static void ConvertDataDiagnostic(FluxDataDiagnostic fluxSetting, EobrFlux flux, string truckSource)
        {
            var dataDiag = CreateDataDiagnosticObjectFor(fluxSetting.RecordType);
            dataDiag.CommittedUtc = fluxSetting.CommittedUtc;
            // TimestampUtc is copied from the commit time and keeps its default when there is
            // none.
            if (fluxSetting.CommittedUtc.HasValue)
            { dataDiag.TimestampUtc = fluxSetting.CommittedUtc.Value; }
            // The tractor falls back to the caller's truckSource when the record has none, but the
            // value is filed under truckSource either way.
            if (string.IsNullOrEmpty(fluxSetting.Tractor))
            { dataDiag.TractorNumber = truckSource; }
            else
            { dataDiag.TractorNumber = fluxSetting.Tractor; }
            // The status is stored in its string form as the timeline value.
            dataDiag.Value = fluxSetting.Status.ToString();
            dataDiag.SequenceId = fluxSetting.SequenceId;

            // assume driver shares global definitions for data diagnostics
            flux.Add(dataDiag.GetType(), 0, truckSource, dataDiag);
        }

        /// <summary>
        /// Maps diagnostic record types to timeline objects; unrecognized strings return null.
        /// </summary>
        private static TimelineValueBase CreateDataDiagnosticObjectFor(string settingType)
        {
            TimelineValueBase setting = null;

            switch (settingType)
            {
                case "POWER":
                    setting = new TimelinePower();
                    break;
                case "CAN":
                    setting = new TimelineCan();
                    break;
                case "GPS":
                    setting = new TimelineGps();
                    break;
                case "REBOOT":
                    setting = new TimelineReboot();
                    break;
                case "RTC":
                    setting = new TimelineRtc();
                    break;
            }

            return setting;
        }

    }
}
