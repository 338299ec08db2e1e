/*
 * Holds the data a home screen works from: loaded driver data and its timelines, the current duty
 * status and jurisdiction, audit results with hours-of-service rules, rest forecasts and
 * violations, the latest submit receipt, and load and audit flags. Most properties are
 * read-through views of DataLoadResults, its Flux and AuditResults. When those are null, the
 * flux-side getters return new empty objects while the audit-side getters return null or
 * DateTime.MinValue. The helper methods that format driver and carrier details dereference Driver
 * directly and so need loaded credentials.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eclipse.Logbook.Application.Services.Domain;
using Eclipse.Logbook.Application.View.DutyGridView;
using Eclipse.Logbook.Core;
using Eclipse.Logbook.Shared.Domain;
using Eclipse.Logbook.Types;
using OpenNETCF.IoC;

namespace Eclipse.Logbook.Mvc.Model
{
    public class HomeScreenModel : IDisposable
    {
        public Eclipse.Logbook.Application.Services.Domain.DataLoadResults DataLoadResults
        {
            get;
            set;
        }

        public bool DataLoaded
        {
            get;
            set;
        }

        public LogbookCredential Driver
        {
            get
            {
                // Null whenever no load results are held, which is what DriverId, Timezone,
                // IsCurrentPilot and the text properties test for.
                if (DataLoadResults == null)
                {
                    return null;
                }
                return DataLoadResults.ActiveDriverCredential;
            }
        }
        public EobrFlux Flux
        {
            get
            {
                // Without load results a fresh empty EobrFlux is built on each read, so every
                // timeline property below reads from a new object in that case and changes made to
                // it are not kept.
                if (DataLoadResults == null)
                {
                    return new EobrFlux();
                }
                return DataLoadResults.Flux;
            }
        }
        public DutyMomentList AutoDutyChanges
        {
            get
            {
                // Missing load results yield a new empty list rather than null;
                // UnaccountedDutyChanges and PersonalUseSegments follow the same rule.
                if (DataLoadResults == null)
                {
                    return new DutyMomentList();
                }
                return DataLoadResults.AutoDutyChanges;
            }
        }
        public DutyMomentList UnaccountedDutyChanges
        {
            get
            {
                if (DataLoadResults == null)
                {
                    return new DutyMomentList();
                }
                return DataLoadResults.UnaccountedDutyChanges;
            }
        }
        public List<MovingSegment2> PersonalUseSegments
        {
            get
            {
                if (DataLoadResults == null)
                {
                    return new List<MovingSegment2>();
                }
                return DataLoadResults.PersonalUseMovingSegments;
            }
        }
        public Timeline<TimelineTractor> TractorTimeline
        {
            get
            {
                return Flux.Tractors;
            }
        }
        public Timeline<TimelineCodriver> CodriverTimeline
        {
            get
            {
                return Flux.Codrivers;
            }
        }
        public Timeline<TimelineSignature> SignatureTimeline
        {
            get
            {
                return Flux.Signatures;
            }
        }
        public Timeline<TimelinePreTrip> PreTripSettingsTimeline
        {
            get
            {
                return Flux.PreTrips;
            }
        }
        public Timeline<TimelinePostTrip> PostTripSettingsTimeline
        {
            get
            {
                return Flux.PostTrips;
            }
        }
        public Timeline<TimelinePersonalUseRequest> PersonalUseRequestsTimeline
        {
            get
            {
                return Flux.PersonalUseRequests;
            }
        }
        public Timeline<TimelineEditedMoment> EditedMomentsTimeline
        {
            get
            {
                return Flux.EditedMoments;
            }
        }
        public Timeline<TimelineJurisdiction> JurisdictionsTimeline
        {
            get
            {
                return Flux.Jurisdictions;
            }
        }
        public Timeline<TimelineNotation> NotationsTimeline
        {
            get
            {
                return Flux.Notations;
            }
        }
        public Timeline<TimelineLocation> LocationsTimeline
        {
            get
            {
                return Flux.Locations;
            }
        }
        public EditAuthorizationList EditAuthorizations
        {
            get
            {
                return Flux.EditAuthorizations;
            }
        }
        public Timeline<TimelineTrailer> TrailerTimeline
        {
            get
            {
                return Flux.Trailers;
            }
        }

        public Timeline<TimelineShippingDocument> ShippingDocumentTimeline
        {
            get
            {
                return Flux.ShippingDocs;
            }
        }
        public Timeline<TimelinePersonalUse> PersonalUsesTimeline
        {
            get
            {
                return Flux.PersonalUses;
            }
        }

        public Timeline<TimelineSensorFailure> SensorFailureTimeline
        {
            get
            {
                return Flux.SensorFailures;
            }
        }

        public Timeline<TimelineCrew> CrewTimeline
        {
            get
            {
                return Flux.Crews;
            }
        }

        public Timeline<TimelinePilot> PilotTimeline
        {
            get
            {
                return Flux.Pilots;
            }
        }

        public VehicleDefectList VehicleDefects
        {
            get
            {
                return Flux.VehicleDefects;
            }
        }

        public int DriverId
        {
            get
            {
                // 0 means there is no driver, and it is also the id TruckNumber passes to the flux
                // lookup in that case.
                if (Driver != null)
                {
                    return Driver.DriverGlobalId;
                }
                return 0;
            }
        }
        public string RegulatoryAuthority
        {
            get
            {
                // Empty string when there is no driver or the driver has no authority;
                // CarrierNumber follows the same rule.
                return Driver != null ? Driver.CompanyAuthority ?? "" : "";
            }
        }
        public string CarrierNumber
        {
            get
            {
                return Driver != null ? Driver.CompanyPublicNumber ?? "" : "";
            }
        }
        public string TruckNumber
        {
            get
            {
                return Flux.GetCurrentTractor(DriverId);
            }
        }
        public string CodriverDisplayAt(DateTime currentSelectedUtc)
        {
            // Looks up the codriver setting at the given instant with an empty default, so an
            // instant with no setting and one with an empty setting both give "No".
            string codriver = this.CodriverTimeline.DisplayableSettingAt(currentSelectedUtc, "");
            return (codriver != "") ? "Yes" : "No";
        }

        public bool IsDriverPersonalHistoryLoaded(int globalDriverId)
        {
            return Flux.IsDriverPersonalHistoryLoaded(globalDriverId);
        }

        public bool IsCurrentPilot()
        {
            if (Driver == null)
            {
                return false;
            }
            // Compares the pilot setting at the current time with the driver's global id as text,
            // so id 1042 matches only the setting "1042"; a missing setting yields the empty
            // default and never matches.
            return PilotTimeline.DisplayableSettingAt(CurrentTime.UtcNow, "") ==  Driver.DriverGlobalId.ToString();
        }

        public TimelinePilot GetCurrentPilot()
        {
            if (PilotTimeline == null)
            {
                return null;
            }

            // Takes the entry FirstOnOrBefore returns for the current time; a missing entry, an
            // empty value or "0" all give null.
            TimelinePilot current = PilotTimeline.FirstOnOrBefore(CurrentTime.UtcNow);
            if (current == null || String.IsNullOrEmpty(current.Value) || current.Value == "0")
            {
                return null;
            }

            return current;
        }

        public string Timezone
        {
            get
            {
                // Uses the driver's terminal timezone when it is set and otherwise falls back to
                // "Mountain".
                if (Driver != null && !String.IsNullOrEmpty(Driver.TerminalTimezone))
                {
                    return Driver.TerminalTimezone;
                }
                return "Mountain";
            }
        }



        #region Duty

        public DutyMomentList MomentsInView
        {
            get;
            set;
        }
        /// <summary>
        /// Derived from the snapshot of the Daily Duty Moments
        /// </summary>
        public int CurrentDutyStatus { get; set; }

        #endregion
        #region Problem Solving

        public string CurrentJurisdiction
        {
            get;
            set;
        }
        #endregion

        #region RuleCalculations

        public AuditResults AuditResults
        {
            get;
            set;
        }
        public List<HosRule> HosRules
        {
            get
            {
                // Unlike the flux getters, the audit views return null when no audit results are
                // held, so callers must check before iterating.
                if (AuditResults == null)
                {
                    return null;
                }
                return AuditResults.HosRules;
            }
        }
        public List<RestForcast> RestForcasts
        {
            get
            {
                if (AuditResults == null)
                {
                    return null;
                }
                return AuditResults.RestForcasts;
            }
        }
        public List<HosViolation> HosViolations
        {
            get
            {
                if (AuditResults == null)
                {
                    return null;
                }
                return AuditResults.HosViolations;
            }
        }
        public DateTime LastAuditTimestamp
        {
            get
            {
                if (AuditResults == null)
                {
                    // Returns DateTime.MinValue when no audit results are held, which compares
                    // earlier than any recorded timestamp.
                    return DateTime.MinValue;
                }
                return AuditResults.LastAuditTimestamp;
            }
        }

        public bool DataLoadComplete
        {
            get;
            set;
        }

        public bool AuditComplete
        {
            get;
            set;
        }
        #endregion
        #region Submit

        public SubmitReceipt LatestSubmit
        {
            get; set;
        }

        #endregion

        // Calculation Container
        public DutyRowManager DutyRowManager
        {
            get;
            set;
        }

        public bool Destroying
        {
            get;
            set;
        }

        // State

        public HomeScreenModel()
        {
            // Starts with empty load and audit result objects, so the getters forward to those
            // rather than taking their null branches until Dispose clears them.
            DataLoadResults = new Eclipse.Logbook.Application.Services.Domain.DataLoadResults();
            AuditResults = new AuditResults();
            DataLoadComplete = false;
            AuditComplete = false;
            CurrentDutyStatus = 0;
            Destroying = false;
        }

        public void Dispose()
        {
            // Each part is released only when present, so a second call does nothing.
            if (DataLoadResults != null)
            {
                DataLoadResults.Dispose();
                DataLoadResults = null;
            }
            if (AuditResults != null)
            {
                // The three audit lists are cleared through the forwarding getters before
                // AuditResults itself is disposed and dropped.
                HosRules.Clear();
                RestForcasts.Clear();
                HosViolations.Clear();
                AuditResults.Dispose();
            }
            AuditResults = null;
        }

        public int EnforcementDays
        {
            get
            {
                // Fixed at 8 for every driver; it does not depend on any loaded data.
                return 8;
            }
        }

        // Helper Methods

        public string DriverFullNameAndId()
        {
            // Builds "First Middle Last Suffix (EmployeeNumber)", leaving out the middle name,
            // suffix and parenthesised number when they are empty; first name A, last name C and
            // number 7 give "A C (7)". Driver must be non-null.
            var fullName = this.Driver.FirstName;
            if (!String.IsNullOrEmpty(this.Driver.MiddleName))
            {
                fullName = fullName + " " + this.Driver.MiddleName;
            }
            fullName = fullName + " " + this.Driver.LastName;

            if (!String.IsNullOrEmpty(this.Driver.Suffix))
            {
                fullName = fullName + " " + this.Driver.Suffix;
            }

            if (!String.IsNullOrEmpty(this.Driver.EmployeeNumber))
            {
                fullName = fullName + " (" + this.Driver.EmployeeNumber + ")";
            }
            return fullName;
        }

        public List<string> HomeTerminalInfo()
        {
            // Returns the first address line, the second only when present, a "City, State
            // Postal" line with two spaces before the postal code, and a final line such as
            // "Mountain timezone" built from Timezone; Driver must be non-null.
            List<string> info = new List<string>();
            info.Add(this.Driver.TerminalAddress1);
            if (!String.IsNullOrEmpty(this.Driver.TerminalAddress2))
            {
                info.Add(this.Driver.TerminalAddress2);
            }
            info.Add(String.Format("{0}, {1}  {2}", this.Driver.TerminalCity, this.Driver.TerminalStateProvince, this.Driver.TerminalPostalCode));
            info.Add(this.Timezone + " timezone");

            return info;
        }

        public List<string> CarrierInfo()
        {
            // Same layout as HomeTerminalInfo but for the company, led by the company name and
            // without a timezone line.
            List<string> info = new List<string>();
            info.Add(this.Driver.CompanyName);
            info.Add(this.Driver.CompanyAddress1);
            if (!String.IsNullOrEmpty(this.Driver.CompanyAddress2))
            {
                info.Add(this.Driver.CompanyAddress2);
            }
            info.Add(String.Format("{0}, {1}  {2}", this.Driver.CompanyCity, this.Driver.CompanyStateProvince, this.Driver.CompanyPostalCode));
            return info;
        }
    }
}
