using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V4.App;
using Android.Util;
using Android.Views;
using Android.Widget;
using Eclipse.Logbook.Application;
using Eclipse.Logbook.Application.Controller;
using Eclipse.Logbook.Data;
using Eclipse.Logbook.Mvc.Model;
using Eclipse.Logbook.Shared.Utility;
using Eclipse.Logbook.Types;
using Eclipse.Logbook.Views.Activities;
using Eclipse.Logbook.Views.ListAdapters;
using Eclipse.Mvc;
using Exception = System.Exception;
using Fragment = Android.Support.V4.App.Fragment;
using Math = System.Math;

namespace Eclipse.Logbook.Views.Fragments
{
	/// <summary>
	/// Lists the open vehicle defects for the post-trip inspection. In enforcement mode the screen
	/// is read-only, and arrows step through earlier post-trip settings.
	/// </summary>
	public class PostTripFragment : Fragment
	{
		const string logCategory = "logbook.posttrip";

		private ObservableCollection<VehicleDefect> ActiveDefects; // eld db
		ListView ActiveDefectListView;        // add the existing PRE trips and allow listing

		/// <summary>
		/// -1 means no row is selected. The repair button stays disabled while the value is -1.
		/// </summary>
		int _selectedDefect = -1;

		public HomeScreenController HomeScreenController
		{
			get { return (HomeScreenController)MvcManager.Instance.GetController<HomeScreenModel>(); }
		}

		public HomeScreenModel HomeScreenModel => HomeScreenController.Model;

		LinearLayout NavigateLayout; // the arrows to move a thru previous post trip
		TableLayout CheckOffListTable; // the check off defects table

		TextView MainButtonHeading; // make large in eLog


		public PostTripFragment()
		{
			// The fragment instance is kept across configuration changes, but its views are
			// rebuilt in OnCreateView each time.
			RetainInstance = true;
		}

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}


		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			base.OnCreateView(inflater, container, savedInstanceState);
			var view = inflater.Inflate(Resource.Layout.fragment_posttrip, null);

			ActiveDefectListView = view.FindViewById<ListView>(Resource.Id.defectlist_postTrip);   // define what data to display 
			ActiveDefectListView.ChoiceMode = ChoiceMode.Single; // highlight what selected

			ActiveDefectListView.ItemClick += (sender, args) =>
			{
				SelectedDefect = args.Position;
			};

			MainButtonHeading = view.FindViewById<TextView>(Resource.Id.label_defects_count);

			// Puts the timeline on its last setting before the current report is shown, so the
			// prior and next arrows start from there.
			HomeScreenModel.PostTripSettingsTimeline.LastSetting();

			// This must run before ActiveDefects gets its CollectionChanged handler further down,
			// because this call is what assigns ActiveDefects.
			ShowDefectsAsOf(CurrentTime.UtcNow, 0, true);

			Button addDefectButton = view.FindViewById<Button>(Resource.Id.button_add_defect);
			addDefectButton.Click += (sender, args) =>
			{
				var dialogFragment = new DialogFragments.DefectAddDialogFragment();
				dialogFragment.ShowDialog(Activity.SupportFragmentManager,
					string.Empty,
					HomeScreenModel.DriverId,
					HomeScreenModel.TruckNumber,
					CurrentTime.UtcNow,
					  (desc, driverId, truckNumber, time) =>  // get data from fragement child window and save to log
					  {
						  // Newlines are removed so the description shows on one line. Empty or
						  // whitespace-only input adds nothing.
						  desc = desc.Replace(System.Environment.NewLine, "");
						  if (!string.IsNullOrWhiteSpace(desc))
						  {
							  // Adding to ActiveDefects raises CollectionChanged, and the handler
							  // saves the new defect to the database.
							  ActiveDefects.Add(new VehicleDefect
							  {
								  Description = desc,
								  TimestampUtc = time.Truncate(TimeSpan.FromSeconds(1)),
								  ReportingDriverId = driverId,
								  VehicleNumber = truckNumber,
								  Status = VehicleDefectStatus.RepairNeeded
							  });
						  }
					  });
			};

