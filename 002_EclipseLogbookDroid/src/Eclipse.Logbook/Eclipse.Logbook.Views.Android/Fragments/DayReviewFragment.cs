/*
 * Shows one log day for review and certification. OnCreateView inflates the layout, wires the
 * navigation and certify handlers, loads a DayReviewModel from the home screen controller for the
 * "date" argument or the default day, and then calls update. update copies every model field into
 * the views, and it rebuilds the dynamic rows (day buttons, duty totals, used settings, remarks,
 * edits, recaps) by clearing each container and adding fresh TextViews. The dayReviewModel field
 * is the shared state: OnCreateView, JumpToDay, the Certify handler and the day buttons each
 * replace it through GetCertifyDisplayData and then call update, so the views must be bound before
 * any of these run.
 */
using System;
using System.Collections.Generic;
using Android.OS;
using Android.Views;
using Android.Widget;

using Eclipse.Mvc;
using Eclipse.Logbook;
using Eclipse.Logbook.Types;
using Eclipse.Logbook.Mvc.Model;
using Eclipse.Logbook.Application.Services;
using Eclipse.Logbook.Application.Controller;
using Eclipse.Logbook.Views.UiControls;
using Eclipse.Logbook.Application;
using Eclipse.Logbook.Types.Utility;
using Eclipse.Logbook.Core;
using Eclipse.Logbook.Views.Activities;
using OpenNETCF.IoC;

namespace Eclipse.Logbook.Views.Fragments {
  /// <summary>
  /// Represents a fragment that displays a day's duty statuses for the user to review and certify.
  /// </summary>
  public class DayReviewFragment : MvcFragmentView<DayReviewModel> {
    #region Fields

    /// <summary>
    /// Holds the day currently displayed. Every refresh path reassigns it from
    /// HomeScreenController.GetCertifyDisplayData before calling update, which reads it for all of
    /// its fields; it is also the model handed to SignLog when certifying.
    /// </summary>
    private DayReviewModel dayReviewModel;

    private ImageView ToTimelineImage;
    private TextView ToTimelineText;

    private TextView CertifyInstructions;
    private StatusButton Certify;
    private StatusButton NotReady;

    private TextView CertificationInfoLabel;
    private TextView Date;
    private TextView Driver;
    private TextView MilesDriven;
    private TextView TimeZoneOffset;
    private TextView ShippingDocs;
    private FlowLayout DutyTotalsLayout;

    private FlowLayout TractorsLayout;
    private FlowLayout TrailersLayout;
    private FlowLayout CoDriversLayout;
    private FlowLayout ShippingDocsLayout;

    private LinearLayout CarrierLayout;
    private LinearLayout HomeTerminalLayout;

    private LinearLayout DayButtonsLayout;

    private LinearLayout RecapLayout;

    private TableRow CertifyTableRow;
    private TextView CertifyTextView;

    private LinearLayout AlterationsLayout;

    private Button SupportingDocumentButton;

    private DailyGrid DailyGrid;

    private Button ViewRodsOutputButton;

    private LinearLayout RemarksLayout;

    /// <summary>
    /// Looked up from MvcManager on every access rather than cached, so it returns whatever
    /// controller is registered for HomeScreenModel at that moment.
    /// </summary>
    private HomeScreenController HomeScreenController {
      get { return (HomeScreenController)MvcManager.Instance.GetController<HomeScreenModel>(); }
    }

    private HomeScreenModel HomeScreenModel {
      get { return HomeScreenController.Model; }
    }

    private DayReviewController DayReviewController {
      get { return (DayReviewController)MvcManager.Instance.GetController<DayReviewModel>(); }
    }

    #endregion

    #region Overriden Methods and Properties

