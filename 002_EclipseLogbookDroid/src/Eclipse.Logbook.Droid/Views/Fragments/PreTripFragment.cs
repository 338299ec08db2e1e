/*
 * Shows the vehicle defects that are open as of now in a single-choice list. The driver can add a
 * defect, change the status of the selected one through dialog fragments, or finish the pre-trip
 * inspection as "SAFE" or "UNSAFE". The list is an ObservableCollection bound to an adapter, and
 * every Add or Remove on it raises CollectionChanged. The handler for that event saves the defect
 * to the database and adds it to the model's defect store, so the dialog callbacks only change the
 * collection and storage follows from it. SelectedDefect keeps the list index of the chosen row,
 * with -1 for none.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Android.Content;
using Android.OS;
using Android.Support.V4.App;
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

namespace Eclipse.Logbook.Views.Fragments
{
	public class PreTripFragment : Fragment
	{
		const string logCategory = "logbook.pretrip";

		/// <summary>
		/// Reloaded from the model each time OnCreateView runs; the CollectionChanged handler is
		/// attached to that new collection.
		/// </summary>
		private ObservableCollection<VehicleDefect> ActiveDefects; // eld db
		ListView ActiveDefectListView;        // regular list display (no query)

		/// <summary>
		/// -1 means no row is chosen; the repair click handler stops with a toast in that case.
		/// </summary>
		int _selectedDefect = -1;

		public HomeScreenController HomeScreenController
		{
			// Looked up from MvcManager on every access rather than cached, so the null checks in
			// the finish handlers see the current controller.
			get { return (HomeScreenController)MvcManager.Instance.GetController<HomeScreenModel>(); }
		}

		public HomeScreenModel HomeScreenModel => HomeScreenController.Model;

		public PreTripFragment()
		{
			// A retained fragment keeps its fields across activity re-creation, but OnCreateView
			// still runs again and rebuilds the list and handlers.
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
			var view = inflater.Inflate(Resource.Layout.fragment_pretrip, null);

			ActiveDefectListView = view.FindViewById<ListView>(Resource.Id.defectlist_preTrip); // display list control
			ActiveDefectListView.ChoiceMode = ChoiceMode.Single; // highlight selected one

			// Only the position is stored here; the setter enables the repair button.
			ActiveDefectListView.ItemClick += (sender, args) => { SelectedDefect = args.Position; }; // when selected set index to store dont open it 

			// Holds the defects active at this moment, and the adapter observes the same
			// collection, so Add and RemoveAt below update the rows.
			ActiveDefects = HomeScreenModel.VehicleDefects.ActiveDefects(CurrentTime.UtcNow); // get all current open defects from Db as of today
			ActiveDefectListView.Adapter = new ObservableCollectionAdapter<VehicleDefect>(Activity, Resource.Layout.vehicle_defect_list_item_view, ActiveDefects,
				(defect, theView) =>
				{
					var defectStatusLabel = theView.FindViewById<TextView>(Resource.Id.label_defect_description);
					defectStatusLabel.Text = defect.Description;
				});

			Button addDefectButton = view.FindViewById<Button>(Resource.Id.button_add_pretrip_defect);
			addDefectButton.Click += (sender, args) =>
			{
				var dialogFragment = new DialogFragments.DefectAddDialogFragment();
				dialogFragment.ShowDialog(Activity.SupportFragmentManager, string.Empty,
										  HomeScreenModel.DriverId, HomeScreenModel.TruckNumber,
										  CurrentTime.UtcNow,
										  (desc, driverId, truckNumber, time) =>  // get data from fragement child window and save to log
										  {
											  // Line breaks are removed so the description stays
											  // on one line. An entry made only of line breaks
											  // becomes empty and is dropped.
											  desc = desc.Replace(System.Environment.NewLine, "");
											  if (!string.IsNullOrWhiteSpace(desc))
											  {
												  // Adding raises CollectionChanged, which saves the
												  // new defect. The time is cut to whole seconds, e.g.
												  // 10:15:42.731 becomes 10:15:42.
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

			Button repairDefectButton = view.FindViewById<Button>(Resource.Id.button_repair_pretrip_defect);
			repairDefectButton.Enabled = false;
			repairDefectButton.Click += (sender, args) =>
			{
				if (SelectedDefect == -1)
				{
					Toast.MakeText(Activity.ApplicationContext, "Nothing Selected", ToastLength.Short).Show();
					return;
				}

				// The defect is captured before the dialog opens, so the callback edits this
				// object. The RemoveAt below reads SelectedDefect again when the callback runs.
				var defectToRemove = ActiveDefects[SelectedDefect];
				var dialogFragment = new DialogFragments.DefectRepairDialogFragment();
				// The same whole-second time is shown in the dialog and stamped on the defect.
				var timestamp = CurrentTime.UtcNow.Truncate(TimeSpan.FromSeconds(1));

				dialogFragment.ShowDialog(Activity.SupportFragmentManager,
					defectToRemove,
					timestamp,
					  (VehicleDefectStatus newStatus) =>  // get data from fragement child window and save to log
					  {
						  defectToRemove.TimestampUtc = timestamp; // repaired or added as of now
						  defectToRemove.CommittedUtc = null; // not committed
						  defectToRemove.Status = newStatus;  // what was the new status
						  defectToRemove.ReportingDriverId = HomeScreenModel.DriverId; // sign it

						  // Changing fields does not raise CollectionChanged. Only removing the
						  // defect from the list, for any status other than RepairNeeded, reaches
						  // the save in the handler.
						  if (defectToRemove.Status != VehicleDefectStatus.RepairNeeded)
						  {
							  ActiveDefects.RemoveAt(SelectedDefect);
							  // After the removal, the button is turned off when the list reports
							  // no selected item.
							  if (ActiveDefectListView.SelectedItem == null)
							  {
								  Button repairButton = view.FindViewById<Button>(Resource.Id.button_repair_pretrip_defect);
								  repairButton.Enabled = false;
							  }
						  }
					  });
			};

			Button iPassedButton = view.FindViewById<Button>(Resource.Id.button_iInspected);
			iPassedButton.Click += (sender, args) =>
			{
				if (HomeScreenController == null)
				{
					return;
				}
				HomeScreenController.FinishPreTripInspection("SAFE"); // accepts PRE, adds in driver signature and INIT DVIR
				HomeActivity.NavigateTo<CurrentStatusFragment>(
					(HomeActivity)Activity,
					HomeActivity.CurrentStatusTag,
					Array.Empty<KeyValuePair<string, string>>());
			};

			Button iFailedButton = view.FindViewById<Button>(Resource.Id.button_iFailed);
			iFailedButton.Click += (sender, args) =>
			{
				if (HomeScreenController == null)
				{
					return;
				}
				HomeScreenController.FinishPreTripInspection("UNSAFE"); // accepts PRE, adds in driver signature and INIT DVIR
				HomeActivity.NavigateTo<CurrentStatusFragment>(
					(HomeActivity)Activity,
					HomeActivity.CurrentStatusTag,
					Array.Empty<KeyValuePair<string, string>>());
			};

			// Attached after the initial load, so filling the collection from the model does not
			// save anything back.
			ActiveDefects.CollectionChanged += ActiveDefects_CollectionChanged; // listen for changes in list to send to Db (add or remove)

			return view;
		}


		public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
		{
		}

		/// <summary>
		/// The setter finds the button through the fragment's View, so it works only after
		/// OnCreateView has returned a view.
		/// </summary>
		private int SelectedDefect
		{
			get => _selectedDefect;
			set
			{
				_selectedDefect = value;

				// repair button
				Button repairButton = View.FindViewById<Button>(Resource.Id.button_repair_pretrip_defect);
				repairButton.Enabled = !(_selectedDefect == -1);
				repairButton.Dispose();
			}
		}

		/// <summary>
		/// For Add the new items are processed, and for Remove the old ones. Replace, Move and
		/// Reset leave updated null and return without saving.
		/// </summary>
		private void ActiveDefects_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			IList updated = null;
			if (e.Action == NotifyCollectionChangedAction.Add) updated = e.NewItems;
			if (e.Action == NotifyCollectionChangedAction.Remove) updated = e.OldItems;

			if (updated == null) return;

			foreach (var item in updated)
			{
				// Items that are not a VehicleDefect are logged and skipped, and the loop goes on.
				var vehDefect = item as VehicleDefect;
				if (vehDefect == null)
				{
					AppHelperBase.Logger.Debug(logCategory, $"Add/Remove Defect: ITEM WAS NULL");
					continue;
				}

				AppHelperBase.Logger.Debug(logCategory, $"Add: {vehDefect.Description} time: {vehDefect.TimestampUtc} Status: {vehDefect.Status}");
				LogbookDatabase.SaveVehicleDefect(vehDefect); // save it to the database

				// The removed or added defect, with its new status, goes into the model's store as
				// well as the database.
				HomeScreenModel.VehicleDefects.Add(vehDefect); // added it back to the list
			}
		}
	}
}
