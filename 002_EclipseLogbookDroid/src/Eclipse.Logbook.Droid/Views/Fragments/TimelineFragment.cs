/*
 * Hosts a landscape duty timeline that is rebuilt each time the fragment resumes and torn down
 * when it pauses. OnResume creates a NewTimelineView, registers its named colors, subscribes to
 * data-change and audit events, and starts an audit. When the audit completes, its results and the
 * home screen's automatic duty changes are pushed into the view, which is then fully refreshed.
 * Any duty grid data change triggers a new audit, so the view follows edits. A completed audit can
 * also open a how-to screen once per process, unless the user asked not to see it again.
 */
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Support.V4.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;
using OpenNETCF.IoC;
using Eclipse.Logbook.Application.Controller;
using Eclipse.Logbook.Application.Events;
using Eclipse.Logbook.Application.View.DutyGridView;
using Eclipse.Logbook.Data;
using Android.Content.PM;
using Eclipse.Logbook.Views.Activities;
using Eclipse.Logbook.Views.Helpers;
using Eclipse.Logbook.Views.UiControls.TimelineView;

namespace Eclipse.Logbook.Views.Fragments
{
	public class TimelineFragment : Application.MvcFragmentView<Mvc.Model.TimelineModel>
	{
		/// <summary>
		/// Static, so the how-to screen is offered at most once per process, across all instances.
		/// </summary>
		public static bool HowToScreenHasShown = false;

		private const string logTag = "timeline.fragment";

		private LinearLayout MainLayout;
		private NewTimelineView TimelineView;

		public TimelineFragment()
		{
			// Keeps this fragment object across activity recreation; its view is still rebuilt.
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
			Activity.RunOnUiThread(() =>
				{
					// Forces landscape orientation whenever the view is created.
					Activity.RequestedOrientation = ScreenOrientation.Landscape;
				});
			base.OnCreateView (inflater, container, savedInstanceState);
			// Inflated without a parent. MainLayout is the container that OnResume adds the
			// timeline view to.
			var view = inflater.Inflate(Resource.Layout.TimelineLayout, null);
			ViewHelper.HideKeyboard(Activity);
			MainLayout = view.FindViewById<LinearLayout>(Resource.Id.layout);
			return view;
		}

		public override void OnDestroyView()
		{
			base.OnDestroyView();
		}

		public override void OnPause()
		{
			// Unsubscribes before disposing, so a later audit or data change does not reach a
			// disposed view. This relies on OnResume having created TimelineView.
			var dutyGridController = RootWorkItem.Instance.Services.Get<DutyGridController>();
			dutyGridController.AfterDataChanged -= DutyGridController_AfterDataChanged;

			TimelineController.AuditCompleted -= TimelineController_AuditCompleted;

			MainLayout.RemoveAllViews();
			TimelineView.Dispose();

			base.OnPause();

			System.GC.Collect();
		}

		public override void OnResume()
		{
			base.OnResume();

			// A fresh view is built on every resume because OnPause disposed the previous one.
			var layoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent,
			                                                 LinearLayout.LayoutParams.MatchParent);