    public DayReviewFragment(){
      // Keeps this fragment instance across configuration changes, so the dayReviewModel field
      // survives them.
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
    public override void Initialize( Dictionary<string, object> parameters ) {
      base.Initialize( parameters );
    }

    public override void OnAttach( Android.App.Activity activity ) {
      base.OnAttach( activity );
    }

    protected override void Dispose( bool disposing ) {
      base.Dispose( disposing );
    }

    /// <summary>
    /// Called when the UI is displayed.
    /// </summary>
    public override View OnCreateView( LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState ) {
      this.Activity.RequestedOrientation = Android.Content.PM.ScreenOrientation.Portrait;
      base.OnCreateView( inflater, container, savedInstanceState );

      View view = inflater.Inflate( Resource.Layout.DayReviewForm, null );

      ToTimelineImage = view.FindViewById<ImageView>( Resource.Id.timelineImg );
      // The timeline image and its caption both navigate to the timeline, so either one works as a
      // tap target.
      ToTimelineImage.Click += ( sender, args ) => {
        HomeActivity.NavigateTo<TimelineFragment>(
          (HomeActivity)Activity,
          HomeActivity.TimelineTag );
      };

      ToTimelineText = view.FindViewById<TextView>( Resource.Id.timelineText );
      ToTimelineText.Click += ( sender, args ) => {
        HomeActivity.NavigateTo<TimelineFragment>(
          (HomeActivity)Activity,
          HomeActivity.TimelineTag );
      };

      NotReady = view.FindViewById<StatusButton>( Resource.Id.reviewNotCertifiedButton );
      CertifyInstructions = view.FindViewById<TextView>( Resource.Id.certInstructionOne );
      Certify = view.FindViewById<StatusButton>( Resource.Id.reviewCertifyButton );
      Certify.Click += ( sender, args ) => {
        if ( HomeScreenController.IsEnforcementMode() )
          return;
        // Signs the shown day, then reloads with DateTime.MinValue, the same value used when no
        // date argument is supplied, so the next model reflects the new signature.
        HomeScreenController.SignLog( dayReviewModel );

        dayReviewModel = HomeScreenController.GetCertifyDisplayData( DateTime.MinValue );

        // Compares the reloaded day with the last entry of LogSignatures. When they match, the
        // fragment leaves for the current status screen; otherwise it stays and redraws with the
        // new model. This relies on LogSignatures holding at least one entry, because index Count
        // - 1 is read directly.
        if ( dayReviewModel.LogDate == dayReviewModel.LogSignatures[dayReviewModel.LogSignatures.Count - 1].LocalDay ) {
          HomeActivity.NavigateTo<CurrentStatusFragment>(
            (HomeActivity)Activity,
            HomeActivity.CurrentStatusTag );
        } else
          update();
      };

      CertificationInfoLabel = view.FindViewById<TextView>( Resource.Id.reviewCertificationInfo );
      Date = view.FindViewById<TextView>( Resource.Id.reviewLogDate );
      Driver = view.FindViewById<TextView>( Resource.Id.reviewDriver );
      MilesDriven = view.FindViewById<TextView>( Resource.Id.reviewMilesDriven );
      TimeZoneOffset = view.FindViewById<TextView>( Resource.Id.reviewTimeZoneOffset );
      ShippingDocsLayout = view.FindViewById<FlowLayout>( Resource.Id.ShippingDocsFlowLayout );
      DutyTotalsLayout = view.FindViewById<FlowLayout>( Resource.Id.DutyTotalsFlowLayout );
      TractorsLayout = view.FindViewById<FlowLayout>( Resource.Id.TractorsFlowLayout );
      TrailersLayout = view.FindViewById<FlowLayout>( Resource.Id.TrailersFlowLayout );
      CoDriversLayout = view.FindViewById<FlowLayout>( Resource.Id.CoDriversFlowLayout );
      DayButtonsLayout = view.FindViewById<LinearLayout>( Resource.Id.DayButtonsLayout );
      RecapLayout = view.FindViewById<LinearLayout>( Resource.Id.RecapLayout );
      RemarksLayout = view.FindViewById<LinearLayout>( Resource.Id.RemarksLayout );

      AlterationsLayout = view.FindViewById<LinearLayout>( Resource.Id.AdditionalDutyEditLayout );

      SupportingDocumentButton = view.FindViewById<Button>( Resource.Id.ReviewSupportingDocButton );
      SupportingDocumentButton.Click += ( sender, args ) => {
        // Recovers the day by parsing Date.Text, which update fills in the "MMMM d, yyyy" format,
        // so that format must stay parseable by DateTime.Parse. The resulting position is passed
        // on as the "datepos" string argument.
        int dateIdx = HomeScreenController.DateToPos( DateTime.Parse( Date.Text ) );
        HomeActivity.NavigateTo<SupportingDocListFragment>( (HomeActivity)Activity, HomeActivity.SupportingDocListTag,
          new KeyValuePair<string, string>("datepos", dateIdx.ToString()));
      };

      DailyGrid = view.FindViewById<DailyGrid>( Resource.Id.DutyGridControl );
      ViewRodsOutputButton = view.FindViewById<Button>( Resource.Id.ReviewRodsOutputButton );
      // Passes Date.Text unchanged as the "date" argument, so the report screen receives the same
      // long-form date string that is displayed.
      ViewRodsOutputButton.Click += ( sender, args ) => {
        HomeActivity.NavigateTo<RodsOutputFragment>(
          (HomeActivity)Activity,
          HomeActivity.ViewRodsOutputTag,
          new KeyValuePair<string, string>("date", Date.Text));
      };

      // Without a controller, the layout is returned with its handlers wired but no data loaded,
      // and update is never called.
      if ( HomeScreenController == null )
        return view;

      // Hide the Cert button when in enforcement mode
      if ( HomeScreenController.IsEnforcementMode() ) {
        Certify.Visibility = ViewStates.Gone;
      }

      // A "date" argument, parsed with DateTime.Parse, selects the day; otherwise
      // DateTime.MinValue is passed and the controller picks the day to show.
      if ( Arguments != null && Arguments.ContainsKey( "date" ) ) {
        DateTime day = DateTime.Parse( Arguments.GetString( "date" ) );
        dayReviewModel = HomeScreenController.GetCertifyDisplayData( day );
      } else {
        dayReviewModel = HomeScreenController.GetCertifyDisplayData( DateTime.MinValue );
      }

      update();

      return view;
    }

    public override void OnDestroyView() {
      base.OnDestroyView();
    }

    #endregion

    #region Other Methods and Properties

    /// <summary>
    /// Lets other code switch the displayed day. update writes into the view fields bound in
    /// OnCreateView, so the view must exist before this is called.
    /// </summary>
    public void JumpToDay( DateTime dateLocal ) {
      dayReviewModel = HomeScreenController.GetCertifyDisplayData( dateLocal );
      update();
    }

    private void update() {
      if ( HomeScreenController == null )
        return;

      // Model is filled from DayReviewController only while it is still null; later calls leave an
      // existing Model in place.
      if ( Model == null )
        Model = DayReviewController.Model;

      // The day buttons are rebuilt first, from the same model the rest of update uses.
      displayDayList( dayReviewModel );

      if ( Date != null )
        Date.Text = dayReviewModel.LogDate.Date.ToString( "MMMM d, yyyy" );

      if ( Driver != null )
        Driver.Text = dayReviewModel.DriverNameAndId;

      // Certify, its instructions and the not-ready button show together when CanCertify is true,
      // and CertificationInfoLabel shows in the opposite case. Invisible keeps their space
      // reserved in the layout, unlike Gone.
      Certify.Visibility = dayReviewModel.CanCertify ? ViewStates.Visible : ViewStates.Invisible;
      CertifyInstructions.Visibility = dayReviewModel.CanCertify ? ViewStates.Visible : ViewStates.Invisible;
      NotReady.Visibility = dayReviewModel.CanCertify ? ViewStates.Visible : ViewStates.Invisible;
      CertificationInfoLabel.Visibility = dayReviewModel.CanCertify ? ViewStates.Invisible : ViewStates.Visible;
      CertificationInfoLabel.Text = dayReviewModel.SignaturePrompt;

      // Uses one decimal place, so 12.34 miles displays as "12.3".
      MilesDriven.Text = dayReviewModel.Miles.ToString( "0.0" );
      TimeZoneOffset.Text = dayReviewModel.TimeZoneOffset.ToString();

      // Each list is redrawn by clearing its container and adding one text per string; an empty
      // list leaves the container empty.
      displayDutyTotals( dayReviewModel.DutyTotals, DutyTotalsLayout );
      displayUsedSettings( dayReviewModel.ShipDocs, ShippingDocsLayout );
      displayUsedSettings( dayReviewModel.Tractors, TractorsLayout );
      displayUsedSettings( dayReviewModel.Trailers, TrailersLayout );
      displayUsedSettings( dayReviewModel.CoDrivers, CoDriversLayout );

      displayUsedSettings( dayReviewModel.Remarks, RemarksLayout );

      displayDutyEdits( dayReviewModel.LockedDutyEdits, AlterationsLayout );

      //-- Update Recap section --
      AuditService auditService = RootWorkItem.Services.Get<AuditService>();
      // AuditService caches recaps keyed on the driver id string plus the log date. When no entry
      // exists for this pair, the recap area stays empty after being cleared.
      DriverAndDay driverAndDay = new DriverAndDay( HomeScreenModel.DriverId.ToString(), dayReviewModel.LogDate );

      this.RecapLayout.RemoveAllViews();
      if ( auditService.Recaps.ContainsKey( driverAndDay ) ) {
        foreach ( KeyValuePair<string, Logbook.Application.Services.RecapDay> Recap in auditService.Recaps[driverAndDay] ) {
          displayRecaps( Recap.Value, this.RecapLayout );
        }
      }

      // The grid is updated last, with the home screen's timezone and the log date as the start of
      // the day.
      DailyGrid.Timezone = HomeScreenModel.Timezone;
      DailyGrid.DayStart = dayReviewModel.LogDate;
    }

    /// <summary>
    /// Each inner list is one edit event: a 12sp header with the first entry's reason and local
    /// edit time, followed by a vertical FlowLayout listing every moment as "EditedTimeDisplay:
    /// Description". An empty outer list produces a single "None" label instead. Every inner list
    /// needs at least one entry, because element 0 is read.
    /// </summary>
    private void displayDutyEdits( List<List<EditedMomentDisplay>> editList, ViewGroup layout ) {
      layout.RemoveAllViews();

      LinearLayout.LayoutParams textViewParams = new LinearLayout.LayoutParams( ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent );
      textViewParams.SetMargins( 0, 0, 15, 0 );


      if ( editList.Count == 0 ) {
        TextView noneTextView = new TextView( this.Activity.ApplicationContext );
        noneTextView.TextSize = 12;
        noneTextView.Text = "None";
        layout.AddView( noneTextView, textViewParams );
        return;
      }

      foreach ( List<EditedMomentDisplay> alterationSubset in editList ) {

        TextView p = new TextView( this.Activity.ApplicationContext );
        p.TextSize = 12;
        DateTime editTimeUtc = DateTime.MinValue;
        if ( alterationSubset[0].TimeOfEditUtc != DateTime.MinValue ) {
          editTimeUtc = alterationSubset[0].TimeOfEditUtc;
        }

        // The edit time is stored in UTC and is converted to local time with the home screen
        // timezone before it is formatted.
        p.Text = editList.Count == 0 ? "None" : alterationSubset[0].Reason + " at " + BriefTimeFormats.ToDateTimeInLast12Months( CurrentTime.UtcToLocal( editTimeUtc, this.HomeScreenModel.Timezone ) );

        layout.AddView( p, textViewParams );

        FlowLayout subLayout = new FlowLayout( this.Activity.ApplicationContext );
        subLayout.FlowOrientation = FlowLayout.Vertical;
        subLayout.HorizontalSpacing = 10;
        subLayout.VerticalSpacing = 2;

        LinearLayout.LayoutParams subLayoutParams = new LinearLayout.LayoutParams( ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent );
        textViewParams.SetMargins( 0, 0, 15, 0 );

        layout.AddView( subLayout, subLayoutParams );

        foreach ( EditedMomentDisplay moment in alterationSubset ) {
          TextView momentsTextView = new TextView( this.Activity.ApplicationContext );
          momentsTextView.TextSize = 18;
          momentsTextView.Text = moment.EditedTimeDisplay + ": " + moment.Description;
          subLayout.AddView( momentsTextView, new ViewGroup.LayoutParams( ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent ) );
        }

      }
    }

    /// <summary>
    /// Shows a recap as a horizontal row of three cells: Used, Available and Today. Hours are the
    /// truncated TotalHours and minutes the Minutes component, so 1 day 2 hours 5 minutes formats
    /// as "26:05" rather than wrapping at 24 hours.
    /// </summary>
    private void displayRecaps( Logbook.Application.Services.RecapDay recap, ViewGroup layout ) {
      layout.RemoveAllViews();

      //-- Create the view       
      LinearLayout recapLayout = new LinearLayout( this.Activity.ApplicationContext );
      recapLayout.Orientation = Orientation.Horizontal;

      layout.AddView( recapLayout, new ViewGroup.LayoutParams( ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent ) );

      //-- Create and populate a TextView for each item -- //
      double truncTotalHours = Math.Truncate( recap.UsedTime.TotalHours );
      int minutes = recap.UsedTime.Minutes;
      this.CreateCell( recapLayout, "Used", string.Format( "{0:0}:{1:00}", truncTotalHours, minutes ) );

      truncTotalHours = Math.Truncate( recap.AvailableTime.TotalHours );
      minutes = recap.AvailableTime.Minutes;
      this.CreateCell( recapLayout, "Available", string.Format( "{0:0}:{1:00}", truncTotalHours, minutes ) );

      truncTotalHours = Math.Truncate( recap.UsedOnDayTime.TotalHours );
      minutes = recap.UsedOnDayTime.Minutes;
      this.CreateCell( recapLayout, "Today", string.Format( "{0:0}:{1:00}", truncTotalHours, minutes ) );
    }

    /// <summary>
    /// Builds one vertical cell with a 12sp header above an 18sp value, both with a 15-pixel right
    /// margin, and appends it to the given horizontal row.
    /// </summary>
    private void CreateCell( LinearLayout horizontalLayout, string header, string value ) {
      LinearLayout cellLayout = new LinearLayout( this.Activity.ApplicationContext );
      cellLayout.Orientation = Orientation.Vertical;

      LinearLayout.LayoutParams textViewParams = new LinearLayout.LayoutParams( ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent );
      textViewParams.SetMargins( 0, 0, 15, 0 );

      TextView p = new TextView( this.Activity.ApplicationContext );
      p.TextSize = 12;
      p.Text = header;

      cellLayout.AddView( p, textViewParams );

      TextView v = new TextView( this.Activity.ApplicationContext );
      v.TextSize = 18;
      v.Text = value;
      cellLayout.AddView( v, textViewParams );

      horizontalLayout.AddView( cellLayout, new ViewGroup.LayoutParams( ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent ) );
    }

    /// <summary>
    /// Clears the flow layout and adds one 18sp TextView per string, in list order. It does the
    /// same as displayUsedSettings but takes a FlowLayout.
    /// </summary>
    private void displayDutyTotals( IList<string> values, FlowLayout settingsLayout ) {
      settingsLayout.RemoveAllViews();

      foreach ( string value in values ) {
        TextView valueView = new TextView( this.Activity.ApplicationContext );
        valueView.TextSize = 18;
        valueView.Text = value;
        settingsLayout.AddView( valueView, new ViewGroup.LayoutParams( ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent ) );
      }
    }

    /// <summary>
    /// Accepts any ViewGroup, which is why it can also fill the LinearLayout used for remarks.
    /// </summary>
    private void displayUsedSettings( IList<string> values, ViewGroup settingsLayout ) {
      settingsLayout.RemoveAllViews();

      foreach ( string value in values ) {
        TextView valueView = new TextView( this.Activity.ApplicationContext );
        valueView.TextSize = 18;
        valueView.Text = value;
        settingsLayout.AddView( valueView, new ViewGroup.LayoutParams( ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent ) );
      }
    }


    #region day navigation panel related methods

    /// <summary>
    /// Displays a list of which days' duty statuses are being reviewed.
    /// </summary>
    private void displayDayList( DayReviewModel displayData ) {
      clearNavigationPanel();
      createNavigationButtons( displayData );
      // The day strip is hidden with Gone when only one day or none is listed, since there is
      // nothing to switch to, although its buttons are still built.
      DayButtonsLayout.Visibility = displayData.LogSignatures.Count > 1 ? ViewStates.Visible : ViewStates.Gone;
    }

    /// <summary>
    /// Clears the panel that displays which days' duty statuses are being reviewed.
    /// </summary>
    private void clearNavigationPanel() {
      DayButtonsLayout.RemoveAllViews();
    }
    /// <summary>
    /// Creates the buttons for the navigation panel, including placing their listeners and
    /// highlighting the days not yet certified.
    /// </summary>
    private void createNavigationButtons( DayReviewModel model  ) {
      // Creates one button per log signature, in list order. Each gets a weight of 100 / Count, so
      // all share the row equally; with 4 days, each weight is 25.
      for (int column = 0; column < model.LogSignatures.Count; column++) {
        
        StatusButton button = createDayButton( model.LogSignatures[column], column, model.LogSignatures.Count );

        LinearLayout.LayoutParams layoutParams = new LinearLayout.LayoutParams( ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent );
        layoutParams.Weight = ( 100f / model.LogSignatures.Count );
        layoutParams.SetMargins( 2, 0, 2, 0 );


        DayButtonsLayout.AddView( button, layoutParams );
      }  
    }

    /// <summary>
    /// Creates a button for use in the navigation panel.
    /// </summary>
    private StatusButton createDayButton( LogSignature logSignature, int column, int totalColumns ) {
      StatusButton button = new StatusButton( this.Activity.ApplicationContext );
      // The label shows only the day of the month, for example 7. The full date travels in Tag so
      // the click handler can recover it.
      button.Text = logSignature.LocalDay.Day.ToString();
      button.Tag = new TagWrapper<DateTime>( logSignature.LocalDay );
      button.Background = this.Resources.GetDrawable( Resource.Drawable.button_square_background );
      // Checked marks days with no CertifiedAt value, which is how uncertified days are
      // highlighted.
      button.IsChecked = !logSignature.CertifiedAt.HasValue;
      button.SetTextColor( Android.Graphics.Color.White );
      button.Click += DayButton_Click;

      return button;
    }

    /// <summary>
    /// Performed when a user taps one of the day buttons; switches to that day's duty statuses
    /// and redisplays the day buttons.
    /// </summary>
    private void DayButton_Click( object sender, EventArgs e ) {
      // Reads the date back out of the button's Tag wrapper and reloads the model for that day.
      // update then rebuilds all the day buttons, including this one.
      DateTime clickedDay = ( (TagWrapper<DateTime>)( (StatusButton)sender ).Tag ).Value;
      dayReviewModel = HomeScreenController.GetCertifyDisplayData( clickedDay );

      ( (StatusButton)sender ).SetTextColor( Android.Graphics.Color.Orange );
      update();
    }


    /// <summary>
    /// Android's View.Tag holds only Java objects, so this class wraps a managed value in a
    /// Java.Lang.Object subclass that can be stored on a view and read back through Value.
    /// </summary>
    private class TagWrapper<T> : Java.Lang.Object {
      #region Fields

      private T _value;

      #endregion

      #region Constructor

      public TagWrapper( T managedValue ) {
        _value = managedValue;
      }

      #endregion

      #region Properties

      public T Value {
        get { return _value; }
      }

      #endregion
    }

    #endregion



    #endregion
  }
}
