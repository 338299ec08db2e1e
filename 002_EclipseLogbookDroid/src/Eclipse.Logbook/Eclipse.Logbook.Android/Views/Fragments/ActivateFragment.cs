/*
 * Drives a multi-page wizard that links an ELD device to a truck, downloads its activation
 * firmware and certified commands, and then runs a device session to install firmware or detach.
 * Each page is a ViewFlipper child. Navigate is the single place that switches pages, records the
 * page on a back stack and chooses which TextView receives web-session errors. Button handlers
 * call ActivateScoutController for validation and server work, then call Navigate with the page
 * that follows. Communicate hands the saved certified commands to a CommunicateDialogFragment, and
 * its success or failure callbacks end on the completion page. A timer that OnResume and OnPause
 * start and stop checks network reachability, then enables the download button and colours the
 * internet-required labels to match.
 */
namespace Eclipse.Logbook.Views.Fragments
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Timers;

    using Activities;
    using Application;
    using Application.API;
    using Application.Controller;
    using Async;
    using Data;
    using DialogFragments;
    using Mvc.Model;
    using Types;
    using Views;

    using Android.OS;
    using Android.App;
    using Android.Views;
    using Android.Widget;
    using Android.Graphics;

    using Eclipse.Mvc;
    using Eclipse.Plugin.Async;
    using Android.Content;
    using Newtonsoft.Json;
    using Eclipse.Plugin.Network;

    public class ActivateFragment : MvcFragmentView<ActivateScoutModel>
    {
        /// <summary>
        /// Named ViewFlipper child indexes; Navigate uses the first two, while later pages are
        /// addressed by literal indexes 2 through 7.
        /// </summary>
        private const int Page_Download = 0;
        private const int Page_Activate = 1;
        private const int Page_Complete = 2;
        private const int Page_Failed = 3;

        public ActivateFragment()
        {
            // The instance survives configuration changes, so fields such as FragmentBackStack
            // persist while OnCreateView runs again and inflates fresh views.
            RetainInstance = true;
        }

        /// <summary>
        /// The top entry is always the page currently shown, because Navigate pushes every
        /// destination it displays, and the back handler relies on this.
        /// </summary>
        private Stack<ActivatePages> FragmentBackStack = new Stack<ActivatePages>();
        
        private ViewFlipper ViewFlipper;

        private LinearLayout TopLayout;
        /// <summary>
        /// Points at the error TextView of the current page, as chosen by Navigate, so that
        /// LogbookWebSession_Error writes into the page the user can see.
        /// </summary>
        private TextView VisibleErrorMessage;

        EditText TruckNumberEditText;
        private EditText TruckVinEditText;
        private EditText DeviceSerialNumberEditText;
        private EditText DevicePinEditText;

        private Button StartNextButton;
        private TextView StartError;
        private TextView StartInternetRequired;

        private Button DetachButton;
        private Button ReactivateButton;
        private TextView ActivatedError;
        private TextView ActivatedInternetRequired;

        private Button UpgradeButton;
        private TextView UpgradeError;
        private TextView UpgradeInternetRequired;

        private Spinner AddTruckDistanceUnitSpinner;
        private Button AddTruckButton;
        private Button AddTruckCancelButton;
        private TextView AddTruckError;
        private TextView AddTruckInternetRequired;

        private Spinner UpdateTruckDistanceUnitSpinner;
        private TextView MismatchDescription;
        private Button UseExistingButton;
        private Button UseNewButton;
        private TextView UpdateTruckError;
        private TextView UpdateTruckInternetRequired;

        private Button GetActivationFileButton;
        private RadioButton Activate9pinCableRadioButton;
        private RadioButton Activate6pinCableRadioButton;
        private TextView DownloadFileError;
        private TextView GetActivationFileInternetRequired;

        private Button ActivateDeviceButton;
        private Button AbortButton;
        private TextView ActivateError;

        private TextView DoneSummary;
        private TextView DoneDetails;
        private Button TryAgainButton;
        private Button ContactSupportButton;
        private Button GoHomeButton;

        /// <summary>
        /// A System.Timers.Timer, so its Elapsed handler runs off the UI thread and must marshal
        /// all view changes through RunOnUiThread.
        /// </summary>
        private Timer EverySecondTimer;
        Reachability Reach;
        
        private bool LoginDone;
        /// <summary>
        /// Set by the device-session error callbacks and cleared by ClearMessages;
        /// GetActivationFileButton_Click reads it to decide whether to move on.
        /// </summary>
        private bool ErrorExists;
        private string ErrorMessage;

        #region Fragment

        #region Lifecycle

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

        /// <summary>
        /// Get the Fragment's View.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Locks the screen to portrait while this wizard is shown.
            Activity.RequestedOrientation = Android.Content.PM.ScreenOrientation.Portrait;

            base.OnCreateView(inflater, container, savedInstanceState);
            var fragment_ActivateFragment = inflater.Inflate(Resource.Layout.Fragment_ActivateFragment, null);

            ViewFlipper = fragment_ActivateFragment.FindViewById<ViewFlipper>(Resource.Id.viewFlipper);
            ViewFlipper.DisplayedChild = 0;

            TopLayout = fragment_ActivateFragment.FindViewById<LinearLayout>(Resource.Id.TopLayout);

            TruckNumberEditText = fragment_ActivateFragment.FindViewById<EditText>(Resource.Id.TruckNumberEditText);
            TruckVinEditText = fragment_ActivateFragment.FindViewById<EditText>(Resource.Id.TruckVinEditText);
            DeviceSerialNumberEditText = fragment_ActivateFragment.FindViewById<EditText>(Resource.Id.DeviceSerialNumberEditText);
            DevicePinEditText = fragment_ActivateFragment.FindViewById<EditText>(Resource.Id.DevicePinEditText);
            
            StartNextButton = fragment_ActivateFragment.FindViewById<Button>(Resource.Id.StartNextButton);
            // Removing the handler before adding it keeps each button at exactly one subscription
            // even when OnCreateView runs more than once.
            StartNextButton.Click -= StartNextButton_Click;
            StartNextButton.Click += StartNextButton_Click;
            StartError = fragment_ActivateFragment.FindViewById<TextView>(Resource.Id.StartError);
            StartInternetRequired = fragment_ActivateFragment.FindViewById<TextView>(Resource.Id.StartInternetRequired);
            
            DetachButton = fragment_ActivateFragment.FindViewById<Button>(Resource.Id.DetachButton);
            DetachButton.Click -= DetachButton_Click;
            DetachButton.Click += DetachButton_Click;

            ReactivateButton = fragment_ActivateFragment.FindViewById<Button>(Resource.Id.ReactivateButton);
            ReactivateButton.Click -= ReactivateButton_Click;
            ReactivateButton.Click += ReactivateButton_Click;
            ActivatedError = fragment_ActivateFragment.FindViewById<TextView>(Resource.Id.ActivatedError);
            ActivatedInternetRequired = fragment_ActivateFragment.FindViewById<TextView>(Resource.Id.ActivatedInternetRequired);

            UpgradeButton = fragment_ActivateFragment.FindViewById<Button>(Resource.Id.UpgradeButton);
            UpgradeButton.Click -= UpgradeButton_Click;
            UpgradeButton.Click += UpgradeButton_Click;
            UpgradeError = fragment_ActivateFragment.FindViewById<TextView>(Resource.Id.UpgradeError);
            UpgradeInternetRequired = fragment_ActivateFragment.FindViewById<TextView>(Resource.Id.UpgradeInternetRequired);

            AddTruckDistanceUnitSpinner = fragment_ActivateFragment.FindViewById<Spinner>(Resource.Id.AddTruckDistanceUnitSpinner);
            // Both distance-unit spinners use the same list, and later calls send the selected
            // position, not the text, to the controller.
            AddTruckDistanceUnitSpinner.Adapter = new ArrayAdapter(Activity.ApplicationContext, Resource.Layout.SpinnerItem, DistanceUnits.ToArrayList());
            AddTruckButton = fragment_ActivateFragment.FindViewById<Button>(Resource.Id.AddTruckButton);
            AddTruckButton.Click -= AddTruckButton_Click;
            AddTruckButton.Click += AddTruckButton_Click;
            AddTruckCancelButton = fragment_ActivateFragment.FindViewById<Button>(Resource.Id.AddTruckCancelButton);
            AddTruckCancelButton.Click -= AddTruckCancelButton_Click;
            AddTruckCancelButton.Click += AddTruckCancelButton_Click;
            AddTruckError = fragment_ActivateFragment.FindViewById<TextView>(Resource.Id.AddTruckError);
            AddTruckInternetRequired = fragment_ActivateFragment.FindViewById<TextView>(Resource.Id.AddTruckInternetRequired);

            UpdateTruckDistanceUnitSpinner = fragment_ActivateFragment.FindViewById<Spinner>(Resource.Id.UpdateTruckDistanceUnitSpinner);
            UpdateTruckDistanceUnitSpinner.Adapter = new ArrayAdapter(Activity.ApplicationContext, Resource.Layout.SpinnerItem, DistanceUnits.ToArrayList());
            MismatchDescription = fragment_ActivateFragment.FindViewById<TextView>(Resource.Id.MismatchDescription);
            UseExistingButton = fragment_ActivateFragment.FindViewById<Button>(Resource.Id.UseExistingButton);
            UseExistingButton.Click -= UseExistingButton_Click;
            UseExistingButton.Click += UseExistingButton_Click;
            UseNewButton = fragment_ActivateFragment.FindViewById<Button>(Resource.Id.UseNewButton);
            UseNewButton.Click -= UseNewButton_Click;
            UseNewButton.Click += UseNewButton_Click;
            UpdateTruckError = fragment_ActivateFragment.FindViewById<TextView>(Resource.Id.UpdateTruckError);
            UpdateTruckInternetRequired = fragment_ActivateFragment.FindViewById<TextView>(Resource.Id.UpdateTruckInternetRequired);

            GetActivationFileButton = fragment_ActivateFragment.FindViewById<Button>(Resource.Id.GetActivationFileButton);
            GetActivationFileButton.Click -= GetActivationFileButton_Click;
            GetActivationFileButton.Click += GetActivationFileButton_Click;
            Activate9pinCableRadioButton = fragment_ActivateFragment.FindViewById<RadioButton>(Resource.Id.Activate9pinCableRadioButton);
            Activate6pinCableRadioButton = fragment_ActivateFragment.FindViewById<RadioButton>(Resource.Id.Activate6pinCableRadioButton);
            DownloadFileError = fragment_ActivateFragment.FindViewById<TextView>(Resource.Id.DownloadFileError);
            GetActivationFileInternetRequired = fragment_ActivateFragment.FindViewById<TextView>(Resource.Id.GetActivationFileInternetRequired);

            ActivateDeviceButton = fragment_ActivateFragment.FindViewById<Button>(Resource.Id.ActivateDeviceButton);
            ActivateDeviceButton.Click -= ActivateDeviceButton_Click;
            ActivateDeviceButton.Click += ActivateDeviceButton_Click;
            AbortButton = fragment_ActivateFragment.FindViewById<Button>(Resource.Id.AbortButton);
            AbortButton.Click -= AbortButton_Click;
            AbortButton.Click += AbortButton_Click;
            ActivateError = fragment_ActivateFragment.FindViewById<TextView>(Resource.Id.ActivateError);

            DoneSummary = fragment_ActivateFragment.FindViewById<TextView>(Resource.Id.DoneSummary);
            DoneDetails = fragment_ActivateFragment.FindViewById<TextView>(Resource.Id.DoneDetails);
            TryAgainButton = fragment_ActivateFragment.FindViewById<Button>(Resource.Id.TryAgainButton);
            TryAgainButton.Click -= TryAgainButton_Click;
            TryAgainButton.Click += TryAgainButton_Click;
            ContactSupportButton = fragment_ActivateFragment.FindViewById<Button>(Resource.Id.ContactSupportButton);
            ContactSupportButton.Click -= ContactSupportButton_Click;
            ContactSupportButton.Click += ContactSupportButton_Click;
            GoHomeButton = fragment_ActivateFragment.FindViewById<Button>(Resource.Id.GoHomeButton);
            GoHomeButton.Click -= GoHomeButton_Click;
            GoHomeButton.Click += GoHomeButton_Click;

            // Pre-populate the text fields
            var snapshot = ActivateScoutController.RetrieveSnapshot();
            TruckNumberEditText.Text = snapshot.TruckNumber;
            TruckVinEditText.Text = snapshot.TruckVin;
            DeviceSerialNumberEditText.Text = snapshot.DeviceSerialNumber;
            DevicePinEditText.Text = snapshot.DevicePin;
            // The snapshot stores "7" for the 6-pin cable and "9" for the 9-pin cable; any value
            // other than "9", including null, selects 6-pin.
            if (snapshot.BusType == "9")
            {
                Activate9pinCableRadioButton.Checked = true;
            }
            else
            {
                Activate6pinCableRadioButton.Checked = true;
            }

            // LogbookWebSession.Error is a static event, so this unsubscribe-then-subscribe pair
            // prevents duplicate handlers, and OnDestroyView unsubscribes so that the event does
            // not keep this fragment alive.
            LogbookWebSession.Error -= LogbookWebSession_Error;
            LogbookWebSession.Error += LogbookWebSession_Error;

            ActivateScoutController.LoadSettings();
            HomeActivity.OnCustomBackPressed += HomeActivityOnOnCustomBackPressed;
            // Settings are loaded first because the start page depends on whether firmware has
            // already been downloaded.
            NavigateToAppropriateScreen();

            // The first tick fires after 1 ms so connectivity is checked almost at once; the
            // handler then sets the interval to 1000 ms for every later tick. The timer does not
            // start until OnResume.
            EverySecondTimer = new Timer(1);
            EverySecondTimer.Elapsed -= EverySecondTimer_Elapsed;
            EverySecondTimer.Elapsed += EverySecondTimer_Elapsed;

            Reach = new Reachability();

            return fragment_ActivateFragment;
        }

        /// <summary>
        /// Prepare the Fragment to be removed.
        /// </summary>
        public override void OnDestroyView()
        {
            // Stopping the timer and detaching its handler before the views go away keeps a
            // pending tick from touching buttons that no longer exist.
            if (EverySecondTimer != null)
            {
                EverySecondTimer.Stop();
                EverySecondTimer.Elapsed -= EverySecondTimer_Elapsed;
                EverySecondTimer = null;
            }

            LogbookWebSession.Error -= LogbookWebSession_Error;
            HomeActivity.OnCustomBackPressed -= HomeActivityOnOnCustomBackPressed;

            StartNextButton.Click -= StartNextButton_Click;
            DetachButton.Click -= DetachButton_Click;

            ReactivateButton.Click -= ReactivateButton_Click;
            UpgradeButton.Click -= UpgradeButton_Click;

            AddTruckButton.Click -= AddTruckButton_Click;
            AddTruckCancelButton.Click -= AddTruckCancelButton_Click;

            UseExistingButton.Click -= UseExistingButton_Click;
            UseNewButton.Click -= UseNewButton_Click;

            GetActivationFileButton.Click -= GetActivationFileButton_Click;

            ActivateDeviceButton.Click -= ActivateDeviceButton_Click;
            AbortButton.Click -= AbortButton_Click;

            TryAgainButton.Click -= TryAgainButton_Click;
            ContactSupportButton.Click -= ContactSupportButton_Click;

            GoHomeButton.Click -= GoHomeButton_Click;

            Reach = null;

            base.OnDestroyView();
        }

        /// <summary>
        /// Handles back presses from HomeActivity by stepping back one wizard page instead of
        /// leaving the fragment. With one page or none on the stack, it returns without setting
        /// Handled, so the Activity handles the press.
        /// </summary>
        private void HomeActivityOnOnCustomBackPressed(object sender, BackPressedEventArgs args)
        {
            // Return if there is nowhere to go.
            if (FragmentBackStack.Count <= 1)
            {
                return;
            }

            // Discard the current destination and pop off the previous destination.
            ActivatePages current = FragmentBackStack.Pop();
            ActivatePages previous = FragmentBackStack.Pop();

            Navigate(previous);

            // Eat the back press because we want to go to the Fragment and not the Activity.
            args.Handled = true;
        }

        public override void OnResume()
        {
            // The timer created in OnCreateView runs only while the fragment is resumed, so
            // reachability checks stop when it is paused.
            EverySecondTimer.Start();
            base.OnResume();
        }

        public override void OnPause()
        {
            EverySecondTimer.Stop();
            base.OnPause();
        }

        #endregion

        #endregion

        #region Data

        /// <summary>
        /// Convenience property.
        /// </summary>
        HomeScreenController HomeScreenController
        {
            // Looks up the home-screen controller by its model type through the shared MvcManager
            // and casts it, so every access goes through the manager.
            get { return (HomeScreenController)MvcManager.Instance.GetController<HomeScreenModel>(); }
        }

        HomeScreenModel HomeScreenModel
        {
            get { return HomeScreenController.Model; }
        }

        #endregion

        #region Controller

        private ActivateScoutController ActivateScoutController
        {
            get { return (ActivateScoutController) Controller; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Navigate to the appropriate screen.
        /// </summary>
        private void NavigateToAppropriateScreen()
        {
            if (ActivateScoutController.IsFirmwareDownloaded)
            {
                Navigate(ActivatePages.ActivateDevice);
            }
            else
            {
                Navigate(ActivatePages.Start);
            }
        }

        /// <summary>
        /// Show the specific screen.
        /// </summary>
        /// <param name="destination"></param>
        /// <param name="success"></param>
        /// <param name="errorMessage"></param>
        private void Navigate(ActivatePages destination, bool success = false, string errorMessage = "")
        {
            ClearMessages();
            EnableTopControls(false);

            // The done texts are set before the switch because ClearMessages has just overwritten
            // DoneSummary, and the completion page only shows them. For example,
            // Navigate(CompleteOrFailed, false, "Timeout") shows "Activation Cancelled" with the
            // details "Timeout" in yellow.
            if (success)
            {
                DoneSummary.SetTextColor(Color.YellowGreen);
                DoneDetails.SetTextColor(Color.YellowGreen);
                DoneSummary.Text = "Activation Successful!";
                DoneDetails.Text = "Press the On-Air button to complete the activation.";
            }
            else
            {
                DoneSummary.SetTextColor(Color.Yellow);
                DoneDetails.SetTextColor(Color.Yellow);
                DoneSummary.Text = "Activation Cancelled";
                DoneDetails.Text = errorMessage;
            }

            FragmentBackStack.Push(destination);
            switch (destination)
            {
                case ActivatePages.Start:
                    EnableTopControls(true);
                    StartInternetRequired.Visibility = ViewStates.Visible;
                    ViewFlipper.DisplayedChild = Page_Download;
                    VisibleErrorMessage = StartError;
                    break;

                case ActivatePages.Detach:
                    ActivatedInternetRequired.Visibility = ViewStates.Visible;
                    ViewFlipper.DisplayedChild = Page_Activate;
                    VisibleErrorMessage = ActivatedError;
                    break;

                case ActivatePages.Upgrade:
                    UpgradeInternetRequired.Visibility = ViewStates.Visible;
                    ViewFlipper.DisplayedChild = 2;
                    VisibleErrorMessage = UpgradeError;
                    break;

                case ActivatePages.AddTruck:
                    AddTruckInternetRequired.Visibility = ViewStates.Visible;
                    ViewFlipper.DisplayedChild = 3;
                    VisibleErrorMessage = AddTruckError;
                    break;

                case ActivatePages.UpdateTruck:
                    UpdateTruckInternetRequired.Visibility = ViewStates.Visible;
                    ViewFlipper.DisplayedChild = 4;
                    VisibleErrorMessage = UpdateTruckError;
                    break;

                case ActivatePages.GetActivationFile:
                    GetActivationFileInternetRequired.Visibility = ViewStates.Visible;
                    ViewFlipper.DisplayedChild = 5;
                    VisibleErrorMessage = DownloadFileError;
                    break;

                case ActivatePages.ActivateDevice:
                    ViewFlipper.DisplayedChild = 6;
                    VisibleErrorMessage = ActivateError;
                    break;

                case ActivatePages.CompleteOrFailed:
                    ViewFlipper.DisplayedChild = 7;
                    VisibleErrorMessage = DoneDetails;
                    DoneDetails.Visibility = ViewStates.Visible;
                    // Try Again and Contact Support are shown only on failure; a successful
                    // activation leaves Go Home as the way out.
                    TryAgainButton.Visibility = success ? ViewStates.Gone : ViewStates.Visible;
                    ContactSupportButton.Visibility = success ? ViewStates.Gone : ViewStates.Visible;
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Turn controls on or off.
        /// </summary>
        /// <param name="enabled"></param>
        private void EnableTopControls(bool enabled)
        {
            DeviceSerialNumberEditText.Enabled = enabled;
            DevicePinEditText.Enabled = enabled;
            TruckNumberEditText.Enabled = enabled;
            TruckVinEditText.Enabled = enabled;
        }

        /// <summary>
        /// Resets the error flag and hides every page's error label. DoneSummary gets a placeholder
        /// text that Navigate always replaces right after calling this.
        /// </summary>
        private void ClearMessages()
        {
            ErrorExists = false;
            StartError.Visibility = ViewStates.Invisible;
            ActivatedError.Visibility = ViewStates.Invisible;
            UpgradeError.Visibility = ViewStates.Invisible;
            AddTruckError.Visibility = ViewStates.Invisible;
            UpdateTruckError.Visibility = ViewStates.Invisible;
            DownloadFileError.Visibility = ViewStates.Invisible;
            ActivateError.Visibility = ViewStates.Invisible;
            DoneDetails.Visibility = ViewStates.Invisible;
            DoneSummary.Text = "Activate Cancelled!";
        }

        /// <summary>
        /// Fills the mismatch page for the case where the truck number is on file with a different
        /// VIN. Each button's Tag holds the bare VIN without the " (on file)" or " (corrected)"
        /// suffix, and the click handlers read the Tag, not the Text.
        /// </summary>
        private void ShowVinAlreadyWithTruck(bool show, string existingVin = "", string youSaidVin = "")
        {
            // The phrase "correct VIN" in this text is what UseExistingButton_Click and
            // UseNewButton_Click test to decide which field to overwrite, so rewording it changes
            // their behaviour.
            MismatchDescription.Text = "Our records show truck " + TruckNumberEditText.Text + " has a different VIN. Select the correct VIN for this truck:";
            UseExistingButton.Text = existingVin + " (on file)";
            UseExistingButton.Tag = existingVin;
            UseNewButton.Text = youSaidVin + " (corrected)";
            UseNewButton.Tag = youSaidVin;
        }

        private void ShowTruckAlreadyWithVin(bool show, string existingTruckNumber = "", string youSaidTruckNumber = "")
        {
            // This wording does not contain "correct VIN", so the click handlers treat a choice
            // here as a truck-number correction.
            MismatchDescription.Text = "That VIN is currently associated with a different truck number. Select the correct truck for VIN " + TruckVinEditText.Text + ":";
            UseExistingButton.Text = existingTruckNumber + " (on file)";
            UseExistingButton.Tag = existingTruckNumber;
            UseNewButton.Text = youSaidTruckNumber + " (corrected)";
            UseNewButton.Tag = youSaidTruckNumber;
        }

        /// <summary>
        /// Check validity, inform user, and ask for focus if not valid.
        /// </summary>
        /// <returns></returns>
        private bool ValidateUserInput()
        {
            // Check to see if serial number is at least minimum length.
            if (string.IsNullOrEmpty(DeviceSerialNumberEditText.Text) || DeviceSerialNumberEditText.Text.Length < 6)
            {
                StartError.Text = "A valid Serial Number is required.";
                StartError.Visibility = ViewStates.Visible;
                DeviceSerialNumberEditText.RequestFocus();
                DeviceSerialNumberEditText.SelectAll();
                return false;
            }

            // Check to see if device pin is at least minimum length.
            if (string.IsNullOrEmpty(DevicePinEditText.Text) || DevicePinEditText.Text.Length < 6)
            {
                StartError.Text = "A valid Install Code is required.";
                StartError.Visibility = ViewStates.Visible;
                DevicePinEditText.RequestFocus();
                DevicePinEditText.SelectAll();
                return false;
            }

            // Validate truck number.
            string errorMessage = ActivateScoutController.ValidateTruckNumber(TruckNumberEditText.Text);
            if (!string.IsNullOrEmpty(errorMessage))
            {
                StartError.Text = errorMessage;
                StartError.Visibility = ViewStates.Visible;
                TruckNumberEditText.RequestFocus();
                TruckNumberEditText.SelectAll();
                return false;
            }

            // Validate VIN.
            errorMessage = ActivateScoutController.ValidateVin(TruckVinEditText.Text);
            if (!string.IsNullOrEmpty(errorMessage))
            {
                StartError.Text = errorMessage;
                StartError.Visibility = ViewStates.Visible;
                TruckVinEditText.RequestFocus();
                TruckVinEditText.SelectAll();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Asks the controller which page follows Start, based on the truck number, VIN and serial
        /// number, then navigates there with its success flag and message.
        /// </summary>
        private async void NavigateFromStart()
        {
            NavigateDestination navigateDestination = await ActivateScoutController
                .PickADestinationAsync(TruckNumberEditText.Text, TruckVinEditText.Text, DeviceSerialNumberEditText.Text)
                .GetAsync();

            // Both mismatch checks run independently. If both flags are set, the truck-number
            // texts overwrite the VIN texts, because they are written second.
            if (navigateDestination.IsVinMismatch)
            {
                ShowVinAlreadyWithTruck(true, navigateDestination.ExistingVin, navigateDestination.YouSaidVin);
            }
            if (navigateDestination.IsTruckNumberMismatch)
            {
                ShowTruckAlreadyWithVin(true, navigateDestination.ExistingTruckNumber, navigateDestination.YouSaidTruckNumber);
            }

            Navigate(navigateDestination.Destination, navigateDestination.Success, navigateDestination.ErrorMessage);
        }

        /// <summary>
        /// Sends the corrected truck data and the chosen distance-unit position. A non-empty error
        /// ends on the failure page; otherwise the wizard continues to the activation-file
        /// download.
        /// </summary>
        public async void UpdateTruck()
        {
            var errorMessage = await ActivateScoutController.UpdateTruckAsync(TruckNumberEditText.Text, TruckVinEditText.Text, DeviceSerialNumberEditText.Text, UpdateTruckDistanceUnitSpinner.SelectedItemPosition).GetAsync();
            if (!string.IsNullOrEmpty(errorMessage))
            {
                Navigate(ActivatePages.CompleteOrFailed, false, errorMessage);
                return;
            }
            Navigate(ActivatePages.GetActivationFile);
        }

        private void LogbookWebSession_Error(Exception exception)
        {
            // When no page has chosen an error label yet, the message falls back to a long toast.
            if (VisibleErrorMessage != null)
            {
                VisibleErrorMessage.Text = exception.Message;
            }
            else
            {
                Toast.MakeText(Activity.ApplicationContext, exception.Message, ToastLength.Long).Show();
            }
        }

        #endregion

        #region Timers

        /// <summary>
        /// Runs on a timer thread. It checks reachability of a fixed host on port 80, then updates
        /// the UI on the UI thread. GetActivationFileButton follows connectivity, while
        /// ActivateDeviceButton is always enabled because device activation uses commands already
        /// saved.
        /// </summary>
        private void EverySecondTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // The timer is stopped while the check runs so that a slow check cannot overlap the
            // next tick; the finally block starts it again even when the check throws.
            EverySecondTimer.Stop();
            EverySecondTimer.Interval = 1000;

            try
            {
                bool connected = Reach.IsReachable("eld-status.example", 80, 2000, true);
                Activity.RunOnUiThread(() =>
                {
                    GetActivationFileButton.Enabled = connected;
                    ActivateDeviceButton.Enabled = true;
                    if (connected)
                    {
                        // A connected check turns the six internet-required labels white, and a
                        // failed check turns them dark red, so users see when a network step will
                        // fail.
                        StartInternetRequired.SetTextColor(Resources.GetColor(Resource.Color.colorWhite));
                        ActivatedInternetRequired.SetTextColor(Resources.GetColor(Resource.Color.colorWhite));
                        UpgradeInternetRequired.SetTextColor(Resources.GetColor(Resource.Color.colorWhite));
                        AddTruckInternetRequired.SetTextColor(Resources.GetColor(Resource.Color.colorWhite));
                        UpdateTruckInternetRequired.SetTextColor(Resources.GetColor(Resource.Color.colorWhite));
                        GetActivationFileInternetRequired.SetTextColor(Resources.GetColor(Resource.Color.colorWhite));
                    }
                    else
                    {
                        StartInternetRequired.SetTextColor(Resources.GetColor(Resource.Color.colorEclipsePrimaryRedDark));
                        ActivatedInternetRequired.SetTextColor(Resources.GetColor(Resource.Color.colorEclipsePrimaryRedDark));
                        UpgradeInternetRequired.SetTextColor(Resources.GetColor(Resource.Color.colorEclipsePrimaryRedDark));
                        AddTruckInternetRequired.SetTextColor(Resources.GetColor(Resource.Color.colorEclipsePrimaryRedDark));
                        UpdateTruckInternetRequired.SetTextColor(Resources.GetColor(Resource.Color.colorEclipsePrimaryRedDark));
                        GetActivationFileInternetRequired.SetTextColor(Resources.GetColor(Resource.Color.colorEclipsePrimaryRedDark));
                    }
                });
            }
            catch
            {
                //  Who cares?
            }
            finally
            {
                EverySecondTimer.Start();
            }
        }
        #endregion Timer

        #region Events Start
        
        /// <summary>
        /// Start: Wants to connect to an ELD device.
        /// </summary>
        private async void StartNextButton_Click(object sender, EventArgs e)
        {
            StartNextButton.Enabled = false;
            try
            {
                ClearMessages();

                // The cleaned VIN is written back into the field, so validation, the snapshot and
                // later server calls all use the same value that the user sees.
                TruckVinEditText.Text = ActivateScoutController.CleanVin(TruckVinEditText.Text);
                if (!ValidateUserInput())
                {
                    StartNextButton.Enabled = true;
                    return;
                }

                // Save off the user input so we can repopulate the fields if the user returns.
                ActivateScoutController.MakeSnapshot(new ActivateUserInput
                {
                    TruckNumber = TruckNumberEditText.Text,
                    TruckVin = TruckVinEditText.Text,
                    DeviceSerialNumber = DeviceSerialNumberEditText.Text,
                    DevicePin = DevicePinEditText.Text,
                    BusType = Activate6pinCableRadioButton.Checked ? "7" : "9"
                });

                // A false result means the server did not accept this serial number and PIN pair;
                // the message repeats both values so the user can spot a typing mistake.
                var validated = await ActivateScoutController.ValidateSerialNumberAsync(DeviceSerialNumberEditText.Text, DevicePinEditText.Text).GetAsync();
                if (!validated)
                {
                    StartError.Text = "Serial Number [" + DeviceSerialNumberEditText.Text + "] does not match PIN [" + DevicePinEditText.Text + "]. You must enter the PIN that came with your ELD.";
                    StartError.Visibility = ViewStates.Visible;
                    StartNextButton.Enabled = true;
                    return;
                }

                // NavigateFromStart is async void and is not awaited, so it returns at its first
                // await, the finally block re-enables the button, and the page change happens when
                // the server replies.
                NavigateFromStart();
            }
            finally
            {
                StartNextButton.Enabled = true;
            }
        }

        /// <summary>
        /// Detach: Wants to disconnect from an ELD device.
        /// </summary>
        private async void DetachButton_Click(object sender, EventArgs e)
        {
            DetachButton.Enabled = false;

            // Reset error message.
            ClearMessages();

            try
            {
                var isDetached = await ActivateScoutController.DetachEldAsync(
                    DeviceSerialNumberEditText.Text,
                    DevicePinEditText.Text,
                    TruckNumberEditText.Text,
                    TruckVinEditText.Text).GetAsync();

                if (!isDetached)
                {
                    ActivatedError.Text = "Unable to detach ELD from truck [" + TruckNumberEditText.Text + "] in the database. Please contact technical support.";
                    ActivatedError.Visibility = ViewStates.Visible;
                    return;
                }

                // LoadCertifiedCommands reads what SaveCertifiedCommands stored during the
                // activation-file step; in detach mode Communicate uses only its Detach command.
                var certifiedCommands = ActivateScoutController.LoadCertifiedCommands();
                Communicate(certifiedCommands, true);
            }
            finally
            {
                DetachButton.Enabled = true;
            }
        }

        /// <summary>
        /// Reactivate Yes: Wants to swap an ELD device.
        /// </summary>
        private void ReactivateButton_Click(object sender, EventArgs e)
        {
            Navigate(ActivatePages.GetActivationFile);
        }

        /// <summary>
        /// Upgrade Yes: Wants to upgrade firmware.
        /// </summary>
        private void UpgradeButton_Click(object sender, EventArgs e)
        {
            Navigate(ActivatePages.GetActivationFile);
        }

        /// <summary>
        /// The user wants to add a new truck to the system.
        /// </summary>
        private async void AddTruckButton_Click(object sender, EventArgs e)
        {
            AddTruckButton.Enabled = false;

            // Reset error message.
            ClearMessages();
            try
            {
                var errorMessage = await ActivateScoutController.AddTruckAsync(
                    TruckNumberEditText.Text,
                    TruckVinEditText.Text,
                    DeviceSerialNumberEditText.Text,
                    AddTruckDistanceUnitSpinner.SelectedItemPosition).GetAsync();

                if (!string.IsNullOrEmpty(errorMessage))
                {
                    Navigate(ActivatePages.CompleteOrFailed, false, errorMessage);
                    AddTruckButton.Enabled = true;
                    return;
                }
                Navigate(ActivatePages.GetActivationFile);
            }
            finally
            {
                AddTruckButton.Enabled = true;
            }
        }

        /// <summary>
        /// The user decided not to add a truck after all.
        /// </summary>
        private void AddTruckCancelButton_Click(object sender, EventArgs e)
        {
            Navigate(ActivatePages.Start);
        }

        /// <summary>
        /// Copies the on-file value from the button's Tag into either the VIN field or the
        /// truck-number field, depending on which mismatch text is shown, then calls UpdateTruck.
        /// </summary>
        private void UseExistingButton_Click(object sender, EventArgs e)
        {
            UseExistingButton.Enabled = false;
            try
            {
                if (MismatchDescription.Text.Contains("correct VIN"))
                {
                    TruckVinEditText.Text = (string) UseExistingButton.Tag;
                }
                else
                {
                    TruckNumberEditText.Text = (string) UseExistingButton.Tag;
                }
            
                // UpdateTruck is async void, so the button is re-enabled as soon as the request is
                // sent, not when it finishes.
                UpdateTruck();
            }
            finally
            {
                UseExistingButton.Enabled = true;
            }
        }

        /// <summary>
        /// Same as UseExistingButton_Click, but it takes the value the user typed, which
        /// ShowVinAlreadyWithTruck or ShowTruckAlreadyWithVin stored in this button's Tag.
        /// </summary>
        private void UseNewButton_Click(object sender, EventArgs e)
        {
            UseNewButton.Enabled = false;
            try
            {
                if (MismatchDescription.Text.Contains("correct VIN"))
                {
                    TruckVinEditText.Text = (string) UseNewButton.Tag;
                }
                else
                {
                    TruckNumberEditText.Text = (string) UseNewButton.Tag;
                }

                UpdateTruck();
            }
            finally
            {
                UseNewButton.Enabled = true;
            }
        }

        /// <summary>
        /// Shows a progress dialog and waits two seconds, then, inside a promise body, saves a
        /// snapshot and the serial number. It harmonizes with the server, downloads firmware, and
        /// fetches and saves the install certified commands. Then it closes the dialog and either
        /// shows the download error or moves on to device activation.
        /// </summary>
        private async void GetActivationFileButton_Click(object sender, EventArgs e)
        {
            try
            {
                string errorMessage = "";

                ProgressDialog progress = ProgressDialog.Show(Activity, "Please wait...", "Downloading activation file...", true);

                // This fixed two-second wait happens after the dialog appears and before any work
                // starts, so every download takes at least that long.
                await Task.Delay(2000);  // delays for 2 seconds
                await new Promise<bool>(signal =>
                {
                    // The button is disabled only once the promise body starts, so it stays
                    // tappable during the two-second delay.
                    GetActivationFileButton.Enabled = false;

                    // Reset error message.
                    ClearMessages();

                    ActivateScoutController.MakeSnapshot(new ActivateUserInput
                    {
                        TruckNumber = TruckNumberEditText.Text,
                        TruckVin = TruckVinEditText.Text,
                        DeviceSerialNumber = DeviceSerialNumberEditText.Text,
                        DevicePin = DevicePinEditText.Text,
                        BusType = Activate6pinCableRadioButton.Checked ? "7" : "9"
                    });

                    // Uses the same cable mapping as the snapshot, with 9-pin as "9" and anything
                    // else as "7", but reads the 9-pin radio button instead of the 6-pin one.
                    var busType = Activate9pinCableRadioButton.Checked ? "9" : "7";
                    LogbookDatabase.Set("Current", "SerialNumber", DeviceSerialNumberEditText.Text);

                    HomeScreenController.TryHarmonizeWithServer(() => { });

                    // Execute returns the result directly inside the promise body. The error
                    // string is captured by the outer method, which reads it after the await; the
                    // promise's own boolean result is not read.
                    errorMessage = ActivateScoutController.DownloadFirmwareAsync(TruckNumberEditText.Text, TruckVinEditText.Text, DevicePinEditText.Text, DeviceSerialNumberEditText.Text).Execute();
                    // The signal is set from the download result before the certified commands are
                    // requested, and the body goes on to fetch and save them either way.
                    signal.Set(string.IsNullOrEmpty(errorMessage));

                    var certifiedCommands = ActivateScoutController.RequestInstallFirmwareCertifiedCommandsAsync(
                        HomeScreenModel.RegulatoryAuthority,
                        HomeScreenModel.CarrierNumber,
                        TruckNumberEditText.Text,
                        TruckVinEditText.Text,
                        DeviceSerialNumberEditText.Text,
                        DevicePinEditText.Text,
                        busType).Execute();

                    ActivateScoutController.SaveCertifiedCommands(certifiedCommands);
                })
                .GetAsync();
                // The download error is shown on this page and the wizard stays here; the progress
                // dialog is dismissed on both branches.
                if (!string.IsNullOrEmpty(errorMessage))
                {
                    DownloadFileError.Text = errorMessage;
                    DownloadFileError.Visibility = ViewStates.Visible;
                    progress.Dismiss();
                    return;
                }

                // close the progress dialog
                progress.Dismiss();
                // ClearMessages reset ErrorExists inside the promise body, so this check blocks
                // navigation only if a session error callback set the flag after that point.
                if (!ErrorExists)
                {
                    Navigate(ActivatePages.ActivateDevice);
                }
            }
            finally
            {
                GetActivationFileButton.Enabled = true;
            }
        }

        /// <summary>
        /// Starts the install-firmware session with the saved certified commands. Exceptions thrown
        /// while loading or starting go straight to the failure page, while later results arrive
        /// through Communicate's callbacks.
        /// </summary>
        private async void ActivateDeviceButton_Click(object sender, EventArgs e)
        {
            ActivateDeviceButton.Enabled = false;

            // Reset error message.
            ClearMessages();

            try
            {
                var certifiedCommands = ActivateScoutController.LoadCertifiedCommands();
                Communicate(certifiedCommands);
            }
            catch (Exception exception)
            {
                Navigate(ActivatePages.CompleteOrFailed, false, "Error: " + exception.Message);
            }
            finally
            {
                ActivateDeviceButton.Enabled = true;
            }
        }

        /// <summary>
        /// Deletes the downloaded firmware before checking it again, so NavigateToAppropriateScreen
        /// evaluates the firmware state only after the file is removed.
        /// </summary>
        private void AbortButton_Click(object sender, EventArgs e)
        {
            ClearMessages();
            ActivateScoutController.DeleteFirmwareFile();
            NavigateToAppropriateScreen();
        }

        /// <summary>
        /// Re-evaluates the start page the same way Abort does, but keeps any downloaded firmware.
        /// </summary>
        private void TryAgainButton_Click(object sender, EventArgs e)
        {
            ClearMessages();
            NavigateToAppropriateScreen();
        }

        private void ContactSupportButton_Click(object sender, EventArgs e)
        {
            HomeActivity.NavigateTo<ChatFragment>((HomeActivity) Activity, HomeActivity.ChatTag);
        }

        private void GoHomeButton_Click(object sender, EventArgs e)
        {
            HomeActivity.NavigateTo<CurrentStatusFragment>((HomeActivity) Activity, HomeActivity.CurrentStatusTag);
        }

        /// <summary>
        /// Deletes the firmware and flips directly to child 0 without calling Navigate, so the back
        /// stack, error labels and top-field state are left unchanged.
        /// </summary>
        private void ActivateFailedAbortButton_Click(object sender, EventArgs e)
        {
            ActivateScoutController.DeleteFirmwareFile();
            ViewFlipper.DisplayedChild = Page_Download;
        }

        #endregion Events

        #region Scout Session

        /// <summary>
        /// Opens a session dialog built from the bye session model. The success callback does
        /// nothing; on error it stores an on-air message and sets ErrorExists on the UI thread.
        /// </summary>
        private void Bye()
        {
            var dialog = new CommunicateDialogFragment(CommunicateWithScoutController.BuildByeSessionModel());
            dialog.ShowDialog(Activity.SupportFragmentManager,
                HomeScreenModel.RegulatoryAuthority,
                HomeScreenModel.CarrierNumber,
                DeviceSerialNumberEditText.Text,
                (s) => { },
                (e) =>
                {
                    Activity.RunOnUiThread(() =>
                    {
                        ErrorMessage = "Press the On-Air button to take it off air.";
                        ErrorExists = true;
                    });
                });
        }

        /// <summary>
        /// Builds either a detach session from the Detach command or an install session from the
        /// firmware path and the Verify, Config and Flash commands. It passes the session to the
        /// scout controller under the "ScoutSession" key and opens the dialog that runs it. Both
        /// callbacks marshal back to the UI thread before touching views or storage.
        /// </summary>
        private void Communicate(CertifiedEldCommands certifiedCommands, bool detachOnly = false)
        {
            var truckNumber = TruckNumberEditText.Text;

            Dictionary<string, object> parameters = new Dictionary<string, object>();

            var scoutSessionModel = detachOnly
                ? CommunicateWithScoutController.BuildDetachSessionModel(DeviceSerialNumberEditText.Text, certifiedCommands.Detach)
                : CommunicateWithScoutController.BuildInstallFirmwareSessionModel(DeviceSerialNumberEditText.Text, TruckNumberEditText.Text, ActivateScoutController.FirmwareFullPath, certifiedCommands.Verify, certifiedCommands.Config, certifiedCommands.Flash);

            // The scout controller reads its session from this parameters dictionary, so the key
            // must match "ScoutSession", and this must be assigned before the dialog opens.
            parameters.Add("ScoutSession", scoutSessionModel);
            ((CommunicateWithScoutController)MvcManager.Instance.GetController<ScoutSessionModel>()).Parameters = parameters;

            var dialog = new CommunicateDialogFragment(scoutSessionModel);

            // The truck number is stored under Install while a session is in progress, and both
            // callbacks reset it to an empty string.
            LogbookDatabase.Set("Install", "TruckNumber", TruckNumberEditText.Text);
            dialog.ShowDialog(Activity.SupportFragmentManager,
                HomeScreenModel.RegulatoryAuthority,
                HomeScreenModel.CarrierNumber,
                DeviceSerialNumberEditText.Text,
                (s) =>
                {
                    Activity.RunOnUiThread(() =>
                    {
                        LogbookDatabase.Set("Install", "TruckNumber", "");
                        // On success the serial number, PIN and a success flag are stored under
                        // Activate, the firmware file is deleted, and the completion page shows
                        // the On-Air instructions.
                        LogbookDatabase.Set("Activate", "SerialNumber", DeviceSerialNumberEditText.Text);
                        LogbookDatabase.Set("Activate", "Pin", DevicePinEditText.Text);
                        LogbookDatabase.Set("Activate", "Successful", true);

                        ActivateScoutController.DeleteFirmwareFile();
                        Navigate(ActivatePages.CompleteOrFailed, true);
                    });
                },
                (e) =>
                {
                    Activity.RunOnUiThread(() =>
                    {
                        LogbookDatabase.Set("Install", "TruckNumber", "");
                        // On failure the session's message goes to the completion page, and it is
                        // also kept in ErrorMessage with ErrorExists set, so
                        // GetActivationFileButton_Click will not navigate on.
                        Navigate(ActivatePages.CompleteOrFailed, false, e);
                        ErrorMessage = e;
                        ErrorExists = true;
                    });
                });
        }

        #endregion Scout Session
    }
}
