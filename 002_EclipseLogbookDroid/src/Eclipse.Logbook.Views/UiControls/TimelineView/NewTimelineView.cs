/*
 * Draws a scrollable duty-status timeline and handles touch on it: a time bar across the top, duty
 * rows in the middle (four by default) and a moment bar at the bottom, all placed by one shared
 * TimelineLayoutManager. OnDraw turns the scroll offset mX into LeftEdge, and every drawing
 * helper, button and touch handler converts between screen x and content columns through that
 * LeftEdge. OnTouchEvent records where and when the finger is, tries the button list, then the
 * section handlers, then an add-preview mode, and last the GestureDetector for scroll, fling and
 * long press. Edits go to the DutyGridController; an edit before the earliest editable time asks
 * for a reason, which turns on edit mode until the OK or Cancel button in the time bar ends it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Timers;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Util;
using Android.Views;
using Android.Widget;
using Eclipse.Logbook.Application;
using Eclipse.Logbook.Application.Controller;
using Eclipse.Logbook.Application.Events;
using Eclipse.Logbook.Application.View.DutyGridView;
using Eclipse.Logbook.Core.View.DutyGridView;
using Eclipse.Logbook.Data;
using Eclipse.Logbook.Mvc.Model;
using Eclipse.Logbook.Platform.Data;
using Eclipse.Logbook.Types;
using Eclipse.Logbook.Types.Utility;
using Eclipse.Logbook.Views.Activities;
using Eclipse.Logbook.Views.DialogFragments;
using Eclipse.Logbook.Views.Fragments;
using Eclipse.Mvc;
using OpenNETCF.IoC;
using Color = Android.Graphics.Color;
using Selection = Android.Text.Selection;
using Eclipse.Logbook.Views;
using System.Linq;

namespace Eclipse.Logbook.Views.UiControls.TimelineView
{
  /// <summary>
  /// Implements IOnGestureListener so the lazily created GestureDetector can call back into OnDown,
  /// OnScroll, OnFling and OnLongPress; OnTouchEvent passes it only the events that no other
  /// handler claimed.
  /// </summary>
  public class NewTimelineView : View, GestureDetector.IOnGestureListener
  {
    /// <summary>
    /// Host activity. It must be set before any path that runs on the UI thread, shows a dialog,
    /// navigates or vibrates, because those paths dereference it directly.
    /// </summary>
    private FragmentActivity _activity;

    public FragmentActivity Activity {
      get { return _activity; }
      set { _activity = value; }
    }

    private TimelineLayoutManager _layoutManager;

    /// <summary>
    /// Creates the layout manager from the current Start and Finish on first use. Every access then
    /// copies the view's current Height and Width into it, so callers always get geometry for the
    /// present size.
    /// </summary>
    private TimelineLayoutManager LayoutManager {
      get {
        if( _layoutManager == null)
          _layoutManager = new TimelineLayoutManager( Start,
                                                      Finish,
                                                      Android.App.Application.Context );
        try
        {
          _layoutManager.Height = Height;
          _layoutManager.Width = Width;
        }
        catch( System.Exception ex )
        { }
        return _layoutManager;
      }
      set { _layoutManager = value; }
    }

    /// <summary>
    /// Cached range bounds; Start and Finish overwrite them from CurrentLogRange whenever one
    /// exists, and Reset puts them back to MinValue.
    /// </summary>
    private DateTime start = DateTime.MinValue;

    private DateTime finish = DateTime.MinValue;

    /// <summary>
    /// Scale divisors for scroll distances in OnScroll and the view width in OnDraw. Both stay at
    /// 1, so one pixel of finger movement moves the content by one column.
    /// </summary>
    private float TimelineScaleX = 1;

    private float TimelineScaleY = 1;

    private GestureDetector _gestureDetector;

    /// <summary>
    /// Built with this view as its listener, so the IOnGestureListener methods below receive its
    /// callbacks.
    /// </summary>
    private GestureDetector GestureDetector {
      get { return _gestureDetector ?? ( _gestureDetector = new GestureDetector( this ) ); }
    }

    private DutyGridController _gridController;

    /// <summary>
    /// Fetched from the RootWorkItem services on first use, and its DisplayEnd is set to Finish at
    /// that moment only. Reset and Dispose null the field, so the next access fetches the service
    /// again and sets DisplayEnd anew.
    /// </summary>
    public DutyGridController GridController {
      get {
        if( _gridController == null )
        {
          _gridController = RootWorkItem.Services.Get<DutyGridController>();
          _gridController.DisplayEnd = Finish;
        }
        return _gridController;
      }
      set { _gridController = value; }
    }

    /// <summary>
    /// Times under the finger, in pairs: the plain field holds the time snapped by the
    /// TimeSelector, the Fine field the unsnapped time of the exact column. FingerAt* tracks the
    /// latest event; Down and Up keep their own copies.
    /// </summary>
    private DateTime FingerAt = DateTime.MinValue;

    private DateTime FingerAtFine = DateTime.MinValue;

    private DateTime FingerDownAt = DateTime.MinValue;

    private DateTime FingerDownAtFine = DateTime.MinValue;

    /// <summary>
    /// Start at MaxValue, so before any Up event an unset FingerUpAt sorts after every real time.
    /// </summary>
    private DateTime FingerUpAt = DateTime.MaxValue;

    private DateTime FingerUpAtFine = DateTime.MaxValue;

    private HomeScreenModel _homeScreenModel;

    /// <summary>
    /// Taken from the controller that MvcManager holds for HomeScreenModel, then cached; the
    /// HomeScreenController property below looks up the same controller.
    /// </summary>
    private HomeScreenModel HomeScreenModel {
      get {
        if( _homeScreenModel == null )
        {
          HomeScreenController lHomeScreenController = (HomeScreenController)MvcManager.Instance.GetController<HomeScreenModel>();
          _homeScreenModel = lHomeScreenController.Model;
        }
        return _homeScreenModel;
      }
      set { _homeScreenModel = value; }
    }

    private HomeScreenController _homeScreenController;

    private HomeScreenController HomeScreenController {
      get {
        if( _homeScreenController == null )
        {
          _homeScreenController = (HomeScreenController)MvcManager.Instance.GetController<HomeScreenModel>();
        }
        return _homeScreenController;
      }
      set { _homeScreenController = value; }
    }

    private DateRange _currentLogRange;

    /// <summary>
    /// Returns the shared "CurrentLogRange" item from RootWorkItem. When a range is already cached,
    /// the handler is removed and added again, which leaves exactly one subscription however often
    /// the getter runs. When none is cached it looks it up, and subscribes only if the item exists,
    /// so the getter can return null.
    /// </summary>
    private DateRange CurrentLogRange {
      get {
        if( _currentLogRange != null )
        {
          _currentLogRange.PropertyChanged -=
              CurrentLogRangeOnPropertyChanged;
          _currentLogRange.PropertyChanged +=
              CurrentLogRangeOnPropertyChanged;
        }
        if( _currentLogRange == null )
        {
          _currentLogRange =
              (DateRange)RootWorkItem.Items[ "CurrentLogRange" ];
          if( _currentLogRange != null )
          {
            _currentLogRange.PropertyChanged +=
                CurrentLogRangeOnPropertyChanged;
          }
        }
        return _currentLogRange;
      }
      set { _currentLogRange = value; }
    }

    private IList<DutyStatus> _dutyStatuses;

    /// <summary>
    /// Default rows of the grid. Order gives the row each status is drawn on, IntCode and
    /// Description make the row header text, and FullRefresh copies the count into
    /// LayoutManager.DutyRowCount.
    /// </summary>
    private IList<DutyStatus> DutyStatuses {
      get {
        if( _dutyStatuses == null )
        {
          _dutyStatuses = new List<DutyStatus>();
          _dutyStatuses.Add( new DutyStatus { Order = 1, IntCode = 1, StringCode = "OFFDUTY", Description = "Off-Duty" } );
          _dutyStatuses.Add( new DutyStatus { Order = 2, IntCode = 2, StringCode = "SLEEPER", Description = "Sleeper" } );
          _dutyStatuses.Add( new DutyStatus { Order = 3, IntCode = 3, StringCode = "DRIVING", Description = "Driving" } );
          _dutyStatuses.Add( new DutyStatus { Order = 4, IntCode = 4, StringCode = "ONDUTY", Description = "On-Duty" } );
        }
        return _dutyStatuses;
      }
      set { _dutyStatuses = value; }
    }

    private TimeSelector _timeSelector;

    /// <summary>
    /// Built once with a 5-minute standard step, a 1-minute fine step and a magnify factor of 6.
    /// Its time span and column count come from Start, Finish and the full time-bar width at that
    /// moment; CurrentLogRangeOnPropertyChanged updates the span later, but Columns is set only
    /// here.
    /// </summary>
    private TimeSelector TimeSelector {
      get {
        if( _timeSelector == null )
        {
          _timeSelector = new TimeSelector();
          _timeSelector.StandardStep = new TimeSpan( 0,
                                                     5,
                                                     0 );
          _timeSelector.FineStep = new TimeSpan( 0,
                                                 1,
                                                 0 );
          _timeSelector.FineModeHoverTime = new TimeSpan( 1,
                                                          1,
                                                          1 );
          _timeSelector.MagnifyFactor = 6;
          _timeSelector.BeginTracking();
          _timeSelector.TimeStart = Start;
          _timeSelector.TimeFinish = Finish;
          _timeSelector.Columns = LayoutManager.CalculateFullTimebarWidth();
        }
        return _timeSelector;
      }
      set { _timeSelector = value; }
    }

    private Timer _hoverDetectedTimer;

    /// <summary>
    /// Interval derives from FineModeHoverTime: TimeSpan(1, 1, 1) is 3661 seconds, giving 3,661,000
    /// ms. OnTouchEvent starts the timer on Down and stops it on Up or Cancel, so it fires only for
    /// a finger held that long.
    /// </summary>
    private Timer HoverDetectedTimer {
      get {
        if( _hoverDetectedTimer == null )
        {
          _hoverDetectedTimer = new Timer();
          _hoverDetectedTimer.Interval = Convert.ToInt32( TimeSelector.FineModeHoverTime.TotalSeconds * 1000 );
          _hoverDetectedTimer.Elapsed += HoverDetectedTimerOnElapsed;
        }
        return _hoverDetectedTimer;
      }
      set { _hoverDetectedTimer = value; }
    }

    /// <summary>
    /// Reads through CurrentLogRange, so each access may look up and subscribe to the range; with
    /// no range it returns the last cached value, MinValue at first.
    /// </summary>
    private DateTime Start {
      get {
        if( CurrentLogRange != null )
          start = CurrentLogRange.FromUtc;
        return start;
      }
    }

    private DateTime Finish {
      get {
        if( CurrentLogRange != null )
          finish = CurrentLogRange.ToUtc;
        return finish;
      }
    }

    private TimelineStyle _style;

    private TimelineStyle Style {
      get { return _style ?? ( _style = new TimelineStyle() ); }
      set { _style = value; }
    }

    private Scroller _scroller;

    /// <summary>
    /// Holds the fling animation; OnDraw polls it for the current position each frame, and ScrollTo
    /// moves its final x.
    /// </summary>
    private Scroller Scroller {
      get {
        if( _scroller == null )
        {
          _scroller = new Scroller( Android.App.Application.Context );
        }
        return _scroller; }
      set { _scroller = value; }
    }

    private NowMarkerDrawable _nowMarker;
    /// <summary>
    /// Shares this view's LayoutManager and Style, so layout changes reach it without rebuilding;
    /// it is made once and receives the current time and LeftEdge before each draw.
    /// </summary>
    private NowMarkerDrawable NowMarker {
      get {
        if( _nowMarker == null )
        {
          _nowMarker = new NowMarkerDrawable( LayoutManager, Style );
        }
        return _nowMarker;
      }
      set { _nowMarker = value; }
    }

    /// <summary>
    /// One list holds buttons of several categories: "Multipurpose", "DateButtons",
    /// "EditModeButtons" and "TakeResponsibility". Each builder clears only its own category before
    /// adding, and DrawPriorNextButtons and ButtonClicked walk the whole list.
    /// </summary>
    private List<IButtonDrawable> _buttons;
    private List<IButtonDrawable> Buttons {
      get { return _buttons ?? ( _buttons = new List<IButtonDrawable>() ); }
    }

    /// <summary>
    /// Marker for the selected moment. OnMomentBarTouch tests its TouchArea to decide whether a
    /// Down starts a move of the selection.
    /// </summary>
    private SelectedTimeMarkerDrawable _selectedTimeMarker;
    private SelectedTimeMarkerDrawable SelectedTimeMarker {
      get {
        if( _selectedTimeMarker == null )
        {
          _selectedTimeMarker = new SelectedTimeMarkerDrawable( LayoutManager, Style );
        }
        return _selectedTimeMarker;
      }
      set { _selectedTimeMarker = value; }
    }

    private List<HosRuleDrawable> _hosRuleDrawables;
    private List<HosRuleDrawable> HosRuleDrawables {
      get { return _hosRuleDrawables ?? ( _hosRuleDrawables = new List<HosRuleDrawable>() ); }
      set { _hosRuleDrawables = value; }
    }

    private List<RestForcastDrawable> _restForcastDrawables;
    private List<RestForcastDrawable> RestForcastDrawables {
      get { return _restForcastDrawables ?? ( _restForcastDrawables = new List<RestForcastDrawable>() ); }
      set { _restForcastDrawables = value; }
    }

    private List<HosViolationDrawable> _hosViolationDrawables;
    private List<HosViolationDrawable> HosViolationDrawables {
      get { return _hosViolationDrawables ?? ( _hosViolationDrawables = new List<HosViolationDrawable>() ); }
      set { _hosViolationDrawables = value; }
    }

    /// <summary>
    /// Both paints are created in CreatePaintObjects with anti-aliasing, bitmap filtering and
    /// dithering turned off. BitmapPaint fills the grid area in ClearGrid; MomentBarPaint carries
    /// the moment-bar background colour.
    /// </summary>
    private Paint BitmapPaint;

    private Paint MomentBarPaint;

    /// <summary>
    /// Scroll offset of the content, clamped by OnScroll to the range from minus the full time-bar
    /// width up to 0; OnDraw copies the Scroller position into it while a fling runs and derives
    /// LeftEdge from it.
    /// </summary>
    private float mX;

    private float mY;

    /// <summary>
    /// Passed into each audit drawable as it is created, so it has to be set before HosRules,
    /// RestForcasts or HosViolations are assigned for the new value to take effect.
    /// </summary>
    public DateTime AuditAsOfTime { get; set; }
    
    /// <summary>
    /// Constructor used when the runtime wraps an existing Java object; no Context is passed in, so
    /// the application context is used.
    /// </summary>
    public NewTimelineView( IntPtr javaReference,
                          JniHandleOwnership transfer )
      : base( javaReference, transfer )
    {
      Initialize( Android.App.Application.Context );
    }

    public NewTimelineView( Context context,
                          IAttributeSet attrs )
      : base( context, attrs )
    {
      Initialize( context );
    }

    public NewTimelineView( Context context,
                          IAttributeSet attrs,
                          int defStyle )
      : base( context, attrs, defStyle )
    {
      Initialize( context );
    }

    /// <summary>
    /// Wires the view to the grid controller. It dereferences CurrentLogRange and its Logs, so the
    /// "CurrentLogRange" item must already be in RootWorkItem when the view is constructed.
    /// </summary>
    private void Initialize( Context context )
    {
      CreatePaintObjects();

      // new DateTime() equals DateTime.MinValue, so when no log day carries a signature,
      // EarliestUnlockedTime places no lower limit.
      var showEnforcementEditsAfter = new DateTime();
      // Every log whose DayStartUtc has a signature exactly at that instant moves the limit to
      // that day's finish, so the last signed day in list order wins. Example: days one and two
      // signed and day three not gives the end of day two.
      for (int x = 0; x < CurrentLogRange.Logs.Count; x++)
      {
        var log = CurrentLogRange.Logs[x];
        if (HomeScreenModel.SignatureTimeline.SettingAtExact(log.DayStartUtc) != null)
        {
          showEnforcementEditsAfter = log.DayFinishUtc; //once we see the final signature for 24 hours, allow edits, till the end.
        }
      }
      // Nothing before the start of the log range can be shown.
      GridController.EarliestViewableTime = CurrentLogRange.FromUtc;
      GridController.EarliestUnlockedTime = showEnforcementEditsAfter;

      GridController.AllowEditingOfLockedTimes = true;
      GridController.AllowEditingOfLockedTimes = false;
      
      //when we edit a locked time, we need to record which driver we were
      GridController.DutyMomentEdited += GridController_EditOfLockedMoment;
      // Each subscription is removed before it is added, so a handler is never attached twice to
      // the shared controller, which is a service and outlives this view. DutyMomentEdited above
      // is only added.
      GridController.BeforeEarliestEditTime -= GridController_BeforeEarliestEditTime;
      GridController.BeforeEarliestEditTime += GridController_BeforeEarliestEditTime;
      GridController.AfterTimeSelectedChanged -= GridController_AfterTimeSelectedChanged;
      GridController.AfterTimeSelectedChanged += GridController_AfterTimeSelectedChanged;
      // Raises the selection-changed handler once with an empty selection, before any user input.
      GridController.BeforeEarliestEditTimeAdded = true;

      GridController_AfterTimeSelectedChanged(
         this,
         new LogbookTimelineSelectionChangeEventArgs(
             0,
             null));
    }

    /// <summary>
    /// Every edit the controller reports is appended to the edited-moments timeline under the
    /// current driver. The value is EditMadeAt in flux-time text followed directly by the old and
    /// new statuses; EditMadeAt is set when a non-empty edit reason is stored.
    /// </summary>
    private void GridController_EditOfLockedMoment( object sender, EditedDutyMomentArgs e )
    {
      var editedMomentsTimeline = HomeScreenModel.EditedMomentsTimeline;
      editedMomentsTimeline.Add( new TimelineEditedMoment
        {
            TimestampUtc = e.MomentTimeUtc,
            Value = $"{EditMadeAt.ToFluxTime()}{e.OldDutyStatus}{e.NewDutyStatus}",
            DriverGlobalId = HomeScreenModel.DriverId
        } );
    }

    private void GridController_AfterTimeSelectedChanged( object sender, LogbookTimelineSelectionChangeEventArgs e )
    {
    }

    /// <summary>
    /// A non-empty value also stamps EditMadeAt with the current UTC time. Clearing it to "" keeps
    /// the old EditMadeAt, so the stamp always marks the moment the last reason was given.
    /// </summary>
    private string currentEditReason
    {
      get { return _currentEditReason; }
      set
      {
        if (string.IsNullOrEmpty(value) == false)
        {
          EditMadeAt = CurrentTime.UtcNow; 
        }
        _currentEditReason = value;
      }
    }

    private EditReasonDialogFragment _editReasonDlg;
    /// <summary>
    /// One dialog instance is kept and reused, so its IsShowing flag can stop a second dialog
    /// opening while the first is up.
    /// </summary>
    private EditReasonDialogFragment EditReasonDlg {
      get {
        if (_editReasonDlg == null)
        {
          _editReasonDlg = new EditReasonDialogFragment();
        }
        return _editReasonDlg;
      }
    }

    /// <summary>
    /// Handler for an edit attempt before the earliest editable time. It may be raised off the UI
    /// thread, so all the work, dialogs included, is posted to the activity's UI thread. In
    /// enforcement mode the attempt is ignored.
    /// </summary>
    private void GridController_BeforeEarliestEditTime( object sender, LogbookTimelineBeforeEarliestEditTimeEventArgs e )
    {
      Activity.RunOnUiThread( () =>
      {
        if (this.EnforcementMode)
        {
          return;
        }

        //only throw up the edit reason dialog if it's not already displayed
        if (string.IsNullOrEmpty(currentEditReason))
        {
          // A second attempt while the reason dialog is open is dropped, so only one dialog and
          // one callback exist.
          if (EditReasonDlg.IsShowing)
          {
            return;
          }
          EditReasonDlg.ShowDialog(Activity.SupportFragmentManager, "", 
            reason =>
          {
            // The reason callback is posted to the UI thread again before it changes view state
            // and redraws.
            Activity.RunOnUiThread(() =>
            {
              // Order matters: storing the reason stamps EditMadeAt, and the rollback point is
              // taken before locked editing is allowed, so Cancel in the time bar can restore
              // everything done after this.
              currentEditReason = reason;
              //its cool if we make edits now, because we know the risk & have the reasons for it
              GridController.SetRollbackPoint();
              GridController.AllowEditingOfLockedTimes = true;
              EditMode = true;
              Invalidate();
            });
          });
        }
        else
        {
          // Reached when a reason is already stored: instead of asking again, a dialog shows the
          // earliest editable time converted to the driver's local time zone.
          var dlg2 = new EditNotAllowedDialogFragment();
          dlg2.ShowDialog(Activity.SupportFragmentManager,
                          CurrentTime.UtcToLocal(GridController.EarliestEditableTime,HomeScreenModel.Timezone));
        }

      } );
    }

    /// <summary>
    /// When the shared log range changes, the new bounds are pushed into both the time selector and
    /// the layout manager, then the buttons are rebuilt and the view redrawn.
    /// </summary>
    private void CurrentLogRangeOnPropertyChanged( object sender,
                                                   PropertyChangedEventArgs
                                                       propertyChangedEventArgs )
    {
      TimeSelector.TimeStart = Start;
      TimeSelector.TimeFinish = Finish;
      LayoutManager.Start = Start;
      LayoutManager.Finish = Finish;

      FullRefresh();
    }

    /// <summary>
    /// Runs on a timer thread, not the UI thread. It stops the timer first, so it fires once per
    /// held finger, then touches the selector at the finger's last content column, FingerAtX
    /// truncated toward zero.
    /// </summary>
    private void HoverDetectedTimerOnElapsed( object sender,
                                              ElapsedEventArgs
                                                  elapsedEventArgs )
    {
      HoverDetectedTimer.Stop();
      TimeSelector.TouchColumn( (int)Math.Truncate( FingerAtX ) );
    }

    /// <summary>
    /// Called first in Initialize, so both paints exist before any draw.
    /// </summary>
    private void CreatePaintObjects()
    {
      BitmapPaint = new Paint();
      BitmapPaint.AntiAlias = false;
      BitmapPaint.FilterBitmap = false;
      BitmapPaint.Dither = false;

      MomentBarPaint = new Paint();
      MomentBarPaint.AntiAlias = false;
      MomentBarPaint.FilterBitmap = false;
      MomentBarPaint.Dither = false;
     }

    #region debugging variables

    /// <summary>
    /// Tag used for every debug and error line this view writes to the log.
    /// </summary>
    const string logTag = "timeline";

    #endregion debugging variables

    /// <summary>
    /// Moments recorded by automatic movement: the first list is drawn in the "HighlightDriving"
    /// colour, the unassigned one in "UnassignedDriving" and with Take Responsibility buttons.
    /// Either may be null; the drawing helpers then skip it.
    /// </summary>
    public DutyMomentList AutoMovementDutyMoments { get; set; }

    public DutyMomentList UnassignedAutoMovementDutyMoments { get; set; }

    /// <summary>
    /// Write-only. Replaces the rule drawables with one per rule. An exception stops the loop and
    /// is only logged, leaving the rules added so far; a null list throws at once inside the try,
    /// leaving the list empty.
    /// </summary>
    public List<HosRule> HosRules { 
      set
      {
        this.HosRuleDrawables.Clear();
        try
        {
          foreach (var rule in value)
          {
            this.HosRuleDrawables.Add(new HosRuleDrawable(LayoutManager, Style, rule, AuditAsOfTime));
          }
        }
        catch (Exception ex)
        {
          Android.Util.Log.Debug(logTag, "Error trying to set HOS rules on timeline: " + ex.Message);
        }
      } 
    }

    /// <summary>
    /// Same pattern as HosRules: clear, rebuild one drawable per forecast, log any exception and
    /// keep what was built before it.
    /// </summary>
    public List<RestForcast> RestForcasts
    {
      set
      {
        this.RestForcastDrawables.Clear();
        try
        {
          foreach (var rule in value)
          {
            this.RestForcastDrawables.Add(new RestForcastDrawable(LayoutManager, Style, rule, AuditAsOfTime));
          }
        }
        catch (Exception ex)
        {
          Android.Util.Log.Debug(logTag, "Error trying to set Rest Forcasts on timeline: " + ex.Message);
        }
      }
    }
    /// <summary>
    /// Only violations whose StartTime is at or before the current UTC time get a drawable; later
    /// ones are dropped here and are not added later unless the property is set again.
    /// </summary>
    public List<HosViolation> HosViolations
    {
      set
      {
        this.HosViolationDrawables.Clear();
        try
        {
          foreach (var violation in value)
          {
            if (violation.StartTime <= CurrentTime.UtcNow)
            {
              this.HosViolationDrawables.Add(new HosViolationDrawable(LayoutManager, Style, violation, AuditAsOfTime));
            }
          }
        }
        catch (Exception ex)
        {
          Android.Util.Log.Debug(logTag,"Error trying to set Rest Forcasts on timeline: " + ex.Message);
        }
      }
    }

    /// <summary>
    /// Drops the controller reference and the cached bounds so both are read afresh on next use,
    /// clears every audit drawable, then rebuilds buttons and redraws.
    /// </summary>
    public void Reset()
    {
      GridController = null;
      start = DateTime.MinValue;
      finish = DateTime.MinValue;

      RestForcastDrawables.Clear();
      HosRuleDrawables.Clear();
      HosViolationDrawables.Clear();

      FullRefresh();
    }

    private string _currentEditReason;
    private Vibrator _vibrator;
    private DateTime EditMadeAt;

    /// <summary>
    /// Looked up through the activity's application context on first use, so Activity must be set
    /// before the first vibration.
    /// </summary>
    private Vibrator Vibrator
    {
      get
      {
        return _vibrator ?? ( _vibrator = (Vibrator)Activity.ApplicationContext.GetSystemService( Context.VibratorService ) );
      }
    }

    public event EventHandler<EventArgs> SelectedMomentLongPress;

    /// <summary>
    /// The handler is copied to a local first, so a subscriber removed between the null check and
    /// the call cannot cause a null invocation.
    /// </summary>
    internal void OnSelectedMomentLongPress( object sender, EventArgs e )
    {
      var handler = SelectedMomentLongPress;
      if( handler != null ) handler( sender, e );
    }

    public event EventHandler<EventArgs> MomentBarTouch;

    internal void OnMomentBarTouch( object sender, EventArgs e )
    {
      var handler = MomentBarTouch;
      if( handler != null ) handler( sender, e );
    }

    /// <summary>
    /// Logs managed memory, then unsubscribes from the log range before the base dispose, on both
    /// the disposing and the finalizer path.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      AppHelperBase.Logger.Debug( logTag,
                    "Mem at start of Dispose(): " + GC.GetTotalMemory( false ) );
      if( _currentLogRange != null )
      {
        _currentLogRange.PropertyChanged -=
            CurrentLogRangeOnPropertyChanged;
        _currentLogRange = null;
      }
      Android.Util.Log.Debug( logTag, "TimelineView.Dispose called" );
      base.Dispose( disposing );
      // Native-backed members are stopped and disposed only when called with disposing true; the
      // lists are cleared, not disposed.
      if( disposing )
      {
        if( _hoverDetectedTimer != null )
        {
          _hoverDetectedTimer.Stop();
          _hoverDetectedTimer.Elapsed -= HoverDetectedTimerOnElapsed;
          _hoverDetectedTimer.Dispose();
        }
        if( _gestureDetector != null )
          _gestureDetector.Dispose();
        if( _scroller != null )
          _scroller.Dispose();
        if( _nowMarker != null )
          _nowMarker.Dispose();
        if( _selectedTimeMarker != null )
          _selectedTimeMarker.Dispose();
        if( _buttons != null )
        {
          _buttons.Clear();
        }
        if( _hosRuleDrawables != null )
        {
          _hosRuleDrawables.Clear();
        }
        if (_restForcastDrawables != null)
        {
            _restForcastDrawables.Clear();
        }
        if( _hosViolationDrawables != null )
        {
          _hosViolationDrawables.Clear();
        }
        if( BitmapPaint != null )
          BitmapPaint.Dispose();
        if( MomentBarPaint != null )
          MomentBarPaint.Dispose();

        // The controller is shared and outlives this view, so all three handlers are removed to
        // stop it calling back into a disposed view.
        if( _gridController != null )
        {
          _gridController.DutyMomentEdited -=
          GridController_EditOfLockedMoment;
          _gridController.BeforeEarliestEditTime -= GridController_BeforeEarliestEditTime;
          _gridController.AfterTimeSelectedChanged -= GridController_AfterTimeSelectedChanged;
        }
      }

      // Every field is nulled on both paths; the lazy getters would build fresh objects if the
      // view were touched after this.
      _activity = null;
      _hoverDetectedTimer = null;
      _layoutManager = null;
      _gestureDetector = null;
      _gridController = null;
      _homeScreenModel = null;
      _timeSelector = null;
      _dutyStatuses = null;
      _style = null;
      _scroller = null;
      _nowMarker = null;
      _selectedTimeMarker = null;
      _buttons = null;
      _hosRuleDrawables = null;
      _restForcastDrawables = null;
      _hosViolationDrawables = null;
      BitmapPaint = null;
      MomentBarPaint = null;
      _homeScreenController = null;
    }

    /// <summary>
    /// Read from the database on every access, with false when no value is stored, so a change in
    /// settings takes effect on the next check.
    /// </summary>
    public bool EnforcementMode
    {
      get { return LogbookDatabase.Get<bool>("General", "EnforcementMode", false); }
    }

    /// <summary>
    /// True between entering an edit reason and pressing OK or Cancel in the time bar; drawing
    /// shows the "Edits" label and buttons while it is set.
    /// </summary>
    private bool EditMode { get; set; }

    /// <summary>
    /// Content column shown at the left screen edge, set by OnDraw from mX. Adding it to a touch x
    /// gives a content column; subtracting it gives a screen x.
    /// </summary>
    private double LeftEdge;
    private enum VerticalTouchMode
    {
        // Pan the timeline back and forth
        touchModeScrolling,

        touchModeAdding,

        touchModeSelecting,
    }

    /// <summary>
    /// Switched to adding by a long press outside the moment bar; OnTouchEvent puts it back to
    /// scrolling on Up.
    /// </summary>
    private VerticalTouchMode touchMode = VerticalTouchMode.touchModeScrolling;

    private enum MomentBarTouchMode
    {
        // No movement in timeline
        selectingModeSelectOne,

        // Mouse down and drag to select multiple items in timeline
        selectingModeRangeSelection,

        // Move Selected items in timeline
        movingMode
    }

    /// <summary>
    /// Chosen on Down in the moment bar and kept for the Move and Up events of the same gesture.
    /// </summary>
    private MomentBarTouchMode markerRowTouchMode = MomentBarTouchMode.selectingModeSelectOne;

    /// <summary>
    /// Finger positions: x values are content columns (screen x plus LeftEdge), y values are raw
    /// screen y.
    /// </summary>
    private double FingerAtX;

    private double FingerAtY;

    private double FingerDownAtX;

    private double FingerDownAtY;

    private double FingerUpAtX;

    private double FingerUpAtY;

    /// <summary>
    /// Section in which the current gesture's Down landed. Every handler checks this rather than
    /// the current position, so a drag that leaves the moment bar stays a moment-bar gesture.
    /// </summary>
    private TimelineLayoutManager.VerticalSection OriginSection;

    #region gesture detector operations

    /// <summary>
    /// Returning true keeps the GestureDetector tracking, so scroll, fling and long press can
    /// follow. A touch outside the moment bar also halts any fling in progress.
    /// </summary>
    public bool OnDown(MotionEvent e)
    {
      if( OriginSection == TimelineLayoutManager.VerticalSection.Moment )
        return true;

      if( !Scroller.IsFinished )
        Scroller.ForceFinished( true );
      return true;
    }

    /// <summary>
    /// Moment-bar gestures never fling. Other flings start from the current offset with the same
    /// bounds OnScroll clamps to: x from minus the full time-bar width to 0, y from minus the
    /// height to 0.
    /// </summary>
    public bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY)
    {
      if( OriginSection == TimelineLayoutManager.VerticalSection.Moment )
        return false;

      // Slows the fling to three quarters: a 2000 px/s flick becomes 1500 px/s.
      velocityX *= .75f;
      velocityY *= .75f;

      Scroller.Fling( (int)mX,
                      (int)mY,
                      (int)velocityX,
                      (int)velocityY,
                      (int)-LayoutManager.CalculateFullTimebarWidth(),
                      0,
                      -LayoutManager.Height, 0 );
      Invalidate();
      return true;
    }

    /// <summary>
    /// A long press inside the moment bar halts a preview move and raises SelectedMomentLongPress.
    /// Elsewhere it enters adding mode, so later Move and Up events in OnTouchEvent update and
    /// finish a new moment.
    /// </summary>
    public void OnLongPress( MotionEvent e )
    {
      if( OriginSection == TimelineLayoutManager.VerticalSection.Moment )
      {
        GridController.PreviewMoveSuspend();
        Refresh();
        OnSelectedMomentLongPress( this, new EventArgs() );
        return;
      }

      // Haptic feedback of 80 ms; then the preview starts at the snapped time of the finger-down
      // and the row under the press.
      Vibrator.Vibrate( 80 );
      int row = LayoutManager.YtoRow( e.GetY() );
      touchMode = VerticalTouchMode.touchModeAdding;
      GridController.PreviewAddStart();
      GridController.PreviewAddUpdate( FingerDownAt, row );
      Refresh();
    }

    /// <summary>
    /// Pans the content; moment-bar gestures return early so they never scroll the view.
    /// </summary>
    public bool OnScroll( MotionEvent e1,
                          MotionEvent e2,
                          float distanceX,
                          float distanceY )
    {
      if( OriginSection == TimelineLayoutManager.VerticalSection.Moment )
        return true;

      // The distances are the previous minus the current position, so subtracting moves the
      // content along with the finger.
      mX -= distanceX / TimelineScaleX;
      mY -= distanceY / TimelineScaleY;

      // Clamps both axes. Example: full time-bar width 2000 and mX at -2100 gives -2000; mX at 30
      // gives 0.
      mX = Math.Max( -LayoutManager.CalculateFullTimebarWidth(),
                     Math.Min( 0, mX ) );
      mY = Math.Max( -LayoutManager.Height, Math.Min( 0, mY ) );

      Invalidate();
      return true;
    }

    public void OnShowPress( MotionEvent e )
    {
    }

    /// <summary>
    /// Returning false leaves taps unclaimed by the detector; taps on buttons are found earlier in
    /// ButtonClicked.
    /// </summary>
    public bool OnSingleTapUp( MotionEvent e )
    {
      return false;
    }

    #endregion gesture detector operations

    /// <summary>
    /// Button positions are computed from the layout at build time, so a size change updates the
    /// layout and rebuilds them through FullRefresh.
    /// </summary>
    protected override void OnSizeChanged( int w,
                                           int h,
                                           int oldw,
                                           int oldh )
    {
      base.OnSizeChanged( w, h, oldw, oldh );
      LayoutManager.Height = h;
      LayoutManager.Width = w;

      FullRefresh();
    }

    /// <summary>
    /// Maps the chosen button set, stored as "ButtonsName", to the first (left) button's action.
    /// Edit actions do nothing in enforcement mode; an unknown name gets an empty action.
    /// </summary>
    private Action NameToFirstButtonAction( string buttonNames )
    {
      switch( buttonNames )
      {
        case "Navigation":
          return () =>
          {
            // Peeks before moving, so selection never steps to a moment before the start of the
            // log range.
            DutyMoment previous = GridController.PriorPeek();
            if( previous == null
                || previous.TimestampUtc < CurrentLogRange.FromUtc )
              return;
            GridController.Prior();
            if( GridController.SelectedMoment != null )
            {
              ScrollTo( GridController.SelectedMoment.TimestampUtc );
              Invalidate();
            }
          };
        case "Select More":
          return () =>
          {
            if( GridController.SelectedMoment != null )
            {
              // Grows the selection toward earlier times, bounded by Start.
              GridController.ExtendSelection( false, Start );
              ScrollTo( GridController.SelectedMoment.TimestampUtc );
              Invalidate();
            }
          };
        case "Edit Time":
          return () =>
          {
            if (this.EnforcementMode)
            {
              return;
            }
            if (GridController.SelectedMoment != null)
            {
              // Moves the selection back one minute; the second button moves it forward.
              GridController.MoveSelectionThroughTime(TimeSpan.FromMinutes(-1));
              ScrollTo(GridController.SelectedMoment.TimestampUtc);
              Invalidate();
            }
          };
        case "Edit Status":
          return () =>
          {
            if (this.EnforcementMode)
            {
              return;
            }
            if (GridController.SelectedMoment != null)
            {
              GridController.MoveSelectionUp();
              ScrollTo(GridController.SelectedMoment.TimestampUtc);
              Invalidate();
            }
          };
        case "Undo/Redo":
          return () =>
          {
            if (this.EnforcementMode)
            {
              return;
            }
            // Undo is refused when the moment it would restore lies before the range start;
            // otherwise the view scrolls there before undoing.
            DutyMoment lMoment = GridController.UndoPeek();
            if (lMoment == null
                || lMoment.TimestampUtc < CurrentLogRange.FromUtc)
              return;
            ScrollTo(lMoment.TimestampUtc);
            Invalidate();
            GridController.Undo();
            Invalidate();
          };
      }
  
      // Fallback for a name not matched above: tapping does nothing.
      return () =>
      {
        
      };
    }

    /// <summary>
    /// Counterpart of NameToFirstButtonAction for the second (right) button: next moment, extend
    /// forward, one minute later, down a row, and redo.
    /// </summary>
    private Action NameToSecondButtonAction( string buttonNames )
    {
      switch( buttonNames )
      {
        case "Navigation":
          return () =>
          {
            GridController.Next();
            if( GridController.SelectedMoment != null )
            {
              ScrollTo( GridController.SelectedMoment.TimestampUtc );
              Invalidate();
            }
          };
        case "Select More":
          return () =>
          {
            if( GridController.SelectedMoment != null )
            {
              // The selection grows toward later times, bounded by Finish, and the scroll follows
              // its last moment, the newest end.
              GridController.ExtendSelection( true, Finish );
              ScrollTo( GridController.SelectedMoments[GridController.SelectedMoments.Count - 1].TimestampUtc );
              Invalidate();
            }
          };
        case "Edit Time":
          return () =>
          {
            if (this.EnforcementMode)
            {
              return;
            }
            if ( GridController.SelectedMoment != null )
            {
              GridController.MoveSelectionThroughTime( TimeSpan.FromMinutes( 1 ) );
              ScrollTo( GridController.SelectedMoment.TimestampUtc );
              Invalidate();
            }

          };
        case "Edit Status":
          return () =>
          {
            if (this.EnforcementMode)
            {
              return;
            }
            if( GridController.SelectedMoment != null )
            {
              GridController.MoveSelectionDown();
              ScrollTo( GridController.SelectedMoment.TimestampUtc );
              Invalidate();
            }
          };
        case "Undo/Redo":
          return () =>
          {
            if (this.EnforcementMode)
            {
              return;
            }
            // Same guard as undo: nothing is redone for a moment before the range start.
            DutyMoment lMoment = GridController.RedoPeek();
            if( lMoment == null
                || lMoment.TimestampUtc < CurrentLogRange.FromUtc )
              return;
            ScrollTo( lMoment.TimestampUtc );
            GridController.Redo();
            Invalidate();
          };
      }
  
      return () =>
      {
        
      };
    }

    /// <summary>
    /// Picks the first button's icon from the button set and whether anything is selected.
    /// </summary>
    private int NameAndIsSelectedToFirstButtonDrawable( string buttonsName,
                                                        bool hasSelection )
    {
      if( hasSelection )
      {
        switch( buttonsName )
        {
          case "Navigation":
            return Resource.Drawable.Up_Day;
          case "Select More":
            return Resource.Drawable.Earlier_Timeslices;
          case "Edit Time":
            return Resource.Drawable.Up_Day;
          case "Edit Status":
            return Resource.Drawable.Cancel;
          case "Undo/Redo":
            return Resource.Drawable.Redo;
        }
      }
      else
      {
        switch( buttonsName )
        {
          case "Navigation":
            return Resource.Drawable.Up;
          case "Select More":
            return Resource.Drawable.Earlier;
          case "Edit Time":
            return Resource.Drawable.Up;
          case "Edit Status":
            return Resource.Drawable.Cancel_Disabled;
          case "Undo/Redo":
            return Resource.Drawable.Redo;
        }
      }
      // Any name not matched, in either state, falls back to the disabled down arrow.
      return Resource.Drawable.Down_Disabled;
    }

    /// <summary>
    /// Second-button counterpart of the icon picker, with the same fallback.
    /// </summary>
    private int NameAndIsSelectedToSecondButtonDrawable( string buttonsName,
                                                        bool hasSelection )
    {
      if( hasSelection )
      {
        switch( buttonsName )
        {
          case "Navigation":
            return Resource.Drawable.Down_Day;
          case "Select More":
            return Resource.Drawable.Later_Timeslices;
          case "Edit Time":
            return Resource.Drawable.Down_Day;
          case "Edit Status":
            return Resource.Drawable.OK_Small;
          case "Undo/Redo":
            return Resource.Drawable.Undo;
        }
      }
      else
      {
        switch( buttonsName )
        {
          case "Navigation":
            return Resource.Drawable.Down;
          case "Select More":
            return Resource.Drawable.Later;
          case "Edit Time":
            return Resource.Drawable.Down;
          case "Edit Status":
            return Resource.Drawable.OK_Small_Disabled;
          case "Undo/Redo":
            return Resource.Drawable.Undo;
        }
      }
      return Resource.Drawable.Down_Disabled;
    }

    /// <summary>
    /// Walks backward so RemoveAt does not shift items not yet visited.
    /// </summary>
    private void ClearButtonsByCategory(string category)
    {
      for (int i = Buttons.Count - 1; i >= 0; i--)
      {
          if (Buttons[i].Category == category)
          {
              Buttons.RemoveAt(i);
          }
      }
    }

    /// <summary>
    /// Rebuilds the multipurpose row above the moment bar for one button set. Removing the old
    /// "Multipurpose" buttons first stops repeated calls from FullRefresh or the chooser from
    /// stacking copies.
    /// </summary>
    private void AddNavigationButtons( string buttonNames = "Navigation" )
    {
        ClearButtonsByCategory("Multipurpose");
      // Both large circles share one top: moment-bar top minus two radii minus four margins.
      // Example: top 400, radius 30, margin 5 gives 320. The first sits at one margin from the
      // left, the second at four margins plus one diameter.
      CircleButtonDrawable multi1 = new CircleButtonDrawable( LayoutManager,
                                                              Style,
                                                              Resources.GetDrawable(
                                                                  NameAndIsSelectedToFirstButtonDrawable(
                                                                      buttonNames,
                                                                      GridController
                                                                          .HasSelection ) ),
                                                              LayoutManager
                                                                  .GetLargeButtonCircleRadius(),
                                                              LayoutManager
                                                                  .GetMargin(),
                                                              LayoutManager.GetMomentBarTop() -
                                                              LayoutManager
                                                                  .GetLargeButtonCircleRadius() *
                                                              2 -
                                                              LayoutManager
                                                                  .GetMargin() *
                                                              4,
                                                              true,
                                                              "Multipurpose",
                                                              () =>
                                                              {
                                                                ( NameToFirstButtonAction( buttonNames ) )();
                                                              } );
      // The action is resolved through NameToFirstButtonAction when the button is tapped, not when
      // it is built.
      Buttons.Add( multi1 );
      CircleButtonDrawable multi2 = new CircleButtonDrawable( LayoutManager,
                                                              Style,
                                                              Resources.GetDrawable(
                                                                  NameAndIsSelectedToSecondButtonDrawable(
                                                                      buttonNames,
                                                                      GridController
                                                                          .HasSelection ) ),
                                                              LayoutManager
                                                                  .GetLargeButtonCircleRadius(),
                                                              LayoutManager
                                                                  .GetMargin() *
                                                              4 +
                                                              LayoutManager
                                                                  .GetLargeButtonCircleRadius() *
                                                              2,
                                                              LayoutManager.GetMomentBarTop() -
                                                              LayoutManager
                                                                  .GetLargeButtonCircleRadius() *
                                                              2 -
                                                              LayoutManager
                                                                  .GetMargin() *
                                                              4,
                                                              true,
                                                              "Multipurpose",
                                                              () =>
                                                              {
                                                                ( NameToSecondButtonAction( buttonNames ) )();
                                                              } );
      Buttons.Add( multi2 );
      // Label showing the set's name. It is marked NoTouchArea and drawn at alpha 90 of 255, so it
      // reads as a caption rather than a control.
      TextButtonDrawable text = new TextButtonDrawable( LayoutManager,
                                                        Style,
                                                        buttonNames,
                                                        0,
                                                        LayoutManager
                                                            .GetMargin() * 3,
                                                        LayoutManager.GetMomentBarTop() +
                                                        LayoutManager
                                                            .GetLargeMargin() +
                                                        LayoutManager
                                                            .GetMargin(),
                                                        LayoutManager
                                                            .GetMomentBarTop() -
                                                        LayoutManager
                                                            .GetMultipurposeButtonAreaHeight() +
                                                        LayoutManager
                                                            .GetButtonHeightInPixels() +
                                                        LayoutManager
                                                            .GetLargeMargin(),
                                                        LayoutManager
                                                            .GetHeightOfDefaultText(),
                                                        true,
                                                        "Multipurpose",
                                                        () => {} );
      text.NoTouchArea = true;
      text.SetAlpha( 90 );
      Buttons.Add( text );
      var buttons = Resources.GetDrawable( Resource.Drawable.More );
      // Top of the medium "More" button: the large buttons' top plus the difference of the radii.
      // Example: 320 + (30 - 20) = 330.
      float buttonTop = LayoutManager.GetMomentBarTop() -
                        LayoutManager.GetLargeButtonCircleRadius() * 2 -
                        LayoutManager.GetMargin() * 4 +
                        (float)( LayoutManager.GetLargeButtonCircleRadius() -
                                 LayoutManager.GetMediumButtonCircleRadius() );
      CircleButtonDrawable navigation = new CircleButtonDrawable(
          LayoutManager,
          Style,
          buttons,
          LayoutManager.GetMediumButtonCircleRadius(),
          LayoutManager.GetMargin() * 4 +
          LayoutManager.GetLargeButtonCircleRadius() * 5,
          buttonTop,
          true,
          "Multipurpose",
          () =>
          {
            // Opens the chooser; the pick is stored under "Timeline"/"ButtonsName", so FullRefresh
            // restores it later, and the row is rebuilt at once.
            var dlg = new SelectTimelineButtonsFragment();
            dlg.ShowDialog( Activity.SupportFragmentManager,
                            ( s ) =>
                            {
                              LogbookDatabase.Set( "Timeline",
                                                   "ButtonsName",
                                                   s );
                              AddNavigationButtons( s );
                              Invalidate();
                            } );
          } );
      // Widens the touch area horizontally: from X - 12 to X + 24 + 12.
      int errorFactor = 12;
      navigation.TouchArea.Left = navigation.X - errorFactor;
      navigation.TouchArea.Right = navigation.X + 24 + errorFactor;
      Buttons.Add( navigation );
    }

    /// <summary>
    /// Takes the sizes from both specs as they are, whatever the measure mode, then syncs the
    /// layout manager if its size differs from the view's.
    /// </summary>
    protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
    {                  
      base.OnMeasure(widthMeasureSpec, heightMeasureSpec);

      int heighSpecSize = MeasureSpec.GetSize(heightMeasureSpec);
      int widthSpecSize = MeasureSpec.GetSize(widthMeasureSpec);
      SetMeasuredDimension(widthSpecSize, heighSpecSize);

      if (LayoutManager.Height != Height || LayoutManager.Width != Width)
      {
        LayoutManager.Height = Height;
        LayoutManager.Width = Width;

      }
    }

    /// <summary>
    /// Brings layout state up to date, restores the saved button set ("Navigation" if none is
    /// stored), rebuilds those buttons and requests a redraw.
    /// </summary>
    public void FullRefresh()
    {
      LayoutManager.Context = Context;
      LayoutManager.DutyRowCount = DutyStatuses.Count;
      var buttonNames = LogbookDatabase.Get( "Timeline",
                                             "ButtonsName",
                                             "Navigation" );
      AddNavigationButtons( buttonNames );
      Invalidate();
    }

    public void AddColor( string name,
                          int color )
    {
      Style.AddColor( name, color );
    }

    /// <summary>
    /// Only requests a redraw; unlike FullRefresh it does not rebuild buttons.
    /// </summary>
    internal void Refresh()
    {
      Invalidate();
    }

    /// <summary>
    /// Layers are drawn back to front, so buttons come last and sit on top of everything else.
    /// </summary>
    protected override void OnDraw( Canvas canvas )
    {
      // step records the last stage reached, so the log line from the catch below names where a
      // drawing error happened.
      int step = 1;
      canvas.Save();
      step = 2;
      // While a fling runs, the current scroll position is copied into mX and mY and another frame
      // is requested, which animates the fling.
      if( Scroller.ComputeScrollOffset() )
      {
        mX = Scroller.CurrX;
        mY = Scroller.CurrY;
        Invalidate();
      }
      step = 3;
      // Maps the scroll offset to LeftEdge so scrolling to the far end shows exactly the last
      // Width columns. Example: full width 2000, Width 500, mX -1000 gives focus -1000 - 500 * 0.5
      // = -750, so LeftEdge is 750; mX -2000 gives 1500, which is 2000 - 500.
      float horizontalFocus = mX -
                              ( Width / TimelineScaleX ) *
                              ( mX /
                                LayoutManager.CalculateFullTimebarWidth() );
      LeftEdge = -horizontalFocus;
      try
      {
        step = 4;
        DrawTimeBar( canvas );
        step = 5;
        DrawMomentBarBackground( canvas );
        step = 6;
        DrawLocationBarBackground( canvas );
        step = 7;
        // Visible time window, used by the grid and moment helpers to fetch only what is on
        // screen.
        DateTime dataStart = LayoutManager.ColumnToStartTime( LeftEdge );
        DateTime dataFinish = LayoutManager.ColumnToFinishTime( LeftEdge + Width );
        step = 8;
        ClearGrid( canvas );
        step = 9;
        DrawGuideLines( canvas );        
        step = 10;
        DrawFixedDrivingSegments( canvas, AutoMovementDutyMoments, TimelineStyleHelper.ToColor( _style, "HighlightDriving" ) );
        step = 11;
        DrawFixedDrivingSegments( canvas, UnassignedAutoMovementDutyMoments, TimelineStyleHelper.ToColor( _style, "UnassignedDriving" ) );
        step = 12;
        DrawTakeResponsibilityButtons( canvas, (float)LeftEdge, UnassignedAutoMovementDutyMoments );
        step = 13;
        DrawGridData( canvas, dataStart, dataFinish );
        step = 14;
        DrawMoments( canvas, dataStart, dataFinish );
        step = 15;
        DrawSelectedItems( canvas );
        step = 16;
        DrawAuditMarkers( canvas );
        step = 17;
        DrawNowMarker( canvas );
        // Row headers are left out while the scroller is still moving, and reappear once it has
        // stopped.
        if (Scroller.IsFinished)
        {
            step = 18;
            DrawRowHeaders(canvas, (float)LeftEdge);
        }
        step = 19;
        DrawMultiPurposeButtons( canvas, (float)LeftEdge );
        step = 20;
        DrawPriorNextButtons( canvas, (float)LeftEdge );
      }
      catch( Exception e )
      {
        Android.Util.Log.Error(logTag, "Exception drawing Timeline at step: " + step + " msg: " + e.Message);
      }
    }

    /// <summary>
    /// Rebuilds a Take Responsibility button for each unassigned moment with status 3, the IntCode
    /// the DutyStatuses list gives to Driving. Old buttons of that category are removed first on
    /// every draw, so the set always matches the current list. Skipped entirely in enforcement
    /// mode.
    /// </summary>
    private void DrawTakeResponsibilityButtons(Canvas canvas, float leftEdge, DutyMomentList unassignedAutoMovementDutyMoments)
    {
        if (HomeScreenController.IsEnforcementMode())
        {
            return;
        }
        for (int i = Buttons.Count - 1; i >= 0; i--)
        {
            IButtonDrawable button = Buttons[i];
            if (button.Category == "TakeResponsibility")
            {
                Buttons.Remove(button);
            }
        }
        if (unassignedAutoMovementDutyMoments == null)
        {
            return;
        }
        for (int i = 0; i < unassignedAutoMovementDutyMoments.Count; i++)
        {
            // The following unassigned moment, if any, is captured so the button can claim both
            // ends of the segment together.
            DutyMoment moment = unassignedAutoMovementDutyMoments[i];
            DutyMoment nextMoment = null;
            if (i < unassignedAutoMovementDutyMoments.Count - 1)
            {
                nextMoment = unassignedAutoMovementDutyMoments[i + 1];
            }
            if (moment.DutyStatus == 3)
            {
                TakeResponsibilityButtonDrawable button = new TakeResponsibilityButtonDrawable(LayoutManager, Style, "TakeResponsibility", null, "Take Responsibility", moment.TimestampUtc, leftEdge, () =>
                {
                    Toast.MakeText(Activity, "Taking Responsibility", ToastLength.Long).Show();
                    TimelinePilot pilot = new TimelinePilot();
                    pilot.DriverGlobalId = 0;
                    // Records a pilot entry 45 seconds before the moment, with driver id 0 and the
                    // current truck number.
                    pilot.TimestampUtc = moment.TimestampUtc.AddSeconds(-45);
                    pilot.TractorNumber = HomeScreenModel.TruckNumber;
                    LogbookDatabase.TimelineUpsert(pilot);
                    moment.DriverId = HomeScreenModel.DriverId;
                    // Status for the following moment: its current status in the controller
                    // history, or 1 when there is no following moment.
                    int nextMomentDutyStatus = 1;
                    if (nextMoment != null)
                    {
                        nextMomentDutyStatus = _gridController.History.StatusAt(nextMoment.TimestampUtc);
                    }
                    _gridController.Set(moment);
                    // Claimed moments leave the unassigned list, so the next draw neither shades
                    // them as unassigned nor rebuilds their button.
                    unassignedAutoMovementDutyMoments.Remove(moment);
                    if (nextMoment != null)
                    {
                        nextMoment.DriverId = HomeScreenModel.DriverId;
                        nextMoment.DutyStatus = nextMomentDutyStatus;
                        _gridController.Set(nextMoment);
                        unassignedAutoMovementDutyMoments.Remove(nextMoment);
                    }
                });
                Buttons.Add(button);
                button.Draw(canvas);
            }
        }
    }

    private void DrawMultiPurposeButtons( Canvas canvas,
                                          float leftEdge )
    {
    }

    /// <summary>
    /// Updated with the current UTC time and LeftEdge on every frame.
    /// </summary>
    private void DrawNowMarker( Canvas canvas )
    {
      NowMarker.Now = CurrentTime.UtcNow;
      NowMarker.LeftEdge = LeftEdge;
      NowMarker.Draw( canvas );
    }

    /// <summary>
    /// Scrolls only when the timestamp's column lies outside the visible window, by moving the
    /// scroller's final x to minus that column. Example: LeftEdge 750, Width 500, column 600 gives
    /// 600 &lt; 750, so it scrolls; column 900 lies within and nothing changes. Errors are only
    /// logged.
    /// </summary>
    public void ScrollTo(DateTime timestamp)
    {
      try
      {
        int dif = -(int)LayoutManager.TimestampToColumn(timestamp);
        if (Math.Abs(dif) < Math.Abs(LeftEdge) || Math.Abs(dif) > Math.Abs(LeftEdge + Width))
        {
          Scroller.FinalX = dif;
          Invalidate();
        }
      }
      catch (Exception e)
      {
        Android.Util.Log.Debug(logTag, "Error in ScrollToNow: " + e.Message);
      }
    }

    public void ScrollToNow()
    {
      ScrollTo(CurrentTime.UtcNow);
    }

    /// <summary>
    /// Shades each status-3 moment from its time up to the next moment's time. A status-3 moment
    /// that is last in the list has start equal to end.
    /// </summary>
    private void DrawFixedDrivingSegments(Canvas canvas, DutyMomentList autoDutyMoments, Color color)
    {
      try
      {
        if (HomeScreenController.IsEnforcementMode())
        {
          return; //this segments can be inconsistently displayed after certs/signatures happen.
        }
        if (autoDutyMoments == null)
        {
          return;
        }
        for (int i = 0; i < autoDutyMoments.Count; i++)
        {
          DutyMoment moment = autoDutyMoments[i];
          if (moment.DutyStatus == 3)
          {
            DateTime start = moment.TimestampUtc;
            DateTime end = moment.TimestampUtc;
            if (i + 1 < autoDutyMoments.Count)
            {
              end = autoDutyMoments[i + 1].TimestampUtc;
            }
            FixedDrivingSegmentArtist.Draw(canvas, LayoutManager, Style, color,  
                                           LeftEdge, start, end);
          }
        }
      }
      catch (Exception ex)
      {
        Android.Util.Log.Debug(logTag, "Error try to set the Movement segments on the timeline: " + ex.Message);
      }
    }

    /// <summary>
    /// Fills the moment bar, the bottom band of GetMomentBarHeight, in the "Background" colour.
    /// </summary>
    private void DrawMomentBarBackground(Canvas canvas)
    {
      var rect = new RectF(0,
                           LayoutManager.Height -
                           LayoutManager.GetMomentBarHeight(),
                           Width,
                           LayoutManager.Height );
      // The colour stays on MomentBarPaint; DrawMoments reuses this paint to fill the same band
      // again.
      MomentBarPaint.Color = new Color( Style.GetColor( "Background" ) );
      canvas.DrawRect( rect, MomentBarPaint );
    }

    /// <summary>
    /// Draws only a single line at the top of the moment section, in the "Standard" colour, with a
    /// paint made and disposed on each call.
    /// </summary>
    private void DrawLocationBarBackground( Canvas canvas )
    {
      var paint = new Paint();
      paint.AntiAlias = true;
      paint.Color = new Color( Style.GetColor( "Standard" ) );
      var rect = new RectF( 0,
                            LayoutManager.Height -
                            LayoutManager.GetMomentSectionHeight(),
                            Width,
                            LayoutManager.Height -
                            LayoutManager.GetMomentBarHeight() );
      canvas.DrawLine( rect.Left,
                       rect.Top,
                       rect.Right,
                       rect.Top,
                       paint );
      paint.Dispose();
    }

    /// <summary>
    /// Each audit drawable gets the current LeftEdge before drawing, since they are built once in
    /// the setters but drawn every frame.
    /// </summary>
    private void DrawAuditMarkers(Canvas canvas)
    {
      foreach (HosRuleDrawable rule in HosRuleDrawables)
      {
        rule.LeftEdge = LeftEdge;
        rule.Draw(canvas);
      }
      foreach (RestForcastDrawable rule in RestForcastDrawables)
      {
        rule.LeftEdge = LeftEdge;
        rule.Draw(canvas);
      }
      foreach (HosViolationDrawable violation in HosViolationDrawables)
      {
        violation.LeftEdge = LeftEdge;
        violation.Draw(canvas);
      }
    }

    /// <summary>
    /// Refills the moment bar first, then draws each moment in the visible window whose DutyStatus
    /// is 1 or more; lower values are skipped.
    /// </summary>
    private void DrawMoments( Canvas canvas,
                              DateTime startTime,
                              DateTime finishTime )
    {
      var marker = new RectF();
      marker.Left = 0;
      marker.Right = Width;
      marker.Top = LayoutManager.Height -
                   LayoutManager.GetMomentBarHeight();
      marker.Bottom = LayoutManager.Height;
      canvas.DrawRect( marker, MomentBarPaint );
      IList<DutyMoment> moments = GridController.History.ItemsInRange( startTime, finishTime );
      foreach( DutyMoment moment in moments )
      {
        if( moment.DutyStatus >= 1 )
        {
          DutyMomentArtist.Draw( canvas,
                                 LayoutManager,
                                 Style,
                                 LeftEdge,
                                 moment );
        }
      }
    }

    /// <summary>
    /// With a selection, the marker gets the selected time, the range's time zone and the selection
    /// bounds. A location stored in LocationsTimeline at the selection start is shown straight
    /// away; otherwise the breadcrumb at the selected time is looked up and its coordinates
    /// resolved to a location through a callback.
    /// </summary>
    private void DrawSelectedItems( Canvas canvas )
    {
      if( GridController.HasSelection )
      {
        SelectedTimeMarker.SelectedTime =
            GridController.SelectedMoment.TimestampUtc;
        SelectedTimeMarker.Timezone = CurrentLogRange.Timezone;
        SelectedTimeMarker.SelectedRangeStart = GridController.SelectionStarts;
        SelectedTimeMarker.SelectedRangeEnd = GridController.SelectionFinishes;

        //get location from timeline setting if it exists

        string locationSetting =
            HomeScreenModel.LocationsTimeline.DisplayableSettingAtExact(
                GridController.SelectionStarts, "");
        // A stored location wins: the marker is drawn and the method returns, skipping the draw at
        // the end.
        if( !string.IsNullOrEmpty( locationSetting ) )
        {
          SelectedTimeMarker.LeftEdge = LeftEdge;
          SelectedTimeMarker.Location = locationSetting;
          SelectedTimeMarker.DutyRow =
              GridController.SelectedMoment.DutyStatus;
          SelectedTimeMarker.Visible = GridController.HasSelection;
          SelectedTimeMarker.Draw( canvas );
          return;
        }
        else
        {
          Breadcrumb waypoint =
              GridController.GetBreadcrumb(
                  GridController.SelectedMoment.TimestampUtc );
          SelectedTimeMarker.LeftEdge = LeftEdge;
          SelectedTimeMarker.Location = "";
          if( waypoint != null )
          {            
            Activity.RunOnUiThread( () =>
            {             
              LatLonToLocationOld.GetLocation( waypoint.Latitude,
                                               waypoint.Longitude,
                                               ( location ) =>
                                               {
                                                 SelectedTimeMarker.Location = location.ToString();
                                               } );
              SelectedTimeMarker.Draw( canvas ); 

            } );
          }
          SelectedTimeMarker.DutyRow =
              GridController.SelectedMoment.DutyStatus;
        }
      }
      // Without a selection, Visible is false, and the marker is still drawn.
      SelectedTimeMarker.Visible = GridController.HasSelection;
      SelectedTimeMarker.Draw( canvas );
    }

    private void GetLocation( Breadcrumb waypoint,
                              Canvas canvas )
    {
    }

    /// <summary>
    /// Fills the grid area, from the bottom of the time bar to the top of the moment section, with
    /// BitmapPaint before the guide lines and segments are drawn over it.
    /// </summary>
    private void ClearGrid( Canvas canvas )
    {
      var rect = new RectF();
      rect.Left = 0;
      rect.Right = Width;
      rect.Top = LayoutManager.GetTimebarSectionHeight();
      rect.Bottom = LayoutManager.Height -
                    LayoutManager.GetMomentSectionHeight();
      canvas.DrawRect( rect, BitmapPaint );
    }

    /// <summary>
    /// Draws only the duty segments of the current grid that fall within the visible window.
    /// </summary>
    private void DrawGridData( Canvas canvas,
                               DateTime startTime,
                               DateTime finishTime )
    {
      var segments =
          GridController.CurrentGrid.GetSegmentsWithinRange( startTime,
                                                             finishTime );
      foreach( DutySegment segment in segments )
      {
        DutyStatusSegmentArtist.Draw( canvas,
                                      LayoutManager,
                                      Style,
                                      LeftEdge,
                                      segment );
      }
    }

    /// <summary>
    /// Labels each row "IntCode. Description", for example "3. Driving", at the row's centre, at
    /// alpha 90 of 255 so the data behind stays readable. In edit mode an "Edits" label is drawn in
    /// the "Special" colour below the time bar.
    /// </summary>
    private void DrawRowHeaders(Canvas canvas, float leftEdge)
    {
      var paint = new Paint();
      paint.Color = new Color(Style.GetColor("Standard"));
      paint.SetStyle(Paint.Style.FillAndStroke);
      paint.TextSize = LayoutManager.GetSmallTextSize();
      paint.AntiAlias = true;
      paint.Color = new Color(Style.GetColor("Standard"));
      paint.Alpha = 90;
      foreach (DutyStatus status in DutyStatuses)
      {
        canvas.DrawText(status.IntCode + ". " + status.Description, 10, 
                        LayoutManager.GetRowCenter(status.Order), paint);
      }
      if(EditMode)
      {
        paint.Alpha = 100;
        paint.Color = new Color(Style.GetColor("Special"));
        var bounds = new Rect();
        paint.GetTextBounds("Edits", 0, "Edits".Length, bounds);
        canvas.DrawText("Edits", 10, LayoutManager.GetTimebarSectionHeight() + 
                        (float) bounds.Height() + (LayoutManager.GetMargin() * 2), paint);
      }
      paint.Dispose();
    }

    /// <summary>
    /// Draws every button in the list, of all categories, with the current LeftEdge.
    /// </summary>
    private void DrawPriorNextButtons( Canvas canvas,
                                       float leftEdge )
    {
      foreach( IButtonDrawable button in Buttons )
      {
        button.LeftEdge = leftEdge;
        button.Draw( canvas );
      }
    }

    /// <summary>
    /// One horizontal line through each row centre, for rows 1 to DutyRowCount.
    /// </summary>
    private void DrawGuideLines(Canvas canvas)
    {
      var paint = new Paint();
      paint.Color = new Color(Style.GetColor("Dark"));
      paint.SetStyle(Paint.Style.Stroke);

      int left = 0;
      double right = Width;
      for( int order = 1; order <= LayoutManager.DutyRowCount; order++ )
      {
        canvas.DrawLine(left, (float)LayoutManager.GetRowCenter(order), (float)right, (float)LayoutManager.GetRowCenter(order), paint);
      }
    }

    /// <summary>
    /// Draws the time bar with ticks every 15 minutes and hour labels in the log range's local
    /// time, adds the date buttons and day icons, and in edit mode the OK and Cancel buttons.
    /// </summary>
    private void DrawTimeBar( Canvas canvas )
    {
      int width = Width;
      double leftEdge = LeftEdge;
      double rightEdge = LeftEdge + Width;
      // Truncating the left edge to the hour and adding an hour past the truncated right edge puts
      // ticks on both screen edges. Example: visible 08:37 to 14:10 gives ticks from 08:00 to
      // 15:00, 29 in all.
      DateTime leftEdgeTruncated = LayoutManager.ColumnToTimestamp( leftEdge )
                                                .Trunc( new TimeSpan( 1,
                                                                      0,
                                                                      0 ) );
      DateTime rightEdgeTruncated = LayoutManager.ColumnToTimestamp( rightEdge )
                                                 .Trunc(
                                                     new TimeSpan( 1,
                                                                   0,
                                                                   0 ) )
                                                 .AddHours( 1 );
      var backgroundPaint = new Paint();
      backgroundPaint.SetStyle( Paint.Style.FillAndStroke );
      backgroundPaint.Color = new Color( Style.GetColor( "Special" ) );
      var clearPaint = new Paint();
      clearPaint.SetStyle( Paint.Style.FillAndStroke );
      var date1Bounds = new Rect();
      var textPaint = new Paint();
      textPaint.AntiAlias = true;
      textPaint.TextSize = LayoutManager.GetSmallTextSize();
      textPaint.SetStyle( Paint.Style.FillAndStroke );
      textPaint.Color = new Color( Style.GetColor( "Standard" ) );
      textPaint.GetTextBounds( "Save", 0, 0, date1Bounds );
      var buttonAreaHeight = LayoutManager.GetTimebarSectionHeight();
      // Edit-mode and date buttons are cleared on every draw and rebuilt inside the loop, so they
      // follow the current scroll position.
      ClearButtonsByCategory("EditModeButtons");
      // Edit mode swaps the colours: the tick strip takes the "Special" colour with black ticks;
      // otherwise the strip is black and the ticks "Standard".
      if(EditMode)
      {
        var editPaint = new Paint();
        editPaint.AntiAlias = true;
        editPaint.TextSize = LayoutManager.GetSmallTextSize();
        editPaint.SetStyle( Paint.Style.FillAndStroke );
        var editBounds = new Rect();
        editPaint.GetTextBounds("Edits", 0, 0, editBounds);
        editPaint.Color = new Color(Style.GetColor("Special"));
        canvas.DrawRect(
            0,
            LayoutManager.GetTopOfTimelineFirstTextLine(),
            LayoutManager.GetMargin() * 10 +
            LayoutManager.GetEditButtonCircleRadius() * 4,
            LayoutManager.GetTopOfTimelineFirstTextLine() +
            LayoutManager.GetTimebarSectionHeight(),
            editPaint );
        editPaint.Color = new Color(Style.GetColor("Standard"));
        canvas.DrawText("Edits", 
                        LayoutManager.GetTopOfTimelineSecondTextLine(), LayoutManager.GetMargin() * 10 +
                        LayoutManager.GetEditButtonCircleRadius() * 4, editPaint);
        
        clearPaint.Color = Color.Black;
        backgroundPaint.Color = new Color(Style.GetColor("Special"));
      }
      else
      {
        clearPaint.Color = new Color(Style.GetColor("Standard"));
        backgroundPaint.Color = Color.Black;
      }
      date1Bounds = new Rect();
      ClearButtonsByCategory("DateButtons");
      canvas.DrawRect( 0,
                       LayoutManager.GetTimebarSectionHeight() -
                       LayoutManager.GetTimebarFullTickHeight(),
                       Width,
                       LayoutManager.GetTimebarSectionHeight(),
                       backgroundPaint );
      for( DateTime i = leftEdgeTruncated; i <= rightEdgeTruncated; i = i.AddMinutes( 15 ) )
      {
        textPaint.Color = new Color(Style.GetColor("Standard"));
        // Screen x of this tick, taking LeftEdge into account.
        double xpos = LayoutManager.TimestampToColumn( i, LeftEdge );
        var localTime = CurrentTime.UtcToLocal(i, CurrentLogRange.Timezone);
        // Full-height ticks fall on whole UTC hours, half-height ticks on the quarter hours
        // between.
        bool fullRect = i.Minute == 0;
        if( fullRect )
        {
          // Hour labels: 12 becomes "N", hours from 13 to 21 lose 12 and gain "p" (15 gives "3p"),
          // morning hours show their number, such as 9.
          string timeText = localTime.Hour.ToString();
          if( localTime.Hour == 12 )
            timeText = "N";
          if( localTime.Hour >= 13 )
          {
            timeText = ( localTime.Hour - 12 ).ToString();
            if( localTime.Hour >= 13 && localTime.Hour <= 21 )
              timeText += "p";
          }
          // At local midnight the label is the short date, drawn as a button that opens the day's
          // review for certifying. The text drawn beneath then becomes "MN".
          if( localTime.Hour == 0 )
          {
            timeText = localTime.ToShortDateString();
            string date = localTime.ToShortDateString();
            textPaint.GetTextBounds( timeText,
                                     0,
                                     timeText.Length,
                                     date1Bounds );
            var date1Button = new RectangleButtonDrawable(
                LayoutManager,
                Style,
                timeText,
                LayoutManager.GetSmallTextSize(),
                (int)xpos,
                0,
                date1Bounds.Width(),
                date1Bounds.Height(),
                LayoutManager.GetMargin() * 2,
                false,
                new Color( Style.GetColor( "Bright" ) ),
                new Color( Style.GetColor( "Background" ) ),
                "DateButtons",
                () =>
                {                    
                    HomeActivity.NavigateTo<DayReviewFragment>( (HomeActivity)Activity, "Certify", 
                        new KeyValuePair<string, string>("date", date));
                } );                        
              date1Button.Tag = timeText;
              Buttons.Add( date1Button );
              // Anchor box just right of the date text; the lock and warning icons are placed from
              // its left edge.
              Rect dayEdited = new Rect();
              dayEdited.Top = 0 ;
              xpos = LayoutManager.TimestampToColumn( i, LeftEdge );
              dayEdited.Left = (int)xpos + date1Bounds.Width() ;
              date1Button.Draw(canvas);
              timeText = "MN";
            // Each check covers one full day from this midnight, up to one second before the next:
            // personal use or edit authorisations draw a warning icon, a signature exactly at
            // midnight a lock.
            if (HomeScreenModel.PersonalUsesTimeline.HasSettingsInRange(i, i.AddDays(1).AddSeconds(-1)))
            {
              DrawWarningIcon(canvas, dayEdited);
            }
            if (HomeScreenModel.EditAuthorizations.HasSettingsInRange(i, i.AddDays(1).AddSeconds(-1)))
            {
              DrawWarningIcon(canvas, dayEdited);
            }
            if (HomeScreenModel.SignatureTimeline.SettingAtExact(i) != null)
            {
                DrawLockIcon(canvas, dayEdited);
            }
                                
          }
          
          date1Bounds = new Rect();
          
            textPaint.GetTextBounds(timeText,
                                     0,
                                     timeText.Length,
                                     date1Bounds);
            textPaint.Color = new Color(Style.GetColor("Standard"));
            // Centres the label on the tick by shifting it left by half its measured width.
            canvas.DrawText( timeText,
                          (float)xpos - (float)date1Bounds.Width() / 2,
                          (int)LayoutManager.GetTopOfTimelineSecondTextLine() +
                          (int)LayoutManager.GetHeightOfSmallText(),
                          textPaint );            
        }
        
        if( EditMode )
        {          
          var editButton = new CircleButtonDrawable(
              LayoutManager,
              Style,
              Resources.GetDrawable( Resource.Drawable.OK_Small ),
              LayoutManager.GetEditButtonCircleRadius(),
              LayoutManager.GetMargin() * 4,              
              LayoutManager.GetTopOfTimelineFirstTextLine(),
              true,
              "EditModeButtons",
              () =>
              {
                // OK ends edit mode: it records an edit authorisation with the time the reason was
                // given, the driver and the reason, then clears the reason and locks editing
                // again.
                HomeScreenModel.EditAuthorizations.Add(
                    new EditAuthorization2 {TimeOfEditUtc = EditMadeAt,
                                            CreatorDriverId = HomeScreenModel.DriverId,
                                            Reason = this.currentEditReason});
                this.currentEditReason = "";
                GridController.AllowEditingOfLockedTimes = false;
                EditMode = false;
                Invalidate();
              } );
          var undoButton = new CircleButtonDrawable(
              LayoutManager,
              Style,
              Resources.GetDrawable( Resource.Drawable.Cancel_Disabled ),
              LayoutManager.GetEditButtonCircleRadius(),
              LayoutManager.GetMargin() * 8 +
              LayoutManager.GetEditButtonCircleRadius() * 2,
              LayoutManager.GetTopOfTimelineFirstTextLine(),
              true,
              "EditModeButtons",
              () =>
              {
                // Cancel rolls the grid back to the point set when the reason was entered, then
                // clears the reason and locks editing again.
                this.currentEditReason = "";
                GridController.Rollback();
                GridController.AllowEditingOfLockedTimes = false;
                EditMode = false;
                Invalidate();
              } );
          Buttons.Add( editButton ); 
          Buttons.Add( undoButton );
        }
        
        // A full tick spans GetTimebarFullTickHeight up to the bottom of the time bar; a quarter
        // tick covers half of that.
        var tickHeight =
            ( fullRect )
            ? LayoutManager.GetTimebarSectionHeight() -
              LayoutManager.GetTimebarFullTickHeight()
            : LayoutManager.GetTimebarSectionHeight() -
              ( LayoutManager.GetTimebarFullTickHeight() / 2 );
        canvas.DrawLine( (float)xpos,
                         tickHeight,
                         (float)xpos,
                         LayoutManager.GetTimebarSectionHeight(),
                         clearPaint );

      }
    }
    /// <summary>
    /// Square lock icon sized by GetHeightOfTimebarIcon, 4 px right of and 2 px below the box's
    /// top-left corner.
    /// </summary>
    private void DrawLockIcon(Canvas canvas, Rect arrowBox)
    {
      Drawable image = Resources.GetDrawable(Resource.Drawable.Lock);
      var imageHeight = LayoutManager.GetHeightOfTimebarIcon();
      var imageLeft = arrowBox.Left + 4;
      var imageTop = arrowBox.Top + 2;
      image.Bounds = new Rect(imageLeft, imageTop, imageLeft + imageHeight, imageTop + imageHeight);
      image.Draw(canvas);
    }

    /// <summary>
    /// Placed to the right of the lock slot by one icon width plus two margins. Example: box left
    /// 100, icon 16, margin 4: the lock spans 104 to 120, the warning 128 to 144.
    /// </summary>
    private void DrawWarningIcon(Canvas canvas, Rect arrowBox)
    {
      Drawable image = Resources.GetDrawable(Resource.Drawable.Warning);
      var imageHeight = LayoutManager.GetHeightOfTimebarIcon();
      var imageLeft = arrowBox.Left + 4 + imageHeight + (LayoutManager.GetMargin() * 2);
      var imageTop = arrowBox.Top + 2;
      image.Bounds = new Rect(imageLeft, imageTop, imageLeft + imageHeight, imageTop + imageHeight);
      image.Draw(canvas);
    }

    /// <summary>
    /// Outlines the box as a tag with a 5-pixel point at mid-height, on the right when forward and
    /// on the left otherwise.
    /// </summary>
    private void DrawArrow( Rect box,
                            bool forward,
                            Canvas canvas,
                            Paint paint )
    {
      var arrow = new Path();
      arrow.MoveTo( box.Left, box.Top );
      arrow.LineTo( box.Right, box.Top );
      if( forward )
        arrow.LineTo( box.Right + 5, box.CenterY() );
      arrow.LineTo( box.Right, box.Bottom );
      arrow.LineTo( box.Left, box.Bottom );
      if( !forward )
        arrow.LineTo( box.Left - 5, box.CenterY() );
      arrow.LineTo( box.Left, box.Top );
      arrow.Close();
      canvas.DrawPath( arrow, paint );
    }

    #region touch functionality

    /// <summary>
    /// Order is fixed: record finger state, try buttons on Down, run the section handlers, then
    /// adding mode, and last the GestureDetector. Up and Cancel close the controller's gesture on
    /// each path that reaches the handlers.
    /// </summary>
    public override bool OnTouchEvent( MotionEvent e )
    {
      TimelineLayoutManager.VerticalSection clickedSection = LayoutManager.YToSection( e.GetY() );
      TimelineLayoutManager.HorizontalSection clickedZone = LayoutManager.XToSection( e.GetX() );
      int clickedRow = LayoutManager.YtoRow( e.GetY() );
      if( e.Action == MotionEventActions.Down )
      {
        GridController.StartGesture();

        // Raises the MomentBarTouch event on every Down, whatever section was touched; the handler
        // of the same name below is a different overload.
        OnMomentBarTouch(this, new EventArgs());

        OriginSection = clickedSection;
        // Arms the hover timer, which stops again on Up or Cancel.
        HoverDetectedTimer.Start();
        TimeSelector.BeginTracking();
        // Touch columns are in content space: screen x plus LeftEdge, truncated toward zero.
        TimeSelector.TouchColumn( (int)Math.Truncate( e.GetX() + LeftEdge ) );
        FingerDownAt = TimeSelector.SelectedTime;
        FingerDownAtFine =
            LayoutManager.ColumnToStartTime( e.GetX() + LeftEdge );
        FingerDownAtX = e.GetX() + LeftEdge;
        FingerDownAtY = e.GetY();
        FingerAt = FingerDownAt;
        FingerAtFine = FingerDownAtFine;
        FingerAtX = FingerDownAtX;
        FingerAtY = FingerDownAtY;
        // When a button takes the Down, returning false means Android sends this view no further
        // events of that gesture.
        if( ButtonClicked( (float)FingerDownAtX, (float)FingerDownAtY ) )
          return false;
      }
      if( e.Action == MotionEventActions.Move )
      {
        TimeSelector.TouchColumn( (int)Math.Truncate( e.GetX() + LeftEdge ) );

        FingerAt = TimeSelector.SelectedTime;
        FingerAtFine = LayoutManager.ColumnToStartTime( e.GetX() + LeftEdge );
        FingerAtX = e.GetX() + LeftEdge;
        FingerAtY = e.GetY();
      }
      if( e.Action == MotionEventActions.Up
          || e.Action == MotionEventActions.Cancel )
      {
        // Clearing the down time marks no finger down; the Up values then become the latest finger
        // position.
        FingerDownAt = DateTime.MinValue;
        TimeSelector.TouchColumn( (int)Math.Truncate( e.GetX() + LeftEdge ) );
        FingerUpAt = TimeSelector.SelectedTime;
        FingerUpAtFine = LayoutManager.ColumnToFinishTime(e.GetX() + LeftEdge);
        FingerUpAtX = e.GetX() + LeftEdge;
        FingerUpAtY = e.GetY();
        FingerAt = FingerUpAt;
        FingerAtFine = FingerUpAtFine;
        FingerAtX = FingerUpAtX;
        FingerAtY = FingerUpAtY;
        TimeSelector.FineMode = false;
        HoverDetectedTimer.Stop();
      }
      // The handler is called before the || so it always runs, even when an earlier handler has
      // claimed the event.
      bool handled = OnMomentBarTouch( e );
      handled = OnTimebarTouch( e ) || handled;
      handled = OnGridTouch( e ) || handled;
      if( handled )
      {
        if( e.Action == MotionEventActions.Up || e.Action == MotionEventActions.Cancel )
          GridController.EndGesture("OnTouchEvent");
        return true;
      }
      // Adding mode, entered by OnLongPress: Move updates the preview at the snapped finger time
      // and row, Up commits it and returns to scrolling.
      if( !handled && touchMode == VerticalTouchMode.touchModeAdding)
      {
        touchMode = VerticalTouchMode.touchModeAdding;
        if( e.Action == MotionEventActions.Move )
        {
          GridController.PreviewAddUpdate( FingerAt, clickedRow );
          Refresh();
        }
        else if( e.Action == MotionEventActions.Up )
        {
          GridController.PreviewAddUpdate( FingerUpAt, clickedRow );
          GridController.PreviewAddFinish();
          Refresh();
          touchMode = VerticalTouchMode.touchModeScrolling;
        }
        if( e.Action == MotionEventActions.Up || e.Action == MotionEventActions.Cancel )
          GridController.EndGesture("OnTouchEvent");
        return true;
      }
      if( e.Action == MotionEventActions.Up || e.Action == MotionEventActions.Cancel  )
        GridController.EndGesture("OnTouchEvent");
      // Anything not claimed above goes to the gesture detector for scroll, fling and long press.
      return GestureDetector.OnTouchEvent( e );
    }

    /// <summary>
    /// Hit-tests the buttons in list order and runs the first one touched. It vibrates 50 ms and
    /// reports true; touching a hidden button reports false at once.
    /// </summary>
    private bool ButtonClicked( float fingerDownAtX,
                                float fingerDownAtY )
    {
      foreach( IButtonDrawable button in Buttons )
      {
        // Subtracts LeftEdge to turn the content column back into a screen x for the hit test.
        float x = fingerDownAtX - (float)LeftEdge;
        if( button.IsTouched( x, fingerDownAtY ) )
        {
            if (button.Visible == false)
            {
              return false;
            }
            Vibrator.Vibrate( 50 );
          button.OnClicked.Invoke();
          // A Take Responsibility button is used once: it is removed and hidden, then the view
          // rebuilds and redraws.
          if( button.Category == "TakeResponsibility" )
          {
            Buttons.Remove( button );
            button.Hide();
            FullRefresh();
          }
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Stays out of the way for gestures that begin in the grid, always returning false, so they
    /// reach adding mode or the gesture detector.
    /// </summary>
    private bool OnGridTouch( MotionEvent e )
    {
      if( OriginSection != TimelineLayoutManager.VerticalSection.Grid )
        return false;
      var motionEventActions = e.Action;
      return false;
    }

    private bool OnTimebarTouch(MotionEvent motionEvent)
    {
      if( OriginSection != TimelineLayoutManager.VerticalSection.Timebar )
        return false;
      return false;
    }

    /// <summary>
    /// Moment-bar gestures: Down picks select-one, range-extend or move from the current selection,
    /// and Move and Up carry on in that mode. Returning true keeps the event from the gesture
    /// detector.
    /// </summary>
    private bool OnMomentBarTouch( MotionEvent e )
    {
      if( OriginSection
          != TimelineLayoutManager.VerticalSection.Moment )
        return false;
      if( e.Action == MotionEventActions.Down )
      {
        if( GridController.HasSelection )
        {
          // A Down on the selected marker starts a preview move at the finger's snapped time.
          if( SelectedTimeMarker.TouchArea.Contains( (float)FingerAtX,
                                                              (float)FingerAtY ) )
          {
            markerRowTouchMode =
            MomentBarTouchMode.movingMode;
            GridController.PreviewMoveStart( FingerAt );
            GridController.PreviewMoveUpdateTime( FingerAt );
            // Returning false lets the Down reach the gesture detector, so a long press can fire
            // and halt the move through OnLongPress.
            return false;
          }
          else
          {
            markerRowTouchMode =
            MomentBarTouchMode.selectingModeRangeSelection;
            // A Down away from the marker extends the existing selection to the finger's exact
            // time.
            GridController.ExtendSelectionTo( FingerAtFine );
            Refresh();            
            return true;
          }
        }
        else
        {
          markerRowTouchMode =
          MomentBarTouchMode.selectingModeSelectOne;
          // With nothing selected, the moment nearest the finger within 45 minutes is selected.
          GridController.SelectMomentNear( FingerAtFine,
                                           TimeSpan.FromMinutes( 45 ),
                                           true );
          Refresh();
          return true;
        }
      }
      if( e.Action == MotionEventActions.Move )
      {
        if( markerRowTouchMode
            == MomentBarTouchMode.movingMode )
        {
          TimelineLayoutManager.VerticalSection clickedSection =
              LayoutManager.YToSection( e.GetY() );
          TimelineLayoutManager.HorizontalSection clickedZone =
              LayoutManager.XToSection( e.GetX() );
          int clickedRow = LayoutManager.YtoRow( e.GetY() );

          // The finger is over a duty row of the grid.
          var movingOutside =
              clickedSection
              == TimelineLayoutManager.VerticalSection.Grid
              && clickedRow > -1;
          // The finger is outside the moment and location bands and not over any row.
          var movingYOutside = clickedSection
                               !=
                               TimelineLayoutManager.VerticalSection
                                                    .Moment
                               && clickedSection
                               !=
                               TimelineLayoutManager.VerticalSection
                                                    .Location
                               && clickedRow == -1;
          // Over a grid row with a single selection, or outside every band, the time move halts
          // and the row preview follows the finger; otherwise the selection keeps moving in time.
          if (movingOutside && !GridController.HasMultipleSelection
              || movingYOutside)
          {
            GridController.PreviewMoveSuspend();
            GridController.PreviewMoveUpdateRow( clickedRow );
          }
          else
          {
            GridController.PreviewMoveUpdateTime( FingerAt );
          }
          Refresh();
          return false;
        }
        else if( markerRowTouchMode
                 == MomentBarTouchMode.selectingModeSelectOne )
        {
          GridController.SelectMomentNear( FingerAtFine,
                                           TimeSpan.FromMinutes( 45 ),
                                           true );
          Refresh();
          return true;
        }
        else if( markerRowTouchMode
                 == MomentBarTouchMode.selectingModeRangeSelection )
        {
          GridController.ExtendSelectionTo( FingerAtFine );
          Refresh();
          return true;
        }
      }
      if( e.Action == MotionEventActions.Up )
      {
        if( markerRowTouchMode
            == MomentBarTouchMode.movingMode )
        {
          GridController.PreviewMoveFinish();
          Refresh();
          return true;
        }
        else if( markerRowTouchMode
                 == MomentBarTouchMode.selectingModeRangeSelection )
        {
          // A drag of more than 10 columns counts as a range selection; a shorter one acts as a
          // tap that clears the selection and picks the moment nearest the finger.
          if( Math.Abs( FingerAtX - FingerDownAtX ) > 10 )
          {
            GridController.ExtendSelectionTo( FingerAtFine );
          }
          else if( e.Action == MotionEventActions.Up )
          {
            GridController.ClearSelection();
            GridController.SelectMomentNear( FingerAtFine,
                                             TimeSpan.FromMinutes( 45 ),
                                             true );
          }

          bool momentSelected = GridController.HasSelection;
          Refresh();
          return true;
        }
      }
      return false;
    }

    #endregion touch functionality
 }
}