			// Build a new TimelineView.
			TimelineView = new NewTimelineView(Activity.ApplicationContext, null);
			TimelineView.Activity = Activity;
			// Each color is registered under a name, which is the key the view is given for it.
			TimelineView.AddColor("Background", Resources.GetColor(Resource.Color.Grays_Clouds));
			TimelineView.AddColor("Standard", Resources.GetColor(Resource.Color.Grays_Silver));
			TimelineView.AddColor("Bright", Resources.GetColor(Resource.Color.Grays_Concrete));
			TimelineView.AddColor("Screaming", Resources.GetColor(Resource.Color.Oranges_Carrot));
			TimelineView.AddColor("Muted", Resources.GetColor(Resource.Color.Grays_Asbestos));
			TimelineView.AddColor("Dark", Resources.GetColor(Resource.Color.Grays_Dark));
			TimelineView.AddColor("Black", Resources.GetColor(Resource.Color.Grays_Black));
			TimelineView.AddColor("Highlight", Resources.GetColor(Resource.Color.Greens_Emerald));
			TimelineView.AddColor("OffDuty", Resources.GetColor(Resource.Color.Duty_OffDuty));
			TimelineView.AddColor("Sleeper", Resources.GetColor(Resource.Color.Duty_Sleeper));
			TimelineView.AddColor("Driving", Resources.GetColor(Resource.Color.Duty_Driving));
			TimelineView.AddColor("OnDuty", Resources.GetColor(Resource.Color.Duty_OnDuty));
			TimelineView.AddColor("InCompliance", Resources.GetColor(Resource.Color.Eclipse_Blue));
			TimelineView.AddColor("InViolation", Resources.GetColor(Resource.Color.Oranges_Pumpkin));
			TimelineView.AddColor("Rest", Resources.GetColor(Resource.Color.Duty_Rest));
			TimelineView.AddColor("LightenFilter", Resources.GetColor(Resource.Color.LightenColor));
			TimelineView.AddColor("HighlightDriving", Resources.GetColor(Resource.Color.Duty_Highlight));
			TimelineView.AddColor("UnassignedDriving", Resources.GetColor(Resource.Color.Eclipse_Yellow));
			TimelineView.AddColor("Special", Resources.GetColor(Resource.Color.Grays_Special));
			MainLayout.AddView(TimelineView, layoutParams);

			var dutyGridController = RootWorkItem.Instance.Services.Get<DutyGridController>();
			// Removing the handler before adding it keeps a single subscription across repeated
			// resumes.
			dutyGridController.AfterDataChanged -= DutyGridController_AfterDataChanged;
			dutyGridController.AfterDataChanged += DutyGridController_AfterDataChanged;

			TimelineController.AuditCompleted -= TimelineController_AuditCompleted;
			TimelineController.AuditCompleted += TimelineController_AuditCompleted;
			// Subscribing before Audit() means the completion is not missed if it is raised during
			// the call.
			TimelineController.Audit();
			TimelineView.ScrollToNow();
		}

		void DutyGridController_AfterDataChanged(object sender, LogbookTimelineDataChangeEventArgs e)
		{
			TimelineController.Audit();
		}

		public HomeScreenController HomeScreenController
		{
			get 
			{
				// Looked up from the MVC manager on each access. The audit handler uses it for the
				// automatic and unaccounted duty changes.
				return Eclipse.Mvc.MvcManager.Instance.GetController<Mvc.Model.HomeScreenModel>() as HomeScreenController;
			}
		}

		public Mvc.Model.HomeScreenModel HomeScreenModel
		{
			get { return HomeScreenController.Model; }
		}

		public TimelineController TimelineController
		{
			get { return Controller as TimelineController; }
		}

		private void TimelineController_AuditCompleted(object sender, Eclipse.Logbook.Application.Services.AuditEventArgs e)
		{
			// Audit completion is moved to the UI thread. The null check skips the update when no
			// timeline view has been created.
			Activity.RunOnUiThread(() =>
				{
					if (TimelineView != null)
				{ 
					TimelineView.AuditAsOfTime = e.AuditResults.AuditAsOf;
					TimelineView.AutoMovementDutyMoments = HomeScreenModel.AutoDutyChanges;
					TimelineView.UnassignedAutoMovementDutyMoments = HomeScreenModel.UnaccountedDutyChanges;
						TimelineView.HosRules = e.AuditResults.HosRules;
					TimelineView.RestForcasts = e.AuditResults.RestForcasts;
					TimelineView.HosViolations= e.AuditResults.HosViolations;
					TimelineView.FullRefresh();

					// The stored preference defaults to false, so the how-to appears unless the
					// user opted out or it has already been shown in this process.
					var doNotShow = LogbookDatabase.Get<bool>("Help", "TimelineHowToDontShowAgain", false);
					if (!HowToScreenHasShown && !doNotShow)
					{
						HomeActivity.NavigateTo<TimelineHowToFragment>((HomeActivity)Activity,
						                                               HomeActivity.TimelineHowToTag);
						HowToScreenHasShown = true;
					}
				}
				});
		}


	}


}
