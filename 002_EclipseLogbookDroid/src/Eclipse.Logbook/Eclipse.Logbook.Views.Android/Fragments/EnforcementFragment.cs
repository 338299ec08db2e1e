/*
 * Builds the enforcement screen. OnCreateView inflates the layout and wires buttons that navigate
 * to the timeline, post-trip and sign-in screens. It also wires a toggle that reloads home screen
 * data either for the unidentified driver profile or for the signed-in driver, and it fills an "As
 * of" heading with the current time. The controller and model are fetched from MvcManager on each
 * access through the two properties at the end, and the only instance fields are the two heading
 * views.
 */
using System.Collections.Generic;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Eclipse.Mvc;
using Eclipse.Logbook.Mvc.Model;
using Eclipse.Logbook.Application.Controller;
using Eclipse.Logbook.Types;
using Eclipse.Logbook.Core;
using Android.Content;
using Eclipse.Logbook.Views.UiControls;
using System.Linq;
using Eclipse.Logbook.Platform;
using Eclipse.Logbook.Views.Activities;
using Eclipse.Logbook.Application;
using Eclipse.Logbook.Application.Services;
using OpenNETCF.IoC;
using Eclipse.Logbook.Types.Utility;

namespace Eclipse.Logbook.Views.Fragments
{
  /// <summary>
  /// Represents a fragment that shows the enforcement view.
  /// </summary>
  public class EnforcementFragment : MvcFragmentView<EnforcementModel>
  {
    #region Fields

    private const string logTag = "logbook.enforcementfragment";

    private TextView txtAsOfHeading;
    private TextView txtAsOfSubHeading;


    #endregion
    #region Overriden Methods and Properties

    public EnforcementFragment() {
      // Keeps the fragment instance across configuration changes.
      RetainInstance = true;
    }

    /// <summary>
    /// Called when the fragment is created.
    /// </summary>
    public override void OnCreate( Bundle savedInstanceState ) {
      base.OnCreate( savedInstanceState );
    }

    /// <summary>
    /// Called before the UI is displayed.
    /// </summary>
    /// <param name="parameters">Parameters passed from controller.</param>
    public override void Initialize( Dictionary<string, object> parameters ) {
      base.Initialize( parameters );
    }

    protected override void Dispose( bool disposing ) {
      // NOTE: nothing allocates in this during OnCreateView

      base.Dispose( disposing );
    }

    /// <summary>
    /// Called when the UI is displayed.
    /// </summary>
    public override View OnCreateView( LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState ) {
      base.OnCreateView( inflater, container, savedInstanceState );

      View view = inflater.Inflate( Resource.Layout.Enforcement, null );
      Activity.RequestedOrientation = Android.Content.PM.ScreenOrientation.Portrait;


      //////////////////
      // Display Data //
      //////////////////
      HomeScreenController.IsEnforcementMode();

      StatusButton view1 = view.FindViewById<StatusButton>( Resource.Id.enforcementView1Btn );

      view1.Click += ( sender, args ) => {
        HomeActivity.NavigateTo<TimelineFragment>(
          (HomeActivity)Activity,
          HomeActivity.TimelineTag );
      };

      view1.Dispose();

      StatusButton view2 = view.FindViewById<StatusButton>( Resource.Id.enforcementView2Btn );

      view2.Click += ( sender, args ) => {
        HomeActivity.NavigateTo<PostTripFragment>(
          (HomeActivity)Activity,
          HomeActivity.PostTripTag );
      };

      view2.Dispose();

      // Switches between the unidentified driver profile and the driver's own data
      StatusButton viewUdpButton = view.FindViewById<StatusButton>( Resource.Id.enforcementUdp );
      // The button's own text holds the toggle state. The exact label "View Unidentified Driver
      // Profile" means the driver's data is showing, so a click loads the profile (last LoadData
      // argument true) and relabels the button with the driver's name. Any other text loads the
      // driver's data back (false). This literal appears twice and both copies must match for the
      // toggle to work.
      viewUdpButton.Click += ( sender, args ) => {
        if ( viewUdpButton.Text == "View Unidentified Driver Profile" ) {
          this.HomeScreenController.LoadData( true, false, "Enforcement view UDP", true);

          // Falls back to the bare "View " label when the model or driver is missing.
          viewUdpButton.Text = "View " + ( this.HomeScreenModel != null && this.HomeScreenModel.Driver != null ? this.HomeScreenModel.Driver.FullName : string.Empty );
        } else {

          this.HomeScreenController.LoadData( true, false, "Enforcement view driver", false);
          viewUdpButton.Text = "View Unidentified Driver Profile";
        }
      };

      StatusButton saveButton = view.FindViewById<StatusButton>( Resource.Id.enforcementSaveBtn );

      saveButton.Click += ( sender, args ) => {
        HomeActivity.NavigateTo<SignInFragment>(
          (HomeActivity)Activity,
          HomeActivity.SignInTag );
      };

      saveButton.Dispose();

      txtAsOfHeading = view.FindViewById<TextView>( Resource.Id.enforcementDate );
      txtAsOfSubHeading = view.FindViewById<TextView>( Resource.Id.enforcementStatusSubHeading );


      // Uses UTC when the model, driver or terminal timezone is missing. Otherwise it converts the
      // current UTC time into the driver's terminal timezone and shows that zone's name in
      // brackets.
      if ( HomeScreenModel == null || HomeScreenModel.Driver == null || string.IsNullOrEmpty( HomeScreenModel.Driver.TerminalTimezone ) ) {
        // HH gives a 24-hour hour while tt still adds the designator, so 14:05 in the afternoon
        // reads "As of 14:05 PM (UTC)". D is the culture's long date pattern.
        this.txtAsOfHeading.Text = string.Format( "As of {0:HH:mm tt} ({1})", CurrentTime.UtcNow, "UTC" );
        this.txtAsOfSubHeading.Text = string.Format( "{0:D}", CurrentTime.UtcNow );
      } else {
        this.txtAsOfHeading.Text = string.Format( "As of {0:HH:mm tt} ({1})", CurrentTime.UtcToLocal( CurrentTime.UtcNow, this.HomeScreenModel.Driver.TerminalTimezone ), this.HomeScreenModel.Driver.TerminalTimezone );
        this.txtAsOfSubHeading.Text = string.Format( "{0:D}", CurrentTime.UtcToLocal( CurrentTime.UtcNow, this.HomeScreenModel.Driver.TerminalTimezone ) );
      }

      return view;
    }

    private void NavigateOut() {
    }

    public override void OnDestroyView() {
      // NOTE: nothing allocates in this during OnCreateView

      base.OnDestroyView();
    }

    public override void OnResume() {
      base.OnResume();
    }

    /// <summary>
    /// Overridden without calling the base method, so this fragment adds no options menu items.
    /// </summary>
    public override void OnCreateOptionsMenu( IMenu menu, MenuInflater inflater ) {
    }

    public override void OnViewStateRestored( Bundle savedInstanceState ) {
      base.OnViewStateRestored( savedInstanceState );
    }

    #endregion
    #region Other Methods and Properties
    //////////////////
    // Other Method //
    //////////////////

    public HomeScreenController HomeScreenController {
      // Resolved from MvcManager and cast to HomeScreenController on every read.
      get { return (HomeScreenController)MvcManager.Instance.GetController<HomeScreenModel>(); }
    }

    /// <summary>
    /// Quick access to the link to the central data for the application.
    /// </summary>
    public HomeScreenModel HomeScreenModel {
      // Reads through the controller property, so each access repeats the lookup.
      get { return HomeScreenController.Model; }
    }


    #endregion

  }
}
