/*
 * Computes the home screen's current-status panel: the driving-limit and rest headings, pre-trip
 * and post-trip inspection state, whether prior logs need certifying, and the selected and dimmed
 * state of each duty button. Initialize creates a CurrentStatusModel, takes the current log range
 * from the root work item and subscribes to the shared AuditService. Each AuditCompleted copies
 * the limits and rest targets into the model, runs Update and then re-raises the event to this
 * controller's own subscribers. Dispose removes the subscription and resets the audit service.
 */
using Eclipse.Logbook.Application.Services;
using Eclipse.Logbook.Application.View.DutyGridView;
using Eclipse.Logbook.Data;
using Eclipse.Logbook.Interfaces;
using Eclipse.Logbook.Mvc.Model;
using Eclipse.Logbook.Types;
using Eclipse.Logbook.Types.Utility;
using Eclipse.Mvc;
using OpenNETCF.IoC;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Eclipse.Logbook.Application.Controller
{
    public class CurrentStatusController : MvcController<CurrentStatusModel>
    {
        AuditService auditService;
        AuditResults auditResults;
        /// <summary>
        /// HomeScreenController may be null; HomeScreenModel, editableMinuteUtc and isPilot each
        /// fall back when it is.
        /// </summary>
        public CurrentStatusController(HomeScreenController homeScreenController)
            : base()
        {
            HomeScreenController = homeScreenController;
        }

        /// <summary>
        /// Fetched from the service locator on every access rather than stored.
        /// </summary>
        Eclipse.Plugin.Logging.ILogger logger { get { return Eclipse.Plugin.ServiceLocator.Logger; } }

        public override void Initialize(Dictionary<string, object> parameters)
        {
            base.Initialize(parameters);
            Model = new CurrentStatusModel();

            Model.CurrentLogRange = (DateRange)RootWorkItem.Items["CurrentLogRange"];
            auditResults = new AuditResults();
            auditService = RootWorkItem.Services.Get<AuditService>();
            // Paired with the removal in Dispose; without that removal the shared service would
            // keep calling this controller after it is disposed.
            auditService.AuditCompleted += auditService_AuditCompleted;


        }


        public override void Dispose()
        {
            auditService.AuditCompleted -= auditService_AuditCompleted;
            // Resets the shared service when this controller goes away, the same call that
            // ResetAudit makes.
            auditService.Reset();
            auditService = null;

            if (Model != null)
            {
                Model.Dispose();
                Model = null;
            }

            base.Dispose();
        }

             


        public HomeScreenController HomeScreenController { get; set; }

        public HomeScreenModel HomeScreenModel { get { return (HomeScreenController == null) ? null : HomeScreenController.Model; } }

        DateTime editableMinuteUtc
        {
            get
            {
                // Without a home screen controller, falls back to the current UTC time truncated
                // to the minute.
                return (HomeScreenController == null) ? CurrentTime.UtcNow.WithoutSeconds() : HomeScreenController.EditableMinuteUtc;
            }
        }

        public bool IsResting()
        {
            return RootWorkItem.Services.Get<DutyGridController>().History.IsRestingAt(CurrentTime.UtcNow);
        }

        /// <summary>
        /// The order matters. calculateDayStarts sets todayStartUtc, which the inspection check
        /// reads. The inspection and certification flags must be current before UpdateButtons reads
        /// them. The headings are computed from CurrentTime.UtcNow, and Model.Current is only set
        /// afterwards.
        /// </summary>
        public void Update(string from)
        {
            calculateDayStarts();
            calculateInspectionStatus();
            calculateNeedsCertifications();
            calculateAuditHoursRemainingFromNow();
            calculateRestForcastsFromNow();

            UpdateButtons();

            Model.Current = editableMinuteUtc;
        }

       


        /// <summary>
        /// Rest targets are requested for Model.Current, which still holds the minute from the
        /// previous Update because the Update below overwrites it. UpdateButtons therefore runs
        /// twice, once here and once inside Update.
        /// </summary>
        void auditService_AuditCompleted(object sender, AuditEventArgs e)
        {
            Model.DrivingLimits = e.AuditResults.HosRules;
            Model.RestTargets = auditService.GetRestTargets(Model.Current);

            UpdateButtons();

            Update("CSC.AuditComplete()");

            // Subscribers receive the audit service's original sender and arguments, not this
            // controller.
            OnAuditCompleted(sender, e);
        }

        public event EventHandler<AuditEventArgs> AuditCompleted;
        internal void OnAuditCompleted(object sender, AuditEventArgs args)
        {
            if (AuditCompleted != null)
                AuditCompleted(sender, args);
        }

        /// <summary>
        /// Looked up fresh on each access. UpdateButtons reads it once into dutyStatus, but its
        /// PersonalUse line reads it again.
        /// </summary>
        int currentStatus
        {
            get
            {
                var dgc = RootWorkItem.Instance.Services.Get<DutyGridController>();
                return dgc.History.StatusAt(dgc.EditableMinuteUtc);
            }
        }

        public void ResetAudit()
        {
            auditService.Reset();
        }


        /// <summary>
        /// False when no home screen model exists, which turns off all pilot-based selection and
        /// dimming.
        /// </summary>
        bool isPilot
        {
            get
            {
                if (HomeScreenModel == null)
                    return false;
                return HomeScreenModel.IsCurrentPilot();
            }
        }

        bool hasTrailer
        {
            get
            {
                // A non-empty displayable trailer setting at the current time counts as having a
                // trailer; the empty string is the fallback.
                return (!string.IsNullOrEmpty(HomeScreenModel.TrailerTimeline.DisplayableSettingAt(CurrentTime.UtcNow, "")));
            }
        }

        #region calculation of inspection status


        private DateTime todayStartUtc
        { get; set; }

        private DateTime todayEndUtc
        { get; set; }

        private DateTime yesterdayStartUtc
        { get; set; }

        /// <summary>
        /// With no smallest limit, only the subheading is cleared and MainDrivingLimit keeps its
        /// old text. Example: a limit whose timestamp is 2h30m ahead with positive Available gives
        /// "Drive up to" followed by that span. Available of exactly zero shows "not currently
        /// legal" but still the normal subheading, because the over-limit text needs a strictly
        /// negative value.
        /// </summary>
        void calculateAuditHoursRemainingFromNow()
        {
            var dgc = RootWorkItem.Services.Get<DutyGridController>();

            if (Model.SmallestDrivingLimit == null)
            {
                Model.MainDrivingLimitSubHeading = "";
                return;
            }

            Model.MainDrivingLimit = Model.SmallestDrivingLimit.Available <= TimeSpan.Zero
                                        ? "Driving is not currently legal"
                                        : string.Format("Drive up to {0}", Model.SmallestDrivingLimit.Timestamp.Subtract(CurrentTime.UtcNow).ToShortString());

            if (Model.SmallestDrivingLimit == null)
            {
                Model.MainDrivingLimitSubHeading = "";
                return;
            }

            // A limit the user has selected takes precedence over the smallest one for the
            // subheading only.
            var targetLimit = Model.SelectedDrivingLimit != null ? Model.SelectedDrivingLimit : Model.SmallestDrivingLimit;

            Model.MainDrivingLimitSubHeading = Model.SmallestDrivingLimit.Available < TimeSpan.Zero ?
                    string.Format("You are over one or more limits") :
                    string.Format("{0} limit applies at {1}", targetLimit.Rule, CurrentTime.UtcToLocal(targetLimit.Timestamp, Model.Timezone).ToNearFutureTimestampString(CurrentTime.UtcNow));
        }



        /// <summary>
        /// Three cases. No completable rest means fully rested. A pending rest with none recently
        /// completed shows the wait time and the local completion time. Otherwise the completed
        /// rest is named alongside the wait for the next one.
        /// </summary>
        void calculateRestForcastsFromNow()
        {
            if (Model.NextCompletableRest == null)
            {
                Model.MainRestTargetHeading = "Fully rested";
                Model.MainRestTargetSubHeading = "Driving time can not be increased";
                return;
            }

            if (Model.RecentlyCompletedRest == null)
            {
                Model.MainRestTargetHeading = string.Format("Wait {0} ({1})", Model.NextCompletableRest.CompleteAtUtc.Subtract(CurrentTime.UtcNow).ToShortString(), CurrentTime.UtcToLocal(Model.NextCompletableRest.CompleteAtUtc, Model.Timezone).ToNearFutureTimestampString(CurrentTime.UtcNow));
                Model.MainRestTargetSubHeading = string.Format("to complete a {0} rest", Model.NextCompletableRest.Caption);
                return;
            }
            Model.MainRestTargetHeading = string.Format("{0} rest completed", Model.RecentlyCompletedRest.Caption);
            Model.MainRestTargetSubHeading = string.Format("Wait {0} to complete {1} rest", Model.NextCompletableRest.CompleteAtUtc.Subtract(CurrentTime.UtcNow).ToShortString(), Model.NextCompletableRest.Caption);
        }


        /// <summary>
        /// The flags are recalculated only when a home screen model with a driver exists; otherwise
        /// they keep their previous values, initially false.
        /// </summary>
        void calculateInspectionStatus()
        {
            if (HomeScreenModel != null && HomeScreenModel.Driver != null)
            {
                currentPreTripComplete = isPreTripComplete();
                currentPostTripComplete = isPostTripComplete();
            }
        }

        /// <summary>
        /// Active only when a personal-use request exists, the latest duty moment before now is
        /// OffDuty, and the request is under five minutes old. For example, a request at 10:00 is
        /// active at 10:04 and not at 10:06.
        /// </summary>
        public bool PersonalUseIsActive()
        {
            var pur = HomeScreenModel.PersonalUseRequestsTimeline.LastSetting();

            if (pur == null) return false;
            var dgc = RootWorkItem.Services.Get<DutyGridController>();
            var p = dgc.History.FirstDutyMomentBefore(CurrentTime.UtcNow);
            if (p == null || p.DutyStatus != DutyStatus.OffDuty) return false;
            return (pur.TimestampUtc > CurrentTime.UtcNow.AddMinutes(-5));
        }

        /// <summary>
        /// Latest non-blank tractor or trailer setting since the start of today, whichever is
        /// later; null only when neither timeline has one.
        /// </summary>
        DateTime? latestEquipmentChangeToday()
        {
            DateTime? equipmentChange1 = HomeScreenModel.TractorTimeline.LatestNonBlankBetween(todayStartUtc, CurrentTime.UtcNow);
            DateTime? equipmentChange2 = HomeScreenModel.TrailerTimeline.LatestNonBlankBetween(todayStartUtc, CurrentTime.UtcNow);

            if (!equipmentChange1.HasValue && !equipmentChange2.HasValue)
                return null;

            if (!equipmentChange2.HasValue)
            {
                return equipmentChange1;
            }
            else if (!equipmentChange1.HasValue)
            {
                return equipmentChange2;
            }

            return equipmentChange1 > equipmentChange2 ? equipmentChange1 : equipmentChange2;
        }

        TimelinePreTrip mostRecentPretrip;

        /// <summary>
        /// With no equipment change today, the pre-trip counts as complete and mostRecentPretrip is
        /// not refreshed.
        /// </summary>
        bool isPreTripComplete()
        {

            //what's latest equpiment change today?
            var latestEquipmentChange = latestEquipmentChangeToday();

            //if there are no changes...return true
            if (!latestEquipmentChange.HasValue)
                return true;

            //return true if the most recent sheet's date exceeds the last equpiemtn change timestamp. 
            mostRecentPretrip = HomeScreenModel.PreTripSettingsTimeline.SettingAt(CurrentTime.UtcNow);

            if (mostRecentPretrip == null)
                return false;

            // Strict comparison: a pre-trip stamped at the same instant as the equipment change
            // does not count.
            return mostRecentPretrip.TimestampUtc > latestEquipmentChange;

        }

        /// <summary>
        /// Reads mostRecentPretrip from the preceding isPreTripComplete call or an earlier one. If
        /// it was never set, the dereference throws and the catch turns that into false.
        /// </summary>
        bool isPostTripComplete()
        {
            //if we do not have the pre trip complete we can't have the post trip completed.
            if (!currentPreTripComplete) return false;

            //figure out if the post trip is complete
            var latestPostTrip = HomeScreenModel.PostTripSettingsTimeline.SettingAt(CurrentTime.UtcNow);

            if (latestPostTrip == null)
                return false;

            try
            {
                // Here, unlike the pre-trip check, equal timestamps count as complete.
                return latestPostTrip.TimestampUtc >= mostRecentPretrip.TimestampUtc;
            }
            catch
            {
                return false;
            }
        }


        bool currentPreTripComplete { get; set; }

        bool currentPostTripComplete { get; set; }









        /// <summary>
        /// With no home screen model, the previous PriorLogsNeedCertified value is kept.
        /// </summary>
        void calculateNeedsCertifications()
        {
            if (HomeScreenModel == null)
                return;

            PriorLogsNeedCertified = HomeScreenController.NeedsCertification();
        }

        public bool PriorLogsNeedCertified { get; set; }

        string timezone { get { return Model.Timezone; } }

        /// <summary>
        /// Start and end of the local day in Model.Timezone, expressed in UTC; yesterday's start is
        /// taken from the instant 24 hours ago.
        /// </summary>
        void calculateDayStarts()
        {
            todayEndUtc = CurrentTime.UtcDayEndFromUtc(CurrentTime.UtcNow, timezone);

            todayStartUtc = CurrentTime.UtcDayStartFromUtc(CurrentTime.UtcNow, timezone);

            yesterdayStartUtc = CurrentTime.UtcDayStartFromUtc(CurrentTime.UtcNow.AddDays(-1), timezone);
        }







        #endregion

        #region button state calculations



        /// <summary>
        /// Controls only the Off Duty Oil button's visibility; its selected and dimmed states are
        /// set separately below.
        /// </summary>
        public bool AllowOffDutyOil { get; set; }

        /// <summary>
        /// In pilot mode only Driving is selected and every other duty button is deselected,
        /// whatever the duty status.
        /// </summary>
        public void UpdateButtons()
        {
            var dutyStatus = currentStatus;

            // The truck number is read from the "Current"/"TruckNumber" database entry. When it is
            // empty, the Sleeper, Driving, PersonalUse and PostTrip buttons are dimmed.
            var trucknumberExists = !string.IsNullOrEmpty(LogbookDatabase.Get<string>("Current", "TruckNumber", ""));


            Model.ButtonStates[buttonNames.OffDutyOil].IsVisible = AllowOffDutyOil;

            // The OffDutyDriving status highlights the OffDuty button, and Driving highlights
            // OnDuty.
            Model.ButtonStates[buttonNames.OffDuty].IsSelected = !isPilot && ((dutyStatus == DutyStatus.OffDuty) || (dutyStatus == DutyStatus.OffDutyDriving));
            Model.ButtonStates[buttonNames.Sleeper].IsSelected = !isPilot && (dutyStatus == DutyStatus.Sleeper);
            Model.ButtonStates[buttonNames.Driving].IsSelected = isPilot;
            Model.ButtonStates[buttonNames.OnDuty].IsSelected = !isPilot && ((dutyStatus == DutyStatus.OnDuty) || (dutyStatus == DutyStatus.Driving));
            Model.ButtonStates[buttonNames.OffDutyOil].IsSelected = !isPilot && (dutyStatus == DutyStatus.OffDutyOilfield);
            Model.ButtonStates[buttonNames.PersonalUse].IsSelected = PersonalUseIsActive();

            Model.ButtonStates[buttonNames.OffDuty].IsDimmed = false;
            Model.ButtonStates[buttonNames.Sleeper].IsDimmed = !trucknumberExists;
            Model.ButtonStates[buttonNames.Driving].IsDimmed = (!trucknumberExists) || (!currentPreTripComplete) || (PriorLogsNeedCertified);
            Model.ButtonStates[buttonNames.OnDuty].IsDimmed = false;
            Model.ButtonStates[buttonNames.OffDutyOil].IsDimmed = false;
            Model.ButtonStates[buttonNames.PersonalUse].IsDimmed = ( !trucknumberExists) || (currentStatus != DutyStatus.OffDuty) || (hasTrailer);
            Model.ButtonStates[buttonNames.PreTrip].IsDimmed = (dutyStatus != DutyStatus.OnDuty) || (currentPreTripComplete) || (PriorLogsNeedCertified);
            // PostTrip stays enabled only when the driver is on duty, the pre-trip is complete,
            // the post-trip is not, and a truck number exists. The non-short-circuit & on bools
            // gives the same result as &&.
            Model.ButtonStates[buttonNames.PostTrip].IsDimmed = (!((dutyStatus == DutyStatus.OnDuty) & currentPreTripComplete & (!currentPostTripComplete)) || (!trucknumberExists));
            // Certify is enabled only for a non-pilot driver who is on duty and has prior logs
            // needing certification.
            Model.ButtonStates[buttonNames.Certify].IsDimmed = (isPilot) || ((dutyStatus != DutyStatus.OnDuty) || (!PriorLogsNeedCertified));
            Model.ButtonStates[buttonNames.Timeline].IsDimmed = (isPilot);
            Model.ButtonStates[buttonNames.Enforcement].IsDimmed = (isPilot);
        }

        #endregion



    }
}
