/*
 * Runs a multi-step sign-in and registration wizard whose pages are children of one ViewFlipper.
 * The driver picks a regulatory authority and enters a carrier public number and driver ID. From
 * there the fragment signs in an existing employment, either online with a password or offline
 * against a credential stored on the device, or it walks through creating a carrier, a terminal,
 * an account password, a driver's license and personal details. Navigate is the single place where
 * pages change: it pushes each destination on a back stack, chooses which error label receives
 * web-session errors, and sets focus and the keyboard. A reachability timer enables or disables
 * the buttons that need the server. Ids picked in earlier steps (carrier, terminal, person) live
 * in fields that later steps read, and the final registration step ends by calling the ordinary
 * sign-in handler.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using OpenNETCF.IoC;
using System.Timers;
using Android.Content.PM;
using Android.Widget;
using Android.Views;
using Android.Views.InputMethods;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Support.V4.App;
using Android.Graphics;
using Eclipse.Logbook.Application;
using Eclipse.Logbook.Application.API;
using Eclipse.Logbook.Application.Controller;
using Eclipse.Logbook.Application.Models.Companies;
using Eclipse.Logbook.Application.Models.Employments;
using Eclipse.Logbook.Application.Models.Persons;
using Eclipse.Logbook.Application.Services;
using Eclipse.Logbook.Mvc.Model;
using Eclipse.Logbook.Shared.Domain;
using Eclipse.Logbook.Types;
using Eclipse.Logbook.Types.Utility;
using Eclipse.Logbook.Views.Activities;
using Eclipse.Logbook.Views.Helpers;
using Eclipse.Mvc;
using Eclipse.Plugin.Async;
using Eclipse.Plugin.Network;

#endregion

namespace Eclipse.Logbook.Views.Fragments
{
    /// <summary>
    /// Wizard state is held in instance fields rather than saved in a bundle, because the
    /// constructor retains the fragment instance across configuration changes. The typed controller
    /// is reached through the SignInController property, which casts the base Controller.
    /// </summary>
    public class SignInFragment : MvcFragmentView<SignInModel>
    {
        /// <summary>
        ///     Opens the sign in form. UltimateDestination designates the fragment to navigate to upon success.
        /// </summary>
        private string UltimateDestination { get; set; }

        /// <summary>
        /// Tag passed to every debug log call in this fragment.
        /// </summary>
        private const String logTag = "signin";
        /// <summary>
        /// These three inputs sit in the top table (_layoutTop) that is shared by all pages.
        /// Navigate enables them only on the Start page, so their values stay fixed once the wizard
        /// moves on. Later steps read them directly for login, carrier lookup and the saved person
        /// and employment.
        /// </summary>
        private Spinner _carrierRegulatoryAuthority;
        private TextView _carrierNumber;
        private TextView _driverIdNumber;

        private ViewFlipper _signInViewFlipper;
        private TextView _signInInternetRequired;
        private TableLayout _layoutTop;
        /// <summary>
        /// Error label of the page being shown. Navigate resets it to null and then assigns the
        /// page's own label. Validation messages, web-session errors and HandleException write
        /// here, and fall back to a toast when it is null.
        /// </summary>
        private TextView _visibleError;
        /// <summary>
        /// Reachability poll. OnResume starts it and OnPause stops it, and its Elapsed handler
        /// stops and restarts it around each probe.
        /// </summary>
        private System.Timers.Timer _everySecondTimer;
        /// <summary>
        /// Created once per view in OnCreateView and used only from the timer's thread.
        /// </summary>
        private Reachability _reach;

        #region Start

        private Button _startNextButton;
        private LinearLayout _startDriverNotFoundErrorLayout;
        private TextView _startDriverNotFoundErrorMessage;
        private Button _startAddDriverButton;
        private LinearLayout _startCarrierNotFoundErrorLayout;
        private TextView _startCarrierNotFoundErrorMessage;
        private Button _startAddCarrierButton;
        private TextView _startError;
        /// <summary>
        /// Last reachability result. The timer thread writes it and StartNextButton_Click reads it
        /// to choose between the online and offline paths. It stays false until the first tick
        /// finishes, so a Next press before then takes the offline path.
        /// </summary>
        private Boolean _connected;

        #endregion

        #region SignIn

        private EditText _signInPassword;
        private TextView _signInError;
        private Button _signInButton;

        #endregion

        #region OfflineLogin

        private EditText _offlineLoginPassword;
        private TextView _offlineLoginError;
        private Button _offlineLoginButton;
        /// <summary>
        /// Device-stored credential matching the entered carrier number and driver ID. It is set
        /// only on the offline branch of StartNextButton_Click, just before the offline login page
        /// is shown, and OfflineLoginButton_Click validates it.
        /// </summary>
        private LogbookCredential _offlineCredential;

        #endregion

        #region AddCarrier

        private EditText _addCarrierName;
        private EditText _addCarrierAddress1;
        private EditText _addCarrierAddress2;
        private EditText _addCarrierCity;
        private Spinner _addCarrierState;
        private EditText _addCarrierPostalCode;
        private Spinner _addCarrierTimezone;
        private Button _addCarrierNextButton;
        private TextView _addCarrierError;

        #endregion

        #region AddTerminal

        private EditText _addTerminalAddress1;
        private EditText _addTerminalAddress2;
        private EditText _addTerminalCity;
        private Spinner _addTerminalState;
        private EditText _addTerminalPostalCode;
        private Spinner _addTerminalTimezone;
        private Button _addTerminalNextButton;
        private TextView _addTerminalError;

        #endregion

        #region SelectHimeTerminal

        private ListView _homeTerminalListView;
        private Button _selectHomeTerminalUseSelectedButton;
        private Button _selectHomeTerminalNotListedButton;
        private TextView _selectTerminalError;

        #endregion

        #region SetPassword

        private EditText _setPasswordFirstPassword;
        private EditText _setPasswordSecondPassword;
        private Button _setPasswordNextButton;
        private TextView _setPasswordError;

        #endregion

        #region AccountStart

        private EditText _accountStartEmailAddress;
        private EditText _accountStartPassword;
        private Button _accountStartNextButton;
        private TextView _accountStartError;
        private TableLayout _accountStartPasswordTableLayout;

        #endregion

        #region AddDriversLicense

        private LinearLayout _driversLicenseLayout;
        private ToggleButton _areYouADriverToggleButton;
        private TextView _driversLicenseStateLabel;
        private Spinner _driversLicenseState;
        private TextView _driversLicenseNumberLabel;
        private EditText _driversLicenseNumber;
        private Button _addDriversLicenseNextButton;
        private TextView _addDriversLicenseError;

        #endregion

        #region PersonalInfo

        private EditText _personalInfoFirstName;
        private EditText _personalInfoLastName;
        private EditText _personalInfoAddress1;
        private EditText _personalInfoAddress2;
        private EditText _personalInfoCity;
        private Spinner _personalInfoState;
        private EditText _personalInfoPostalCode;
        private EditText _personalInfoCellPhone;
        private Button _personalInfoSignInButton;
        private TextView _personalInfoError;
        /// <summary>
        /// License values accepted by AddDriversLicenseNextButton_Click after its uniqueness check.
        /// They are kept here because PersonalInfoSignInButton_Click builds the PersonModel from
        /// them, not from the license inputs.
        /// </summary>
        private string _personDriversLicenseNumber;
        private string _personDriversLicenseState;

        #endregion

        #region Constants

        /// <summary>
        /// Indexes of the ViewFlipper's children that Navigate assigns to DisplayedChild. Their
        /// values therefore follow the child order in the SignInView layout, not the SignInPage
        /// enum.
        /// </summary>
        private const int PageStart = 0;
        private const int PageSignIn = 1;
        private const int PageSelectHomeTerminal = 2;
        private const int PageAddCarrier = 3;
        private const int PageAddTerminal = 4;
        private const int PageSetPassword = 5;
        private const int PageAccountStart = 6;
        private const int PageDriversLicense = 7;
        private const int PagePersonalInfo = 8;
        private const int PageOfflineLogin = 9;

        #endregion

        #region Variables

        /// <summary>
        /// Company id found on Start or created on the add-carrier form. Zero means no carrier was
        /// found. It feeds the office lookup, new offices and the new employment.
        /// </summary>
        private int CarrierId;
        /// <summary>
        /// Set only by PopulatePersonDetails when an existing person is found. It stays 0 for a new
        /// person and is sent both to the license uniqueness check and in the saved PersonModel.
        /// </summary>
        private int PersonId;

        #endregion

        #region Globals

        /// <summary>
        /// Page history. Navigate pushes every destination, including repeats, so the top entry is
        /// always the page on screen. The back handler relies on this when it pops twice.
        /// </summary>
        private readonly Stack<SignInPage> FragmentBackStack = new Stack<SignInPage>();
        /// <summary>
        /// A value of -1 means no terminal has been chosen.
        /// SelectHomeTerminalUseSelectedButton_Click does nothing until a list item is clicked or
        /// AddTerminalNextButton_Click stores a new office id.
        /// </summary>
        private int SelectedTerminalId = -1;
        private List<TerminalModel> Terminals;
        /// <summary>
        /// Set to the first employment found for the driver on Start, or 0 when none is found.
        /// </summary>
        private int? EmploymentId = 0;
        /// <summary>
        /// True only while LoadPerson's device login is awaited. It silences
        /// LogbookWebSession_Error and HandleException during that call so a failed login is
        /// reported only through LoadPerson's own message.
        /// </summary>
        private bool IgnoreErrors = false;

        #endregion

        #region Constructors

        public SignInFragment()
        {
            //This is required for configuration changes - more info: http://developer.android.com/reference/android/app/Fragment.html
            RetainInstance = true;
        }

        #endregion

        #region MvcView Members and other overrides

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override void Initialize(Dictionary<String, Object> parameters)
        {
            base.Initialize(parameters);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        /// <summary>
        /// Inflates the layout and binds the controls and click handlers of every wizard page. It
        /// then restores the last header snapshot, subscribes to web-session errors and custom back
        /// presses, creates the reachability timer and opens the Start page. It runs each time the
        /// retained fragment gets a new view, so every view reference below is replaced on each
        /// call.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            //we need to define which activity we want to navigate to upon completion
            var view = inflater.Inflate(Resource.Layout.SignInView, null);
            #region Startup

            // Locks the activity to portrait while the wizard is shown.
            Activity.RequestedOrientation = ScreenOrientation.Portrait;

            // Arguments are optional. Without a destination, NavigateOut routes to the
            // current-status screen.
            var arguments = this.Arguments;
            if (arguments != null)
            {
                if (arguments.ContainsKey("ultimatedestination"))
                {
                    UltimateDestination = arguments.GetString("ultimatedestination");
                }
            }
            // The authority spinner is filled from CompanyAuthorities.ToArrayList(). The selected
            // position is later turned back into a value with CompanyAuthorities.ValueOf, so both
            // sides index the same ordering.
            _carrierRegulatoryAuthority = view.FindViewById<Spinner>(Resource.Id.LengthRestriction);
            _carrierRegulatoryAuthority.Adapter = new ArrayAdapter(Activity.ApplicationContext,
                Resource.Layout.SimpleSpinnerItem, CompanyAuthorities.ToArrayList());
            _carrierNumber = view.FindViewById<TextView>(Resource.Id.UnitNumber);
            _driverIdNumber = view.FindViewById<TextView>(Resource.Id.DriverId);

            _layoutTop = view.FindViewById<TableLayout>(Resource.Id.LayoutTop);
            _signInViewFlipper = view.FindViewById<ViewFlipper>(Resource.Id.SignInViewFlipper);

            _signInInternetRequired = view.FindViewById<TextView>(Resource.Id.SignInInternetRequired);

            // One probe object is kept for the view's lifetime and is reused on every timer tick.
            _reach = new Reachability();

            #region Start
            _startNextButton = view.FindViewById<Button>(Resource.Id.SignInStartNextButton);
            // Start page: Next runs validation plus the carrier and driver lookups. The two "not
            // found" panels below each have a button that branches into registration.
            _startNextButton.Click += StartNextButton_Click;

            _startDriverNotFoundErrorLayout = view.FindViewById<LinearLayout>(Resource.Id.SignInStartDriverNotFoundErrorLayout);
            _startDriverNotFoundErrorMessage = view.FindViewById<TextView>(Resource.Id.SignInStartDriverNotFoundErrorMessage);
            _startAddDriverButton = view.FindViewById<Button>(Resource.Id.SignInStartAddDriverButton);
            _startAddDriverButton.Click += StartAddDriverButtonOnClick;

            _startCarrierNotFoundErrorLayout = view.FindViewById<LinearLayout>(Resource.Id.SignInStartCarrierNotFoundErrorLayout);
            _startCarrierNotFoundErrorMessage = view.FindViewById<TextView>(Resource.Id.SignInStartCarrierNotFoundErrorMessage);
            _startAddCarrierButton = view.FindViewById<Button>(Resource.Id.SignInStartAddCarrierButton);
            _startAddCarrierButton.Click += StartAddCarrierButton_Click;

            _startError = view.FindViewById<TextView>(Resource.Id.SignInStartError);
            #endregion


            #region SignIn
            _signInPassword = view.FindViewById<EditText>(Resource.Id.SignInLoginPassword);

            _signInError = view.FindViewById<TextView>(Resource.Id.SignInLoginError);

            _signInButton = view.FindViewById<Button>(Resource.Id.SignInSignInButton);
            _signInButton.Click += SignInButton_Click;
            #endregion

            #region OfflineLogin
            _offlineLoginPassword = view.FindViewById<EditText>(Resource.Id.SignInOfflineLoginPassword);

            _offlineLoginError = view.FindViewById<TextView>(Resource.Id.SignInOfflineLoginError);

            _offlineLoginButton = view.FindViewById<Button>(Resource.Id.SignInOfflineLoginButton);
            _offlineLoginButton.Click += OfflineLoginButton_Click;
            #endregion

            #region AddCarrier
            _addCarrierName = view.FindViewById<EditText>(Resource.Id.SignInAddCarrierName);

            _addCarrierAddress1 = view.FindViewById<EditText>(Resource.Id.SignInAddCarrierAddress1);

            _addCarrierAddress2 = view.FindViewById<EditText>(Resource.Id.SignInAddCarrierAddress2);

            _addCarrierCity = view.FindViewById<EditText>(Resource.Id.SignInAddCarrierCity);

            // The state spinners use StatesAndProvinces.AllNorthAmerica. Handlers map the selected
            // position back with StatesAndProvinces.ValueOf and store its Abbreviation.
            _addCarrierState = view.FindViewById<Spinner>(Resource.Id.SignInAddCarrierState);
            _addCarrierState.Adapter = new ArrayAdapter(Activity.ApplicationContext,
            Resource.Layout.SimpleSpinnerItem, StatesAndProvinces.AllNorthAmerica);

            _addCarrierTimezone = view.FindViewById<Spinner>(Resource.Id.SignInAddCarrierTimezone);
            // Lists the keys of TimeLocalizer.GetTimezones(false). AddCarrierNextButton_Click maps
            // the selected position back with Keys.ElementAt on a fresh call, which relies on the
            // keys coming back in the same order both times.
            _addCarrierTimezone.Adapter = new ArrayAdapter(Activity.ApplicationContext,
            Resource.Layout.SimpleSpinnerItem, TimeLocalizer.GetTimezones(false).Keys.ToArray());

            _addCarrierPostalCode = view.FindViewById<EditText>(Resource.Id.SignInAddCarrierPostalCode);

            _addCarrierNextButton = view.FindViewById<Button>(Resource.Id.SignInAddCarrierNextButton);
            _addCarrierNextButton.Click += AddCarrierNextButton_Click;

            _addCarrierError = view.FindViewById<TextView>(Resource.Id.SignInAddCarrierError);
            #endregion

            #region AddTerminal
            _addTerminalAddress1 = view.FindViewById<EditText>(Resource.Id.SignInAddTerminalAddress1);

            _addTerminalAddress2 = view.FindViewById<EditText>(Resource.Id.SignInAddTerminalAddress2);

            _addTerminalCity = view.FindViewById<EditText>(Resource.Id.SignInAddTerminalCity);

            _addTerminalState = view.FindViewById<Spinner>(Resource.Id.SignInAddTerminalState);
            _addTerminalState.Adapter = new ArrayAdapter(Activity.ApplicationContext,
            Resource.Layout.SimpleSpinnerItem, StatesAndProvinces.AllNorthAmerica);

            _addTerminalPostalCode = view.FindViewById<EditText>(Resource.Id.SignInAddTerminalPostalCode);
            _addTerminalAddress1 = view.FindViewById<EditText>(Resource.Id.SignInAddTerminalAddress1);

            _addTerminalTimezone = view.FindViewById<Spinner>(Resource.Id.SignInAddTerminalTimezone);
            _addTerminalTimezone.Adapter = new ArrayAdapter(Activity.ApplicationContext,
            Resource.Layout.SimpleSpinnerItem, TimeLocalizer.GetTimezones(false).Keys.ToArray());

            _addTerminalNextButton = view.FindViewById<Button>(Resource.Id.SignInAddTerminalNextButton);
            _addTerminalNextButton.Click += AddTerminalNextButton_Click;

            _addTerminalError = view.FindViewById<TextView>(Resource.Id.SignInAddTerminalError);
            #endregion

            #region SelectHomeTerminal
            _homeTerminalListView = view.FindViewById<ListView>(Resource.Id.SignInTerminalListView);
            // Selection is positional. The clicked position indexes Terminals, which
            // LoadTerminalList filled in the same order it gave to the adapter. A click before the
            // list loads would index an empty list.
            _homeTerminalListView.ChoiceMode = ChoiceMode.Single;
            _homeTerminalListView.ItemClick += (sender, args) =>
            {
                SelectedTerminalId = Terminals[args.Position].TerminalId;
            };


            _selectHomeTerminalUseSelectedButton = view.FindViewById<Button>(Resource.Id.SignInUseSelectedTerminalButton);
            _selectHomeTerminalUseSelectedButton.Click += SelectHomeTerminalUseSelectedButton_Click;

            _selectHomeTerminalNotListedButton = view.FindViewById<Button>(Resource.Id.SignInTerminalNotListedButton);
            _selectHomeTerminalNotListedButton.Click += SelectHomeTerminalNotListedButton_Click;

            _selectTerminalError = view.FindViewById<TextView>(Resource.Id.SignInSelectTerminalError);
            #endregion

            #region SetPassword

            _setPasswordFirstPassword = view.FindViewById<EditText>(Resource.Id.SignInSetPasswordFirstPassword);

            _setPasswordSecondPassword = view.FindViewById<EditText>(Resource.Id.SignInSetPasswordSecondPassword);

            _setPasswordNextButton = view.FindViewById<Button>(Resource.Id.SignInSetPasswordNextButton);
            _setPasswordNextButton.Click += SetPasswordNextButton_Click;

            _setPasswordError = view.FindViewById<TextView>(Resource.Id.SignInSetPasswordError);
            #endregion

            #region AccountStart

            // The password row starts hidden and is revealed only after
            // AccountStartNextButton_Click finds an existing account with the entered email.
            _accountStartPasswordTableLayout = view.FindViewById<TableLayout>(Resource.Id.SignInAccountStartPasswordTableLayout);

            _accountStartEmailAddress = view.FindViewById<EditText>(Resource.Id.SignInAccountStartEmailAddress);
            // When the email field gains focus, the password row is hidden again. The next press
            // of Next then rechecks whether the account exists instead of using the password.
            _accountStartEmailAddress.FocusChange += AccountStartEmailAddress_FocusChange;

            _accountStartPassword = view.FindViewById<EditText>(Resource.Id.SignInAccountStartPassword);

            _accountStartNextButton = view.FindViewById<Button>(Resource.Id.SignInAccountStartNextButton);
            _accountStartError = view.FindViewById<TextView>(Resource.Id.SignInAccountStartError);
            _accountStartNextButton.Click += AccountStartNextButton_Click;
            #endregion

            #region AddDriversLicense
            _driversLicenseLayout = view.FindViewById<LinearLayout>(Resource.Id.SignInDriversLicenseLayout);
            _areYouADriverToggleButton = view.FindViewById<ToggleButton>(Resource.Id.SignInAreYouADriverToggleButton);
            // Only the Yes/No captions are set here. AreYouADriverToggleButton_Click shows or
            // hides the license inputs, and the checked state becomes the employment's IsDriver
            // flag.
            _areYouADriverToggleButton.TextOn = "Yes";
            _areYouADriverToggleButton.TextOff = "No";
            _areYouADriverToggleButton.Click += AreYouADriverToggleButton_Click;

            _driversLicenseStateLabel = view.FindViewById<TextView>(Resource.Id.SignInDriversLicenseStateLabel);
            _driversLicenseState = view.FindViewById<Spinner>(Resource.Id.SignInDriversLicenseState);
            _driversLicenseState.Adapter = new ArrayAdapter(Activity.ApplicationContext,
                                Resource.Layout.SimpleSpinnerItem, StatesAndProvinces.AllNorthAmerica);

            _driversLicenseNumberLabel = view.FindViewById<TextView>(Resource.Id.SignInDriversLicenseNumberLabel);
            _driversLicenseNumber = view.FindViewById<EditText>(Resource.Id.SignInDriversLicenseNumber);

            _addDriversLicenseNextButton = view.FindViewById<Button>(Resource.Id.SignInAddDriversLicenseNextButton);
            _addDriversLicenseNextButton.Click += AddDriversLicenseNextButton_Click;

            _addDriversLicenseError = view.FindViewById<TextView>(Resource.Id.SignInAddDriversLicenseError);

            #endregion

            #region PersonalInfo
            _personalInfoFirstName = view.FindViewById<EditText>(Resource.Id.SignInPersonalInfoFirstName);

            _personalInfoLastName = view.FindViewById<EditText>(Resource.Id.SignInPersonalInfoLastName);

            _personalInfoAddress1 = view.FindViewById<EditText>(Resource.Id.SignInPersonalInfoAddress1);

            _personalInfoAddress2 = view.FindViewById<EditText>(Resource.Id.SignInPersonalInfoAddress2);

            _personalInfoCity = view.FindViewById<EditText>(Resource.Id.SignInPersonalInfoCity);

            _personalInfoState = view.FindViewById<Spinner>(Resource.Id.SignInPersonalInfoState);
            _personalInfoState.Adapter = new ArrayAdapter(Activity.ApplicationContext,
                Resource.Layout.SimpleSpinnerItem, StatesAndProvinces.AllNorthAmerica);

            _personalInfoPostalCode = view.FindViewById<EditText>(Resource.Id.SignInPersonalInfoPostalCode);

            _personalInfoCellPhone = view.FindViewById<EditText>(Resource.Id.SignInPersonalInfoCellPhone);

            _personalInfoSignInButton = view.FindViewById<Button>(Resource.Id.SignInPersonalInfoSignInButton);
            _personalInfoSignInButton.Click += PersonalInfoSignInButton_Click;

            _personalInfoError = view.FindViewById<TextView>(Resource.Id.SignInPersonalInfoError);
            #endregion
            #endregion
            #region Begin
            // Pre-fills the header inputs and email from the snapshot that StartNextButton_Click
            // stores through MakeSnapshot on each Next press.
            var signInUserInput = SignInController.RetrieveSnapshot();

            _carrierRegulatoryAuthority.SetSelection(signInUserInput.AuthorityPosition);
            _carrierNumber.Text = signInUserInput.PublicNumber;
            _driverIdNumber.Text = signInUserInput.DriverIdNumber;
            _accountStartEmailAddress.Text = signInUserInput.Email;

            // Removing before adding keeps exactly one subscription of this handler when a new
            // view is created for the retained fragment. OnDestroyView removes it again.
            LogbookWebSession.Error -= LogbookWebSession_Error;
            LogbookWebSession.Error += LogbookWebSession_Error;

            // Hides every page's error label and both Start panels before the first page appears.
            ResetMessages();

            #region Start timer to show connection state
            // A 1 ms interval makes the first tick fire almost as soon as OnResume starts the
            // timer. The handler then switches to a steady 1000 ms interval.
            _everySecondTimer = new System.Timers.Timer {Interval = 1.0f};
            _everySecondTimer.Elapsed -= EverySecondTimer_Elapsed;
            _everySecondTimer.Elapsed += EverySecondTimer_Elapsed;
            #endregion Start timer

            // For some reason NavigateIn wasn't being called so we'll take care of that here.
            HomeActivity.OnCustomBackPressed += FragmentActivityBase_OnCustomBackPressed;
            // Opening Start here makes it the first stack entry. The back handler never pops below
            // this entry.
            Navigate(SignInPage.Start);

            #endregion
            return view;
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            base.OnCreateOptionsMenu(menu, inflater);
        }
        #endregion

        /// <summary>
        /// Handles HomeActivity's custom back press. With one entry or none the wizard is on its
        /// first page, so the event is returned unhandled. Otherwise the current page is discarded
        /// and the previous one is popped and re-shown, and Navigate pushes it again. Example: with
        /// the stack [Start, SignIn], both entries are popped, Navigate(Start) runs, and the stack
        /// is [Start].
        /// </summary>
        private void FragmentActivityBase_OnCustomBackPressed(object sender, BackPressedEventArgs args)
        {
            // Don't navigate back out
            if (FragmentBackStack.Count <= 1)
            {
                return;
            }

            // Need to get previous destination out of stack because the Navigate function pushes it back on
            FragmentBackStack.Pop();
            var destination = FragmentBackStack.Pop();
            Navigate(destination);

            // Marks the press as consumed so HomeActivity does not apply its own back behaviour.
            args.Handled = true;
        }

        #region Form Navigation

        /// <summary>
        /// Only gaining focus matters. Losing focus leaves the password row as it is.
        /// </summary>
        private void AccountStartEmailAddress_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (e.HasFocus)
            {
                _accountStartPasswordTableLayout.Visibility = ViewStates.Gone;
            }
        }


        /// <summary>
        /// Every page change goes through here. It clears all messages and applies a default in
        /// which the header is hidden and disabled and the internet-required note is visible. It
        /// then records the destination on the back stack and, per page, picks the flipper child,
        /// the error label and the focused field. The pairing is fixed by the switch:
        /// SignInPage.AddTerminal shows the carrier form (PageAddCarrier), and
        /// SignInPage.AddCarrier shows the terminal form (PageAddTerminal).
        /// </summary>
        private void Navigate(SignInPage destination)
        {
            ClearMessages();
            // Cleared first so that a page whose case sets no label (the default branch) reports
            // errors by toast rather than on the previous page's label.
            _visibleError = null;

            // By default show State connection message
            _signInInternetRequired.Visibility = ViewStates.Visible;
            // Header inputs are disabled by default. Only the Start case turns them back on.
            _carrierRegulatoryAuthority.Enabled = false;
            _carrierNumber.Enabled = false;
            _driverIdNumber.Enabled = false;
            _layoutTop.Visibility = ViewStates.Gone;

            // The push happens before the switch, so even the default branch is recorded and back
            // navigation can return to it.
            FragmentBackStack.Push(destination);

            switch (destination)
            {
                // Start is the only page that can run without a network, because of its offline
                // fallback. It hides the connection note and is the one page where the header can
                // be edited.
                case SignInPage.Start:
                    _signInInternetRequired.Visibility = ViewStates.Invisible;

                    _carrierRegulatoryAuthority.Enabled = true;
                    _carrierNumber.Enabled = true;
                    _driverIdNumber.Enabled = true;
                    _layoutTop.Visibility = ViewStates.Visible;

                    _startNextButton.Visibility = ViewStates.Visible;
                    _visibleError = _startError;
                    _signInViewFlipper.DisplayedChild = PageStart;
                    _carrierNumber.RequestFocus();
                    ViewHelper.ShowKeyboard(_carrierNumber);
                    break;

                // The header stays visible but disabled, so the password is entered for the
                // carrier and driver that Start looked up.
                case SignInPage.SignIn:
                    _visibleError = _signInError;
                    _layoutTop.Visibility = ViewStates.Visible;
                    _signInViewFlipper.DisplayedChild = PageSignIn;
                    _signInPassword.RequestFocus();
                    ViewHelper.ShowKeyboard(_signInPassword);
                    break;

                // Offline login makes no server calls, so the connection note is hidden as it is
                // on Start.
                case SignInPage.OfflineLogin:
                    _signInInternetRequired.Visibility = ViewStates.Invisible;
                    _layoutTop.Visibility = ViewStates.Visible;
                    _visibleError = _offlineLoginError;
                    _signInViewFlipper.DisplayedChild = PageOfflineLogin;
                    _offlineLoginPassword.RequestFocus();
                    ViewHelper.ShowKeyboard(_offlineLoginPassword);
                    break;

                // Reached from the Start page's add-carrier button. The carrier form is shown and
                // its errors go to _addCarrierError.
                case SignInPage.AddTerminal:
                    _visibleError = _addCarrierError;
                    _signInViewFlipper.DisplayedChild = PageAddCarrier;
                    _addCarrierName.RequestFocus();
                    ViewHelper.ShowKeyboard(_signInPassword);
                    break;

                // LoadTerminalList is async void, so the page appears at once and the list fills
                // when the office lookup completes. The keyboard is hidden because this page is a
                // list with no text entry.
                case SignInPage.SelectHomeTerminal:
                    _visibleError = _selectTerminalError;
                    LoadTerminalList();
                    HideKeyboard();
                    _signInViewFlipper.DisplayedChild = PageSelectHomeTerminal;
                    break;

                // Reached from the "terminal not listed" button. The terminal form is shown and
                // its errors go to _addTerminalError.
                case SignInPage.AddCarrier:
                    _visibleError = _addTerminalError;
                    _signInViewFlipper.DisplayedChild = PageAddTerminal;
                    _addTerminalAddress1.RequestFocus();
                    ViewHelper.ShowKeyboard(_addTerminalAddress1);
                    break;

                case SignInPage.AccountStart:
                    _visibleError = _accountStartError;
                    _signInViewFlipper.DisplayedChild = PageAccountStart;
                    _accountStartEmailAddress.RequestFocus();
                    ViewHelper.ShowKeyboard(_accountStartEmailAddress);
                    break;

                case SignInPage.SetPassword:
                    _visibleError = _setPasswordError;
                    _signInViewFlipper.DisplayedChild = PageSetPassword;
                    _setPasswordFirstPassword.RequestFocus();
                    ViewHelper.ShowKeyboard(_setPasswordFirstPassword);
                    break;

                // No keyboard is shown because the first control is the driver toggle, not a text
                // field.
                case SignInPage.DriversLicense:
                    _visibleError = _addDriversLicenseError;
                    _signInViewFlipper.DisplayedChild = PageDriversLicense;
                    _areYouADriverToggleButton.RequestFocus();
                    break;

                // LoadPerson is async void. The personal fields are filled from the server after
                // the page is already shown.
                case SignInPage.PersonalInfo:
                    _visibleError = _personalInfoError;
                    LoadPerson();
                    _signInViewFlipper.DisplayedChild = PagePersonalInfo;
                    _personalInfoFirstName.RequestFocus();
                    ViewHelper.ShowKeyboard(_personalInfoFirstName);
                    break;

                // Unlisted values leave _visibleError null and the flipper on its current child.
                default:
                    break;
            }

        }
        #endregion
        #region Event Handlers

        /// <summary>
        /// Thin alias used by the click handlers. It hides every page's error label and the Start
        /// panels.
        /// </summary>
        private void ClearMessages()
        {
            ResetMessages();
        }

        /// <summary>
        /// Runs on a thread-pool thread, as System.Timers.Timer does without a synchronizing
        /// object. Stopping first keeps a slow probe from overlapping the next tick. The interval
        /// then becomes 1000 ms after the initial 1 ms tick. The probe result is applied to the
        /// buttons on the UI thread, and the finally restarts the timer even when the probe throws.
        /// </summary>
        private void EverySecondTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            _everySecondTimer.Stop();
            _everySecondTimer.Interval = 1000.0f;
            try
            {
                _connected = _reach.IsReachable("carrier-service.example", 80, 3000, true);

                // View properties may only be changed on the UI thread, so the button updates are
                // posted there. They run after this thread has already moved on to the finally
                // block.
                Activity.RunOnUiThread(() =>
                {
                    try
                    {
                        _signInButton.Enabled = true;
                        // Every button that calls the server follows the reachability result.
                        // Example: when offline, the add-carrier and add-driver buttons on Start
                        // are disabled.
                        _accountStartNextButton.Enabled = _connected;
                        _addCarrierNextButton.Enabled = _connected;
                        _addTerminalNextButton.Enabled = _connected;
                        _personalInfoSignInButton.Enabled = _connected;
                        _selectHomeTerminalNotListedButton.Enabled = _connected;
                        _selectHomeTerminalUseSelectedButton.Enabled = _connected;

                        _addDriversLicenseNextButton.Enabled = _connected;
                        _setPasswordNextButton.Enabled = _connected;
                        _signInButton.Enabled = _connected;
                        _startAddCarrierButton.Enabled = _connected;
                        _startAddDriverButton.Enabled = _connected;
                        // Start's Next stays enabled in both states, because StartNextButton_Click
                        // handles the offline case itself by looking for a stored credential.
                        _startNextButton.Enabled = true;

                        // The internet-required note keeps its text and only changes colour:
                        // normal text when reachable, the warning colour when not.
                        if (_connected)
                        {
                            _signInInternetRequired.SetTextColor(Resources.GetColor(Resource.Color.primaryText));
                        }
                        else
                        {
                            _signInInternetRequired.SetTextColor(Resources.GetColor(Resource.Color.warning));
                        }
                    }
                    catch (Exception)
                    {

                    }
                });
            } catch
            {

            } finally
            {
                _everySecondTimer.Start();
            }

        }

        /// <summary>
        /// Handler for LogbookWebSession.Error. It always logs the message, then stays silent while
        /// IgnoreErrors is set. Otherwise it shows "Error: " plus the message on the current page's
        /// error label, or in a long toast when no label is set. The display is posted to the UI
        /// thread before any view is touched.
        /// </summary>
        private void LogbookWebSession_Error(Exception ex)
        {
            AppHelperBase.Logger.Debug(logTag, "Web Error: " + ex.Message);
            if (IgnoreErrors)
            {
                return;
            }
            Activity.RunOnUiThread(() =>
            {
                if (_visibleError == null)
                {
                    Toast.MakeText(Activity.ApplicationContext, "Error: " + ex.Message, ToastLength.Long).Show();
                }
                else
                {
                    _visibleError.Text = "Error: " + ex.Message;
                    _visibleError.Visibility = ViewStates.Visible;
                }
            });

        }

        /// <summary>
        /// Detaches the subscriptions made in OnCreateView before the base teardown.
        /// LogbookWebSession.Error and HomeActivity.OnCustomBackPressed are reached through their
        /// types, so without these removals they would keep invoking this fragment's handlers after
        /// its view is gone.
        /// </summary>
        public override void OnDestroyView()
        {
            _everySecondTimer.Elapsed -= EverySecondTimer_Elapsed;

            LogbookWebSession.Error -= LogbookWebSession_Error;
            HomeActivity.OnCustomBackPressed -= FragmentActivityBase_OnCustomBackPressed;
            #region Start
            _startAddCarrierButton.Click -= StartAddCarrierButton_Click;
            #endregion
            #region SignIn
            _signInButton.Click -= SignInButton_Click;
            #endregion
            #region AddCarrier
            _addCarrierNextButton.Click -= AddCarrierNextButton_Click;
            #endregion
            #region AddTerminal
            _addTerminalNextButton.Click -= AddTerminalNextButton_Click;
            #endregion
            #region SelectHomeTerminal
            _selectHomeTerminalUseSelectedButton.Click -= SelectHomeTerminalUseSelectedButton_Click;
            _selectHomeTerminalNotListedButton.Click -= SelectHomeTerminalNotListedButton_Click;
            #endregion
            #region SetPassword
            _setPasswordNextButton.Click -= SetPasswordNextButton_Click;
            #endregion
            #region AccountStart
            _accountStartNextButton.Click -= AccountStartNextButton_Click;
            #endregion
            #region AddDriversLicense
            _addDriversLicenseNextButton.Click -= AddDriversLicenseNextButton_Click;
            #endregion
            #region PersonalInfo
            _personalInfoSignInButton.Click -= PersonalInfoSignInButton_Click;
            #endregion

            base.OnDestroyView();
        }

        /// <summary>
        /// Polling runs only while the fragment is resumed. The timer was created in OnCreateView,
        /// which runs before OnResume.
        /// </summary>
        public override void OnResume()
        {
            _everySecondTimer.Start();
            base.OnResume();
        }

        public override void OnPause()
        {
            _everySecondTimer.Stop();
            base.OnPause();
        }
        #endregion
        #region Methods

        /// <summary>
        /// Uses the window token of this fragment's root view, so the fragment must have a view
        /// when this runs.
        /// </summary>
        private void HideKeyboard()
        {
            var inputMethodManager = (InputMethodManager) Activity.GetSystemService(Context.InputMethodService);
            inputMethodManager.HideSoftInputFromWindow(View.WindowToken, HideSoftInputFlags.None);
        }

        /// <summary>
        /// Start page Next. It validates the header, saves a snapshot, and then branches on the
        /// last reachability result. Offline, it looks for a stored credential and opens offline
        /// login or shows a message. Online, it logs the device in, looks up the carrier by
        /// authority and public number, and then looks up the driver's employment. A found
        /// employment opens the password page. A missing carrier or driver shows the matching
        /// panel, whose button starts registration.
        /// </summary>
        private async void StartNextButton_Click(object sender, EventArgs e)
        {
            ClearMessages();

            if (!ValidateGlobalFields())
            {
                return;
            }

            try
            {
                // The snapshot is saved on both paths, so the header and email are restored the
                // next time OnCreateView runs.
                var signInUserInput = new SignInUserInput()
                {
                    AuthorityPosition = _carrierRegulatoryAuthority.SelectedItemPosition,
                    PublicNumber = _carrierNumber.Text,
                    DriverIdNumber = _driverIdNumber.Text,
                    Email = _accountStartEmailAddress.Text
                };

                SignInController.MakeSnapshot(signInUserInput);

                if (!_connected)
                {
                    // Offline login is possible only when a credential for this exact carrier
                    // number and driver ID is already stored on the device.
                    _offlineCredential = SignInController.FindCredential(_carrierNumber.Text, _driverIdNumber.Text);
                    if (_offlineCredential != null)
                    {
                        Navigate(SignInPage.OfflineLogin);
                    }
                    else
                    {
                        _visibleError.Text =
                            "Internet offline. Offline login is limited to accounts that already exist on this device.";
                        _visibleError.Visibility = ViewStates.Visible;
                        // Re-enables Next so the user can retry, for example after connectivity
                        // returns.
                        _startNextButton.Enabled = true;
                    }
                    return;
                }

                // Among other things, this will save the session id which is needed for the next few service calls.
                if (!await LogbookWebSession.LoginAsDeviceAsync().GetAsync())
                {
                    _visibleError.Text =
                        "Device login failed. Please try again or contact support.";
                    _visibleError.Visibility = ViewStates.Visible;
                    return;
                }

                // The selected spinner position is converted back to an authority value so that
                // the lookup matches what the user picked.
                var carriers = await SignInController
                    .GetCarrierAsync(
                        CompanyAuthorities.ValueOf(_carrierRegulatoryAuthority.SelectedItemPosition),
                        _carrierNumber.Text)
                    .GetAsync();
                // Only the first match is used. A null or empty result leaves CarrierId with
                // whatever value it already held.
                if (carriers != null && carriers.Count > 0)
                {
                    CarrierId = carriers[0].CompanyId;
                }

                // A null result shows the carrier-not-found panel and then falls through to the
                // CarrierId check below.
                if (carriers == null)
                {
                    HideKeyboard();
                    _startCarrierNotFoundErrorLayout.Visibility = ViewStates.Visible;
                }

                // A zero CarrierId means no carrier is known, so the wizard stops here with the
                // panel offering to add one.
                if (CarrierId == 0)
                {
                    HideKeyboard();
                    _startCarrierNotFoundErrorLayout.Visibility = ViewStates.Visible;
                    return;
                }
            }
            catch (Exception ex)
            {
                // Any exception from device login or carrier lookup shows the carrier-not-found
                // panel, with the exception text replacing its message.
                HideKeyboard();
                _startCarrierNotFoundErrorLayout.Visibility = ViewStates.Visible;
                this._startCarrierNotFoundErrorMessage.Text = ex.Message;
                return;
            }

            // This lookup sits outside the try block, so its failures are not turned into the
            // carrier panel.
            var employmentList = await SignInController
                    .GetEmploymentsAsync(CarrierId, _driverIdNumber.Text)
                    .GetAsync();

            // The first employment decides the branch. With one or more employments the driver
            // goes to password sign-in. With none, EmploymentId is zeroed and the driver-not-found
            // panel is shown.
            if (employmentList != null && employmentList.Count > 0)
            {
                EmploymentId = employmentList[0].EmploymentId;
                Navigate(SignInPage.SignIn);
            }
            else
            {
                EmploymentId = 0;
                HideKeyboard();
                _startDriverNotFoundErrorLayout.Visibility = ViewStates.Visible;
            }
        }

        /// <summary>
        /// SignInPage.AddTerminal is the destination that displays the carrier form.
        /// </summary>
        private void StartAddCarrierButton_Click(object sender, EventArgs e)
        {
            Navigate(SignInPage.AddTerminal);
        }

        /// <summary>
        /// Fetches the offices of CarrierId and turns each into a TerminalModel whose Description
        /// reads "State, City - AddressLine1". For example, an office in TX, Dallas at 100 Main St
        /// becomes "TX, Dallas - 100 Main St". Terminals is an empty list until the await
        /// completes, and the adapter shows each item using its ToString.
        /// </summary>
        private async void LoadTerminalList()
        {
            Terminals = new List<TerminalModel>();

            var offices = await SignInController
                .GetOfficesAsync(CarrierId)
                .GetAsync();

            // The list is rebuilt after the await, so the positions in the new adapter match
            // Terminals exactly.
            Terminals = new List<TerminalModel>();
            foreach (var office in offices)
            {
                var terminal = new TerminalModel
                {
                    TerminalId = office.OfficeId,
                    Description = $"{office.State}, {office.City} - {office.AddressLine1}"
                };
                Terminals.Add(terminal);
            }
            _homeTerminalListView.Adapter = new ArrayAdapter(Activity.ApplicationContext,
                Resource.Layout.SimpleSpinnerItem, Terminals);
        }

        /// <summary>
        /// Adding a driver starts by choosing a home terminal at the carrier already found on
        /// Start.
        /// </summary>
        private void StartAddDriverButtonOnClick(object sender, EventArgs eventArgs)
        {
            Navigate(SignInPage.SelectHomeTerminal);
        }

        /// <summary>
        /// Online sign-in, used both by the password page and as the last step of registration. It
        /// logs in with the carrier number, driver ID and password, passing an empty first
        /// argument. It then saves the password, fetches and stores the driver's credential and
        /// logs the login. After that it downloads and saves the driver's personal history, forces
        /// a data reload and leaves the wizard. A failure writes to the current page's error label
        /// and stops.
        /// </summary>
        private async void SignInButton_Click(object sender, EventArgs e)
        {
            var successful = false;

            // Among other things, this will save the session id which is needed for the next few service calls.
            _signInError.Visibility = ViewStates.Gone;
            ResetMessages();

            // The login reads the header fields and _signInPassword. In registration, the password
            // field was filled from the set-password or account-start page.
            AppHelperBase.Logger.Debug(logTag, " SignInButton LogbinWIthEmploymentAsync()");
            if (!await SignInController
                .LoginWithEmploymentAsync("",
                    _carrierNumber.Text,
                    _driverIdNumber.Text,
                    _signInPassword.Text)
                .GetAsync())
            {
                _visibleError.Text =
                    $"Login failed for driver [{_driverIdNumber.Text}]. Please try again.";
                _visibleError.Visibility = ViewStates.Visible;
                return;
            }

            AppHelperBase.Logger.Debug(logTag, " SignInButton SavePassword()");
            SignInController.SavePassword(_signInPassword.Text);

            AppHelperBase.Logger.Debug(logTag, " SignInButton GetCredentialAsync()");
            // The credential supplies DriverGlobalId, which is used for the login log, the history
            // download and the history save below.
            var credential = await
                SignInController
                .GetCredentialAsync(_carrierNumber.Text, _driverIdNumber.Text)
                .GetAsync();

            // successful is true only when a credential came back. Without one, the message is
            // shown and the history and navigation steps are skipped.
            if (credential != null)
            {
                AppHelperBase.Logger.Debug(logTag, " SignInButton SaveCredential()");
                SignInController.SaveCredential(credential);
                successful = true;
                SignInController.LogLogin(credential.DriverGlobalId, true);
            }
            else
            {
                _visibleError.Text =
                    $"Credential not found for driver {_driverIdNumber.Text}";
                _visibleError.Visibility = ViewStates.Visible;
            }

            if (successful)
            {
                // The controller is looked up through MvcManager's obsolete generic accessor, so
                // the warning is suppressed around that one call.
                var joinReleaseTruckController =
                     (JoinReleaseTruckController)
#pragma warning disable CS0618 // Type or member is obsolete
                        MvcManager.Instance.GetController<JoinReleaseTruckModel>();
#pragma warning restore CS0618 // Type or member is obsolete

                AppHelperBase.Logger.Debug(logTag, " SignInButton DownloadPersonalHistory()");

                // DriverGlobalId is passed for both person arguments, with an empty string as the
                // third argument.
                var goldHistory = await joinReleaseTruckController.DownloadPersonalHistory(credential.DriverGlobalId, credential.DriverGlobalId, "")
                    .GetAsync();
                AppHelperBase.Logger.Debug(logTag, " SignInButton SavePersonalHistory()");

                joinReleaseTruckController.SavePersonalHistory(goldHistory, credential.DriverGlobalId);
                var dataLoadService = RootWorkItem.Instance.Services.Get<DataLoadService>();
                AppHelperBase.Logger.Debug(logTag, "!!Force Data Reload!!");
                AppHelperBase.Logger.Debug(logTag, " SignInButton LoadData()");
                // The true argument requests the forced reload named in the log line above. The
                // string identifies the caller.
                SignInController.LoadData(true, "SignInView.SignIn()");

                AppHelperBase.Logger.Debug(logTag, " SignInButton NavigateOut()");
                NavigateOut();
            }
        }

        /// <summary>
        /// Offline sign-in makes no network call. It requires both that the stored credential's
        /// signature validates and that CheckPassword accepts the entered password. It then makes
        /// that credential the active driver, loads data, logs the login and leaves. Navigate shows
        /// this page only after StartNextButton_Click has set _offlineCredential.
        /// </summary>
        private async void OfflineLoginButton_Click(object sender, EventArgs e)
        {
            _offlineLoginError.Visibility = ViewStates.Gone;
            // Among other things, this will save the session id which is needed for the next few service calls.
            ResetMessages();

            if (_offlineCredential.ValidateSignature() &&
                SignInController.CheckPassword(this._offlineLoginPassword.Text))
            {
                SignInController.SetActiveDriverAndLoadData(_offlineCredential);
                SignInController.LogLogin(_offlineCredential.DriverGlobalId, true);

                NavigateOut();
            }
            else
            {
                // One message covers both a bad signature and a wrong password.
                _offlineLoginError.Text = "Users or Passwords don't match. Please try again.";
                _offlineLoginError.Visibility = ViewStates.Visible;
            }
        }

        /// <summary>
        /// Creates the carrier. It combines the header's authority and public number with the
        /// carrier form, converting the state position to its abbreviation and the timezone
        /// position to its key. A null result or a CompanyId of 0 counts as failure. On success,
        /// CarrierId takes the new id and the home-terminal list for that carrier opens, where the
        /// new carrier's offices are listed.
        /// </summary>
        private async void AddCarrierNextButton_Click(object sender, EventArgs e)
        {
            ClearMessages();

            if (!ValidateCarrier())
            {
                return;
            }

            var regulatoryAuthority = CompanyAuthorities.ValueOf(_carrierRegulatoryAuthority.SelectedItemPosition);
            var stateOrProvince = StatesAndProvinces.ValueOf(_addCarrierState.SelectedItemPosition);
            var timezone =
                TimeLocalizer.GetTimezones(false).Keys.ElementAt(_addCarrierTimezone.SelectedItemPosition);

            var model = new CompanyModel
            {
                Authority = regulatoryAuthority,
                PublicNumber = _carrierNumber.Text,
                CompanyName = _addCarrierName.Text,
                AddressLine1 = _addCarrierAddress1.Text,
                AddressLine2 = _addCarrierAddress2.Text,
                City = _addCarrierCity.Text,
                State = stateOrProvince.Abbreviation,
                PostalCode = _addCarrierPostalCode.Text,
                Timezone = timezone
            };

            var savedCompany = await SignInController
                .SaveCompanyAsync(model)
                .GetAsync();

            if (savedCompany == null || savedCompany.CompanyId == 0)
            {
                Activity.RunOnUiThread(() =>
                {
                    _addCarrierError.Text =
                        "An error occurred creating your company. Try again or contact technical support.";
                    _addCarrierError.Visibility = ViewStates.Visible;
                });
                return;
            }
            CarrierId = savedCompany.CompanyId;

            Navigate(SignInPage.SelectHomeTerminal);
        }

        /// <summary>
        /// Creates an office for CarrierId. OfficeId 0 marks a new record. On success, the new id
        /// becomes SelectedTerminalId and the account page opens. On a null result or an id of 0,
        /// SelectedTerminalId is set to 0 and the page does not change.
        /// </summary>
        private async void AddTerminalNextButton_Click(object sender, EventArgs e)
        {
            ClearMessages();

            if (!ValidateTerminal())
            {
                return;
            }

            var timezone =
                TimeLocalizer.GetTimezones(false).Keys.ElementAt(_addTerminalTimezone.SelectedItemPosition);
            var stateOrProvince =
                StatesAndProvinces.ValueOf(_addTerminalState.SelectedItemPosition);

            var model = new OfficeModel
            {
                OfficeId = 0,
                CompanyId = CarrierId,
                AddressLine1 = _addTerminalAddress1.Text,
                AddressLine2 = _addTerminalAddress2.Text,
                City = _addTerminalCity.Text,
                State = stateOrProvince.Abbreviation,
                PostalCode = _addTerminalPostalCode.Text,
                Timezone = timezone
            };
            var result = await SignInController
                .SaveOfficeAsync(model)
                .GetAsync();

            if (result == null || result.OfficeId == 0)
            {
                SelectedTerminalId = 0;
            }
            else
            {
                SelectedTerminalId = result.OfficeId;
                Navigate(SignInPage.AccountStart);
            }
        }

        /// <summary>
        /// Proceeds only once SelectedTerminalId differs from the -1 sentinel, that is, after a
        /// list click or a created office.
        /// </summary>
        private void SelectHomeTerminalUseSelectedButton_Click(object sender, EventArgs e)
        {
            if (SelectedTerminalId != -1)
            {
                Navigate(SignInPage.AccountStart);
            }
        }

        private void SelectHomeTerminalNotListedButton_Click(object sender, EventArgs e)
        {
            // SignInPage.AddCarrier is the destination that displays the terminal form.
            Navigate(SignInPage.AddCarrier);
        }

        /// <summary>
        /// Plain string equality decides the match, so two empty fields also match. On a match, the
        /// password is copied into _signInPassword, which both the PersonModel and the final
        /// SignInButton_Click read.
        /// </summary>
        private void SetPasswordNextButton_Click(object sender, EventArgs e)
        {
            _setPasswordError.Visibility = ViewStates.Gone;
            if (_setPasswordFirstPassword.Text != _setPasswordSecondPassword.Text)
            {
                _setPasswordError.Visibility = ViewStates.Visible;
            }
            else
            {
                _signInPassword.Text = _setPasswordFirstPassword.Text;
                Navigate(SignInPage.DriversLicense);
            }
        }

        /// <summary>
        /// Works in two phases, keyed on the visibility of the password row. While the row is
        /// hidden, Next asks the server whether the email already has an account: if it does, the
        /// row is revealed; if not, the new-password page opens. While the row is visible, Next
        /// copies the typed password into _signInPassword, starts LoadPerson and opens the license
        /// page.
        /// </summary>
        private async void AccountStartNextButton_Click(object sender, EventArgs e)
        {
            _accountStartError.Visibility = ViewStates.Gone;
            if (_accountStartPasswordTableLayout.Visibility == ViewStates.Gone)
            {
                var accountExists = await SignInController.AccountExistsAsync(_accountStartEmailAddress.Text).GetAsync();
                if (accountExists)
                {
                    _accountStartPasswordTableLayout.Visibility = ViewStates.Visible;
                }
                else
                {
                    Navigate(SignInPage.SetPassword);
                }
            }
            else
            {
                _signInPassword.Text = _accountStartPassword.Text;
                // Starts the async person lookup by email and password. PopulatePersonDetails also
                // fills the license inputs, so an existing person's license can appear on the page
                // opened next.
                LoadPerson();
                Navigate(SignInPage.DriversLicense);
            }
        }

        /// <summary>
        /// Invisible rather than Gone keeps the hidden inputs' space in the layout, so the page
        /// does not shift when toggled.
        /// </summary>
        private void AreYouADriverToggleButton_Click(object sender, EventArgs e)
        {
            if (_areYouADriverToggleButton.Checked)
            {
                _driversLicenseNumberLabel.Visibility = ViewStates.Visible;
                _driversLicenseNumber.Visibility = ViewStates.Visible;
                _driversLicenseStateLabel.Visibility = ViewStates.Visible;
                _driversLicenseState.Visibility = ViewStates.Visible;
            }
            else
            {
                _driversLicenseNumberLabel.Visibility = ViewStates.Invisible;
                _driversLicenseNumber.Visibility = ViewStates.Invisible;
                _driversLicenseStateLabel.Visibility = ViewStates.Invisible;
                _driversLicenseState.Visibility = ViewStates.Invisible;
            }
        }

        /// <summary>
        /// Requires a non-empty license number whether or not the toggle shows the inputs. It then
        /// asks the server whether the state and number pair is free for PersonId, which is 0 for a
        /// new person. The values are stored for the personal-info step only when the pair is
        /// unique.
        /// </summary>
        private void AddDriversLicenseNextButton_Click(object sender, EventArgs eventArgs)
        {
            if (!ValidateDriversLicense())
            {
                return;
            }

            var state = StatesAndProvinces.ValueOf(_driversLicenseState.SelectedItemPosition);

            // Execute() is used instead of awaiting GetAsync, which is why this handler is not
            // async.
            var isUnique = SignInController.ValidateDriverLicenseIsUniqueAsync(state.Abbreviation,
                _driversLicenseNumber.Text, PersonId).Execute();

            if (!isUnique)
            {
                _addDriversLicenseError.Text =
                    "Driver's License is already in use by another user. Do you already have an account?";
                _addDriversLicenseError.Visibility = ViewStates.Visible;
            }
            else
            {
                _personDriversLicenseState = state.Abbreviation;
                _personDriversLicenseNumber = _driversLicenseNumber.Text;
                Navigate(SignInPage.PersonalInfo);
            }
        }

        /// <summary>
        /// Final registration step. It validates the form and builds the PersonModel from every
        /// earlier step: the account email, the password held in _signInPassword, the driver ID,
        /// the selected terminal and the stored license. It then ends open employments for this
        /// driver at this carrier, saves the person, logs the device in again and saves a new
        /// employment starting now. Finally it signs in through SignInButton_Click with the new
        /// credentials.
        /// </summary>
        private async void PersonalInfoSignInButton_Click(object sender, EventArgs e)
        {
            ClearMessages();

            AppHelperBase.Logger.Debug(logTag, " PersonalInfoSignInButton Click");

            // Validate form
            if (!ValidatePersonalInfo())
            {
                return;
            }

            var stateOrProvince = StatesAndProvinces.ValueOf(_personalInfoState.SelectedItemPosition);

            var person = new PersonModel()
            {
                AddressLine1 = _personalInfoAddress1.Text,
                AddressLine2 = _personalInfoAddress2.Text,
                City = _personalInfoCity.Text,
                State = stateOrProvince.Abbreviation,
                PostalCode = _personalInfoPostalCode.Text,
                PersonId = PersonId,
                Email = _accountStartEmailAddress.Text,
                FirstName = _personalInfoFirstName.Text,
                CellPhone = _personalInfoCellPhone.Text,
                Password = _signInPassword.Text,
                EmployeeNumber = _driverIdNumber.Text,
                OfficeId = SelectedTerminalId,
                DriversLicenseNumber = _personDriversLicenseNumber,
                DriversLicenseState = _personDriversLicenseState
            };
            // The last-name field is filled from LastNameAndSuffix by PopulatePersonDetails and is
            // written back through SetLastNameAndSuffix.
            person.SetLastNameAndSuffix(_personalInfoLastName.Text);

            AppHelperBase.Logger.Debug(logTag, " PersonalInfoSignInButton LoginAsDevice()");

            AppHelperBase.Logger.Debug(logTag, " PersonalInfoSignInButton EndOpenEmploymentsAsync()");

            // Ok to fail silently, driver might not have employment to end
            SignInController
                .EndAnyOpenEmploymentsAsync(CompanyAuthorities.ValueOf(_carrierRegulatoryAuthority.SelectedItemPosition),
                    _carrierNumber.Text,
                    _driverIdNumber.Text).Execute();

            AppHelperBase.Logger.Debug(logTag, " PersonalInfoSignInButton SavePersonAsync()");
            // Save person info to the database
            var personResult = SignInController.SavePersonAsync(person).Execute();

            // A null result or a PersonId of 0 counts as failure. The error label is shown and no
            // employment is created.
            if (personResult == null || personResult.PersonId == 0)
            {
                _personalInfoError.Visibility = ViewStates.Visible;
                return;
            }

            AppHelperBase.Logger.Debug(logTag, " PersonalInfoSignInButton LoginAsDevice (2nd time)()");

            // A second device login precedes the employment save, and on failure the wizard stays
            // on this page.
            if (!LogbookWebSession.LoginAsDeviceAsync().Execute())
            {
                _personalInfoError.Text =
                    "Device login failed. Please try again or contact support.";
                _personalInfoError.Visibility = ViewStates.Visible;
                return;
            }
            // IsDriver comes from the toggle on the license page. The start time is the current
            // UTC time.
            var employmentModel = new EmploymentModel
            {
                CompanyId = CarrierId,
                PersonId = personResult.PersonId,
                EmployeeNumber = _driverIdNumber.Text,
                IsDriver = _areYouADriverToggleButton.Checked,
                OfficeId = SelectedTerminalId,
                Start = CurrentTime.UtcNow
            };

            AppHelperBase.Logger.Debug(logTag, " PersonalInfoSignInButton SaveEmploymentAsync()");

            // Save employment info to the database
            SignInController.SaveEmploymentAsync(employmentModel).Execute();

            AppHelperBase.Logger.Debug(logTag, " PersonalInfoSignInButton SignInButton_Click()");
            
            // Reuses the sign-in handler. It reads the same header fields and the password copied
            // earlier, so the new account signs in exactly as an existing one would.
            SignInButton_Click(sender, e);
        }

        #endregion

        #region Overrides of MvcView

        /// <summary>
        /// Resolved from MvcManager on each access. NavigateOut uses it to turn off enforcement
        /// mode.
        /// </summary>
        public HomeScreenController HomeScreenController
        {
            get
            {
                return (HomeScreenController)
#pragma warning disable CS0618 // Type or member is obsolete
                    MvcManager.Instance.GetController<HomeScreenModel>();
#pragma warning restore CS0618 // Type or member is obsolete
            }
        }

        public HomeScreenModel HomeScreenModel
        {
            get { return HomeScreenController.Model; }
        }

        /// <summary>
        /// Casts the base Controller, which is expected to be the sign-in controller for
        /// SignInModel.
        /// </summary>
        public SignInController SignInController
        {
            get { return (SignInController) Controller; }
        }

        #endregion

        #region Support Methods
        /// <summary>
        /// Hides the error labels of every page except offline login, plus both Start panels.
        /// OfflineLoginButton_Click hides its own label.
        /// </summary>
        private void ResetMessages()
        {
            _startError.Visibility = ViewStates.Gone;
            _signInError.Visibility = ViewStates.Gone;
            _addCarrierError.Visibility = ViewStates.Gone;
            _selectTerminalError.Visibility = ViewStates.Gone;
            _addTerminalError.Visibility = ViewStates.Gone;
            _accountStartError.Visibility = ViewStates.Gone;
            _setPasswordError.Visibility = ViewStates.Gone;
            _personalInfoError.Visibility = ViewStates.Gone;
            _addDriversLicenseError.Visibility = ViewStates.Gone;

            _startCarrierNotFoundErrorLayout.Visibility = ViewStates.Gone;
            _startDriverNotFoundErrorLayout.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// Logs the device in with IgnoreErrors set, so only the message below reports a failure,
        /// and that message goes to whichever label is current when the await finishes. It then
        /// fetches persons by the account-start email and password and copies the first one into
        /// the form. With no match, the fields and PersonId keep their current values.
        /// </summary>
        private async void LoadPerson()
        {
            IgnoreErrors = true;
            AppHelperBase.Logger.Debug(logTag, "Login(" + _accountStartEmailAddress.Text + ")");
            var loggedIn = await LogbookWebSession.LoginAsDeviceAsync().GetAsync();
            IgnoreErrors = false;
            if (!loggedIn)
            {
                _visibleError.Text =
                    "Device login failed. Please try again or contact support.";
                _visibleError.Visibility = ViewStates.Visible;
                return;
            }
            var email = _accountStartEmailAddress.Text;
            var password = _accountStartPassword.Text;
            var personList = await SignInController.GetPersonAsync(email, password).GetAsync();
            var person = personList.FirstOrDefault();
            if (person != null)
            {
                PopulatePersonDetails(person);
            }
        }
        /// <summary>
        /// Copies an existing person into the personal-info and license inputs. It records PersonId
        /// so that the uniqueness check and the saved PersonModel refer to this person. A null
        /// license state or number is replaced with an empty string before use, and the state
        /// spinners are positioned through IndexOfAbbreviation.
        /// </summary>
        private void PopulatePersonDetails(PersonModel details)
        {
            if (details == null)
            {
                return;
            }

            PersonId = details.PersonId;
            _personalInfoFirstName.Text = details.FirstName;
            _personalInfoLastName.Text = details.LastNameAndSuffix;
            _personalInfoAddress1.Text = details.AddressLine1;
            _personalInfoAddress2.Text = details.AddressLine2;
            _personalInfoCity.Text = details.City;
            var index = StatesAndProvinces.IndexOfAbbreviation(details.State);
            _personalInfoState.SetSelection(index);
            _personalInfoPostalCode.Text = details.PostalCode;
            _personalInfoCellPhone.Text = details.CellPhone;

            if (details.DriversLicenseState == null)
            {
                details.DriversLicenseState = "";
            }
            index = StatesAndProvinces.IndexOfAbbreviation(details.DriversLicenseState);
            _driversLicenseState.SetSelection(index);

            if (details.DriversLicenseNumber == null)
            {
                details.DriversLicenseNumber = "";
            }
            _driversLicenseNumber.Text = details.DriversLicenseNumber;
        }

        /// <summary>
        /// Uses the same display rule as LogbookWebSession_Error but does not log first. It is
        /// silent while IgnoreErrors is set, and otherwise shows the current page's label or a
        /// toast with an "Error - " prefix.
        /// </summary>
        private void HandleException(Exception exception)
        {
            if (IgnoreErrors)
            {
                return;
            }
            Activity.RunOnUiThread(() =>
            {
                if (_visibleError != null)
                {
                    _visibleError.Text = "Error: " + exception.Message;
                    _visibleError.Visibility = ViewStates.Visible;
                }
                else
                {
                    Toast.MakeText(Activity.ApplicationContext, "Error - " + exception.Message, ToastLength.Long).Show();
                }
            });
        }
        /// <summary>
        /// Leaves the wizard after a successful online or offline sign-in. An empty or missing
        /// destination goes to the current-status screen. "ACTIVATION" in any letter case goes to
        /// the activation screen and is cleared first, so a later sign-in goes to current status.
        /// Any other value only turns off enforcement mode.
        /// </summary>
        private void NavigateOut()
        {
            // Turn off 'hammer down' (Enforcement) mode when successfully logging in a qualified user.
            HomeScreenController.TurnOffEnforcementMode();
            if (string.IsNullOrWhiteSpace(UltimateDestination))
            {
                HomeActivity.NavigateTo<CurrentStatusFragment>((HomeActivity)Activity, HomeActivity.CurrentStatusTag);
            }
            else if (UltimateDestination.ToUpper() == "ACTIVATION")
            {
                UltimateDestination = null;
                HomeActivity.NavigateTo<ActivateFragment>((HomeActivity)Activity, HomeActivity.ActivateTag);
            }
        }

        /// <summary>
        /// Checks run in order and the first failure wins. The message goes to _visibleError and
        /// focus moves to the bad field. The authority spinner reports -1 when nothing is selected.
        /// The public-number rule lives in the controller. The driver ID needs at least two
        /// characters: "7" fails and "07" passes.
        /// </summary>
        private bool ValidateGlobalFields()
        {
            if (_carrierRegulatoryAuthority.SelectedItemPosition < 0)
            {
                _visibleError.Text = "Valid regulatory authority required.";
                _visibleError.Visibility = ViewStates.Visible;
                _carrierRegulatoryAuthority.RequestFocus();
                return false;
            }
            if (!(SignInController.ValidateCompanyPublicNumber(_carrierNumber.Text)))
            {
                _visibleError.Text = "Valid company public number required.";
                _visibleError.Visibility = ViewStates.Visible;
                _carrierNumber.RequestFocus();
                return false;
            }
            if (_driverIdNumber.Text.Length < 2)
            {
                _visibleError.Text = "Valid driver ID number required.";
                _visibleError.Visibility = ViewStates.Visible;
                _driverIdNumber.RequestFocus();
                return false;
            }

            return true;
        }
        private bool ValidateCarrier()
        {
            if (_addCarrierName.Text.Length < 3)
            {
                _addCarrierError.Text = "Valid carrier name is required.";
                _addCarrierError.Visibility = ViewStates.Visible;
                _addCarrierName.RequestFocus();
                return false;
            }
            if (_addCarrierAddress1.Text.Length < 5)
            {
                _addCarrierError.Text = "Valid carrier address is required.";
                _addCarrierError.Visibility = ViewStates.Visible;
                _addCarrierAddress1.RequestFocus();
                return false;
            }
            if (_addCarrierCity.Text.Length < 2)
            {
                _addCarrierError.Text = "Valid carrier city is required.";
                _addCarrierError.Visibility = ViewStates.Visible;
                _addCarrierCity.RequestFocus();
                return false;
            }
            if (_addCarrierState.SelectedItemPosition < 0)
            {
                _addCarrierError.Text = "Valid carrier state is required.";
                _addCarrierError.Visibility = ViewStates.Visible;
                _addCarrierState.RequestFocus();
                return false;
            }
            if (_addCarrierPostalCode.Text.Length < 5)
            {
                _addCarrierError.Text = "Valid carrier postal code is required.";
                _addCarrierError.Visibility = ViewStates.Visible;
                _addCarrierPostalCode.RequestFocus();
                return false;
            }
            return true;
        }

        private bool ValidateTerminal()
        {
            if (_addTerminalAddress1.Text.Length < 5)
            {
                _addTerminalError.Text = "Valid terminal address is required.";
                _addTerminalError.Visibility = ViewStates.Visible;
                _addTerminalAddress1.RequestFocus();
                return false;
            }
            if (_addTerminalCity.Text.Length < 2)
            {
                _addTerminalError.Text = "Valid terminal city is required.";
                _addTerminalError.Visibility = ViewStates.Visible;
                _addTerminalCity.RequestFocus();
                return false;
            }
            if (_addTerminalState.SelectedItemPosition < 0)
            {

                _addTerminalError.Text = "Valid terminal state is required.";
                _addTerminalError.Visibility = ViewStates.Visible;
                _addTerminalState.RequestFocus();
                return false;
            }
            if (_addTerminalPostalCode.Text.Length < 5)
            {
                _addTerminalError.Text = "Valid terminal postal code is required.";
                _addTerminalError.Visibility = ViewStates.Visible;
                _addTerminalPostalCode.RequestFocus();
                return false;
            }
            if (_addTerminalTimezone.SelectedItemPosition < 0)
            {
                _addTerminalError.Text = "Valid terminal timezone is required.";
                _addTerminalError.Visibility = ViewStates.Visible;
                _addTerminalTimezone.RequestFocus();
                return false;
            }
            return true;
        }

        /// <summary>
        /// A single character is enough, and the format is not checked. Uniqueness is checked
        /// separately on the server.
        /// </summary>
        private bool ValidateDriversLicense()
        {
            if (_driversLicenseNumber.Text.Length < 1)
            {
                _addDriversLicenseError.Text = "Valid license number is required.";
                _addDriversLicenseError.Visibility = ViewStates.Visible;
                _driversLicenseNumber.RequestFocus();
                return false;
            }
            return true;
        }

        private bool ValidatePersonalInfo()
        {
            if (_personalInfoFirstName.Text.Length < 1)
            {
                _personalInfoError.Text = "Valid first name is required.";
                _personalInfoError.Visibility = ViewStates.Visible;
                _personalInfoFirstName.RequestFocus();
                return false;
            }
            if (_personalInfoLastName.Text.Length < 1)
            {
                _personalInfoError.Text = "Valid last hame is required.";
                _personalInfoError.Visibility = ViewStates.Visible;
                _personalInfoLastName.RequestFocus();
                return false;
            }
            if (_personalInfoAddress1.Text.Length < 5)
            {
                _personalInfoError.Text = "Valid address is required.";
                _personalInfoError.Visibility = ViewStates.Visible;
                _personalInfoAddress1.RequestFocus();
                return false;
            }
            if (_personalInfoCity.Text.Length < 2)
            {
                _personalInfoError.Text = "Valid city is required.";
                _personalInfoError.Visibility = ViewStates.Visible;
                _personalInfoCity.RequestFocus();
                return false;
            }
            if (_personalInfoState.SelectedItemPosition < 0)
            {
                _personalInfoError.Text = "Valid state is required.";
                _personalInfoError.Visibility = ViewStates.Visible;
                _personalInfoState.RequestFocus();
                return false;
            }
            if (_personalInfoPostalCode.Text.Length < 5)
            {
                _personalInfoError.Text = "Valid postal code is required.";
                _personalInfoError.Visibility = ViewStates.Visible;
                _personalInfoPostalCode.RequestFocus();
                return false;
            }
            return true;
        }
        #endregion
    }
}
