/*
 * Lets the driver join a truck by number, or release the truck they are on, after the server
 * accepts their password. ShowDialog stores the saved truck number, the joined flag and a
 * callback. OnCreateView uses the flag to show either the editable number row or the read-only
 * one. A tap on the ok button logs in and asks the server whether the person is on any truck, then
 * runs the join or the release path. On success it saves vehicle, truck number and personal
 * history locally, dismisses, and calls the callback. While the view exists, connectivity events
 * drive the button state and web-session errors fill the error label.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Eclipse.Logbook.Application;
using Eclipse.Logbook.Application.API;
using Eclipse.Logbook.Application.Controller;
using Eclipse.Logbook.Application.Models.Vehicles;
using Eclipse.Logbook.Data;
using Eclipse.Logbook.Mvc.Model;
using Eclipse.Logbook.Services;
using Eclipse.Logbook.Types;
using Eclipse.Logbook.Views.Helpers;
using Eclipse.Logbook.Views.ListAdapters;
using Eclipse.Logbook.Views.UiControls.ListAdapters;
using Eclipse.Mvc;
using Eclipse.Plugin;
using Eclipse.Plugin.Async;
using Eclipse.Plugin.ErrorReporting;
using Newtonsoft.Json;
using OpenNETCF.IoC;
using Fragment = Android.Support.V4.App.Fragment;
using FragmentManager = Android.Support.V4.App.FragmentManager;

namespace Eclipse.Logbook.Views.DialogFragments
{
    /// <summary>
    /// The model type JoinReleaseTruckModel ties this view to the controller reached through the
    /// JoinReleaseTruckController property below.
    /// </summary>
    public class JoinTruckDialogFragment : MvcDialogFragmentView<JoinReleaseTruckModel>
    {
        /// <summary>
        /// Called after a successful join or release with the joined state as it was before the
        /// action and the truck number used; only ShowDialog sets it.
        /// </summary>
        Action<bool, string> JoinReleaseAction;
        /// <summary>
        /// Only chooses the layout mode in OnCreateView; the ok handler decides between join and
        /// release from the server's answer instead.
        /// </summary>
        bool IsJoinedToTruck;
        /// <summary>
        /// The stored truck number read in ShowDialog. It pre-fills the edit box, is shown
        /// read-only in release mode, and names the truck when releasing.
        /// </summary>
        string TruckNumber;
        Button okButton;
        Button cancelButton;
        EditText TruckNumberEdit;
        TextView TruckNumberView;
        EditText Password;
        TableRow JoinTruckEditRow;
        TableRow JoinTruckViewRow;
        TextView JoinTruckErrorMessage;
        TextView JoinTruckInternetRequired;

        const string logTag = "logbook.joinTruck";

        /// <summary>
        /// Becomes true only after a completed join or release; cancel sets it false.
        /// </summary>
        public bool DialogResult = false;

        public override void Initialize(Dictionary<string, object> parameters)
        {
            base.Initialize(parameters);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Removing the title has to be requested before the dialog's content is set, and that
            // happens after this method returns.
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            var view = inflater.Inflate(Resource.Layout.jointrucklayout, container, true);

            // Removing before adding keeps a single subscription even though OnCreateView and
            // OnResume both register this handler; the button and connectivity events below follow
            // the same pattern.
            LogbookWebSession.Error -= LogbookWebSession_Error;
            LogbookWebSession.Error += LogbookWebSession_Error;

            TruckNumberEdit = view.FindViewById<EditText>(Resource.Id.jointrucknumberedit);
            TruckNumberView = view.FindViewById<TextView>(Resource.Id.jointrucknumberview);
            Password = view.FindViewById<EditText>(Resource.Id.jointruckpassword);

            JoinTruckEditRow = view.FindViewById<TableRow>(Resource.Id.joinTruckEditRow);
            JoinTruckViewRow = view.FindViewById<TableRow>(Resource.Id.joinTruckViewRow);
            JoinTruckErrorMessage = view.FindViewById<TextView>(Resource.Id.joinTruckErrorMessage);
            JoinTruckInternetRequired = view.FindViewById<TextView>(Resource.Id.joinTruckInternetRequired);

            okButton = view.FindViewById<Button>(Resource.Id.jointruckok);
            okButton.Click -= okButton_Click;
            okButton.Click += okButton_Click;

            cancelButton = view.FindViewById<Button>(Resource.Id.jointruckcancel);
            cancelButton.Click -= CancelButton_Click;
            cancelButton.Click += CancelButton_Click;

            // In release mode the number cannot be edited and the stored number is displayed. In
            // join mode the stored number, possibly empty, pre-fills the edit box.
            if (IsJoinedToTruck)
            {
                JoinTruckEditRow.Visibility = ViewStates.Gone;
                JoinTruckViewRow.Visibility = ViewStates.Visible;

                okButton.Text = "Release Truck";
                TruckNumberView.Text = TruckNumber;
            }
            else
            {
                JoinTruckEditRow.Visibility = ViewStates.Visible;
                JoinTruckViewRow.Visibility = ViewStates.Gone;

                okButton.Text = "Join Truck";
                TruckNumberEdit.Text = TruckNumber;
            }

            InternetConnectedService.OnConnected -= InternetConnectedService_OnConnected;
            InternetConnectedService.OnConnected += InternetConnectedService_OnConnected;
            InternetConnectedService.OnDisconnected -= InternetConnectedService_OnDisconnected;
            InternetConnectedService.OnDisconnected += InternetConnectedService_OnDisconnected;

            return view;
        }

        /// <summary>
        /// When offline, the ok button is disabled and the internet-required note turns to the
        /// warning colour; the null check skips the change once OnDestroyView has cleared the
        /// fields.
        /// </summary>
        private void InternetConnectedService_OnDisconnected(object sender, EventArgs e)
        {
            if (okButton != null)
            {
                okButton.Enabled = false;
                JoinTruckInternetRequired.SetTextColor(Resources.GetColor(Resource.Color.warning_text_color));
            }
        }

        /// <summary>
        /// Reverses the offline state: the button is enabled again and the note goes back to the
        /// normal colour.
        /// </summary>
        private void InternetConnectedService_OnConnected(object sender, EventArgs e)
        {
            if (okButton != null)
            {
                okButton.Enabled = true;
                JoinTruckInternetRequired.SetTextColor(Resources.GetColor(Resource.Color.version_color));
            }
        }

        /// <summary>
        /// Shows the session's exception message in the error label; the handler is attached only
        /// from view creation or resume until pause or view destruction.
        /// </summary>
        private void LogbookWebSession_Error(Exception ex)
        {
            JoinTruckErrorMessage.Text = ex.Message;
            JoinTruckErrorMessage.Visibility = ViewStates.Visible;
        }

        /// <summary>
        /// Detaches every event handler first so that no callback touches the widgets after they
        /// are disposed, then disposes and nulls each widget reference. The null okButton is what
        /// the checks after each await in okButton_Click use to detect that the dialog has gone.
        /// </summary>
        public override void OnDestroyView()
        {
            InternetConnectedService.OnConnected -= InternetConnectedService_OnConnected;
            InternetConnectedService.OnDisconnected -= InternetConnectedService_OnDisconnected;

            LogbookWebSession.Error -= LogbookWebSession_Error;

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

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        public override void OnResume()
        {
            // Asks the connectivity service for a fresh status on each resume; only the
            // OnConnected and OnDisconnected handlers change the ok button.
            RootWorkItem.Services.Get<InternetConnectedService>().UpdateNow();

            LogbookWebSession.Error -= LogbookWebSession_Error;
            LogbookWebSession.Error += LogbookWebSession_Error;

            base.OnResume();
        }

        public override void OnPause()
        {
            // Paired with the subscription in OnResume so that session errors are not written into
            // the label while the dialog is paused.
            LogbookWebSession.Error -= LogbookWebSession_Error;

            base.OnPause();
        }

        /// <summary>
        /// The controller bound to this view, cast to its concrete type; the other properties look
        /// up controllers through MvcManager by model type on every access.
        /// </summary>
        JoinReleaseTruckController JoinReleaseTruckController
        {
            get { return (JoinReleaseTruckController)Controller; }
        }

        HomeScreenController homeScreenController
        {
            get { return (HomeScreenController)MvcManager.Instance.GetController<HomeScreenModel>(); }
        }

        HomeScreenModel homeScreenModel
        {
            get { return homeScreenController.Model; }
        }

        SendServerFluxController SendServerFluxController
        {
            get { return (SendServerFluxController)MvcManager.Instance.GetController<SendServerFluxModel>(); }
        }

        bool IsJoinedToAnyTruck(int personId)
        {
            return JoinReleaseTruckController.IsJoinedToAnyTruck(personId).Execute();
        }

        /// <summary>
        /// This is an async void event handler. The button stays disabled for the whole run so a
        /// second tap cannot start another login, and the finally block re-enables it unless the
        /// view was destroyed in the meantime.
        /// </summary>
        async void okButton_Click(object sender, EventArgs e)
        {
            okButton.Enabled = false;

            // An empty or whitespace password fails before any server call; this return sits
            // outside the try, so the button has to be re-enabled here by hand.
            if (String.IsNullOrWhiteSpace(Password.Text))
            {
                JoinTruckErrorMessage.Text = "Unable to login. Please check your password and try again";
                JoinTruckErrorMessage.Visibility = ViewStates.Visible;
                okButton.Enabled = true;
                return;
            }

            try
            {
                JoinTruckErrorMessage.Visibility = ViewStates.Invisible;

                // Login yields a person id, and 0 means the credentials were rejected.
                var personId = JoinReleaseTruckController.Login(
                    homeScreenModel.Driver.CompanyAuthority,
                    homeScreenModel.Driver.CompanyPublicNumber,
                    homeScreenModel.Driver.EmployeeNumber,
                    Password.Text).Execute();

                if (personId == 0)
                {
                    JoinTruckErrorMessage.Text = "Unable to login. Please check your password and try again";
                    JoinTruckErrorMessage.Visibility = ViewStates.Visible;
                    okButton.Enabled = true;
                    return;
                }

                // The branch follows the server's answer for this person, not IsJoinedToTruck. A
                // driver shown the join layout who is already on a truck therefore goes down the
                // release path.
                var isJoinedToTruck = IsJoinedToAnyTruck(personId);

                if (!isJoinedToTruck)
                {
                    VehicleModel joinedVehicle = await JoinReleaseTruckController.FindTruck(TruckNumberEdit.Text).GetAsync();
                    // After each await the dialog may have been dismissed and its view destroyed;
                    // a null okButton means the widgets are gone, so the handler stops.
                    if (okButton == null) return;

                    if (joinedVehicle == null)
                    {
                        JoinTruckErrorMessage.Text = "Truck [" + TruckNumberEdit.Text + "] is not provisioned by your company. Please try a different truck number or contact technical support.";
                        JoinTruckErrorMessage.Visibility = ViewStates.Visible;
                        return;
                    }

                    var vehicleId = joinedVehicle.Id.ToString();

                    VehiclePersonModel joinTruckResult = await JoinReleaseTruckController.JoinTruck(personId, vehicleId, TruckNumberEdit.Text).GetAsync();
                    if (okButton == null) return;

                    // Success needs a join result and an exact, case-sensitive match between the
                    // found vehicle's number and the typed text. For example, a found "T100" with
                    // typed "t100" goes to the error branch.
                    if (joinTruckResult != null && joinedVehicle.Number == TruckNumberEdit.Text)
                    {

                        // Records the truck locally with the join time, using the number and VIN
                        // returned by the join call.
                        LogbookDatabase.SaveVehicle(new Types.Vehicle()
                        {
                            LastJoined = CurrentTime.UtcNow,
                            TractorNumber = joinTruckResult.Number,
                            Vin = joinTruckResult.VIN,
                        });

                        JoinReleaseTruckController.SaveTruckNumber(joinedVehicle.Number);

                        // History is downloaded and saved before the okButton check, so it is
                        // stored even if the view went away during the download.
                        string truckHistory = await JoinReleaseTruckController.DownloadPersonalHistory(homeScreenModel.Driver.DriverGlobalId, personId, TruckNumberEdit.Text).GetAsync();
                        JoinReleaseTruckController.SavePersonalHistory(truckHistory, homeScreenModel.Driver.DriverGlobalId);
                        if (okButton == null) return;

                        DialogResult = true;

                        // The callback runs after Dismiss and receives false here, the state
                        // before joining, together with the typed number, e.g. (false, "T100").
                        Dismiss();

                        JoinReleaseAction(isJoinedToTruck, TruckNumberEdit.Text);
                    }
                    else
                    {
                        JoinTruckErrorMessage.Text = "Unable to join to truck [" + TruckNumberEdit.Text + "]. Check the truck number and make sure that the truck is provisioned by your company";
                        JoinTruckErrorMessage.Visibility = ViewStates.Visible;
                    }

                }
                else
                {
                    // The release path first opens the communicate dialog for this person at the
                    // current UTC time; that dialog's callback uploads pending ELD data behind a
                    // progress dialog.
                    var cf = new CommunicateDialogFragment(CommunicateWithScoutController.BuildCommitSessionModel(
                        personId,
                        CurrentTime.UtcNow,
                        true));

                    cf.ShowDialog(FragmentManager, homeScreenModel.RegulatoryAuthority, homeScreenModel.CarrierNumber, "NOTAVALIDSERIAL", (s) =>
                    {
                        Activity.RunOnUiThread(() =>
                        {
                            ProgressDialog progressLogin = ProgressDialog.Show(Activity, "Please wait...", "Uploading ELD data...", true);

                            SendServerFluxController.SubmitNewDataToServer((receipt, message) =>
                            {
                                Activity.RunOnUiThread(() =>
                                {
                                    try
                                    {

                                        // Any reply other than the exact text "Submit Successful"
                                        // is shown as an alert. A failure while showing the alert
                                        // is reported rather than thrown, and the progress dialog
                                        // is dismissed either way.
                                        if (message != "Submit Successful")
                                        {
                                            new AlertDialog.Builder(Activity).SetMessage(message).Show();
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        ServiceLocator.Get<IErrorReporter>().Send(ex);
                                    }

                                    progressLogin.Dismiss();
                                });
                            }).Execute();
                        });
                    });

                    // The release call is awaited here in the handler itself, not inside the
                    // communicate dialog's callback.
                    bool releaseResult = await JoinReleaseTruckController.ReleaseTruck(personId).GetAsync();
                    if (releaseResult)
                    {
                        // An empty stored truck number marks the driver as off any truck. The
                        // history download uses TruckNumber, which is the number stored when the
                        // dialog opened.
                        JoinReleaseTruckController.SaveTruckNumber("");
                        var truckHistory = await JoinReleaseTruckController.DownloadPersonalHistory(homeScreenModel.Driver.DriverGlobalId, personId, TruckNumber).GetAsync();
                        JoinReleaseTruckController.SavePersonalHistory(truckHistory, homeScreenModel.Driver.DriverGlobalId);
                        if (okButton == null) return;

                        DialogResult = true;

                        Dismiss();

                        // The callback receives true here along with the released number, e.g.
                        // (true, "T100").
                        JoinReleaseAction(isJoinedToTruck, TruckNumber);
                    }
                    else
                    {
                        if (okButton == null) return;
                        JoinTruckErrorMessage.Visibility = ViewStates.Visible;
                        JoinTruckErrorMessage.Text = "Unable to release from truck [" + TruckNumber + "]. Check you password.";
                    }
                }
            }
            finally
            {
                if (okButton != null)
                    okButton.Enabled = true;
            }
        }

        /// <summary>
        /// Cancel leaves DialogResult false and does not call JoinReleaseAction.
        /// </summary>
        void CancelButton_Click(object sender, EventArgs e)
        {
            DialogResult = false;
            Dismiss();
        }

        /// <summary>
        /// Use this instead of a plain Show, because it sets the fields that OnCreateView reads;
        /// the stored truck number defaults to empty when none is saved.
        /// </summary>
        public void ShowDialog(FragmentManager manager, bool isJoinedToTruck, Action<bool, string> joinReleaseAction)
        {
            TruckNumber = LogbookDatabase.Get("Current", "TruckNumber", "");
            IsJoinedToTruck = isJoinedToTruck;
            JoinReleaseAction = joinReleaseAction;
            Show(manager, "jointruck");
        }
    }
}
