/*
 * Lists the supporting documents for one day of the current log range. Picking a day in the
 * spinner asks the controller for that day's documents, keeps them in TheList and binds them to
 * the list view. Tapping an item opens the editor with that document's id, and Add opens it with a
 * new Guid, which the editor treats as a new document. Both pass the spinner position as
 * "datepos", and the editor returns it, so the same day is reselected when this screen is created
 * again.
 */
using Android.Locations;
using Android.OS;
using Android.Widget;
using Eclipse.Logbook.Application;
using Eclipse.Logbook.Application.Controller;
using Eclipse.Logbook.Mvc.Model;
using Eclipse.Logbook.Platform.Application.Controller;
using Eclipse.Logbook.Platform.Mvc.Model;
using Eclipse.Logbook.Shared.Validation.Types;
using Eclipse.Logbook.Types;
using Eclipse.Logbook.Views.Activities;
using Eclipse.Logbook.Views.ListAdapters;
using Eclipse.Mvc;
using OpenNETCF.IoC;
using System;
using System.Collections.Generic;
using Android.Views;

namespace Eclipse.Logbook.Views.Fragments
{
    public class SupportingDocListFragment : MvcFragmentView<SupportingDocListModel>
    {
        /// <summary>
        /// Keeps the inflated view for the selection handler. This field hides the fragment's own
        /// View property.
        /// </summary>
        private global::Android.Views.View View;
        private Spinner DateSpinner;
        private Button AddNewButton;
        private ListView SupportingDocList;

        /// <summary>
        /// Filled only by the date selection handler. Item clicks index into it, so it must be the
        /// same list the adapter was built from.
        /// </summary>
        private List<SupportingDocument> TheList;

        private SupportingDocListController SupportingDocListController { get { return (SupportingDocListController)Eclipse.Mvc.MvcManager.Instance.GetController<SupportingDocListModel>(); } }
        private HomeScreenController homeScreenController { get { return (HomeScreenController)Eclipse.Mvc.MvcManager.Instance.GetController<HomeScreenModel>(); } }
        private HomeScreenModel homeScreenModel { get { return homeScreenController.Model; } }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override void Initialize(Dictionary<string, object> parameters)
        {
            base.Initialize(parameters);
        }

        public override global::Android.Views.View OnCreateView(global::Android.Views.LayoutInflater inflater, global::Android.Views.ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var view = inflater.Inflate(Resource.Layout.supportingdocslist, null);
            View = view;

            Activity.RequestedOrientation = global::Android.Content.PM.ScreenOrientation.Portrait;

            SupportingDocList = view.FindViewById<ListView>(Resource.Id.sdl_listview);
            SupportingDocList.ItemClick += delegate (Object sender, AdapterView.ItemClickEventArgs args)
            {
                var supportingDocument = TheList[args.Position];
                HomeActivity.NavigateTo<SupportingDocFragment>((HomeActivity)Activity, HomeActivity.SupportingDocTag,
                    new KeyValuePair<string, string>("id", supportingDocument.Id.ToString()),
                    new KeyValuePair<string, string>("datepos", DateSpinner.SelectedItemPosition.ToString()));
            };

            DateSpinner = view.FindViewById<Spinner>(Resource.Id.sdl_datespinner);
            var currentLogRange = (DateRange)RootWorkItem.Items["CurrentLogRange"];
            var days = currentLogRange.ToStringList(false);
            var spinnerAdapter = new ArrayAdapter<string>(Activity.ApplicationContext, Resource.Layout.simple_spinner_item, days);
            DateSpinner.Adapter = spinnerAdapter;
            DateSpinner.ItemSelected += delegate (object sender, AdapterView.ItemSelectedEventArgs args)
            {
                // The days list and the spinner adapter share indexes, so the position maps
                // straight to the day string, which is parsed back into a date.
                var date = days[args.Position];
                TheList = GetSupportingDocumentsForDay(DateTime.Parse(date));
                SupportingDocList = View.FindViewById<ListView>(Resource.Id.sdl_listview);
                SupportingDocList.Adapter = new SupportingDocumentAdapter(Activity, TheList);
            };

            AddNewButton = view.FindViewById<Button>(Resource.Id.sdl_addbutton);
            if (homeScreenController.IsEnforcementMode())
            {
                AddNewButton.Visibility = ViewStates.Gone;
            }
            
            AddNewButton.Click += delegate (object sender, EventArgs args)
            {
                // A fresh Guid has no stored document, so the editor starts a new one with that
                // Id.
                HomeActivity.NavigateTo<SupportingDocFragment>((HomeActivity)Activity, HomeActivity.SupportingDocTag,
                    new KeyValuePair<string, string>("id", Guid.NewGuid().ToString()),
                    new KeyValuePair<string, string>("datepos", DateSpinner.SelectedItemPosition.ToString()));
            };

            var arguments = Arguments;
            // The day selected here is the one whose documents the ItemSelected handler loads into
            // the list.
            if (arguments != null && arguments.ContainsKey("datepos"))
            {
                var pos = int.Parse(arguments.GetString("datepos"));
                DateSpinner.SetSelection(pos);
            }

            return view;
        }

        private List<SupportingDocument> GetSupportingDocumentsForDay(DateTime day)
        {
            return SupportingDocListController.GetSupportingDocumentsForDay(day);
        }
    }
}
