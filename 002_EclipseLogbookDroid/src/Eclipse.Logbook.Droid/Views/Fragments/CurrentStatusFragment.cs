/*
 * Drives the current duty status screen: it inflates the layout, wires the duty status buttons, a
 * notification strip and two sets of five mini progress bars, and keeps them in step with the
 * current status model. Audit results arrive through the AuditCompleted event. Its handler swaps
 * the waiting layout for the status panes and draws driving limits and rest targets from the
 * model. RefreshScreen repeats the controller update and redraw every second, after Scout
 * communication completes and when view state is restored. Each completed audit arms a timer that
 * reruns the audit after one minute. Service and controller events are subscribed in OnCreateView
 * and removed in OnDestroyView, and every handler that touches views runs its work through
 * RunOnUiThread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Timers;

using Android.App;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Content.PM;
using Android.Graphics;

using Eclipse.Logbook.Application;
using Eclipse.Logbook.Application.Services;
using Eclipse.Logbook.Application.Services.Domain;
using Eclipse.Logbook.Application.Controller;
using Eclipse.Logbook.Application.View.DutyGridView;
using Eclipse.Logbook.Data;
using Eclipse.Logbook.Mvc.Model;
using Eclipse.Logbook.Pdf;
using Eclipse.Logbook.Platform.Application.Services;
using Eclipse.Logbook.Platform.Application.Services.Domain;
using Eclipse.Logbook.Shared;
using Eclipse.Logbook.Shared.Domain;
using Eclipse.Logbook.Shared.Validation.Types;
using Eclipse.Logbook.Types;
using Eclipse.Logbook.Views.Activities;
using Eclipse.Logbook.Views.DialogFragments;
using Eclipse.Logbook.Views.Helpers;
using Eclipse.Logbook.Views.UiControls;
using View = Android.Views.View;
using Eclipse.Logbook.Mvc;
using Eclipse.Mvc;

namespace Eclipse.Logbook.Views.Fragments
{
    /// <summary>
    /// Fragment view bound to CurrentStatusModel. Model and Controller come from the
    /// MvcFragmentView base, and Controller is cast to CurrentStatusController by the property near
    /// the end of the class.
    /// </summary>
    public class CurrentStatusFragment : 
        MvcFragmentView<CurrentStatusModel>
    {
        /// <summary>
        /// Driving-limit mini bars in layout order driving1 to driving5. Slot i displays
        /// drivingLimits[i] in showDrivingLimits. The list is built in OnCreateView and released in
        /// Dispose.
        /// </summary>
        private List<AvailableProgress> drivingLimitMiniBars;
        /// <summary>
        /// Rest-target mini bars in layout order rest1 to rest5. Slot i displays restTargets[i] in
        /// showRestTargets.
        /// </summary>
        private List<RestProgress> restMiniBars;

        /// <summary>
        /// Latest notifications from NotificationService, replaced as a whole on each Notify.
        /// ActiveNotification is the index of the one currently shown in NotificationLabel.
        /// </summary>
        List<NotificationItem> Notifications;
        int ActiveNotification;

        /// <summary>
        /// Tag passed to AppHelperBase.Logger for the audit-completion debug and error messages.
        /// </summary>
        const string logTag = "logbook.currentstatusfragment";

        private ProgressBar WaitingProgressView;
        private LinearLayout WaitingLayout;
        private ViewFlipper MainViewFlipper;
        private ViewGroup layoutStatusBars;
        private ViewGroup layoutDrivingRemaining;
        private ViewGroup layoutRestCountUp;
        private TextView txtAvailableHeading;
        private LinearLayout layoutNotifications;
        private TextView NotificationLabel;
        private ImageView NotificationLeftArrow;
        private ImageView NotificationRightArrow;

        /// <summary>
        /// Read from the "ultimatedestination" argument. When it equals SIGNIN ignoring case,
        /// OnResume clears it and navigates to sign-in once, skipping that resume's audit.
        /// </summary>
        public string UltimateDestination;

        /// <summary>
        /// This timer is started only by the audit-completed handler, with a 60000 ms interval. Its
        /// own Elapsed handler stops it before rerunning the audit, so each start yields a single
        /// delayed audit rather than a free-running tick.
        /// </summary>
        public System.Timers.Timer EveryMinuteTimer;
        /// <summary>
        /// Redraws the screen once per second. It is started in OnCreateView and OnResume, stopped
        /// in OnPause, and disposed and nulled in OnDestroyView.
        /// </summary>
        public System.Timers.Timer EverySecondTimer;

        public CurrentStatusFragment()
        {
            // we need to retain the fragment, because
            // the OS restarts it on configuration changes
            // (e.g., screen rotation)
            this.RetainInstance = true;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override void Initialize(Dictionary<string, object> parameters)
        {
            base.Initialize(parameters);
        }

        /// <summary>
        /// Disposes each mini bar wrapper back to front and nulls its slot, then drops both lists.
        /// A second call finds them null and skips straight to the base Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (drivingLimitMiniBars != null)
            {
                for (int i = drivingLimitMiniBars.Count - 1; i >= 0; i--)
                {
                    drivingLimitMiniBars[i].Dispose();
                    drivingLimitMiniBars[i] = null;
                }
                drivingLimitMiniBars.Clear(); 
                drivingLimitMiniBars = null;
            }

            if (restMiniBars != null)
            {
                for (int i = restMiniBars.Count - 1; i >= 0; i--)
                {
                    restMiniBars[i].Dispose();
                    restMiniBars[i] = null;
                }
                restMiniBars.Clear(); 
                restMiniBars = null;
            }
            
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the view and attaches every handler. Because the fragment is retained, this can
        /// run again on the same instance after a configuration change, so fields are reassigned
        /// rather than assumed fresh.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // Inflated with no parent. This becomes the fragment's View, which every later
            // FindViewById in this class searches.
            var View = inflater.Inflate(Resource.Layout.context_current_status, null);

            // Sensor orientation lets the screen rotate; the retained instance keeps its fields
            // across the recreated view.
            Activity.RequestedOrientation = ScreenOrientation.Sensor;

            ViewHelper.HideKeyboard(Activity);

            // Unsubscribe before subscribing: a repeated OnCreateView on the retained instance
            // would otherwise attach a second handler to these long-lived services, and each event
            // would refresh the screen twice.
            App.Current.ScoutCommunicateComplete -= Current_ScoutCommunicateComplete;
            App.Current.ScoutCommunicateComplete += Current_ScoutCommunicateComplete;

            var dataLoadService =
                OpenNETCF.IoC.RootWorkItem.Instance.Services.Get<DataLoadService>();

            dataLoadService.DataLoadRequested -= dataLoadService_DataLoadRequested;
            dataLoadService.DataLoadRequested += dataLoadService_DataLoadRequested;

            dataLoadService.DataLoadCompleted -= dataLoadService_DataLoadCompleted;
            dataLoadService.DataLoadCompleted += dataLoadService_DataLoadCompleted;

            layoutNotifications = View.FindViewById<LinearLayout>(Resource.Id.layoutNotifications);

            // Hidden until NotificationService_Notify receives a non-empty list.
            layoutNotifications.Visibility = ViewStates.Invisible;

            NotificationLeftArrow = View.FindViewById<ImageView>(Resource.Id.NotificationLeftArrow);

            // Steps back one notification, never below index 0, then redraws the arrows, label and
            // tag.
            NotificationLeftArrow.Click += (sender, args) =>
            {
                if (ActiveNotification > 0 )
                    --ActiveNotification;

                ShowNotificationNavigationButtons();
            };

            NotificationRightArrow = View.FindViewById<ImageView>(Resource.Id.NotificationRightArrow);

            // Steps forward one notification and redraws through
            // ShowNotificationNavigationButtons, which also reassigns the label tag.
            NotificationRightArrow.Click += (sender, args) =>
            {
                if (ActiveNotification < Notifications.Count)
                    ++ActiveNotification;

                ShowNotificationNavigationButtons();
            };

            NotificationLabel = View.FindViewById<TextView>(Resource.Id.NotificationLabel);
            // Underlined because the label acts as a link. Its Tag, copied from the active
            // notification's Destination, selects the screen opened on click.
            NotificationLabel.PaintFlags |= PaintFlags.UnderlineText;

            NotificationLabel.Click += (sender, args) =>
            {
                // No destination means the click does nothing. Tag strings not listed below also
                // fall through the switch without effect.
                if (NotificationLabel.Tag == null) return;

                switch ((string)NotificationLabel.Tag)
                {
                    case "DayReview":
                        HomeActivity.NavigateTo<DayReviewFragment>((HomeActivity)Activity, HomeActivity.CertifyTag);
                        break;
                    case "Timeline":
                        HomeActivity.NavigateTo<TimelineFragment>((HomeActivity)Activity, HomeActivity.TimelineTag);
                        break;
                    case "SignIn":
                        HomeActivity.NavigateTo<SignInFragment>((HomeActivity)Activity, HomeActivity.SignInTag);
                        break;
                    case "DriversLicense":
                        // The dialog callback receives the licence state and number. These are
                        // stored under the "ToSave" group together with the active driver's email,
                        // and only when an active driver exists.
                        var captureLicenseFragment = new CaptureDriversLicenseDialogFragment();
                        captureLicenseFragment.ShowDialog(FragmentManager, (state, number) =>
                        {

                            var driver = LogbookDatabase.GetActiveDriver();
                            if (driver != null)
                            {
                                LogbookDatabase.Set("ToSave", "Email", driver.Email);
                                LogbookDatabase.Set("ToSave", "DriversLicenseNumber", number);
                                LogbookDatabase.Set("ToSave", "DriversLicenseState", state);
                            }
                        });
                        break;
                }
            };

            // Starts empty so the arrow handlers and ShowNotificationNavigationButtons can read
            // Count before the first Notify arrives.
            Notifications = new List<NotificationItem>();

            var notificationService =
                OpenNETCF.IoC.RootWorkItem.Instance.Services.Get<NotificationService>();

            notificationService.Notify -= NotificationService_Notify;
            notificationService.Notify += NotificationService_Notify;

            // Both mini bar lists come from this view, so their indexes match the layout order of
            // the driving and rest bars.
            drivingLimitMiniBars = BuildListOfDrivingLimitMinibars(View);

            restMiniBars = BuildListOfRestTargetMiniBars(View);

            // In enforcement mode the duty buttons start hidden here. updateStatusButtons later
            // applies each ButtonState's IsVisible on top of this.
            var allLockedDown = HomeScreenController.IsEnforcementMode();

            var butOffDuty = View.FindViewById<StatusButton>(Resource.Id.btnOffDuty);
            butOffDuty.Visibility = allLockedDown ? ViewStates.Invisible : ViewStates.Visible;
            // Switches status, then refreshes at once so buttons and bars show the new status
            // without waiting for the next one-second tick.
            butOffDuty.Click += (sender, args) =>
            {
                HomeScreenController.LiveSwitchDutyStatus((int)HomeScreenController.SwitchDutyStatusEvent.Event.OffDuty);
                RefreshScreen("btnOffDuty_MouseDown");
            };

            // Releases only the managed wrapper. The button stays in the layout, and configButton
            // finds it again by id.
            butOffDuty.Dispose();

            var butSleeper = View.FindViewById<StatusButton>(Resource.Id.btnSleeper);
            butSleeper.Visibility = allLockedDown ? ViewStates.Invisible : ViewStates.Visible;
            butSleeper.Click += (sender, args) =>
            {
                HomeScreenController.LiveSwitchDutyStatus((int)HomeScreenController.SwitchDutyStatusEvent.Event.Sleeper);
                RefreshScreen("btnSleeper_MouseDown");
            };

            butSleeper.Dispose();

            var btnAllowDriving = View.FindViewById<StatusButton>(Resource.Id.btnAllowDriving);
            btnAllowDriving.Visibility = allLockedDown ? ViewStates.Invisible : ViewStates.Visible;
            btnAllowDriving.Click += (sender, args) =>
            {
                // A dimmed button ignores clicks; configButton sets IsDimmed from the model's
                // ButtonState.
                if (shouldBail((StatusButton)sender))
                    return;

                // Fractional minutes are truncated by the int cast. For example, 95.7 minutes of
                // driving available gives UnlockDriving(95, 215, work minutes, 30).
                int drivingAvailable = (int)Model.SmallestDrivingLimit.Available.TotalMinutes;
                HomeScreenController.UnlockDriving(drivingAvailable, drivingAvailable + 120, (int)Model.SmallestWorkLimit.Available.TotalMinutes, 30);

                // Driving is unlocked before the status switch to Driving is requested.
                HomeScreenController.LiveSwitchDutyStatus((int)HomeScreenController.SwitchDutyStatusEvent.Event.Driving);
                RefreshScreen("btnAllowDriving_MouseDown");
            };
            btnAllowDriving.Dispose();

            var btnOnDuty = View.FindViewById<StatusButton>(Resource.Id.btnOnDuty);
            btnOnDuty.Visibility = allLockedDown ? ViewStates.Invisible : ViewStates.Visible;
            btnOnDuty.Click += (sender, args) =>
            {
                HomeScreenController.LiveSwitchDutyStatus((int)HomeScreenController.SwitchDutyStatusEvent.Event.OnDuty);
                RefreshScreen("btnOnDuty_MouseDown");
            };

            btnOnDuty.Dispose();

            var btnCertify = View.FindViewById<StatusButton>(Resource.Id.btnCertify);
            btnCertify.Click += (sender, args) =>
            {
                // The current pilot gets a toast instead of the certify screen.
                if (shouldBailIfPiloting())
                {
                    Android.Widget.Toast.MakeText(this.Activity.ApplicationContext, "Can't Certify logs while driving.", 
                        ToastLength.Long).Show();
                    return;
                }

                HomeActivity.NavigateTo<DayReviewFragment>((HomeActivity)Activity, HomeActivity.CertifyTag);
            };
            btnCertify.Dispose();

            var btnAddNote = View.FindViewById<StatusButton>(Resource.Id.btnAddNote);
            btnAddNote.Visibility = allLockedDown ? ViewStates.Invisible : ViewStates.Visible;
            btnAddNote.Click += (sender, args) =>
            {
                // Same dimmed guard as the driving button.
                if (shouldBail((StatusButton)sender))
                    return;

                ImmediateSettingDialogFragment fragment = new ImmediateSettingDialogFragment();
                // Opens a reason prompt on the personal-use requests timeline. An empty reason
                // leaves both the timeline and the personal-use unlock untouched.
                fragment.ShowDialog(FragmentManager, HomeScreenModel.PersonalUseRequestsTimeline, CurrentTime.UtcNow, "Reason for personal use", "", new Action<ITimeline, DateTime, string>(
                    (timeline, timestamp, reason) =>
                    {
                        if (!string.IsNullOrEmpty(reason))
                        {
                            timeline.Set(timestamp, reason);
                            HomeScreenController.UnlockPersonalUse(string.Empty, 5, 5, 999);
                        }
                    }));
            };
            btnAddNote.Dispose();

            var butPreTrip = View.FindViewById<StatusButton>(Resource.Id.btnPreTrip);
            butPreTrip.Visibility = allLockedDown ? ViewStates.Invisible : ViewStates.Visible;
            butPreTrip.Click += (sender, args) =>
            {
                // Without a current truck number, the click is ignored without any message; the
                // same rule applies to post-trip.
                if (shouldBailIfNoTruck())
                    return;
                HomeActivity.NavigateTo<PreTripFragment>((HomeActivity)Activity, HomeActivity.PreTripTag);
            };
            butPreTrip.Dispose();

            var butPostTrip = View.FindViewById<StatusButton>(Resource.Id.btnPostTrip);
            butPostTrip.Visibility = allLockedDown ? ViewStates.Invisible : ViewStates.Visible;
            butPostTrip.Click += (sender, args) =>
            {
                if (shouldBailIfNoTruck())
                    return;

                HomeActivity.NavigateTo<PostTripFragment>((HomeActivity)Activity, HomeActivity.PostTripTag);
            };
            butPostTrip.Dispose();

            layoutStatusBars = View.FindViewById<ViewGroup>(Resource.Id.layoutStatusBars);
            layoutDrivingRemaining = View.FindViewById<ViewGroup>(Resource.Id.layoutDrivingRemaining);
            layoutRestCountUp = View.FindViewById<ViewGroup>(Resource.Id.layoutRestCountUp);
            txtAvailableHeading = View.FindViewById<TextView>(Resource.Id.txtAvailableHeading);
            
            // Audit results reach this screen only through this event. OnDestroyView removes the
            // handler.
            CurrentStatusController.AuditCompleted += CurrentStatusControllerOnAuditCompleted;

            // Initial display values for the first driving mini bar before any limits arrive.
            // showDrivingLimits later overwrites its text when limits are loaded.
            var driving = View.FindViewById<AvailableProgress>(Resource.Id.driving1);
            driving.Max = 100;
            driving.Indeterminate = false;
            driving.Progress = 30;
            driving.Text = "Break";
            driving.TextColor = Color.White;
            driving.TextSize = 20;

            WaitingLayout = View.FindViewById<LinearLayout>(Resource.Id.linearLayoutWaiting);
            WaitingProgressView = View.FindViewById<ProgressBar>(Resource.Id.progressBarWaiting);

            // Builds a PDF driver log for a fixed day parsed from a literal, not the current day.
            // The file goes under a fixed name at the root of external storage.
            txtAvailableHeading.Click += (sender, args) =>
            {
                PdfLogMaker logMaker = new PdfLogMaker();
                DriversDailyLog pdfLog = new DriversDailyLog();

                DateTime day = DateTime.Parse("05/11/2017");
                var model = HomeScreenController.GetCertifyDisplayData(day);

                pdfLog.CarrierNumber = HomeScreenModel.CarrierNumber;
                pdfLog.CarrierInfo = HomeScreenModel.CarrierInfo();
                pdfLog.HomeTerminalInfo = HomeScreenModel.HomeTerminalInfo();
                // The name is assembled as "Last, First Middle Suffix" with single spaces, even
                // when the middle name or suffix is empty.
                pdfLog.DriverName = HomeScreenModel.Driver.LastName + ", " +
                    HomeScreenModel.Driver.FirstName + " " +
                    HomeScreenModel.Driver.MiddleName + " " +
                    HomeScreenModel.Driver.Suffix;
                pdfLog.DriverIdNumber = HomeScreenModel.Driver.EmployeeNumber;

                pdfLog.CoDriverList = model.CoDrivers;

                pdfLog.TractorList = model.Tractors;
                pdfLog.TrailerList = model.Trailers;
                pdfLog.ShippingDocList = model.ShipDocs;

                // gather moments within day + prior one
                var betweenDates = OpenNETCF.IoC.RootWorkItem.Instance.Services.Get<DutyGridController>().History.ItemsInRangeWithFirstPrior(
                    CurrentTime.UtcToLocal(day, HomeScreenModel.Timezone),
                    CurrentTime.UtcToLocal(day.AddDays(1), HomeScreenModel.Timezone));
                pdfLog.BreadcrumbTrail = HomeScreenModel.Flux.Trail;
                pdfLog.DutyMoments.Add(betweenDates);
                // Day, timezone, offset, miles and duty totals complete the fields passed to
                // BuildPdfLog.
                pdfLog.Day = day;
                pdfLog.Timezone = HomeScreenModel.Timezone;
                pdfLog.TimezoneOffsetFromUtc = model.TimeZoneOffset;
                pdfLog.DistanceDriven = model.Miles;
                pdfLog.DutyTotals = model.DutyTotals;

                string publicDocs = Android.OS.Environment.ExternalStorageDirectory.AbsolutePath;
                // The same path is used on every click.
                string path = System.IO.Path.Combine(publicDocs, "Log-05-11-2017.pdf");
                logMaker.BuildPdfLog(pdfLog, path);
            };


            // The 250 ms interval is replaced by 60000 in the audit-completed handler before the
            // timer is first started, so it never ticks at a quarter second.
            EveryMinuteTimer = new System.Timers.Timer();
            EveryMinuteTimer.Elapsed += EveryMinuteTimerOnElapsed;
            EveryMinuteTimer.Interval = 250; // 1/4 of a second

            EverySecondTimer = new System.Timers.Timer();
            EverySecondTimer.Elapsed += EverySecondTimer_Elapsed;
            EverySecondTimer.Interval = 1000;
            // Starts at once. RefreshScreen returns early until a Model is present.
            EverySecondTimer.Start();

            var arguments = Arguments;

            // Arguments may be null when the fragment was created without a bundle; only the
            // presence of the key sets UltimateDestination.
            if (arguments != null && arguments.ContainsKey("ultimatedestination"))
            {
                UltimateDestination = arguments.GetString("ultimatedestination");
            }

            return View;
        }

        /// <summary>
        /// Replaces the notification list and shows the first entry, or hides the strip when the
        /// list is empty.
        /// </summary>
        private void NotificationService_Notify(object sender, NotificationEventArgs e)
        {
            this.Activity.RunOnUiThread(() =>
            {
                Notifications = e.Notifications;
                if (Notifications.Count == 0)
                {
                    layoutNotifications.Visibility = ViewStates.Invisible;
                    return;
                }
                layoutNotifications.Visibility = ViewStates.Visible;
                // Resetting to 0 keeps the index valid when the new list is shorter than the old
                // one.
                ActiveNotification = 0;
                NotificationLabel.Text = Notifications[ActiveNotification].Description;
                ShowNotificationNavigationButtons();
            });
        }

        /// <summary>
        /// Shows arrows by position. With 3 notifications: index 0 shows only the right arrow,
        /// index 2 only the left, and index 1 both. With a single notification neither arrow shows
        /// and the label keeps the text written by Notify.
        /// </summary>
        private void ShowNotificationNavigationButtons()
        {
            // The arrows are null until OnCreateView has run, so calls before then return early.
            if(NotificationRightArrow == null) return;

            NotificationLeftArrow.Visibility = ViewStates.Invisible;
            NotificationRightArrow.Visibility = ViewStates.Invisible;
            if (Notifications.Count > 1)
            {
                if (ActiveNotification == 0)
                    NotificationRightArrow.Visibility = ViewStates.Visible;
                else if (ActiveNotification == Notifications.Count -1)
                    NotificationLeftArrow.Visibility = ViewStates.Visible;
                else
                {
                    NotificationRightArrow.Visibility = ViewStates.Visible;
                    NotificationLeftArrow.Visibility = ViewStates.Visible;
                }
                NotificationLabel.Text = Notifications[ActiveNotification].Description;
            }
            // The tag is set for any count, so even a single notification stays clickable.
            NotificationLabel.Tag = Notifications[ActiveNotification].Destination;
        }

        /// <summary>
        /// System.Timers raises Elapsed on a pool thread, so the refresh is posted to the UI
        /// thread.
        /// </summary>
        private void EverySecondTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            this.Activity.RunOnUiThread(() =>
            {
                RefreshScreen("EverySecondElapsed");
            });
        }

        private void Current_ScoutCommunicateComplete(object sender, EventArgs e)
        {
            this.Activity.RunOnUiThread(() =>
            {
                RefreshScreen("scout comm complete");
            });
        }

        /// <summary>
        /// Undoes every subscription made in OnCreateView and the audit event. It also stops,
        /// disposes and nulls both timers.
        /// </summary>
        public override void OnDestroyView()
        {
            base.OnDestroyView();

            var dataLoadService =
                OpenNETCF.IoC.RootWorkItem.Instance.Services.Get<DataLoadService>();

            dataLoadService.DataLoadRequested -= dataLoadService_DataLoadRequested;
            dataLoadService.DataLoadCompleted -= dataLoadService_DataLoadCompleted;

            CurrentStatusController.AuditCompleted -= CurrentStatusControllerOnAuditCompleted;

            OpenNETCF.IoC.RootWorkItem.Instance.Services.Get<NotificationService>().Notify -= NotificationService_Notify;
            
            // Nulling lets the null checks in EveryMinuteTimerOnElapsed and the audit-completed
            // handler skip callbacks already queued on the UI thread.
            if (EveryMinuteTimer != null)
            {
                EveryMinuteTimer.Stop();
                EveryMinuteTimer.Dispose();
                EveryMinuteTimer = null;
            }

            if (EverySecondTimer != null)
            {
                EverySecondTimer.Stop();
                EverySecondTimer.Dispose();
                EverySecondTimer = null;
            }

            App.Current.ScoutCommunicateComplete -= Current_ScoutCommunicateComplete;
        }
        
        // Called when the fragment is no longer active.
        public override void OnPause()
        {
            // The minute timer is not restarted in OnResume; only the next completed audit rearms
            // it.
            EverySecondTimer.Stop();
            EveryMinuteTimer.Stop();
            base.OnPause();
        }

        public override void OnResume()
        {
            base.OnResume();

            // Each resume returns to flipper child 0, the waiting state. The status panes stay
            // hidden until a completed audit finds the data loaded.
            MainViewFlipper = View.FindViewById<ViewFlipper>(Resource.Id.MainViewFlipper);
            MainViewFlipper.DisplayedChild = 0;

            layoutDrivingRemaining = View.FindViewById<ViewGroup>(Resource.Id.layoutDrivingRemaining);
            layoutRestCountUp = View.FindViewById<ViewGroup>(Resource.Id.layoutRestCountUp);
            WaitingLayout = View.FindViewById<LinearLayout>(Resource.Id.linearLayoutWaiting);

            layoutDrivingRemaining.Visibility = ViewStates.Gone;
            layoutRestCountUp.Visibility = ViewStates.Gone;
            WaitingLayout.Visibility = ViewStates.Visible;

            // Buttons are refreshed from the controller before the audit, so they reflect the last
            // known state (or the dimmed default) while waiting.
            CurrentStatusController.UpdateButtons();
            updateStatusButtons();

            // The sign-in redirect returns early, so neither the audit nor the one-second timer
            // starts on this resume.
            if (!string.IsNullOrEmpty(UltimateDestination) && UltimateDestination.ToUpper() == "SIGNIN")
            {
                UltimateDestination = null;
                HomeActivity.NavigateTo<SignInFragment>((HomeActivity)Activity, HomeActivity.SignInTag);
                return;
            }

            // The flag is set just before Audit; the completion event then drives the screen
            // update and rearms the minute timer.
            HomeScreenController.NowAuditRun = true;
            HomeScreenController.Audit(CurrentTime.UtcNow, true, true, false);

            EverySecondTimer.Start();
        }

        /// <summary>
        /// True when the tapped button is dimmed.
        /// </summary>
        private bool shouldBail(StatusButton sender)
        {
            return sender.IsDimmed;
        }

        /// <summary>
        /// True while the model reports the driver as the current pilot.
        /// </summary>
        private bool shouldBailIfPiloting()
        {
            return HomeScreenModel.IsCurrentPilot();
        }

        /// <summary>
        /// True when no current truck number is set.
        /// </summary>
        private bool shouldBailIfNoTruck()
        {
            return string.IsNullOrEmpty(HomeScreenController.CurrentTruckNumber);
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            // do not add anything here -- it's shared actionbar
        }

        public override void OnViewStateRestored(Bundle savedInstanceState)
        {
            base.OnViewStateRestored(savedInstanceState);
            // used for refreshing the view when the fragment
            // is recreated on configuration changes
            RefreshScreen("OnViewStateRestored()");
        }

        /// <summary>
        /// Looked up from MvcManager on every access rather than cached.
        /// </summary>
        public HomeScreenController HomeScreenController
        {
            get
            {
                return (HomeScreenController)MvcManager.Instance.
                       GetController<HomeScreenModel>();
            }
        }

        /// <summary>
        /// Read through HomeScreenController on each access.
        /// </summary>
        public HomeScreenModel HomeScreenModel
        {
            get
            {
                return HomeScreenController.Model;
            }
        }

        public CurrentStatusController CurrentStatusController
        {
            get
            {
                return (CurrentStatusController)Controller;
            }
        }

        private void dataLoadService_DataLoadRequested(object sender, DataLoadEventArgs e)
        {
        }

        /// <summary>
        /// DataLoaded gates both the flipper switch in the audit handler and any drawing in
        /// showDrivingLimits.
        /// </summary>
        private void dataLoadService_DataLoadCompleted(object sender, DataLoadEventArgs e)
        {
            HomeScreenModel.DataLoaded = true;
        }

        /// <summary>
        /// Runs after each audit. It refreshes the screen, reveals the status panes once data is
        /// loaded, redraws the bars, runs the controller's signature, unassigned-driving and
        /// licence checks, and rearms the minute timer.
        /// </summary>
        private void CurrentStatusControllerOnAuditCompleted(object sender, AuditEventArgs e)
        {
            this.Activity.RunOnUiThread(() =>
            {
                // Falls back to the registered CurrentStatusModel controller when this view has no
                // Model yet.
                if (Model == null)
                {
                    CurrentStatusController c =
                        MvcManager.Instance.GetController<CurrentStatusModel>() as CurrentStatusController;

                    Model = c.Model;
                }

                AppHelperBase.Logger.Debug(logTag, "View.AuditComplete() Started..");

                RefreshScreen("AuditComplete");

                // Records the last stage reached so the error log names where an exception
                // occurred. After an exception the remaining stages are skipped, but the timer is
                // still rearmed below.
                int step = 1;
                try
                {
                    if(HomeScreenModel.DataLoaded)
                    {       

                        step = 2;        
                        // Child 1 holds the status panes. OnResume sets child 0 again.
                        MainViewFlipper.DisplayedChild = 1;

                        step = 3;
                        layoutDrivingRemaining = View.FindViewById<ViewGroup>(Resource.Id.layoutDrivingRemaining);
                        layoutDrivingRemaining.Visibility = ViewStates.Visible;

                        step = 4;
                        layoutRestCountUp = View.FindViewById<ViewGroup>(Resource.Id.layoutRestCountUp);
                        layoutRestCountUp.Visibility = ViewStates.Visible;

                        step = 5;
                        WaitingLayout.Visibility = ViewStates.Gone;
                    }
                    step = 6;        
                    updateStatusButtons();

                    step = 7;
                    showDrivingLimits(Model.DrivingLimits);

                    step = 8;
                    showRestTargets(Model.RestTargets);

                    step = 9;
                    var layoutCurrentStatusSpacer = View.FindViewById<LinearLayout>(Resource.Id.layoutCurrentStatusSpacer);

                    step = 10;
                    layoutCurrentStatusSpacer.Visibility = ViewStates.Visible;

                    step = 11;        
                    HomeScreenController.CheckForMissingSignatures(); 

                    step = 12;
                    HomeScreenController.CheckForUnassignedDriving(); 

                    step = 14;
                    HomeScreenController.CheckForMissingDriversLicense();
                }
                catch (Exception ex)
                {
                    AppHelperBase.Logger.Error(logTag, "ERROR IN AuditComplete() at step " + step + ": " + ex.Message);
                }
                // Rearms the one-shot minute audit. The timer is null after OnDestroyView.
                if (EveryMinuteTimer != null)
                {
                    EveryMinuteTimer.Interval = 60000;
                    EveryMinuteTimer.Start();
                }

                AppHelperBase.Logger.Debug(logTag, "View.AuditComplete() Ended..");
            });
        }

        /// <summary>
        /// Stops the timer, reruns the audit and refreshes the screen. The next audit completion
        /// rearms the timer. Exceptions are swallowed, so if no completion event follows, the
        /// minute chain stays stopped until another audit completes.
        /// </summary>
        private void EveryMinuteTimerOnElapsed(object sender, ElapsedEventArgs elapsedEventArgs)
        {
            this.Activity.RunOnUiThread(() =>
            {
                // Skips a callback queued before OnDestroyView nulled the timer.
                if (EveryMinuteTimer == null) return;

                try
                {
                    EveryMinuteTimer.Stop();

                    HomeScreenController.NowAuditRun = true;
                    HomeScreenController.Audit(CurrentTime.UtcNow, true, true, false);

                    RefreshScreen("timer_Tick");
                }
                catch (Exception)
                {
                }
            });
        }

        /// <summary>
        /// Applies button states as soon as the activity exists, using the dimmed default if the
        /// model is not yet available.
        /// </summary>
        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);

            updateStatusButtons();
        }    

        /// <summary>
        /// Uses the fragment's current View, which is null before OnCreateView or after the view is
        /// destroyed; the overload then returns without doing anything.
        /// </summary>
        public void RefreshScreen(string from)
        {
            RefreshScreen(from, View);
        }

        /// <summary>
        /// Asks the controller to update the model, then redraws the buttons and both sets of bars.
        /// `from` is a caller label passed to Update.
        /// </summary>
        public void RefreshScreen(string from, View view)
        {
            if (view == null) return;

            int step = 1;

            var layoutStatusBars = view.FindViewById<ViewGroup>(Resource.Id.layoutStatusBars);
            var layoutCurrentStatusSpacer = view.FindViewById<LinearLayout>(Resource.Id.layoutCurrentStatusSpacer);

            try
            {
                step = 2;
                // Returning here also skips the spacer line after the catch, so the spacer stays
                // as it was while there is no Model.
                if (Model == null)
                {
                    return;
                }

                if (CurrentStatusController != null)
                {
                    step = 4;        
                    layoutStatusBars.Visibility = ViewStates.Visible;

                    step = 5;
                    // The model is updated before any redraw, so the buttons and bars read fresh
                    // values.
                    CurrentStatusController.Update(from);

                    step = 3;
                    updateStatusButtons();

                    step = 6;        
                    if (Model.DrivingLimits != null)
                    {
                        showDrivingLimits(Model.DrivingLimits);
                    }

                    step = 7;
                    if (Model.RestTargets != null)
                    {
                        showRestTargets(Model.RestTargets);
                    }
                }
            }
            catch (Exception ex)
            {
                // The step number is sent as a string with the error report, and the spacer is
                // still made visible.
                AppHelperBase.ErrorReporter.Send(ex, new List<string>(), step.ToString());
                layoutCurrentStatusSpacer.Visibility = ViewStates.Visible;
            }
            layoutCurrentStatusSpacer.Visibility = ViewStates.Visible;
        }
        
        /// <summary>
        /// Applies one ButtonState to each of the eight buttons.
        /// </summary>
        private void updateStatusButtons()
        {

            // Without states, all eight buttons are dimmed and unselected. Because shouldBail
            // reads IsDimmed, driving and personal-use clicks are ignored until states arrive.
            if (Model == null || Model.ButtonStates == null)
            {
                ButtonState buttonState = new ButtonState()
                {
                    IsDimmed = true,
                    IsSelected = false
                };
                
                configButton(Resource.Id.btnOffDuty, buttonState);
                configButton(Resource.Id.btnSleeper, buttonState);
                configButton(Resource.Id.btnAllowDriving, buttonState);
                configButton(Resource.Id.btnCertify, buttonState);
                configButton(Resource.Id.btnOnDuty, buttonState);
                configButton(Resource.Id.btnAddNote, buttonState);
                configButton(Resource.Id.btnPostTrip, buttonState);
                configButton(Resource.Id.btnPreTrip, buttonState);
            }
            else
            {
                // The add-note button takes the PersonalUse state, and the allow-driving button
                // takes the Driving state.
                configButton(Resource.Id.btnOffDuty, Model.ButtonStates[buttonNames.OffDuty]);
                configButton(Resource.Id.btnSleeper, Model.ButtonStates[buttonNames.Sleeper]);
                configButton(Resource.Id.btnAllowDriving, Model.ButtonStates[buttonNames.Driving]);
                configButton(Resource.Id.btnCertify, Model.ButtonStates[buttonNames.Certify]);
                configButton(Resource.Id.btnOnDuty, Model.ButtonStates[buttonNames.OnDuty]);
                configButton(Resource.Id.btnAddNote, Model.ButtonStates[buttonNames.PersonalUse]);
                configButton(Resource.Id.btnPostTrip, Model.ButtonStates[buttonNames.PostTrip]);
                configButton(Resource.Id.btnPreTrip, Model.ButtonStates[buttonNames.PreTrip]);
            }
        }

        /// <summary>
        /// Copies selection, visibility and dimming onto the button found by id, then releases the
        /// wrapper even if a property set threw.
        /// </summary>
        private void configButton(int buttonId, ButtonState buttonState)
        {
            var btn = View.FindViewById<StatusButton>(buttonId);

            try
            {
                btn.IsChecked = buttonState.IsSelected;

                // Gone removes the button from layout entirely instead of leaving a blank gap.
                btn.Visibility = buttonState.IsVisible ? ViewStates.Visible : ViewStates.Gone;
                btn.IsDimmed = buttonState.IsDimmed;
            }
            catch (Exception ex)
            {
                // Failures are reported with a "Debugging" tag; btn is still disposed below.
                AppHelperBase.ErrorReporter.Send(ex, new List<string>() { "Debugging" });
            }

            btn.Dispose();
        }

        /// <summary>
        /// Fills one mini bar per driving limit and updates the headings and main driving progress
        /// bar. Nothing is drawn until DataLoaded is set.
        /// </summary>
        private void showDrivingLimits(List<HosRule> drivingLimits)
        {
            if (drivingLimits == null) return;
            if (!HomeScreenModel.DataLoaded) return;

            // All bars are hidden first, so slots past the current number of limits stay hidden.
            foreach (var minibar in drivingLimitMiniBars)
                minibar.Visibility = ViewStates.Gone;

            Model.Current = CurrentTime.UtcNow;

            // A single past timestamp marks every bar Bad. For example, with limits expiring in 20
            // and -5 minutes, both bars show Bad.
            bool expired = false;
            for (int i = 0; i < drivingLimits.Count; i++)
            {
                if (drivingLimits[i].Timestamp < Model.Current) expired = true;
            }

            // The list holds five bars, so this relies on there being at most five limits. A sixth
            // would throw, and the exception lands in the caller's catch.
            for (int i = 0; i < drivingLimits.Count; i++)
            {
                drivingLimitMiniBars[i].Maximum = drivingLimits[i].Limit;
                drivingLimitMiniBars[i].Text = drivingLimits[i].Rule;
                drivingLimitMiniBars[i].ExpiresUtc = drivingLimits[i].Timestamp;
                drivingLimitMiniBars[i].CurrentUtc = Model.Current;
                drivingLimitMiniBars[i].Visibility = ViewStates.Visible;
                drivingLimitMiniBars[i].Status = expired ? ProgressStatus.Bad : ProgressStatus.Neutral;

            }

            // Found again on each call rather than relying on the field set in OnCreateView.
            txtAvailableHeading = View.FindViewById<TextView>(Resource.Id.txtAvailableHeading);
            txtAvailableHeading.Text = Model.MainDrivingLimit;

            var txtAvailableSubHeading = View.FindViewById<TextView>(Resource.Id.txtAvailableSubHeading);
            txtAvailableSubHeading.Text = Model.MainDrivingLimitSubHeading;
            txtAvailableSubHeading.Visibility = ViewStates.Visible;
            txtAvailableSubHeading.Dispose();

            // The main driving bar is updated only when a smallest limit exists; otherwise it
            // keeps its previous values.
            if (Model.SmallestDrivingLimit != null)
            {
                var drivingRemaining = View.FindViewById<AvailableProgress>(Resource.Id.availableDrivingProgress);
                drivingRemaining.Maximum = Model.SmallestDrivingLimit.Limit;
                drivingRemaining.ExpiresUtc = Model.SmallestDrivingLimit.Timestamp;
                drivingRemaining.CurrentUtc = Model.Current;
                drivingRemaining.Dispose();
            }
        }

        /// <summary>
        /// Fills one mini bar per rest target and drives the main rest bar from the target that
        /// completes soonest in the future.
        /// </summary>
        private void showRestTargets(List<RestTarget> restTargets)
        {
            if (restTargets == null) return;
            Model.Current = CurrentTime.UtcNow;
            var layoutRestCountUp = View.FindViewById<LinearLayout>(Resource.Id.layoutRestCountUp);
            // ShowRestDetails shows or collapses the whole rest count-up area.
            layoutRestCountUp.Visibility = Model.ShowRestDetails ? ViewStates.Visible : ViewStates.Gone;

            foreach (var minibar in restMiniBars)
                minibar.Visibility = ViewStates.Gone;

            // The search starts at DateTime.MaxValue with index -1, so any future completion time
            // replaces them.
            DateTime min = DateTime.MaxValue;
            int minIdx = -1;
            for (int i = 0; i < restTargets.Count; i++)
            {
                restMiniBars[i].Text = restTargets[i].Caption;
                restMiniBars[i].Target = restTargets[i].CompleteAtUtc;
                restMiniBars[i].RestStarted = restTargets[i].RestStartedAtUtc;
                restMiniBars[i].Current = Model.Current;
                restMiniBars[i].Visibility = ViewStates.Visible;
                // Past targets are skipped. With completions at now+10, now-5 and now+30 minutes,
                // index 0 is chosen.
                if (restTargets[i].CompleteAtUtc > CurrentTime.UtcNow && restTargets[i].CompleteAtUtc < min)
                {
                    min = restTargets[i].CompleteAtUtc;
                    minIdx = i;
                }
            }

            var layoutMiniRestBars = View.FindViewById<LinearLayout>(Resource.Id.layoutMiniRestBars);
            // Invisible keeps the space reserved for the mini rest bars when they are hidden.
            layoutMiniRestBars.Visibility = Model.MiniRestBarsVisible ? ViewStates.Visible : ViewStates.Invisible;
            layoutMiniRestBars.Dispose();

            var txtWorkOrBreakHeader = View.FindViewById<TextView>(Resource.Id.txtWorkOrBreakHeader);
            txtWorkOrBreakHeader.Text = Model.MainRestTargetHeading;
            txtWorkOrBreakHeader.Dispose();

            var txtWorkOrBreakSubheading = View.FindViewById<TextView>(Resource.Id.txtWorkOrBreakSubheading);
            txtWorkOrBreakSubheading.Text = Model.MainRestTargetSubHeading;
            txtWorkOrBreakSubheading.Visibility = ViewStates.Visible;
            txtWorkOrBreakSubheading.Dispose();

            var progressBarWork = View.FindViewById<RestProgress>(Resource.Id.progressBarWork);
            progressBarWork.Enabled = true;
            progressBarWork.Indeterminate = false;
            // When no target lies in the future, the main bar keeps its previous text and times.
            if (minIdx > -1)
            {
                progressBarWork.Text = restTargets[minIdx].Caption;
                progressBarWork.Target = restTargets[minIdx].CompleteAtUtc;
                progressBarWork.RestStarted = restTargets[minIdx].RestStartedAtUtc;
                progressBarWork.Current = Model.Current;
                progressBarWork.Refresh();
            }
            progressBarWork.Dispose();
            layoutRestCountUp.Dispose();
        }

        /// <summary>
        /// Collects the five driving mini bars in fixed id order; list index 0 is driving1.
        /// </summary>
        private List<AvailableProgress> BuildListOfDrivingLimitMinibars(View view)
        {
            var minibars = new List<AvailableProgress>();
            var minibar = view.FindViewById<AvailableProgress>(Resource.Id.driving1);
            minibars.Add(minibar);
            minibar = view.FindViewById<AvailableProgress>(Resource.Id.driving2);
            minibars.Add(minibar);
            minibar = view.FindViewById<AvailableProgress>(Resource.Id.driving3);
            minibars.Add(minibar);
            minibar = view.FindViewById<AvailableProgress>(Resource.Id.driving4);
            minibars.Add(minibar);
            minibar = view.FindViewById<AvailableProgress>(Resource.Id.driving5);
            minibars.Add(minibar);
            return minibars;
        }

        /// <summary>
        /// Collects the five rest mini bars in fixed id order; list index 0 is rest1.
        /// </summary>
        private List<RestProgress> BuildListOfRestTargetMiniBars(View view)
        {
            var restMiniBars = new List<RestProgress>();
            var restMiniBar = view.FindViewById<RestProgress>(Resource.Id.rest1);
            restMiniBars.Add(restMiniBar);
            restMiniBar = view.FindViewById<RestProgress>(Resource.Id.rest2);
            restMiniBars.Add(restMiniBar);
            restMiniBar = view.FindViewById<RestProgress>(Resource.Id.rest3);
            restMiniBars.Add(restMiniBar);
            restMiniBar = view.FindViewById<RestProgress>(Resource.Id.rest4);
            restMiniBars.Add(restMiniBar);
            restMiniBar = view.FindViewById<RestProgress>(Resource.Id.rest5);
            restMiniBars.Add(restMiniBar);
            return restMiniBars;
        }
    }
}
