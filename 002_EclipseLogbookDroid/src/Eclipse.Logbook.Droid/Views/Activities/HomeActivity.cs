/*
 * Runs the home screen: a navigation drawer beside one content frame whose fragment is swapped by
 * drawer taps, action-bar items and back presses. Every fragment switch goes through NavigateTo,
 * which records the tag in HomeScreenController.CurrentFragment and pushes a history entry onto a
 * static stack that OnBackPressed pops. On resume, or once initialization finishes, the activity
 * subscribes to audit, data-load and controller events, and it removes them on pause; a lock and a
 * subscribed flag guard both steps. The event handlers post to the UI thread, update loading and
 * audit flags, start audits and call ShowCurrentSettings. That method reads the model's timelines
 * at the selected time, or at the current time, and writes the results into the drawer and the
 * action-bar settings area.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Widget;
using Android.Views;
using Android.Widget;
using Eclipse.Logbook.Application;
using Eclipse.Logbook.Application.Controller;
using Eclipse.Logbook.Mvc.Model;
using Eclipse.Logbook.Views.DialogFragments;
using Eclipse.Logbook.Views.Fragments;
using Eclipse.Logbook.Views.UiControls.ListAdapters;
using Eclipse.Logbook.Application.Services;
using Eclipse.Logbook.Views.Controls;
using Eclipse.Logbook.Types;
using Eclipse.Logbook.Data;
using Eclipse.Logbook.Application.View.DutyGridView;
using Eclipse.Logbook.Scout;
using Eclipse.Mvc;
using Android.Provider;
using Android.Nfc;
using Java.Lang;

using Process = Android.OS.Process;
using Eclipse.Logbook.Application.Events;
using Eclipse.Logbook.Shared.Domain;
using OpenNETCF.IoC;
using Eclipse.Plugin.Async;
using Android.Support.V4.View;
using Android.Graphics;
using Android.Content.PM;

namespace Eclipse.Logbook.Views.Activities
{
	/// <summary>
	/// MainLauncher makes this the entry activity. It implements ICommunicateWithEldHost and
	/// registers itself with AppHelperBase in OnCreate, so other code can open the ELD
	/// communication dialog through it.
	/// </summary>
	[Activity(Label = "PrireTo ELD", MainLauncher = true, Theme = "@style/Theme.AppCompat", HardwareAccelerated = true)]
	public class HomeActivity : MvcFragmentActivityView<HomeScreenModel>, ICommunicateWithEldHost
	{
		/// <summary>
		/// Static drawer rows: label, section, value text and icon. Values in the Information
		/// section are overwritten by ShowCurrentSettings and shared by every instance of the
		/// activity. Counting one slot before each section's first entry gives positions 1-3, 5-12
		/// and 14-15, which are the NavigationItem constants below. Adding, removing or reordering
		/// rows here shifts the positions the ListItemClicked switch expects.
		/// </summary>
		private static ListItemCollection<ListItemValue> navigationDrawerData = new ListItemCollection<ListItemValue>
		{
			new ListItemValue("Home", "Navigation", "", Resource.Drawable.icon_nav_home, false, -1),
			new ListItemValue("Timeline", "Navigation", "", Resource.Drawable.icon_nav_timeline, false, -1),
			new ListItemValue("Documents", "Navigation", "", Resource.Drawable.icon_nav_incident, false, -1),

			new ListItemValue("Driver", "Information", "None", Resource.Drawable.icon_nav_account, false,  -1),
			new ListItemValue("CoDriver", "Information", "None", Resource.Drawable.icon_nav_account_group, false,  -1),
			new ListItemValue("Tractor", "Information", "None", Resource.Drawable.truck_delivery, false,  -1),
			new ListItemValue("Trailers", "Information", "None", Resource.Drawable.icon_nav_load,false,  -1),
			new ListItemValue("Jurisdiction", "Information", "None", Resource.Drawable.truck_delivery,false,  -1),
			new ListItemValue("Ship Docs", "Information", "None", Resource.Drawable.icon_publish, false,  -1),
			new ListItemValue("Remark", "Information", "None", Resource.Drawable.icon_nav_comment, false, -1),
			new ListItemValue("Custom Location", "Information", "None", Resource.Drawable.add, false,  -1),

			new ListItemValue("Enforcement", "Tools", "mode for road side inspections", Resource.Drawable.badge_check, false, -1),
			new ListItemValue("Activate ELD", "Tools", "when adding ELD to tractor", Resource.Drawable.icon_activate, false, -1),
		};

		/// <summary>
		/// Each tag serves three purposes: fragment-manager tag, action-bar title, and the value
		/// compared against HomeScreenController.CurrentFragment to skip navigating to the screen
		/// already shown.
		/// </summary>
		public static string CurrentStatusTag = "Home";
		public static string TimelineTag = "Timeline";
		public static string ActivateTag = "Activate";
		public static string SignInTag = "Sign-In";
		public static string PreTripTag = "Pre-Trip";
		public static string PostTripTag = "Post-Trip";
		public static string SubmitTag = "Submit";
		public static string CertifyTag = "Certify";
		public static string HelpTag = "Help";
		public static string EnforcementTag = "Enforcement";
		public static string JoinTruckTag = "Truck";
		public static string SupportingDocTag = "SupportingDoc";
		public static string SupportingDocListTag = "SupportingDocList";
		public static string TimelineHowToTag = "TimelineHowTo";
		public static string ChatTag = "Chat";
		public static string CurrentStatusHowToTag = "CurrentStatusHowTo";
		public static string ViewRodsOutputTag = "ViewRodsOutput";

		/// <summary>
		/// Static, so the navigation history outlives a recreated activity. NavigateTo pushes onto
		/// it and OnBackPressed pops it.
		/// </summary>
		private static Stack<BackStackItem> InternalBackStack = new Stack<BackStackItem>();

		/// <summary>
		/// One history entry: the type needed to recreate the fragment and the tag used to find or
		/// title it.
		/// </summary>
		private class BackStackItem
		{
			/// <summary>
			/// Compared by PushWithouAdjacentDuplicates to drop consecutive repeats.
			/// </summary>
			public System.Type FragmentType { get; set; }
			public string FragmentTag { get; set; }
		}

		/// <summary>
		/// Starts with an empty delegate so it can be raised without a null check. A subscriber
		/// that consumes the back press sets Handled on the args.
		/// </summary>
		public static event BackPressedHandler OnCustomBackPressed = delegate
		{
		};

		/// <summary>
		/// Created in OnCreate; it also needs OnPostCreate, OnConfigurationChanged and
		/// OnOptionsItemSelected forwarded to it.
		/// </summary>
		private LogbookActionBarDrawerToggle drawerToggle;
		private string drawerTitle;
		/// <summary>
		/// Public so code outside the activity can reach the drawer; CloseDrawer offers the same
		/// through a method.
		/// </summary>
		public DrawerLayout drawer;
		private ListView drawerList;

		/// <summary>
		/// These strings index navigationDrawerData in ShowCurrentSettings, so each must equal a
		/// row label exactly.
		/// </summary>
		private const string cDriver = "Driver";
		private const string cCoDriver = "CoDriver";
		private const string cTractor = "Tractor";
		private const string cTrailers = "Trailers";
		private const string cJurisdiction = "Jurisdiction";
		private const string cShipDocs = "Ship Docs";
		private const string cRemark = "Remark";
		private const string cLocation = "Custom Location";

		/// <summary>
		/// Adapter positions of the drawer rows; see the note on navigationDrawerData for how they
		/// line up.
		/// </summary>
		public const int NavigationItemHome = 1;
		public const int NavigationItemTimeline = 2;
		public const int NavigationItemSupportingDocs = 3;
		public const int NavigationItemDriver = 5;
		public const int NavigationItemCodriver = 6;
		public const int NavigationItemTractor = 7;
		public const int NavigationItemTrailer = 8;
		public const int NavigationItemJurisdiction = 9;
		public const int NavigationItemShippingDocs = 10;
		public const int NavigationItemRemark = 11;
		public const int NavigationItemLocation = 12;
		public const int NavigationItemEnforcementMode = 14;
		public const int NavigationItemActivateEld = 15;

		protected int count;
		/// <summary>
		/// Set and cleared only inside RunOnUiThread callbacks from the audit service events.
		/// </summary>
		protected bool auditRunning;
		/// <summary>
		/// True from DataLoadRequested until the load completes, fails or stops for a missing
		/// driver or tractor.
		/// </summary>
		protected bool dataLoading;
		protected bool dataLoaded;

		/// <summary>
		/// The lambdas are kept in fields so UnsubscribeToUpdates can remove the same delegate
		/// instances that SubscribeToUpdates added.
		/// </summary>
		private EventHandler<DataLoadEventArgs> dataLoadRequested;
		private EventHandler<DataLoadEventArgs> dataLoadCompleted;
		private EventHandler<DataLoadEventArgs> noActiveDriverFound;
		private EventHandler<DataLoadEventArgs> activeTractorFound;
		private EventHandler<DataLoadEventArgs> noActiveTractorFound;
		private EventHandler<DataLoadEventArgs> syncWithScout;
		private EventHandler<DataLoadEventArgs> dataLoadError;
		private EventHandler<DataLoadEventArgs> corruptFluxFileError;

		/// <summary>
		/// A System.Timers.Timer, so Elapsed fires on a thread-pool thread, not the UI thread. It
		/// is created in OnCreate, started in OnResume and stopped in OnPause.
		/// </summary>
		public Timer EveryMinuteTimer;
		/// <summary>
		/// Stops SubscribeToUpdates from adding the DataLoadService lambdas twice, because those
		/// are new instances on each call and a -= before += would not match them.
		/// </summary>
		protected bool subscribed;
		/// <summary>
		/// Source tag passed to every AppHelperBase.Logger.Debug call in this class.
		/// </summary>
		private const string logTag = "logbook.home";
		private bool NoActiveDriver;

		/// <summary>
		/// These views sit in the action-bar settings area and stay null until OnCreateOptionsMenu
		/// runs. ShowCurrentSettings checks SettingsDriverValue before writing any of them.
		/// </summary>
		private TextView SettingsDriverValue;
		private TextView SettingsCoDriverValue;
		private TextView SettingsTruckValue;
		private TextView SettingsTrailerValue;
		private TextView SettingsJurisdictionValue;
		private TextView SettingsShipDocValue;

		/// <summary>
		/// Maps a drawer position, or a settings-area tap, to an action. Paths that do not return
		/// early finish by refreshing the settings and closing the drawer.
		/// </summary>
		private void ListItemClicked(int position)
		{
			// While sign-in is required, every row opens the sign-in fragment, whichever one was
			// tapped.
			if (HomeScreenController.RequireSignIn())
			{
				NavigateTo<SignInFragment>(this, SignInTag);
				Toast.MakeText(this, "You must Sign-In first.", ToastLength.Short).Show();
				ShowCurrentSettings();
				drawer.CloseDrawer(drawerList);
				return;
			}

			switch (position)
			{
				case NavigationItemHome:
					// In enforcement mode, Home shows the enforcement fragment instead of current
					// status.
					if (HomeScreenController.IsEnforcementMode())
					{
						NavigateTo<EnforcementFragment>(this, EnforcementTag);
					}
					else
					{
						NavigateTo<CurrentStatusFragment>(this, CurrentStatusTag);
					}

					break;
				case NavigationItemTimeline:
					// Model is null-checked here but not in the co-driver, trailer and other cases
					// below. While IsCurrentPilot is true, the timeline is refused: the user goes
					// to current status and sees a toast.
					if (Model != null && Model.IsCurrentPilot())
					{
						NavigateTo<CurrentStatusFragment>(this, CurrentStatusTag);
						drawer.CloseDrawer(drawerList);

						Toast.MakeText(ApplicationContext,
							"You can't edit logs while driving.", ToastLength.Short).Show();

						return;
					}
					NavigateTo<TimelineFragment>(this, TimelineTag);
					break;
				case NavigationItemSupportingDocs:

					// Supporting documents need an app that can take a picture; otherwise only a
					// toast is shown.
					if (this.IsThereAnAppToTakePictures())
					{
						NavigateTo<SupportingDocListFragment>(this, SupportingDocListTag);

					}
					else
					{
						Toast.MakeText(this, "There is no camera on this device.", ToastLength.Short).Show();
					}

					break;
				case NavigationItemDriver:

					var fragment = new DriverInfoDialogFragment();

					// Runs from the driver dialog. It starts sign-out through the SignInController
					// found by model type, then refreshes the displayed settings.
					var signOut = new Action(() =>
					{

						var controller = (SignInController)MvcManager.Instance.GetController<SignInModel>();
						controller.SignOutAsync().Execute();
						ShowCurrentSettings();


					});

					fragment.ShowDialog(SupportFragmentManager, HomeScreenModel.Driver, signOut);
					break;

				case NavigationItemCodriver:
					// This and the co-driver, tractor, trailer, jurisdiction, ship-doc, remark,
					// location and activation cases do nothing in enforcement mode, apart from the
					// common refresh and drawer close after the switch.
					if (!HomeScreenController.IsEnforcementMode())
					{
						ShowChangeCoDriverDialog(Model.CodriverTimeline);
						ShowCurrentSettings();
					}
					break;
				case NavigationItemTractor:
					if (!HomeScreenController.IsEnforcementMode())
					{

						NavigateTo<JoinTruckFragment>(this, JoinTruckTag);
						
						// Posts the settings refresh through the UI thread after the join-truck
						// fragment is requested.
						RunOnUiThread(() =>
						{
							ShowCurrentSettings();
						});
					}
					break;

				case NavigationItemTrailer:
					if (!HomeScreenController.IsEnforcementMode())
					{

						ShowChangeSettingDialog(Model.TrailerTimeline);
						ShowCurrentSettings();
					}
					break;
				case NavigationItemJurisdiction:
					if (!HomeScreenController.IsEnforcementMode())
					{
						ShowSelectJurisdictionDialog(Model.Driver, Model.JurisdictionsTimeline);
						ShowCurrentSettings();
					}
					break;
				case NavigationItemShippingDocs:
					if (!HomeScreenController.IsEnforcementMode())
					{
						ShowChangeSettingDialog(Model.ShippingDocumentTimeline);
						ShowCurrentSettings();

					}
					break;
				case NavigationItemRemark:
					if (!HomeScreenController.IsEnforcementMode())
					{
						ShowChangeSettingDialog(Model.NotationsTimeline);
						ShowCurrentSettings();
					}
					break;
				case NavigationItemLocation:
					if (!HomeScreenController.IsEnforcementMode())
					{
						ShowChangeSettingDialog(Model.LocationsTimeline);
						ShowCurrentSettings();
					}
					break;
				case NavigationItemEnforcementMode:
					// Entering enforcement mode is refused while the model reports the user as
					// current pilot, just like the timeline.
					if (Model.IsCurrentPilot())
					{
						NavigateTo<CurrentStatusFragment>(this, CurrentStatusTag);
						drawer.CloseDrawer(drawerList);

						Toast.MakeText(ApplicationContext,
							"You can't enable enforcement mode while driving.", ToastLength.Short).Show();

						return;
					}

					// The mode is switched on before navigating, so a later Home tap also lands on
					// the enforcement fragment.
					HomeScreenController.TurnOnEnforcementMode();

					NavigateTo<EnforcementFragment>(this, EnforcementTag);

					break;
				case NavigationItemActivateEld:
					if (!HomeScreenController.IsEnforcementMode())
					{
						// Tells SignInFragment, through its argument bundle, to go on to
						// activation. If sign-in is already the current fragment, NavigateTo
						// returns before attaching this argument.
						var p = new KeyValuePair<string, string>("ultimatedestination", "activation");
						NavigateTo<SignInFragment>(this, SignInTag, p);
					}
					break;
				default:

					break;
			}

			var actionBar = ActionBar;

			// Shared tail for every case that does not return early.
			ShowCurrentSettings();
			drawer.CloseDrawer(drawerList);
		}

		/// <summary>
		/// Edits the jurisdiction at the end of the timeline selection, or at the current time when
		/// nothing is selected. The dialog opens on the timeline's value at that time, falling back
		/// to the driver's terminal default. The callback stores the choice, audits at the current
		/// time and refreshes the display.
		/// </summary>
		private void ShowSelectJurisdictionDialog(LogbookCredential driver, Timeline<TimelineJurisdiction> jurisdictionsTimeline)
		{
			var dialog = new JurisdictionDialogFragment();

			var utcTimestamp = (HomeScreenController.HasSelection ? HomeScreenController.SelectionEndPoint.TimestampUtc : CurrentTime.UtcNow);

			dialog.ShowDialog(SupportFragmentManager,
								Model.JurisdictionsTimeline,
								utcTimestamp,
								driver.AvailableJurisdictions,
								Model.JurisdictionsTimeline.DisplayableSettingAt(
									utcTimestamp,
									driver.TerminalDefaultJurisdiction),
									(timestampUtc, jur) =>
									{
										// The timestamp comes back from the dialog, so it may
										// differ from the one offered.
										Model.JurisdictionsTimeline.Set(timestampUtc, jur);


										HomeScreenController.Audit(CurrentTime.UtcNow, true, true, false);

										ShowCurrentSettings();

									});


		}

		/// <summary>
		/// Public so fragments can close the drawer after their own navigation.
		/// </summary>
		public void CloseDrawer()
		{
			drawer.CloseDrawer(drawerList);

		}

		/// <summary>
		/// Asks the dialog to join a truck, telling it whether a truck number is already current.
		/// After a successful join the in-memory Flux is cleared before data is reloaded, so the
		/// old truck's data does not mix with the new load.
		/// </summary>
		private void ShowJoinTruckDialog()
		{
			var dialog = new JoinTruckDialogFragment();

			var hasActiveTruck = !(string.IsNullOrEmpty(HomeScreenController.CurrentTruckNumber));

			dialog.ShowDialog(SupportFragmentManager, hasActiveTruck, (joined, num) =>
			{
				if (joined)
				{
					Model.Flux.Clear();

					HomeScreenController.LoadData(true, true, "JoinTruck", false);
				}

			});

		}

		/// <summary>
		/// Serializes SubscribeToUpdates and UnsubscribeToUpdates so the subscribed flag and the
		/// handler set change together.
		/// </summary>
		protected object locker = new object();

		/// <summary>
		/// A fragment in content_frame means a screen is already shown; OnResume uses this to
		/// decide whether to open Home.
		/// </summary>
		public bool AnyFragmentsLoaded(global::Android.Support.V4.App.FragmentManager manager)
		{
			return manager.FindFragmentById(Resource.Id.content_frame) != null;
		}

		/// <summary>
		/// Pushes only when the top entry has a different fragment type; tags are not compared.
		/// Example: with [Home, Timeline] on the stack, a second Timeline push leaves it unchanged,
		/// but pushing Home gives [Home, Timeline, Home].
		/// </summary>
		private static void PushWithouAdjacentDuplicates(BackStackItem backStackItem)
		{
			if(InternalBackStack.Count == 0)
			{
				InternalBackStack.Push(backStackItem);
				return;
			}

			if(InternalBackStack.Peek().FragmentType != backStackItem.FragmentType)
			{
				InternalBackStack.Push(backStackItem);
			}
		}
		/// <summary>
		/// Non-generic form used by OnBackPressed, which holds the type only as a System.Type. It
		/// creates the fragment by reflection, passes no arguments and does not refresh the
		/// settings.
		/// </summary>
		public static void NavigateTo(System.Type fragmentType, HomeActivity activity, string fragmentTag)
		{
			// Re-selecting the current tag does nothing. OnBackPressed clears CurrentFragment
			// first to get past this check.
			if (HomeScreenController.CurrentFragment == fragmentTag)
			{
				return;
			}
			HomeScreenController.CurrentFragment = fragmentTag;
			PushWithouAdjacentDuplicates(new BackStackItem { FragmentType = fragmentType, FragmentTag = fragmentTag } );

			activity.ActionBar.Title = fragmentTag;
			var fragmentManager = activity.SupportFragmentManager;
			// An existing fragment with this tag is reused; otherwise a new instance is made
			// through its parameterless constructor.
			var fragment = fragmentManager.FindFragmentByTag(fragmentTag) ?? (Android.Support.V4.App.Fragment)System.Activator.CreateInstance(fragmentType);

			// A fragment already on screen is not replaced again.
			if (!fragment.IsVisible)
			{

				var ft = fragmentManager.BeginTransaction();
				ft.Replace(Resource.Id.content_frame, fragment, fragmentTag);
				// The Android fragment back stack is not used; InternalBackStack holds the history
				// instead.
				ft.DisallowAddToBackStack();
				ft.Commit();
			}

		}
		/// <summary>
		/// Generic form used everywhere else. The key/value pairs become string extras in the
		/// fragment's argument bundle. With no pairs the params array is empty rather than null, so
		/// an empty bundle is still assigned.
		/// </summary>
		public static void NavigateTo<T>(HomeActivity activity, string fragmentTag, params KeyValuePair<string, string>[] parameters) where T : global::Android.Support.V4.App.Fragment, new()
		{
			Console.WriteLine(HomeScreenController.CurrentFragment);

			if (HomeScreenController.CurrentFragment == fragmentTag)
			{
				return;
			}

			HomeScreenController.CurrentFragment = fragmentTag;
			PushWithouAdjacentDuplicates(new BackStackItem { FragmentType = typeof(T), FragmentTag = fragmentTag });

			activity.ActionBar.Title = fragmentTag;
			var fragmentManager = activity.SupportFragmentManager;
			// Looked up by tag first so a fragment still held by the manager keeps its state.
			var fragment = fragmentManager.FindFragmentByTag(fragmentTag) ?? new T();
			if (parameters != null)
			{
				var bundle = new Bundle();
				foreach (var parameter in parameters)
				{
					bundle.PutString(parameter.Key, parameter.Value);
				}

				fragment.Arguments = bundle;
			}

			if (!fragment.IsVisible)
			{
				var ft = fragmentManager.BeginTransaction();
				ft.Replace(Resource.Id.content_frame, fragment, fragmentTag);
				ft.DisallowAddToBackStack();
				ft.Commit();
			}
			// Refreshes the drawer and settings area after every generic navigation, including one
			// that ended up not replacing the fragment.
			activity.ShowCurrentSettings();
		}

		/// <summary>
		/// Generic editor for single-value timelines: trailer, shipping document, remark and
		/// location. It opens on the value at the selected time, or now, with "" as fallback, and
		/// stores the edit at the timestamp the dialog returns.
		/// </summary>
		private void ShowChangeSettingDialog(ITimeline timeline)
		{
			var dialog = new TimelineSettingDialogFragment();

			var utcTimestamp = HomeScreenController.HasSelection ? HomeScreenController.SelectionEndPoint.TimestampUtc : CurrentTime.UtcNow;

			dialog.ShowDialog(SupportFragmentManager, timeline, utcTimestamp,
				timeline.DisplayableSettingAt(utcTimestamp, ""), (theTimeline, utcTimestamp2, value) =>
				{
					theTimeline.Set(utcTimestamp2, value);
					ShowCurrentSettings();

				});
		}

		/// <summary>
		/// Prefills the co-driver dialog from the setting in effect at the selected time or now. If
		/// the setting has no separate last name, its whole Value is shown as the last name and the
		/// first name and employee number stay empty.
		/// </summary>
		private void ShowChangeCoDriverDialog(ITimeline timeline)
		{
			var dialog = new TimelineCoDriverDialogFragment();

			var utcTimestamp = HomeScreenController.HasSelection ? HomeScreenController.SelectionEndPoint.TimestampUtc : CurrentTime.UtcNow;
			// Cast to TimelineCodriver, so this is meant only for the co-driver timeline.
			var codriver = (TimelineCodriver)timeline.StandardSettingAt(utcTimestamp);

			var lastName = "";
			var firstName = "";
			var employeeNum = "";

			if (codriver != null)
			{
				lastName = codriver.Value;
				if (codriver.LastName != "")
				{
					lastName = codriver.LastName;
					firstName = codriver.FirstName;
					employeeNum = codriver.EmployeeNumber;
				}
			}


			dialog.ShowDialog(SupportFragmentManager, timeline, utcTimestamp,
				 lastName, firstName, employeeNum, (theTimeline, utcTimestamp2, newLastName, newFirstName, newEmployeeNumber) =>
				 {
					 // The three fields are stored as one string. For example, last name "Smith",
					 // first name "Ann" and employee number "42" become "Smith, Ann (42)".
					 theTimeline.Set(utcTimestamp2, newLastName + ", " + newFirstName + " (" + newEmployeeNumber + ")");
					 ShowCurrentSettings();

				 });
		}

		/// <summary>
		/// Builds one adapter section per dictionary key, in the dictionary's enumeration order,
		/// each listing that key's rows.
		/// </summary>
		SeparatedListAdapter CreateNavigationAdapter<T>(Dictionary<string, List<T>> data)
			where T :
				ListItemValue,
				IHasLabel,
				IComparable<T>
		{
			var sections = new SeparatedListAdapter(this);

			foreach (var kv in data)
			{
				var section = kv.Key;
				var list = kv.Value;
				sections.AddSection(section, new FancyListAdapter<T>(this, list));
			}

			return sections;
		}

		/// <summary>
		/// Looked up from MvcManager by model type on every access rather than cached.
		/// </summary>
		private HomeScreenController HomeScreenController
		{
			get
			{
				return (HomeScreenController)MvcManager.Instance.GetController<HomeScreenModel>();
			}
		}

		/// <summary>
		/// Null when no controller is registered, which callers of this property must expect.
		/// </summary>
		private HomeScreenModel HomeScreenModel
		{
			get
			{
				if (HomeScreenController == null)
				{
					return null;
				}

				return HomeScreenController.Model;
			}
		}

		/// <summary>
		/// Builds the drawer, the drawer toggle and the timer. Subscribing to events and choosing
		/// the first screen happen later, in OnResume or FinishedInitializing.
		/// </summary>
		protected override void OnCreate(Bundle bundle)
		{
			AppHelperBase.Logger.ResetLogFile();
			AppHelperBase.Logger.Debug(logTag, "HomeActivity.OnCreate()");
			AppHelperBase.Logger.StartTask("HomeActivity.OnCreate()");

			AppHelperBase.Logger.StartTask("HomeActivity.base.OnCreate()");
			base.OnCreate(bundle);
			AppHelperBase.Logger.EndTask("HomeActivity.base.OnCreate()");

			// Window features must be requested before SetContentView, so this comes first.
			SupportRequestWindowFeature(WindowCompat.FeatureActionBar);

			ActionBar.Title = "";

			// Registers this activity as the target for CommunicateWithEld calls made elsewhere.
			AppHelperBase.CommunicateWithEldHost = this;

			SetContentView(Resource.Layout.HomeScreen);
			Title = "Home";

			// Both drawerTitle and Title become "Home", the value assigned just above.
			Title = drawerTitle = Title;
			drawer = FindViewById<DrawerLayout>(Resource.Id.drawer_layout);
			drawerList = FindViewById<ListView>(Resource.Id.left_drawer);

			// Positions reported by ItemClick are adapter positions, the ones the NavigationItem
			// constants are numbered against.
			drawerList.Adapter = CreateNavigationAdapter(navigationDrawerData.GetUnsortedDictionary());
			drawerList.SetBackgroundColor(Color.DimGray);
			drawerList.ItemClick += (sender, args) => ListItemClicked(args.Position);
			drawer.SetDrawerShadow(Resource.Drawable.drawer_shadow, (int)GravityFlags.Start);            // set a custom shadow that overlays the main content when the drawer opens

			drawerToggle = 
				
				new LogbookActionBarDrawerToggle(this, drawer, Resource.Drawable.img_nav_button, Resource.String.OpenDrawer, Resource.String.CloseDrawer);


			// Invalidating the menu on open and close makes OnPrepareOptionsMenu run again and
			// hide or show the action items.
			drawerToggle.DrawerClosed += (o, args) => SupportInvalidateOptionsMenu();

			drawerToggle.DrawerOpened += (o, args) =>
			 {
				 SupportInvalidateOptionsMenu();
			 };

			drawer.SetDrawerListener(drawerToggle);
			if (ActionBar != null)
			{
				ActionBar.SetDisplayHomeAsUpEnabled(true);
				ActionBar.SetHomeButtonEnabled(true);
			}

			EveryMinuteTimer = new Timer();
			EveryMinuteTimer.Elapsed += EveryMinuteTimerOnElapsed;
			// The interval is in milliseconds; the timer does not run until OnResume starts it.
			EveryMinuteTimer.Interval = 250;
			AppHelperBase.Logger.EndTask("HomeActivity.OnCreate()");

		}

		protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
		{
			base.OnActivityResult(requestCode, resultCode, data);
		}

		void EveryMinuteTimerOnElapsed(object sender, ElapsedEventArgs e)
		{
		}

		/// <summary>
		/// Restores the title from the shared CurrentFragment. Subscribes only once the app is
		/// initialized, because before that FinishedInitializing does the subscribing. Opens Home
		/// when no fragment is showing yet.
		/// </summary>
		protected override void OnResume()
		{
			AppHelperBase.Logger.Debug(logTag, "OnResume()");
			AppHelperBase.Logger.StartTask("OnResume()");

			base.OnResume();

			ActionBar.Title = HomeScreenController.CurrentFragment;

			CloseDrawer();

			if (App.Current.IsInitialized)
			{
				SubscribeToUpdates();

				// After a recreation the fragment manager may already hold a fragment, and then
				// Home is not forced.
				if (!AnyFragmentsLoaded(SupportFragmentManager))
				{
					ListItemClicked(NavigationItemHome);
				}
			}

			EveryMinuteTimer.Start();
			AppHelperBase.Logger.EndTask("OnResume()");
		}

		/// <summary>
		/// Mirrors OnResume: stops the timer and drops every subscription so events are not handled
		/// while paused.
		/// </summary>
		protected override void OnPause()
		{
			AppHelperBase.Logger.Debug(logTag, "OnPause()");
			AppHelperBase.Logger.StartTask("OnPause()");

			EveryMinuteTimer.Stop();
			base.OnPause();

			UnsubscribeToUpdates();
			AppHelperBase.Logger.EndTask("OnPause()");


		}

		/// <summary>
		/// Clears CurrentFragment only when the activity is really finishing, so the next
		/// instance's first NavigateTo is not skipped as a repeat. A recreation keeps it, and
		/// OnResume reuses it as the title. InternalBackStack is not cleared here.
		/// </summary>
		protected override void OnDestroy()
		{
			base.OnDestroy();

			if (IsFinishing)
			{
				HomeScreenController.CurrentFragment = "";
			}
		}

		/// <summary>
		/// Subscribes before LoadData, so the handlers are already attached when the load raises
		/// its requested, completed or error events. Then opens Home.
		/// </summary>
		protected override void FinishedInitializing()
		{
			AppHelperBase.Logger.Debug(logTag, "FinishedInitializing()");
			AppHelperBase.Logger.StartTask("FinishedInitializing()");

			base.FinishedInitializing();

			SubscribeToUpdates();

			HomeScreenController.LoadData(true, true, "Initialize()", false);
			ListItemClicked(NavigationItemHome);

			AppHelperBase.Logger.EndTask("FinishedInitializing()");
		}

		/// <summary>
		/// Audit and controller handlers are method groups, so removing them before adding keeps
		/// one copy each. The DataLoadService lambdas rely on the subscribed flag instead.
		/// </summary>
		protected void SubscribeToUpdates()
		{
			lock (locker)
			{
				AppHelperBase.Logger.Debug("startup", "SubscribeToUpdates()");

				if (subscribed)
				{
					AppHelperBase.Logger.Debug("startup", "HomeActivity.SusbcribeToUpdates, Already Subscribed");

					return;
				}

				AppHelperBase.Logger.Debug("startup", "HomeActivity.SubscribeToUpdates");

				App.Current.AuditService.AuditRequested -= AuditRequested;
				App.Current.AuditService.AuditRequested += AuditRequested;

				App.Current.AuditService.AuditError -= AuditError;
				App.Current.AuditService.AuditError += AuditError;

				App.Current.AuditService.AuditCompleted -= AuditCompleted;
				App.Current.AuditService.AuditCompleted += AuditCompleted;

				// Marks a load in progress and clears the model's completion flag until
				// DataLoadCompleted arrives.
				dataLoadRequested = (sender, args) =>
					{
						RunOnUiThread(() =>
							{
								AppHelperBase.Logger.Debug("startup", "DataLoadRequested");

								dataLoading = true;
								HomeScreenModel.DataLoadComplete = false;
							});
					};

				// When loading finishes: sets the flags, gives the duty grid a starting entry if
				// it has none, refreshes the settings, optionally syncs, marks the model loaded,
				// runs the startup audit and starts server harmonizing.
				dataLoadCompleted = (sender, args) =>
					{
						RunOnUiThread(() =>
							{
								AppHelperBase.Logger.Debug("startup", "DataLoadComplete");

								dataLoading = false;
								dataLoaded = true;

								// The current log range is read from the shared work-item store
								// and cast directly to DateRange.
								var logRange = (DateRange)RootWorkItem.Items["CurrentLogRange"];

								var gridHelper = RootWorkItem.Services.Get<DutyGridController>();

								// With an empty history, one duty moment is added at the start of
								// the log range for the current driver and flagged as added live,
								// so the grid has a starting status.
								if (gridHelper.History.Count == 0)
								{
									var dutyMoment = new DutyMoment()
									{
										DriverId = Model.DriverId,
										TimestampUtc = logRange.FromUtc,
										DutyStatus = 1,
										WasAddedLive = true

									};

									gridHelper.Set(dutyMoment);

								}

								ShowCurrentSettings();
								RunOnUiThread(() =>
								{
									// Syncs only when the load options ask for it and enforcement
									// mode is off.
									if (args.DataLoadOptions.ShouldSyncWithScout && !HomeScreenController.IsEnforcementMode())
									{
										synchWithScout(args.DataLoadResults.ActiveTractor);
									}
								});
								HomeScreenModel.DataLoaded = true;

								HomeScreenModel.DataLoadComplete = true;

								// start up audit
								HomeScreenController.NowAuditRun = true;
								
								HomeScreenController.Audit(CurrentTime.UtcNow, true, true, true);


								// Starts harmonizing with the server with an empty completion
								// callback.
								AwaitablePromiseExtensions.GetAsync(HomeScreenController.TryHarmonizeWithServer(() =>
								{
								}));
							});
					};

				// Without an active driver the user is sent to sign-in and the loading flag is
				// cleared.
				noActiveDriverFound = (sender, args) =>
									  {
										  RunOnUiThread(() =>
														{
															AppHelperBase.Logger.Debug("startup", "NoActiveDriverFound");

															NavigateTo<SignInFragment>(this, SignInTag);

															dataLoading = false;
														});
									   };

				activeTractorFound = (sender, args) =>
								  {
									  RunOnUiThread(() =>
													{
														AppHelperBase.Logger.Debug("startup", "ActiveTruckFound");

														ShowCurrentSettings();
													});
								   };

				noActiveTractorFound = (sender, args) =>
									   {
										   RunOnUiThread(() =>
														 {
															 AppHelperBase.Logger.Debug("startup", "NoActiveTruckFound");

															 dataLoading = false;
															 ShowCurrentSettings();
														 });
										};

				// When the stored Flux file is corrupt, a confirmation dialog is shown. Confirming
				// deletes all sessions for the controller's current truck number, not the callback
				// argument, clears the data and asks the ELD for a session. Success reloads the
				// data. Failure ends the app process.
				corruptFluxFileError = (sender, args) =>
								   {
									   RunOnUiThread(() =>
													{

														var dialog = new CorruptFluxDialog();

														dialog.ShowDialog(SupportFragmentManager, HomeScreenController.CurrentTruckNumber,
															(truckNumber) =>
															{

																HomeScreenController.DeleteAllTruckSessions(HomeScreenController.CurrentTruckNumber);



																HomeScreenController.ClearData();
																var scoutSession = Eclipse.Logbook.Application.Controller.CommunicateWithScoutController.BuildRetrieveSessionModel(HomeScreenModel.RegulatoryAuthority, HomeScreenModel.CarrierNumber);
																var commDialog = new CommunicateDialogFragment(scoutSession);
																commDialog.ShowDialog(SupportFragmentManager, HomeScreenModel.RegulatoryAuthority,
																	HomeScreenModel.CarrierNumber,
																	"NOTVALIDSERIAL", (s) =>
																	{
																		HomeScreenController.LoadData(true, false, "CorruptFluxError", false);

																	},
																	(errorMessage) =>
																	{
																		// Kills this app's own process when the ELD
																		// retrieval fails after the data has been cleared.
																		Process.KillProcess(Process.MyPid());
																	});




															});
													});
								   };

				// Only logs; the sync itself is started from dataLoadCompleted.
				syncWithScout = (sender, args) =>
								{
									RunOnUiThread(() =>
												{
													AppHelperBase.Logger.Debug("startup", "SynchWithScout");

												});
								};
				// Ends the loading state and logs the exception message; no screen change is made.
				dataLoadError = (sender, args) =>
							 {
								 RunOnUiThread(() =>
											   {
												   AppHelperBase.Logger.Debug("startup", "Data load error: " + args.Exception.Message);
												   dataLoading = false;
											   });
							  };

				HomeScreenController.DataChanged -= Controller_OnDataChanged;
				HomeScreenController.DataChanged += Controller_OnDataChanged;

				HomeScreenController.AfterDataChanged -= Controller_OnAfterDataChanged;
				HomeScreenController.AfterDataChanged += Controller_OnAfterDataChanged;

				HomeScreenController.SelectionChanged -= Controller_OnSelectionChanged;
				HomeScreenController.SelectionChanged += Controller_OnSelectionChanged;

				HomeScreenController.AfterSelectionChanged -= Controller_OnAfterSelectionChanged;
				HomeScreenController.AfterSelectionChanged += Controller_OnAfterSelectionChanged;

				// Plain += here. The subscribed check above prevents duplicates, and
				// UnsubscribeToUpdates removes these exact instances.
				App.Current.DataLoadService.DataLoadRequested += dataLoadRequested;
				App.Current.DataLoadService.DataLoadCompleted += dataLoadCompleted;

				App.Current.DataLoadService.NoActiveDriverFound += noActiveDriverFound;
				App.Current.DataLoadService.ActiveTractorFound += activeTractorFound;
				App.Current.DataLoadService.NoActiveTractorFound += noActiveTractorFound;

				App.Current.DataLoadService.SyncWithScout += syncWithScout;
				App.Current.DataLoadService.Error += dataLoadError;

				App.Current.DataLoadService.CorruptFluxFileError += corruptFluxFileError;
				subscribed = true;
			}
		}

		/// <summary>
		/// Each audit handler posts to the UI thread, so auditRunning is only changed there.
		/// </summary>
		private void AuditRequested(object sender, AuditEventArgs args)
		{
			RunOnUiThread(() =>
				{
					auditRunning = true;
				});
		}

		private void AuditCompleted(object sender, AuditEventArgs args)
		{
			RunOnUiThread(() =>
				{
					// Model may be null here, so AuditComplete is set only when one exists.
					if (Model != null)
					{
						Model.AuditComplete = true;
					}

					auditRunning = false;
				});
		}

		private void AuditError(object sender, AuditEventArgs args)
		{
			RunOnUiThread(() =>
				{
					auditRunning = false;
				});
		}

		/// <summary>
		/// Removes everything SubscribeToUpdates added. Without an AuditService it only resets the
		/// flag and leaves the DataLoadService handlers attached.
		/// </summary>
		protected void UnsubscribeToUpdates()
		{
			AppHelperBase.Logger.Debug(logTag, "HomeActivity.UnsubscribeToUpdates");

			lock (locker)
			{
				if(App.Current.AuditService == null)
				{
					subscribed = false;
					return;
				}

				// The controller may be missing; its events are then skipped while the service
				// handlers are still removed.
				if (HomeScreenController != null)
				{
					HomeScreenController.DataChanged -= Controller_OnDataChanged;
					HomeScreenController.AfterDataChanged -= Controller_OnAfterDataChanged;

					HomeScreenController.SelectionChanged -= Controller_OnSelectionChanged;
					HomeScreenController.AfterSelectionChanged -= Controller_OnAfterSelectionChanged;
				}

				App.Current.AuditService.AuditRequested -= AuditRequested;
				App.Current.AuditService.AuditError -= AuditError;
				App.Current.AuditService.AuditCompleted -= AuditCompleted;

				App.Current.DataLoadService.DataLoadRequested -= dataLoadRequested;
				App.Current.DataLoadService.DataLoadCompleted -= dataLoadCompleted;

				App.Current.DataLoadService.NoActiveDriverFound -= noActiveDriverFound;
				App.Current.DataLoadService.ActiveTractorFound -= activeTractorFound;
				App.Current.DataLoadService.NoActiveTractorFound -= noActiveTractorFound;

				App.Current.DataLoadService.SyncWithScout -= syncWithScout;
				App.Current.DataLoadService.Error -= dataLoadError;

				App.Current.DataLoadService.CorruptFluxFileError -= corruptFluxFileError;
			}

			// Reset after the lock is released, so the next SubscribeToUpdates attaches fresh
			// lambdas.
			subscribed = false;
		}

		protected override void OnPostCreate(Bundle savedInstanceState)
		{
			base.OnPostCreate(savedInstanceState);

			// Sync the toggle state after onRestoreInstanceState has occurred.
			drawerToggle.SyncState();
		}

		/// <summary>
		/// The toggle must see configuration changes to redraw its indicator.
		/// </summary>
		public override void OnConfigurationChanged(global::Android.Content.Res.Configuration newConfig)
		{
			base.OnConfigurationChanged(newConfig);
			drawerToggle.OnConfigurationChanged(newConfig);
		}

		/// <summary>
		/// Handles the sync, submit and help actions first, then lets the drawer toggle claim the
		/// home-button tap.
		/// </summary>
		public override bool OnOptionsItemSelected(IMenuItem item)
		{

			// Sync: asks the ELD for a session. A non-empty session id shows a toast, loads that
			// session and fires the completed notice. An error fires only the completed notice.
			if (item.ItemId == Resource.Id.action_sync)
			{
				var scoutSession = Eclipse.Logbook.Application.Controller.CommunicateWithScoutController.BuildRetrieveSessionModel(HomeScreenModel.RegulatoryAuthority, HomeScreenModel.CarrierNumber);

				var dialog = new CommunicateDialogFragment(scoutSession);
				dialog.ShowDialog(SupportFragmentManager, HomeScreenModel.RegulatoryAuthority, HomeScreenModel.CarrierNumber, "NOTVALIDSERIAL", (sessionId) =>
					{
						// A null or empty session id does nothing, and in that case
						// FireScoutCommunicationCompleted is not raised.
						if (!string.IsNullOrEmpty(sessionId))
						{
							RunOnUiThread(() =>
							{
								Toast.MakeText(this.ApplicationContext, "Sync with ELD Successful!", ToastLength.Short).Show();

								HomeScreenController.LoadLatestScoutSession(sessionId, "User Requested SyncWithELD", () =>
								{

								});

								App.Current.FireScoutCommunicationCompleted();



							});
						}

					}, (errorMessage) =>
					{

						App.Current.FireScoutCommunicationCompleted();

					});
			}

			if (item.ItemId == Resource.Id.action_submit)
			{
				NavigateTo<SendFragment>(this, SubmitTag);
			}

			// Help opens the timeline how-to from the timeline screen and the current-status
			// how-to from every other screen.
			if (item.ItemId == Resource.Id.action_help)
			{
				if (HomeScreenController.CurrentFragment == TimelineTag)
				{
					NavigateTo<TimelineHowToFragment>(this, TimelineHowToTag);
				}
				else if (HomeScreenController.CurrentFragment == CurrentStatusTag)
				{
					NavigateTo<CurrentStatusHowToFragment>(this, CurrentStatusHowToTag);
				}
				else
				{
					NavigateTo<CurrentStatusHowToFragment>(this, CurrentStatusHowToTag);
				}
			}

			// Pass the event to ActionBarDrawerToggle, if it returns
			// true, then it has handled the app icon touch event
			if (drawerToggle.OnOptionsItemSelected(item))
			{
				return true;
			}

			return base.OnOptionsItemSelected(item);
		}


		/// <summary>
		/// Inflates the menu and wires the settings action view. Each area calls ListItemClicked
		/// with the matching drawer position, so these shortcuts act exactly like drawer taps,
		/// sign-in check included.
		/// </summary>
		public override bool OnCreateOptionsMenu(IMenu menu)
		{
			// Inflate the menu items for use in the action bar
			var inflater = MenuInflater;
			inflater.Inflate(Resource.Menu.home_settings_menu, menu);

			// fill out the settings area

			var settingsArea = MenuItemCompat.GetActionView(menu.FindItem(Resource.Id.action_settings));

			SettingsDriverValue = settingsArea.FindViewById<TextView>(Resource.Id.btnDriver);
			settingsArea.FindViewById<LinearLayout>(Resource.Id.place_DriverLastName).Click += (sender, args) =>
			{
				RunOnUiThread(() => ListItemClicked(NavigationItemDriver));
			};

			SettingsCoDriverValue = settingsArea.FindViewById<TextView>(Resource.Id.btnCodriver);
			settingsArea.FindViewById<LinearLayout>(Resource.Id.place_CodriverLastName).Click += (sender, args) =>
			{
				RunOnUiThread(() => ListItemClicked(NavigationItemCodriver));
			};

			SettingsTruckValue = settingsArea.FindViewById<TextView>(Resource.Id.btnTruckNumber);
			settingsArea.FindViewById<LinearLayout>(Resource.Id.place_TruckNumber).Click += (sender, args) =>
			{
				RunOnUiThread(() => ListItemClicked(NavigationItemTractor));
			};

			SettingsTrailerValue = settingsArea.FindViewById<TextView>(Resource.Id.btnTrailerNumber);
			settingsArea.FindViewById<LinearLayout>(Resource.Id.place_TrailerNumber).Click += (sender, args) =>
			{
				RunOnUiThread(() => ListItemClicked(NavigationItemTrailer));
			};

			SettingsJurisdictionValue = settingsArea.FindViewById<TextView>(Resource.Id.btnJurisdiction);
			settingsArea.FindViewById<LinearLayout>(Resource.Id.place_Jurisdiction).Click += (sender, args) =>
			{
				RunOnUiThread(() => ListItemClicked(NavigationItemJurisdiction));
			};

			SettingsShipDocValue = settingsArea.FindViewById<TextView>(Resource.Id.btnShipDoc);
			settingsArea.FindViewById<LinearLayout>(Resource.Id.place_ShipDoc).Click += (sender, args) =>
			{
				RunOnUiThread(() => ListItemClicked(NavigationItemShippingDocs));
			};

			// Fills the text views that were just found.
			ShowCurrentSettings();

			return base.OnCreateOptionsMenu(menu);
		}

		/// <summary>
		/// Hides every action item while the drawer is open; the drawer toggle events trigger this
		/// through SupportInvalidateOptionsMenu.
		/// </summary>
		public override bool OnPrepareOptionsMenu(IMenu menu)
		{
			var drawerOpen = drawer.IsDrawerOpen(drawerList);
			for (var i = 0; i < menu.Size(); i++)
				menu.GetItem(i).SetVisible(!drawerOpen);
			return base.OnPrepareOptionsMenu(menu);
		}


		void Controller_OnDataChanged(object sender, LogbookTimelineDataChangeEventArgs e)
		{
		}

		/// <summary>
		/// Re-audits after a data change once loading is finished. A GestureId of 0 triggers no
		/// audit.
		/// </summary>
		void Controller_OnAfterDataChanged(object sender, LogbookTimelineDataChangeEventArgs e)
		{
			if (!App.Current.DataLoadService.DataLoaded)
			{
				return;
			}

			AppHelperBase.Logger.Debug(logTag, "AfterDataChanged - GestureId = " + e.GestureId);

			if (e.GestureId != 0)
			{
				// HACK - this is so the date for the first status change for co-d is the same as the status change for the driver
				var checkpointUtc = CurrentTime.UtcNow;
				// Without changed moments, the audit runs at the current time with
				// truncateCodriver true. With moments, it runs at the last moment's timestamp with
				// truncateCodriver false: if the changes end at 14:05 UTC, the checkpoint is
				// 14:05.
				var truncateCodriver = true;

				if (e.ChangedMoments != null && e.ChangedMoments.Count > 0)
				{
					checkpointUtc = e.ChangedMoments[e.ChangedMoments.Count()-1].TimestampUtc;
					truncateCodriver = false;
				}

				// Cleared so synchWithScout does not treat this audit as the startup one.
				HomeScreenController.NowAuditRun = false;

				HomeScreenController.Audit(checkpointUtc, true, truncateCodriver, true);
			}
		}

		/// <summary>
		/// Selection changes move the timestamp that ShowCurrentSettings reads, so the display is
		/// refreshed once data is loaded.
		/// </summary>
		void Controller_OnSelectionChanged(object sender, LogbookTimelineSelectionChangeEventArgs e)
		{
			if (!App.Current.DataLoadService.DataLoaded)
			{
				return;
			}

			ShowCurrentSettings();
		}

		void Controller_OnAfterSelectionChanged(object sender, LogbookTimelineSelectionChangeEventArgs e)
		{
			if (!App.Current.DataLoadService.DataLoaded)
			{
				return;
			}

			ShowCurrentSettings();
		}

		/// <summary>
		/// Redraws the drawer values and the settings area for the selected time, or the current
		/// time with no selection. A missing controller or model returns early. A signed-out driver
		/// shows "None" and returns before the adapter is rebuilt. A DriverId of 0 skips the values
		/// but still rebuilds the adapter.
		/// </summary>
		private void ShowCurrentSettings()
		{
			if(HomeScreenController == null)
			{
				return;
			}

			if (!HomeScreenController.HasCurrentDriver())
			{
				// signed out

				navigationDrawerData[cDriver].Value = "None";

				return;
			}

			if (Model == null)
			{
				return;
			}

			if (Model.DriverId != 0)
			{
				var utcTimestamp = HomeScreenController.HasSelection ? HomeScreenController.SelectionEndPoint.TimestampUtc : CurrentTime.UtcNow;

				var driver = "None";

				if (Model.Driver != null)
				{
					driver = Model.Driver.FullName;

				}

				var codriver = Model.CodriverTimeline.DisplayableSettingAt(
					utcTimestamp,
					"None");

				var truck = Model.TractorTimeline.DisplayableSettingAt(
					utcTimestamp,
					"None");


				// With no selection, the tractor comes from the database's current truck number
				// instead of the timeline, and an empty value becomes "None".
				if (!(HomeScreenController.HasSelection))
				{
					truck = LogbookDatabase.Get("Current", "TruckNumber", "");
					if (string.IsNullOrEmpty(truck))
					{
						truck = "None";
					}
				}




				var trailer = Model.TrailerTimeline.DisplayableSettingAt(
					utcTimestamp,
					"None");

				// With no jurisdiction recorded, the driver's terminal default is used, or "None"
				// when there is no driver.
				var jurisdiction = Model.JurisdictionsTimeline.DisplayableSettingAt(
					utcTimestamp,
					Model.Driver != null ? Model.Driver.TerminalDefaultJurisdiction : "None");

				var shipdoc = Model.ShippingDocumentTimeline.DisplayableSettingAt(
					utcTimestamp,
					"None");

				var remark = Model.NotationsTimeline.DisplayableSettingAt(
					utcTimestamp,
					"None");

				// Location uses the Exact variant, while every other setting uses
				// DisplayableSettingAt.
				var location = Model.LocationsTimeline.DisplayableSettingAtExact(
					utcTimestamp,
					"None");

				// All six views are assigned together in OnCreateOptionsMenu, so checking one
				// covers the rest. The co-driver area shows only Yes or No.
				if (SettingsDriverValue != null)
				{
					SettingsDriverValue.Text = Model.Driver != null ? Model.Driver.FirstName : driver;
					if(codriver == "None")
					{
						SettingsCoDriverValue.Text = "No";

					}else { SettingsCoDriverValue.Text = "Yes"; }

					SettingsTruckValue.Text = truck;
					SettingsTrailerValue.Text = trailer;
					SettingsJurisdictionValue.Text = jurisdiction;
					SettingsShipDocValue.Text = shipdoc;
				}

				navigationDrawerData[cDriver].Value = driver;
				navigationDrawerData[cCoDriver].Value = codriver;
				navigationDrawerData[cTractor].Value = truck;
				navigationDrawerData[cTrailers].Value = trailer;
				navigationDrawerData[cJurisdiction].Value = jurisdiction;
				navigationDrawerData[cShipDocs].Value = shipdoc;
				navigationDrawerData[cRemark].Value = remark;
				navigationDrawerData[cLocation].Value = location;

			}

			// The adapter is rebuilt because the row values changed inside the shared static data.
			drawerList.Adapter = CreateNavigationAdapter(navigationDrawerData.GetUnsortedDictionary());

		}

		/// <summary>
		/// If NowAuditRun is not already set, this sets it, audits at the current time and sleeps
		/// 500 ms on the calling thread. It then builds a commit session for the driver up to now,
		/// places it in the Scout controller's Parameters under "ScoutSession", and opens the
		/// communication dialog. A returned session is then loaded.
		/// </summary>
		private void synchWithScout(string activeTruck)
		{
			var isPreTrip = true;
			var driverId = Model.DriverId;

			if (!HomeScreenController.NowAuditRun)
			{
				HomeScreenController.NowAuditRun = true;
				HomeScreenController.Audit(CurrentTime.UtcNow, true, true, false);

				// Blocks the current thread, the UI thread when called from dataLoadCompleted, for
				// half a second after the audit starts.
				Java.Lang.Thread.Sleep(500);

			}

			Dictionary<string, object> parameters = new Dictionary<string, object>();

			var finalActiveTruck = Model.Flux.GetLatestSynch(Model.DriverId, activeTruck);




			var toDate = CurrentTime.UtcNow;


			var scoutSession = Eclipse.Logbook.Application.Controller.CommunicateWithScoutController.BuildCommitSessionModel(driverId, toDate, isPreTrip);

			parameters.Add("ScoutSession", scoutSession);
			var controller = (Eclipse.Logbook.Application.Controller.CommunicateWithScoutController)MvcManager.Instance.GetController<ScoutSessionModel>();
			controller.Parameters = parameters;

			var dialog = new CommunicateDialogFragment(scoutSession);
			dialog.ShowDialog(SupportFragmentManager, Model.RegulatoryAuthority, Model.CarrierNumber, "NOTVALIDSERIAL", (s) =>
			{
				HomeScreenController.LoadLatestScoutSession(s, "Synch Click", () =>
				{

				});

			});




		}


		/// <summary>
		/// ICommunicateWithEldHost entry point. It opens the same dialog as the sync action and
		/// hands the caller's callback straight to it.
		/// </summary>
		public void CommunicateWithEld(ScoutSessionModel scoutSession, Action<string> communicationComplete)
		{
			var dialog = new CommunicateDialogFragment(scoutSession);
			dialog.ShowDialog(SupportFragmentManager, Model.RegulatoryAuthority, Model.CarrierNumber, "NOTVALIDSERIAL", communicationComplete);
		}

		/// <summary>
		/// Fragments get the first chance through OnCustomBackPressed. With one or no history
		/// entries, base.OnBackPressed is called BackStackEntryCount + 1 times; with no Android
		/// back-stack entries that is a single call, which finishes the activity. Otherwise the
		/// current and previous entries are popped and NavigateTo pushes the previous one back. For
		/// example, [Home, Timeline, Docs] becomes [Home, Timeline] with Timeline shown.
		/// </summary>
		public override void OnBackPressed()
		{
			AppHelperBase.Logger.Debug(logTag, "!!!!!!!!Back Pressed Entries: " + SupportFragmentManager.BackStackEntryCount);
			var handledInFragment = new BackPressedEventArgs();
			OnCustomBackPressed(this, handledInFragment);

			if (!handledInFragment.Handled)
			{
				if (InternalBackStack.Count <= 1)
				{
					for (int i = SupportFragmentManager.BackStackEntryCount; i >= 0; i--)
					{
						base.OnBackPressed();
					}

					return;
				}
				
				InternalBackStack.Pop();
				var item = InternalBackStack.Pop();
				// Cleared so NavigateTo does not skip the target as already current.
				HomeScreenController.CurrentFragment = "";
				NavigateTo(item.FragmentType, this, item.FragmentTag);
			}
		}

		//Code to figure out if there is an app to use to take pictures.
		private bool IsThereAnAppToTakePictures()
		{
			// Counts activities that handle the image-capture intent with the default category; an
			// empty or null result means no camera app.
			Intent intent = new Intent(MediaStore.ActionImageCapture);
			var availableActivities = PackageManager.QueryIntentActivities(
				intent, PackageInfoFlags.MatchDefaultOnly);
			return availableActivities != null && availableActivities.Count > 0;
		}
	}

}
