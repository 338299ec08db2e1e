/*
 * Builds an FmcsaDocument from one driver's flux for a time window. Generate resets the per-call
 * fields, then fills the CMV list and the user list, because later steps look up CMV order numbers
 * and the driver's user order. It then fills the header and adds each kind of event from its own
 * timeline through Add, which stamps each line data check, and finally sorts the events newest
 * first. All per-call state lives in fields, so one Generate call must finish before another
 * starts on the same instance.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Eclipse.Logbook.Core.FmcsaTranslator.Domain;
using Eclipse.Logbook.Core.FmcsaTranslator.Events;
using Eclipse.Logbook.Core.FmcsaTranslator.Helpers;
using Eclipse.Logbook.Core.FmcsaTranslator.Output;
using Eclipse.Logbook.Shared.Domain;
using Eclipse.Logbook.Types;
using Eclipse.Logbook.Types.Utility;

namespace Eclipse.Logbook.Core.FmcsaTranslator
{
    /// <summary>
    /// Translates a driver's flux into the ELD output file of the ELD rule (49 CFR 395 subpart B appendix A, section 4.8.2)
    /// for a roadside inspection.
    /// </summary>
    public class FmcsaTranslator
    {
        /// <summary>
        /// The name of the last user-list entry, under which unidentified driving is listed.
        /// </summary>
        private const string UnidentifiedLastName = "Unidentified";
        private const string UnidentifiedFirstName = "Driver";

        private readonly EobrFlux flux;
        /// <summary>
        /// Per-call state that Generate sets and the helpers read: the document being built, the
        /// vehicles used to look up VINs, the terminal time zone for local times, the driver's
        /// employee number used as ELD username, and the driver's user order number.
        /// </summary>
        private FmcsaDocument document;
        private List<Vehicle> vehicles;
        private string timezone;
        private string username;
        private byte driverOrder;

        /// <summary>
        /// Construct a translator over a flux already in the perspective of the inspected driver.
        /// </summary>
        public FmcsaTranslator(EobrFlux flux)
        {
            this.flux = flux;
        }

        /// <summary>
        /// Generate the document of the driver's records between fromUtc and toUtc.
        /// </summary>
        /// <param name="driver">The inspected driver.</param>
        /// <param name="truckNumber">The truck the driver is in now.</param>
        /// <param name="nowUtc">The time of the file.</param>
        /// <param name="fromUtc">Start of the records, inclusive.</param>
        /// <param name="toUtc">End of the records, exclusive.</param>
        /// <param name="vehicles">The carrier's vehicles, for the VINs.</param>
        /// <param name="credentials">The drivers known on this device, for the co-driver.</param>
        /// <param name="notes">The output file comment.</param>
        public FmcsaDocument Generate(LogbookCredential driver, string truckNumber, DateTime nowUtc, DateTime fromUtc, DateTime toUtc, List<Vehicle> vehicles, List<LogbookCredential> credentials, string notes)
        {
            // Each call starts a fresh document, so a second Generate does not add to the lists of
            // the first.
            document = new FmcsaDocument();
            // A null vehicle list becomes empty, so VinOf then yields empty VINs.
            this.vehicles = vehicles ?? new List<Vehicle>();
            timezone = driver.TerminalTimezone;
            username = driver.EmployeeNumber;

            AddCmvs(truckNumber, fromUtc, toUtc);
            var codriver = FindCodriver(nowUtc, credentials);
            // The driver is added first, and the returned order number is kept for duty change and
            // personal use rows; a co-driver, if found, comes next, then the unidentified profile.
            driverOrder = document.UserList.AddUser(FmcsaAccountType.Driver, driver.LastName, driver.FirstName);
            if (codriver != null)
            {
                document.UserList.AddUser(FmcsaAccountType.Driver, codriver.LastName, codriver.FirstName);
            }
            document.UserList.AddUser(FmcsaAccountType.Driver, UnidentifiedLastName, UnidentifiedFirstName);
            FillHeader(driver, codriver, truckNumber, nowUtc, notes);

            AddDutyChanges(fromUtc, toUtc);
            AddPersonalUses(fromUtc, toUtc);
            AddCertifications(fromUtc, toUtc);
            AddLogins(fromUtc, toUtc);
            AddEnginePowers(fromUtc, toUtc);
            AddUnidentifiedDriving(fromUtc, toUtc);

            // every list of the file is ranked with the most recent record on top
            document.Events = document.Events.OrderByDescending(item => item.RecordTimestamp).ToList();
            return document;
        }

        /// <summary>
        /// Lists power units with the current truck first, then the tractors
        /// TimestampRangeWithSpinup returns for the window, newest first, each only once. Example:
        /// current truck T1 with the timeline T2, T1, T3 in time order gives T1, T3, T2.
        /// </summary>
        private void AddCmvs(string truckNumber, DateTime fromUtc, DateTime toUtc)
        {
            var units = new List<string>();
            if (!string.IsNullOrEmpty(truckNumber))
            {
                units.Add(truckNumber);
            }
            foreach (var tractor in Enumerable.Reverse(flux.Tractors.TimestampRangeWithSpinup(fromUtc, toUtc)))
            {
                if (!string.IsNullOrEmpty(tractor.Value) && !units.Contains(tractor.Value))
                {
                    units.Add(tractor.Value);
                }
            }
            foreach (var unit in units)
            {
                document.CmvList.AddCmv(unit, VinOf(unit));
            }
        }

        /// <summary>
        /// Reads the co-driver id in force at nowUtc. An empty, non-numeric or 0 value means no
        /// co-driver, and so does a null credential list or an id that matches no credential.
        /// </summary>
        private LogbookCredential FindCodriver(DateTime nowUtc, List<LogbookCredential> credentials)
        {
            int codriverId;
            if (credentials == null || !int.TryParse(ValueAt(flux.Codrivers, nowUtc), out codriverId) || codriverId == 0)
            {
                return null;
            }
            return credentials.FirstOrDefault(credential => credential.DriverGlobalId == codriverId);
        }

        /// <summary>
        /// Header values describe the state at nowUtc: trailers, jurisdiction, shipping document
        /// and position are each the setting or crumb in force at that time.
        /// </summary>
        private void FillHeader(LogbookCredential driver, LogbookCredential codriver, string truckNumber, DateTime nowUtc, string notes)
        {
            var header = document.Header;
            header.LastName = driver.LastName;
            header.FirstName = driver.FirstName;
            header.EldUsername = username;
            header.DriversLicenseNumber = driver.DriversLicenseNumber;
            if (codriver != null)
            {
                header.CoDriverLastName = codriver.LastName;
                header.CoDriverFirstName = codriver.FirstName;
                header.CoDriverEldUsername = codriver.EmployeeNumber;
            }
            header.PowerUnitNumber = truckNumber;
            header.Vin = VinOf(truckNumber);
            header.TrailerNumbers = ValueAt(flux.Trailers, nowUtc);
            header.CarrierUsdotNumber = driver.CompanyPublicNumber;
            header.CarrierName = driver.CompanyName;
            // The flux's jurisdiction takes precedence over the terminal default; with neither,
            // the empty string leads to the eight-day basis.
            var jurisdiction = ValueAt(flux.Jurisdictions, nowUtc);
            if (string.IsNullOrEmpty(jurisdiction))
            {
                jurisdiction = driver.TerminalDefaultJurisdiction ?? "";
            }
            // Only a jurisdiction ending in 7 selects the seven-day basis; any other value, empty
            // included, selects eight-day.
            header.MultidayBasis = jurisdiction.EndsWith("7") ? FmcsaMultidayBasis.SevenDay : FmcsaMultidayBasis.EightDay;
            // The offset is UTC minus local time, rounded to whole hours: local 07:00 at 12:00 UTC
            // gives 5.
            header.TimeZoneOffsetFromUtc = (int)Math.Round((nowUtc - Local(nowUtc)).TotalHours);
            header.ShippingDocumentNumber = ValueAt(flux.ShippingDocs, nowUtc);
            header.CurrentTimestamp = Local(nowUtc);
            var crumb = CrumbAt(nowUtc);
            header.CurrentLatitude = Latitude(crumb);
            header.CurrentLongitude = Longitude(crumb);
            header.CurrentVehicleMiles = TotalMiles(crumb);
            header.CurrentEngineHours = TotalHours(crumb);
            header.OutputFileComment = notes;
        }

        /// <summary>
        /// Writes the duty status changes in the window. Identical records are collapsed first,
        /// then the records that share a timestamp are replayed in commit order.
        /// </summary>
        private void AddDutyChanges(DateTime fromUtc, DateTime toUtc)
        {
            // the perspective may hold a record twice; a later commit at the same time replaces the earlier ones
            var byTime = flux.DutyMoments
                .Where(moment => moment.TimestampUtc >= fromUtc && moment.TimestampUtc < toUtc)
                .GroupBy(moment => new { moment.TimestampUtc, moment.CommittedUtc, moment.DutyStatus })
                .Select(same => same.First())
                .GroupBy(moment => moment.TimestampUtc);

            foreach (var atTime in byTime)
            {
                // Within one timestamp, commits run oldest first; only the last is active and the
                // earlier ones are written as inactive-changed. Example: two commits for the same
                // event time give one inactive row and one active row.
                var replay = atTime.OrderBy(moment => moment.CommittedUtc).ToList();
                foreach (var moment in replay)
                {
                    // Statuses outside OffDuty to OnDuty are skipped; if the newest commit is
                    // skipped, the earlier ones stay inactive and that time gets no active row.
                    if (moment.DutyStatus < (int)FmcsaDutyStatusCategories.OffDuty || moment.DutyStatus > (int)FmcsaDutyStatusCategories.OnDuty)
                    {
                        continue;
                    }
                    var change = new FmcsaDutyChange
                    {
                        SequenceId = moment.SequenceId,
                        EventCode = (byte)moment.DutyStatus,
                        RecordStatus = moment == replay[replay.Count - 1] ? FmcsaEventRecordStatus.Active : FmcsaEventRecordStatus.InactiveChanged,
                        RecordOrigin = moment.IsAutoGenerated ? FmcsaEventRecordOrigin.AutoByEld : FmcsaEventRecordOrigin.ManualByDriver,
                        UserOrderNumber = driverOrder,
                        EldUsername = username
                    };
                    Add(FillPlace(change, moment.TimestampUtc));
                }
            }
        }

        /// <summary>
        /// Writes personal use or yard move rows for the window: value 1 gives code 1, and any
        /// other value gives code 0.
        /// </summary>
        private void AddPersonalUses(DateTime fromUtc, DateTime toUtc)
        {
            foreach (var personalUse in flux.PersonalUses.SettingsInRange(fromUtc, toUtc))
            {
                var change = new FmcsaDutyChange
                {
                    SequenceId = personalUse.SequenceId,
                    EventType = FmcsaEventType.PersonalUseOrYardMove,
                    EventCode = (byte)(personalUse.Value == "1" ? 1 : 0),
                    UserOrderNumber = driverOrder,
                    EldUsername = username
                };
                Add(FillPlace(change, personalUse.TimestampUtc));
            }
        }

        private void AddCertifications(DateTime fromUtc, DateTime toUtc)
        {
            // a signature stands at the start of the day it certifies, and holds when it was made
            foreach (var day in flux.Signatures.SettingsInRange(DateTime.MinValue, toUtc))
            {
                // Keeps the distinct signature values of that day, ordered by signing time. The
                // position sets the code, so the first is 1 and re-certifications count up from
                // there.
                var signatures = flux.Signatures.SettingsAtExact(day.TimestampUtc)
                    .GroupBy(signature => signature.Value)
                    .Select(same => same.First())
                    .OrderBy(CertifiedAt)
                    .ToList();
                for (var i = 0; i < signatures.Count; i++)
                {
                    var certifiedAt = CertifiedAt(signatures[i]);
                    // The index also counts signatures made before the window, so a
                    // re-certification inside it keeps its code: a day signed before fromUtc and
                    // again inside the window gives one row, with code 2.
                    if (certifiedAt < fromUtc || certifiedAt >= toUtc)
                    {
                        continue;
                    }
                    Add(new FmcsaCertification
                    {
                        SequenceId = signatures[i].SequenceId,
                        EventCode = (byte)Math.Min(i + 1, 9),
                        RecordTimestamp = certifiedAt,
                        LocalTimestamp = Local(certifiedAt),
                        CertifiedDate = Local(day.TimestampUtc).Date,
                        CmvOrderNumber = CmvOrderAt(certifiedAt)
                    });
                }
            }
        }

        /// <summary>
        /// Writes login rows: a true value is a login (code 1) and anything else a logout (code 2).
        /// The odometer and hours come from the crumb on or before the event.
        /// </summary>
        private void AddLogins(DateTime fromUtc, DateTime toUtc)
        {
            foreach (var login in flux.Login.SettingsInRange(fromUtc, toUtc))
            {
                var crumb = CrumbAt(login.TimestampUtc);
                Add(new FmcsaLogin
                {
                    SequenceId = login.SequenceId,
                    EventCode = (byte)(IsTrue(login.Value) ? 1 : 2),
                    RecordTimestamp = login.TimestampUtc,
                    LocalTimestamp = Local(login.TimestampUtc),
                    EldUsername = username,
                    TotalVehicleMiles = TotalMiles(crumb),
                    TotalEngineHours = TotalHours(crumb)
                });
            }
        }

        /// <summary>
        /// Engine rows take the whole odometer and engine hours, not the per-cycle values of duty
        /// changes; trailers and shipping document are the ones in force at the event.
        /// </summary>
        private void AddEnginePowers(DateTime fromUtc, DateTime toUtc)
        {
            foreach (var power in flux.Power.SettingsInRange(fromUtc, toUtc))
            {
                var crumb = CrumbAt(power.TimestampUtc);
                Add(new FmcsaEnginePower
                {
                    SequenceId = power.SequenceId,
                    EventCode = (byte)(IsTrue(power.Value) ? 1 : 3),
                    RecordTimestamp = power.TimestampUtc,
                    LocalTimestamp = Local(power.TimestampUtc),
                    TotalVehicleMiles = TotalMiles(crumb),
                    TotalEngineHours = TotalHours(crumb),
                    Latitude = Latitude(crumb),
                    Longitude = Longitude(crumb),
                    CmvPowerUnitNumber = power.TractorNumber,
                    CmvVin = VinOf(power.TractorNumber),
                    TrailerNumbers = ValueAt(flux.Trailers, power.TimestampUtc),
                    ShippingDocumentNumber = ValueAt(flux.ShippingDocs, power.TimestampUtc)
                });
            }
        }

        /// <summary>
        /// Driving while no driver was piloting, found from the trail as the app finds it (DataLoadService).
        /// </summary>
        private void AddUnidentifiedDriving(DateTime fromUtc, DateTime toUtc)
        {
            // Feeds the segmentor every non-moving crumb in the window, and a moving crumb only
            // when LookupPilot gives 0 at its time; moving crumbs with a pilot are left out.
            var moving = new MovingSegmentor2 { MergeThreshold = new TimeSpan(0, 1, 0) };
            foreach (var crumb in flux.Waypoints)
            {
                if (!crumb.TimestampUtc.HasValue || crumb.TimestampUtc.Value < fromUtc || crumb.TimestampUtc.Value >= toUtc)
                {
                    continue;
                }
                if (!crumb.IsMoving || flux.LookupPilot(crumb.TimestampUtc.Value) == 0)
                {
                    moving.AdjustMovingSegments(crumb.TimestampUtc.Value, crumb.IsMoving, crumb.Latitude, crumb.Longitude);
                }
            }

            // The duty manager turns those segments into duty moments, using a 0.25 micro-driving
            // radius and one minute of non-moving time; each moment becomes an unidentified
            // record.
            var unidentified = new DutyManager2 { MicroDrivingRadius = 0.25, NonMovingTimeForNewDrivingSegment = new TimeSpan(0, 1, 0) };
            unidentified.ConvertMovingSegmentsToDutyChanges(moving.Segments);
            foreach (var moment in unidentified.DutyMoments)
            {
                var crumb = CrumbAt(moment.TimestampUtc);
                var record = new FmcsaUnidentifiedDriverProfileRecord
                {
                    SequenceId = crumb == null ? 0 : crumb.SequenceId,
                    EventCode = (byte)moment.DutyStatus
                };
                Add(FillPlace(record, moment.TimestampUtc));
            }
        }

        /// <summary>
        /// Fills the time, place and per-cycle values of a duty change row. The cycle starts at the
        /// last power-up on or before the event, and the range runs one second past the event so
        /// that a power-up in the event's own second is found. Miles and hours are counted from the
        /// crumb at that power-up.
        /// </summary>
        private FmcsaDutyChange FillPlace(FmcsaDutyChange change, DateTime timestampUtc)
        {
            var crumb = CrumbAt(timestampUtc);
            var powerUp = flux.Power.SettingsInRange(DateTime.MinValue, timestampUtc.AddSeconds(1)).LastOrDefault(power => IsTrue(power.Value));
            var cycleStart = powerUp == null ? null : CrumbAt(powerUp.TimestampUtc);

            change.RecordTimestamp = timestampUtc;
            change.LocalTimestamp = Local(timestampUtc);
            change.Latitude = Latitude(crumb);
            change.Longitude = Longitude(crumb);
            // Whole miles since the cycle start, floored on both sides and never negative: 1204.7
            // at the event and 1190.2 at power-up give 1204 - 1190 = 14.
            change.VehicleMiles = crumb == null || cycleStart == null ? "" : Math.Max(0, Math.Floor(crumb.Odometer) - Math.Floor(cycleStart.Odometer)).ToString("0", CultureInfo.InvariantCulture);
            // Hours since the cycle start, to one decimal: 512.5 and 510.0 give 2.5. The field is
            // blank when the event crumb's hours are zero or there is no crumb or power-up.
            change.EngineHours = crumb == null || cycleStart == null || crumb.VehicleHours == TimeSpan.Zero ? "" : (crumb.VehicleHours - cycleStart.VehicleHours).TotalHours.ToString("0.0", CultureInfo.InvariantCulture);
            change.CmvPowerUnitNumber = ValueAt(flux.Tractors, timestampUtc);
            change.CmvOrderNumber = CmvOrderAt(timestampUtc);
            return change;
        }

        /// <summary>
        /// Every event passes through here, so its check value covers the finished line; a field
        /// changed after Add would not be covered.
        /// </summary>
        private void Add(FmcsaEvent item)
        {
            item.LineDataCheck = FmcsaCheckDataCalculator.CalculateLineCheckValue(item.ToDataCheckValue());
            document.Events.Add(item);
        }

        /// <summary>
        /// Returns the order number of the tractor in force at that time, looked up in the CMV list
        /// that AddCmvs built.
        /// </summary>
        private byte CmvOrderAt(DateTime timestampUtc)
        {
            return document.CmvList.FindOrderNumberByPowerUnitNumber(ValueAt(flux.Tractors, timestampUtc));
        }

        private string VinOf(string powerUnitNumber)
        {
            // Tractor numbers are compared exactly, so a difference in case or spacing finds no
            // vehicle.
            var vehicle = vehicles.FirstOrDefault(each => each.TractorNumber == powerUnitNumber);
            // a VIN not read from the engine is marked with a leading dash (7.5)
            return vehicle == null || string.IsNullOrEmpty(vehicle.Vin) ? "" : "-" + vehicle.Vin;
        }

        /// <summary>
        /// Converts to the terminal time zone set by Generate; every date and time in the file goes
        /// through this.
        /// </summary>
        private DateTime Local(DateTime utc)
        {
            return CurrentTime.UtcToLocal(utc, timezone);
        }

        /// <summary>
        /// Gets the latest crumb on or before the time, or null when the flux has no trail. The
        /// helpers below write a null crumb as an X position and blank miles and hours.
        /// </summary>
        private Breadcrumb CrumbAt(DateTime timestampUtc)
        {
            return flux.Trail == null ? null : flux.Trail.GetOnOrBefore(timestampUtc);
        }

        /// <summary>
        /// Gives the value of the setting in force at the time, or an empty string for a missing
        /// timeline, setting or value, so these fields are never null.
        /// </summary>
        private static string ValueAt<T>(Timeline<T> timeline, DateTime timestampUtc) where T : TimelineValueBase, IDisposable, new()
        {
            var setting = timeline == null ? null : timeline.SettingAt(timestampUtc);
            return setting == null ? "" : setting.Value ?? "";
        }

        /// <summary>
        /// A signature's value holds its signing time; when parsing gives MinValue, the commit
        /// time, or else the timestamp, is used instead.
        /// </summary>
        private static DateTime CertifiedAt(TimelineSignature signature)
        {
            var certifiedAt = (signature.Value ?? "").ToFluxTime();
            return certifiedAt != DateTime.MinValue ? certifiedAt : signature.CommittedUtc ?? signature.TimestampUtc;
        }

        /// <summary>
        /// True in any letter case, or 1, counts as true; anything else, null included, is false.
        /// </summary>
        private static bool IsTrue(string value)
        {
            return string.Equals(value, "True", StringComparison.OrdinalIgnoreCase) || value == "1";
        }

        // position: X where the ELD has no valid position (4.6.1.4)
        private static string Latitude(Breadcrumb crumb)
        {
            // Two decimals: 40.7128 is written as 40.71.
            return crumb == null ? "X" : crumb.Latitude.ToString("0.00", CultureInfo.InvariantCulture);
        }

        private static string Longitude(Breadcrumb crumb)
        {
            return crumb == null ? "X" : crumb.Longitude.ToString("0.00", CultureInfo.InvariantCulture);
        }

        private static string TotalMiles(Breadcrumb crumb)
        {
            // The odometer is floored to whole units: 1204.9 gives 1204.
            return crumb == null ? "" : Math.Floor(crumb.Odometer).ToString("0", CultureInfo.InvariantCulture);
        }

        private static string TotalHours(Breadcrumb crumb)
        {
            // Zero engine hours count as unknown and are written blank; other values are written
            // to one decimal.
            return crumb == null || crumb.VehicleHours == TimeSpan.Zero ? "" : crumb.VehicleHours.TotalHours.ToString("0.0", CultureInfo.InvariantCulture);
        }
    }
}
