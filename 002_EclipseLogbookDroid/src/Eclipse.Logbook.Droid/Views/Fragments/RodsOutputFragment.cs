/*
 * Lists the FMCSA events of one day from the current log range. OnCreateView generates a document
 * for the whole range held in the shared work item "CurrentLogRange". It then keeps only the
 * events that fall within the chosen local day and hands them to FmcsaEventAdapter. The day comes
 * from the "date" argument or defaults to today.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Eclipse.Logbook.Application;
using Eclipse.Logbook.Core.FmcsaTranslator.Events;
using Eclipse.Logbook.Core.FmcsaTranslator.Output;
using Eclipse.Logbook.Mvc.Model;
using Eclipse.Logbook.Platform.Application.Controller;
using Eclipse.Logbook.Views.ListAdapters;
using Eclipse.Logbook.Types;
using OpenNETCF.IoC;
using RodsOutputController = Eclipse.Logbook.Platform.Application.Controller.RodsOutputController;

namespace Eclipse.Logbook.Views.Fragments
{
	public class RodsOutputFragment : MvcFragmentView<RodsOutputModel>
	{
        /// <summary>
        /// Looked up from the MvcManager singleton on every access rather than cached.
        /// </summary>
        private RodsOutputController RodsOutputController => (RodsOutputController) Eclipse.Mvc.MvcManager.Instance.GetController<RodsOutputModel>();
		public Eclipse.Logbook.Application.Controller.HomeScreenController HomeScreenController => (Eclipse.Logbook.Application.Controller.HomeScreenController) Eclipse.Mvc.MvcManager.Instance.GetController<HomeScreenModel>();
		public HomeScreenModel HomeScreenModel => HomeScreenController.Model;

        private const string logTag = "logbook.rodsoutput";

		public RodsOutputFragment()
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
			View rootView = inflater.Inflate(Resource.Layout.rods_output,
				null);

			Activity.RequestedOrientation = Android.Content.PM.ScreenOrientation.Sensor;

            HomeScreenController.IsEnforcementMode();
                    
            Bundle args = Arguments;
			// The fallback is today's date formatted as a string and later reparsed with
			// DateTime.Parse under the current culture, so a supplied "date" must be in a form
			// that Parse accepts.
			string dateStr = System.DateTime.Today.ToString();
			if (args != null && args.ContainsKey("date"))
			{
				dateStr = args.GetString("date");
			}

            ListView lst = rootView.FindViewById<ListView>(Resource.Id.RODSOutputListView);
            var range = RootWorkItem.Instance.Items.Get<DateRange>("CurrentLogRange");
				
            // Both ends of the range are converted from UTC to local time in the range's own
            // timezone before the document is generated.
            FmcsaDocument doc = RodsOutputController.GenerateFmcsaDocument(
			                                 CurrentTime.UtcToLocal(range.From, range.Timezone), 
			                                 CurrentTime.UtcToLocal(range.To, range.Timezone));
	
            // Half-open day window: it runs from local midnight of the date up to the next
            // midnight, each converted to UTC in the range's timezone. For a timezone five hours
            // behind UTC, events from 05:00 UTC up to but not including 05:00 UTC the following
            // day are kept.
            lst.Adapter = new FmcsaEventAdapter(Activity, doc.Events.Where((FmcsaEvent each) => each.RecordTimestamp >= CurrentTime.LocalToUtc(DateTime.Parse(dateStr), range.Timezone) && each.RecordTimestamp < CurrentTime.LocalToUtc(DateTime.Parse(dateStr).AddDays(1), range.Timezone)).ToList());
            return rootView;
		}

		private void NavigateOut()
		{
		}

		public override void OnDestroyView()
		{
			base.OnDestroyView();
		}

		public override void OnResume()
		{
			base.OnResume();
		}

		public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
		{
		}

		public override void OnViewStateRestored(Bundle savedInstanceState)
		{
			base.OnViewStateRestored(savedInstanceState);
		}

    }
}