			Button repairDefectButton = view.FindViewById<Button>(Resource.Id.button_repair_defect);
			// Disabled until a row is picked. The SelectedDefect setter turns it on and off after
			// that.
			repairDefectButton.Enabled = false;
			repairDefectButton.Click += (sender, args) =>
			{
				if (SelectedDefect == -1)
				{
					Toast.MakeText(Activity.ApplicationContext, "Nothing Selected", ToastLength.Short).Show();
					return;
				}

				// The defect object is captured now, so the dialog callback edits this same
				// instance. SelectedDefect is read again when the callback removes the row.
				var defectToRemove = ActiveDefects[SelectedDefect];
				var dialogFragment = new DialogFragments.DefectRepairDialogFragment();
				// One timestamp is shared by the dialog and the record saved from its result.
				var timestamp = CurrentTime.UtcNow.Truncate(TimeSpan.FromSeconds(1));

				dialogFragment.ShowDialog(Activity.SupportFragmentManager,
					defectToRemove,
					timestamp,
					  (VehicleDefectStatus newStatus) =>  // get data from fragement child window and save to log
					  {
						  defectToRemove.TimestampUtc = timestamp; // repaired or added as of timestamp
						  defectToRemove.CommittedUtc = null; // not committed
						  defectToRemove.Status = newStatus;  // what was the new status
						  defectToRemove.ReportingDriverId = HomeScreenModel.DriverId; // sign it

						  // Only a status other than RepairNeeded takes the defect off the list.
						  // RemoveAt raises CollectionChanged, and the handler saves the defect
						  // with its new status.
						  if (defectToRemove.Status != VehicleDefectStatus.RepairNeeded)
						  {
							  ActiveDefects.RemoveAt(SelectedDefect);  // if it was repaired remove it since its no longer current and open
							  // After a removal, the repair button is turned off when the list
							  // reports no selected item.
							  if (ActiveDefectListView.SelectedItem == null)
							  {
								  Button repairButton = view.FindViewById<Button>(Resource.Id.button_repair_defect);
								  repairButton.Enabled = false;
							  }
						  }
					  });
			};

			Button finishInspectionButton = view.FindViewById<Button>(Resource.Id.next_button_posttrip);
			finishInspectionButton.Click += (sender, args) =>
			{
				// Without a controller nothing is finished and the screen stays put.
				if (HomeScreenController == null)
				{
					return;
				}
				HomeScreenController.FinishPostTripInspection(); // accepts PRE, adds in driver signature and INIT DVIR
				HomeActivity.NavigateTo<CurrentStatusFragment>(
					(HomeActivity)Activity,
					HomeActivity.CurrentStatusTag,
					Array.Empty<KeyValuePair<string, string>>());
			};

			// eld only
			ImageView priorInspection = view.FindViewById<ImageView>(Resource.Id.postTrip_priorInspection);
			priorInspection.Click += (sender, args) =>
			{
				// Moves back only when an earlier setting exists. The arrow image then shows
				// whether another step back is possible.
				if (HomeScreenModel.PostTripSettingsTimeline.HasPriorSetting)
				{
					// move back one pres trip
					var nextPostTrip = HomeScreenModel.PostTripSettingsTimeline.PriorSetting();
					ShowDefectsAsOf(nextPostTrip.TimestampUtc, nextPostTrip.DriverGlobalId);
				}

				if (HomeScreenModel.PostTripSettingsTimeline.HasPriorSetting) // if not top display
				{
					priorInspection.SetImageResource(Resource.Drawable.left_on);  // show off or on
				}
				else
				{
					priorInspection.SetImageResource(Resource.Drawable.left_off);  // show off or on
				}
			};

			ImageView nextInspection = view.FindViewById<ImageView>(Resource.Id.postTrip_nextInspection);
			nextInspection.Click += (sender, args) =>
			{
				// With no later setting, the view returns to the live report, which passes driver
				// id 0 so no name is appended.
				if (HomeScreenModel.PostTripSettingsTimeline.HasNextSetting)
				{

					// move down one pres trip top
					var nextPostTrip = HomeScreenModel.PostTripSettingsTimeline.NextSetting();
					ShowDefectsAsOf(nextPostTrip.TimestampUtc, nextPostTrip.DriverGlobalId);
					nextInspection.SetImageResource(Resource.Drawable.right_on);
				}
				else
				{
					// back to the current report
					ShowDefectsAsOf(CurrentTime.UtcNow, 0, true);
					nextInspection.SetImageResource(Resource.Drawable.right_off);
				}
			};


