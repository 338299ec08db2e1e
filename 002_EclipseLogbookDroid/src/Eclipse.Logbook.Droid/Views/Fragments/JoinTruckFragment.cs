/*
 * Lets a driver join or release a truck after entering their password again, and can first submit
 * pending data to the server. A ViewFlipper holds two pages: index 0 is the submit page and index
 * 1 is the join/release page. OnResume picks the page and the OK button mode from
 * homeScreenController.CurrentTruckNumber. OK logs in to get a person id, then either joins the
 * typed truck or releases the current one, saves the truck number and personal history, and
 * navigates to CurrentStatusFragment. Handlers are attached with -= before += so they are never
 * doubled, and they are removed in OnPause or OnDestroyView.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Eclipse.Logbook.Application;
using Eclipse.Logbook.Application.API;
using Eclipse.Logbook.Application.Controller;
using Eclipse.Logbook.Mvc.Model;
using Eclipse.Logbook.Services;
using Eclipse.Logbook.Types;
using Eclipse.Logbook.Views.Activities;
using Eclipse.Logbook.Views.DialogFragments;
using Eclipse.Mvc;
using Eclipse.Plugin.Async;
using OpenNETCF.IoC;

namespace Eclipse.Logbook.Views.Fragments
{
    
    public class JoinTruckFragment : MvcFragmentView<JoinReleaseTruckModel>
    {

        private Button okButton;
        private Button cancelButton;
        private EditText TruckNumberEdit;
        private TextView TruckNumberView;
        private EditText Password;

        private TableRow JoinTruckEditRow;
        private TableRow JoinTruckViewRow;
        private TextView JoinTruckErrorMessage;
        private TextView JoinTruckInternetRequired;

        /// <summary>
        /// Child indices in the ViewFlipper; they must match the order of the pages in the layout.
        /// </summary>
        private int pageJoinRelease = 1;
        private int pageSubmit = 0;

        private Action<bool, string> JoinReleaseAction;
        private string TruckNumber;
        private ViewFlipper ViewFlipper;
        private Button SubmitToServerButton;
        private Button TruckNotAvailableButton;

        /// <summary>
        /// Set to true after a successful join or release; nothing in this class sets it back to
        /// false.
        /// </summary>
        public bool DialogResult;

        private const string logTag = "logbook.joinTruck";

        public JoinTruckFragment()
        {
            RetainInstance = true;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override void Initialize(Dictionary<string, object> parameters)
        {
            base.Initialize(parameters);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var view = inflater.Inflate(Resource.Layout.JoinTruckFragment, null);
            // Removing before adding leaves exactly one subscription, even when OnCreateView runs
            // again on the retained instance.
            LogbookWebSession.Error -= LogbookWebSession_Error;
            LogbookWebSession.Error += LogbookWebSession_Error;

            TruckNumberEdit = view.FindViewById<EditText>(Resource.Id.TruckNumberEditText);
            TruckNumberView = view.FindViewById<TextView>(Resource.Id.TruckNumberTextView);
            Password = view.FindViewById<EditText>(Resource.Id.JoinTruckPasswordEditField);
            JoinTruckEditRow = view.FindViewById<TableRow>(Resource.Id.JoinTruckEditRow);
            JoinTruckViewRow = view.FindViewById<TableRow>(Resource.Id.JoinTruckViewRow);
            JoinTruckErrorMessage = view.FindViewById<TextView>(Resource.Id.JoinTruckError);
            JoinTruckInternetRequired = view.FindViewById<TextView>(Resource.Id.joinTruckInternetRequired);
            
            okButton = view.FindViewById<Button>(Resource.Id.JoinTruckOkButton);
            okButton.Click -= okButton_Click;
            okButton.Click += okButton_Click;
            cancelButton = view.FindViewById<Button>(Resource.Id.JoinTruckCancelButton);
            cancelButton.Click -= CancelButton_Click;
            cancelButton.Click += CancelButton_Click;

            ViewFlipper = view.FindViewById<ViewFlipper>(Resource.Id.joinTruckViewFlipper);
            SubmitToServerButton = view.FindViewById<Button>(Resource.Id.submitToServerButton);
            SubmitToServerButton.Click -= SubmitToServerButton_Click;
            SubmitToServerButton.Click += SubmitToServerButton_Click;
            TruckNotAvailableButton = view.FindViewById<Button>(Resource.Id.truckIsNotAvailableButton);
            TruckNotAvailableButton.Click -= TruckNotAvailableButton_Click;
            TruckNotAvailableButton.Click += TruckNotAvailableButton_Click;

            // The connectivity service can fire after OnDestroyView has nulled the views, so the
            // handlers check okButton first.
            InternetConnectedService.OnConnected -= InternetConnectedService_OnConnected;
            InternetConnectedService.OnConnected += InternetConnectedService_OnConnected;
            InternetConnectedService.OnDisconnected -= InternetConnectedService_OnDisconnected;
            InternetConnectedService.OnDisconnected += InternetConnectedService_OnDisconnected;

            return view;
        }

        private void TruckNotAvailableButton_Click(object sender, EventArgs e)
        {
            // Skips the submission and goes straight to the join/release page.
            ViewFlipper.DisplayedChild = pageJoinRelease;
        }

        private void SubmitToServerButton_Click(object sender, EventArgs e)
        {
            var submitPopUpFragment = new CommunicateDialogFragment(CommunicateWithScoutController.BuildCommitSessionModel(homeScreenModel.DriverId, CurrentTime.UtcNow, true));

            try
            {
                // Both callbacks switch to the join/release page. On success, it also starts a
                // server harmonize after 5 seconds and does not wait for it.
                submitPopUpFragment.ShowDialog(FragmentManager, homeScreenModel.RegulatoryAuthority,
                    homeScreenModel.CarrierNumber, "NOTAVALIDSERIAL", 
                    s =>
                    {
                        // The continuation runs on a thread-pool thread, so the page switch is
                        // posted separately through RunOnUiThread.
                        Task.Delay(5000).ContinueWith(_ =>
                        {
                            homeScreenController.TryHarmonizeWithServer(() => { }).GetAsync();
                        });
                        Activity.RunOnUiThread(() => { ViewFlipper.DisplayedChild = pageJoinRelease; });
                    },
                    s =>
                    {
                        Activity.RunOnUiThread(() => { ViewFlipper.DisplayedChild = pageJoinRelease; });
                    }
                    );
            }
            catch (Exception ex)
            {
                AppHelperBase.Logger.Error(logTag, "Error submitting to server: " + ex.Message);
            }
        }

        void InternetConnectedService_OnDisconnected(object sender, EventArgs e)
        {
            if (okButton == null)
                return;

            okButton.Enabled = false;
            // Offline shows the notice in errorLevel colour with OK disabled; online switches it
            // to warningLevel with OK enabled.
            JoinTruckInternetRequired.SetTextColor(Resources.GetColor(Resource.Color.errorLevel));
        }

        void InternetConnectedService_OnConnected(object sender, EventArgs e)
        {
            if (okButton == null)
                return;

            okButton.Enabled = true;
            JoinTruckInternetRequired.SetTextColor(Resources.GetColor(Resource.Color.warningLevel));
        }

        /// <summary>
        /// Shows the session exception's message in the error label.
        /// </summary>
        void LogbookWebSession_Error(Exception ex)
        {
            JoinTruckErrorMessage.Text = ex.Message;
            JoinTruckErrorMessage.Visibility = ViewStates.Visible;
        }

        /// <summary>
        /// Unsubscribes from the service and session events first, so no callback reaches views
        /// that are being disposed. Then each view is disposed and nulled, and its click handler is
        /// removed.
        /// </summary>
        public override void OnDestroyView()
        {
            InternetConnectedService.OnConnected -= InternetConnectedService_OnConnected;
            InternetConnectedService.OnDisconnected -= InternetConnectedService_OnDisconnected;
            LogbookWebSession.Error -= LogbookWebSession_Error;

            if (ViewFlipper != null)
            {
                ViewFlipper.Dispose();
                ViewFlipper = null;
            }

            if (SubmitToServerButton != null)
            {
                SubmitToServerButton.Click -= SubmitToServerButton_Click;
                SubmitToServerButton.Dispose();
                SubmitToServerButton = null;
            }

            if (TruckNotAvailableButton != null)
            {
                TruckNotAvailableButton.Click -= TruckNotAvailableButton_Click;
                TruckNotAvailableButton.Dispose();
                TruckNotAvailableButton = null;
            }

            if (okButton != null)
            {
                okButton.Click -= okButton_Click;
                okButton.Dispose();
                okButton = null;
            }

            if (cancelButton != null)
            {
                cancelButton.Click -= CancelButton_Click;
                cancelButton.Dispose();
                cancelButton = null;
            }

            if (TruckNumberEdit != null)
            {
                TruckNumberEdit.Dispose();
                TruckNumberEdit = null;
            }

            if (TruckNumberView != null)
            {
                TruckNumberView.Dispose();
                TruckNumberView = null;
            }

            if (Password != null)
            {
                Password.Dispose();
                Password = null;
            }

            if (JoinTruckEditRow != null)
            {
                JoinTruckEditRow.Dispose();
                JoinTruckEditRow = null;
            }

            if (JoinTruckViewRow != null)
            {
                JoinTruckViewRow.Dispose();
                JoinTruckViewRow = null;
            }

            if (JoinTruckErrorMessage != null)
            {
                JoinTruckErrorMessage.Dispose();
                JoinTruckErrorMessage = null;
            }

            if (JoinTruckInternetRequired != null)
            {
                JoinTruckInternetRequired.Dispose();
                JoinTruckInternetRequired = null;
            }

            base.OnDestroyView();
        }

        public override void OnResume()
        {
             // Asks for a fresh connectivity check before the layout is set up for this resume.
             RootWorkItem.Services.Get<InternetConnectedService>().UpdateNow();

            // Re-attached here because OnPause removes it; errors raised while paused are not
            // shown.
            LogbookWebSession.Error -= LogbookWebSession_Error;
            LogbookWebSession.Error += LogbookWebSession_Error;

            // For example, CurrentTruckNumber "123" gives the submit page in release mode, while
            // null or "" gives the join page with an empty truck box.
            var showSubmitLayout = !string.IsNullOrEmpty(homeScreenController.CurrentTruckNumber);

            TruckNumber = homeScreenController.CurrentTruckNumber;

            if (showSubmitLayout)
            {
                ViewFlipper.DisplayedChild = pageSubmit;
                JoinTruckEditRow.Visibility = ViewStates.Gone;
                JoinTruckViewRow.Visibility = ViewStates.Visible;

                okButton.Text = "Release Truck";
                TruckNumberView.Text = TruckNumber;
            }
            else
            {
                
                ViewFlipper.DisplayedChild = pageJoinRelease;
                JoinTruckEditRow.Visibility = ViewStates.Visible;
                JoinTruckViewRow.Visibility = ViewStates.Gone;

                okButton.Text = "Join Truck";
                TruckNumberEdit.Text = TruckNumber;
            }

            base.OnResume();
        }

        public override void OnPause()
        {

            LogbookWebSession.Error -= LogbookWebSession_Error;
            base.OnPause();
        }

        private JoinReleaseTruckController JoinReleaseTruckController
        {
            // The MVC base class supplies Controller; it is cast to the join/release controller.
            get { return (JoinReleaseTruckController)Controller; }
        }

        HomeScreenController homeScreenController
        {
            // Resolved through MvcManager on every read; it is not cached.
            get { return (HomeScreenController)MvcManager.Instance.GetController<HomeScreenModel>(); }
        }

        HomeScreenModel homeScreenModel
        {
            get
            {
                return homeScreenController.Model;
            }
        }

        SendServerFluxController SendServerFluxController
        {
            get
            {
                return (SendServerFluxController)MvcManager.Instance.GetController<SendServerFluxModel>();
            }
        }

        bool IsJoinedToAnyTruck(int personId)
        {
            return JoinReleaseTruckController.IsJoinedToAnyTruck(personId).Execute();
        }

        async void okButton_Click(object sender, EventArgs e)
        {
            // Disabled to block repeated taps while the request runs; the finally block turns it
            // back on.
            okButton.Enabled = false;
            // A blank or whitespace-only password is rejected here, without calling Login.
            if (string.IsNullOrWhiteSpace(Password.Text))
            {
                JoinTruckErrorMessage.Text = "Unable to login. Please check your password and try again";
                JoinTruckErrorMessage.Visibility = ViewStates.Visible;
                okButton.Enabled = true;
                return;
            }

            try
            {
                JoinTruckErrorMessage.Visibility = ViewStates.Invisible;

                var personId = JoinReleaseTruckController.Login(homeScreenModel.Driver.CompanyAuthority, homeScreenModel.Driver.CompanyPublicNumber,
 homeScreenModel.Driver.EmployeeNumber, Password.Text).Execute();

                // A person id of 0 is treated as a failed login.
                if (personId == 0)
                {
                    JoinTruckErrorMessage.Text = "Unable to login. Please check your password and try again";
                    JoinTruckErrorMessage.Visibility = ViewStates.Visible;
                    okButton.Enabled = true;
                    return;
                }
                // Join or release is decided by the controller's check for this person, not by the
                // truck number that chose the layout in OnResume.
                if (!IsJoinedToAnyTruck(personId))
                {
                    var truckModel = JoinReleaseTruckController.FindTruck(TruckNumberEdit.Text).Execute();
                    if(truckModel == null)
                    {
                        JoinTruckErrorMessage.Text = "Truck [" + TruckNumberEdit.Text + "] is not provisioned by your company. Please try a different truck number or contact technical support.";
                        JoinTruckErrorMessage.Visibility = ViewStates.Visible;
                        // Stops here with the error shown; the finally block still re-enables OK.
                        return;
                    }
                    var truckId = truckModel.Id.ToString();

                    // Both conditions must hold: the join result must be non-null, and the found
                    // truck's Number must equal the typed text exactly. For example, typing "12"
                    // for a truck numbered "012" shows the error.
                    if (JoinReleaseTruckController.JoinTruck(personId, truckId, TruckNumberEdit.Text).Execute() != null &&
                        truckModel.Number == TruckNumberEdit.Text)
                    {
                        JoinReleaseTruckController.SaveTruckNumber(truckModel.Number);
                        var  history = JoinReleaseTruckController.DownloadPersonalHistory(homeScreenModel.Driver.DriverGlobalId, 
                            personId, TruckNumberEdit.Text).Execute();
                        JoinReleaseTruckController.SavePersonalHistory(history, homeScreenModel.Driver.DriverGlobalId);
                        DialogResult = true;
                        // Clears Flux before the home data reload, so the reload starts from an
                        // empty list.
                        homeScreenModel.Flux.Clear();
                        homeScreenController.LoadData(true, true, "JoinTruck");

                        HomeActivity.NavigateTo<CurrentStatusFragment>(
                            (HomeActivity)Activity,
                            HomeActivity.CurrentStatusTag);
                    }
                    else
                    {
                        JoinTruckErrorMessage.Text = "Unable to join to truck [" + TruckNumberEdit.Text + "]. Check the truck number and make sure that the truck is provisioned by your company";
                        JoinTruckErrorMessage.Visibility = ViewStates.Visible;
                    }
                }
                else
                {
                    if (JoinReleaseTruckController.ReleaseTruck(personId).Execute())
                    {
                        // Saves an empty number to record that no truck is held. History is then
                        // downloaded for the truck shown in TruckNumberView.
                        JoinReleaseTruckController.SaveTruckNumber("");
                        var history = JoinReleaseTruckController.DownloadPersonalHistory(homeScreenModel.Driver.DriverGlobalId, 
                            personId, TruckNumberView.Text).Execute();
                        JoinReleaseTruckController.SavePersonalHistory(history, homeScreenModel.Driver.DriverGlobalId);
                        DialogResult = true;
                        HomeActivity.NavigateTo<CurrentStatusFragment>(
                            (HomeActivity)Activity,
                            HomeActivity.CurrentStatusTag);

                    }

                    else
                    {
                        JoinTruckErrorMessage.Visibility = ViewStates.Visible;
                        JoinTruckErrorMessage.Text = "Unable to release from truck [" + TruckNumberView.Text + "]. Check you password.";
                    }
                }
            }
            finally
            {
                // Runs on every path through the try, including the early returns and any thrown
                // exception.
                okButton.Enabled = true;
            }
        }

        private void CancelButton_Click(object sender, EventArgs e)
        {
            // Cancel opens the same submit dialog with only a success callback. It then navigates
            // away at once, without waiting for the dialog's result.
            var submitPopUpFragment = new CommunicateDialogFragment(CommunicateWithScoutController.BuildCommitSessionModel(homeScreenModel.DriverId, CurrentTime.UtcNow, true));
            submitPopUpFragment.ShowDialog(FragmentManager, homeScreenModel.RegulatoryAuthority,
                homeScreenModel.CarrierNumber, "NOTAVALIDSERIAL",
                s =>
                {
                });
            HomeActivity.NavigateTo<CurrentStatusFragment>(
               (HomeActivity)Activity,
               HomeActivity.CurrentStatusTag);
        }

    }
}
