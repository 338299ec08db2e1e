/*
 * Shows a single-choice list of five timeline button groups and reports the picked group's name to
 * an action supplied by the caller. ShowDialog shows the dialog and stores the action.
 * OnCreateView fills the list and wires item taps, and a tap records the name, calls the action
 * and dismisses.
 */
using System;
using System.Collections.Generic;
using System.Timers;
using Android.App;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Graphics.Drawables.Shapes;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Util;
using Android.Views;
using Android.Widget;
using Eclipse.Logbook.Application;
using Eclipse.Logbook.Application.Controller;
using Eclipse.Logbook.Application.Models;
using Eclipse.Logbook.Mvc.Model;
using Eclipse.Logbook.Types;
using Eclipse.Logbook.Views.ListAdapters;
using Eclipse.Logbook.Views.UiControls;
using Eclipse.Logbook.Views.UiControls.ListAdapters;
using Eclipse.Mvc;
using FragmentManager = Android.Support.V4.App.FragmentManager;

namespace Eclipse.Logbook.Views.DialogFragments
{
    public class SelectTimelineButtonsFragment : DialogFragmentBase
    {
        public List<ListItemValue> ButtonNames;
        public string SelectedButtonName;
        /// <summary>
        /// Starts as a no-op, so a tap before ShowDialog assigns a real action simply does nothing.
        /// </summary>
        Action<string> SelectionChanged = s => { };

        public SelectTimelineButtonsFragment()
        {
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);

            // Rebuilt on every view creation, so the list holds these five entries in this order
            // each time; list positions index into it directly.
            ButtonNames = new List<ListItemValue>() {
                new ListItemValue ("Navigation", "All", "Move to the next duty change", Resource.Drawable.backwardsarrow, true, Resource.Drawable.forwardarrow),
                new ListItemValue ("Edit Time", "All", "Move a duty change by one minute", Resource.Drawable.backwardsarrow, true, Resource.Drawable.forwardarrow),
                new ListItemValue ("Edit Status", "All", "Change the duty status up or down", Resource.Drawable.uparrow, true, Resource.Drawable.downarrow),
                new ListItemValue ("Select More", "All", "Select more duty changes", Resource.Drawable.checkeddeselected, true, Resource.Drawable.deselected),
                new ListItemValue ("Undo/Redo", "All", "Undo or redo duty changes", Resource.Drawable.undo, true, Resource.Drawable.redo)
            };

            View rootview = inflater.Inflate(Resource.Layout.select_timeline_buttons_popup, container, true);
            var listview = rootview.FindViewById<ListView>(Resource.Id.select_timeline_buttons_list);
            listview.ChoiceMode = ChoiceMode.Single;
            listview.ItemClick += (sender, args) => {

                // For example, tapping the third row sets SelectedButtonName to the Name of the
                // "Edit Status" entry, then the action runs and the dialog closes.
                SelectedButtonName = this.ButtonNames[args.Position].Name;
                SelectionChanged(SelectedButtonName);
                Dismiss();
            };
            listview.Adapter = new FancyListAdapter<ListItemValue>(Activity, ButtonNames);
            return rootview;
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        /// <summary>
        /// Looked up through MvcManager by model type on each access instead of being cached.
        /// </summary>
        public HomeScreenController HomeScreenController
        {
            get { return (HomeScreenController)MvcManager.Instance.GetController<HomeScreenModel>(); }
        }

        public HomeScreenModel HomeScreenModel
        {
            get { return HomeScreenController.Model; }
        }

        /// <summary>
        /// The action is assigned after Show, which only queues the dialog transaction, so it is in
        /// place by the time a row can be tapped.
        /// </summary>
        public void ShowDialog(FragmentManager manager, Action<string> selectionChangedAction)
        {
            Show(manager, "timelineButtons");
            SelectionChanged = selectionChangedAction;
        }
    }
}