			NavigateLayout = view.FindViewById<LinearLayout>(Resource.Id.layout_navigate_posttrip);
			CheckOffListTable = view.FindViewById<TableLayout>(Resource.Id.checkOffList_Table);
			// ELD logic show prior post trip + auth signatures
			if (HomeScreenController.IsEnforcementMode())  // eld only - hide buttons
			{
				// Enforcement mode is view-only: the navigation arrows appear, and the add, repair
				// and finish controls and the check-off table are hidden.
				NavigateLayout.Visibility = ViewStates.Visible; // arrows
				addDefectButton.Visibility = ViewStates.Gone;  // no add/repair
				repairDefectButton.Visibility = ViewStates.Gone;
				finishInspectionButton.Visibility = ViewStates.Gone;
				CheckOffListTable.Visibility = ViewStates.Gone;
			}
			else
			{
				NavigateLayout.Visibility = ViewStates.Gone;
			}

			// Subscribed last, so filling the list at load time causes no saves. Only adds and
			// removes made after this point are written.
			ActiveDefects.CollectionChanged += ActiveDefects_CollectionChanged; // listen for changes in list to send to Db (add or remove)

			return view;
		}


		// wrapper for the database sql query and view setter
		private void ShowDefectsAsOf(DateTime timestamp, int globalDriverId, bool now = false)
		{
			// Each call replaces ActiveDefects with the result of a new query and binds a new
			// adapter to it.
			ActiveDefects = HomeScreenModel.VehicleDefects.ActiveDefects(timestamp);

			ActiveDefectListView.Adapter = new ObservableCollectionAdapter<VehicleDefect>(
					Activity,
					Resource.Layout.vehicle_defect_list_item_view,
					ActiveDefects,
					(defect, theView) =>
					{
						var defectStatusLabel = theView.FindViewById<TextView>(Resource.Id.label_defect_description);
						defectStatusLabel.Text = defect.Description;
					});

			// only show when in eld inspection and show driver info
			if (HomeScreenController.IsEnforcementMode())
			{
				// "now" selects the live-report heading, otherwise the certified heading. The time
				// prints as month/day/year with 24-hour time.
				if (now)
				{
					MainButtonHeading.Text = $"Current report as of {timestamp:M/d/yyyy HH:mm:ss}";
				}
				else
				{
					MainButtonHeading.Text = $"Certified on {timestamp:M/d/yyyy HH:mm:ss}";
				}

				// A driver id of 0 means no driver, so no "by" name is added.
				if (globalDriverId != 0)
				{
					var driverName = HomeScreenController.GetDriverNameFromId(globalDriverId);
					MainButtonHeading.Text += " by " + driverName;
				}
			}
		}


		public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
		{
		}


		/// <summary>
		/// Uses the fragment's View, so it works only after OnCreateView has returned a layout.
		/// </summary>
		private int SelectedDefect
		{
			get => _selectedDefect;
			set
			{
				_selectedDefect = value;

				// repair button
				Button repairButton = View.FindViewById<Button>(Resource.Id.button_repair_defect);
				repairButton.Enabled = !(_selectedDefect == -1);
				repairButton.Dispose();
			}
		}

		/// <summary>
		/// Add and Remove both persist the affected defects, and removed ones are saved with their
		/// changed status. Other collection actions are ignored, and null items are logged and
		/// skipped.
		/// </summary>
		private void ActiveDefects_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			IList updated = null;
			if (e.Action == NotifyCollectionChangedAction.Add) updated = e.NewItems;
			else if (e.Action == NotifyCollectionChangedAction.Remove) updated = e.OldItems;

			if (updated == null) return;

			foreach (var item in updated)
			{
				var vehDefect = item as VehicleDefect;

				if (vehDefect == null)
				{
					AppHelperBase.Logger.Debug(logCategory, $"Add/Remove Defect: ITEM WAS NULL");
					continue;
				}
				AppHelperBase.Logger.Debug(logCategory, $"Add: {vehDefect.Description} time: {vehDefect.TimestampUtc} Status: {vehDefect.Status}");

				// save to log
				LogbookDatabase.SaveVehicleDefect(vehDefect);

				//we added/removed a vehicledefect (was deleted) also then update change on UI 
				HomeScreenModel.VehicleDefects.Add(vehDefect);
			}
		}
	}
}
