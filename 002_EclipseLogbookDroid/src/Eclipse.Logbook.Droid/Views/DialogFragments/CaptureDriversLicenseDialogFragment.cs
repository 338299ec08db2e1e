/*
 * Shows a dialog that collects a driver's license state or province and a license number, then
 * hands both to a callback on Save. ShowDialog must run first, because it stores the callback and
 * sets IsShowing before the fragment is shown. OnCreateView binds the spinner and buttons. Save,
 * Cancel and pausing all end in Dismiss, which clears IsShowing.
 */
using System;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using Eclipse.Logbook.Types;

namespace Eclipse.Logbook.Views.DialogFragments
{
	public class CaptureDriversLicenseDialogFragment : DialogFragmentBase
	{
		private Button SaveButton;
		private Button CancelButton;
		private EditText DriversLicenseNumber;
		private Spinner DriversLicenseState;
		private Action<string,string> SaveAction;
		private View TheView;

		public override View OnCreateView (LayoutInflater inflater, ViewGroup container,
		                                   Bundle savedInstanceState)
		{
			Dialog.Window.RequestFeature (WindowFeatures.NoTitle);
			var view = inflater.Inflate(Resource.Layout.CaptureDriversLicenseDialog, container, true);
			TheView = view;

			DriversLicenseState = view.FindViewById<Spinner>(Resource.Id.driversLicenseState);
			// Spinner positions follow the order of StatesAndProvinces.AllNorthAmerica, and
			// SaveButton_Click relies on that order when it maps SelectedItemPosition back through
			// ValueOf.
			DriversLicenseState.Adapter = new ArrayAdapter(Activity.ApplicationContext, Resource.Layout.SpinnerDutyRules, StatesAndProvinces.AllNorthAmerica);

			DriversLicenseNumber = view.FindViewById<EditText>(Resource.Id.driverLicenseNumber);

			SaveButton = view.FindViewById<Button> (Resource.Id.driverLicenseSaveButton);
			SaveButton.Click += SaveButton_Click;

			CancelButton = view.FindViewById<Button> (Resource.Id.driverLicenseCancelButton);
			CancelButton.Click += CancelButton_Click;
			return view;
		}

		/// <summary>
		/// Detaches each handler before disposing its button. The null checks let this run even if
		/// the view was never created.
		/// </summary>
		public override void OnDestroyView ()
		{
			if (CancelButton != null)
			{
				CancelButton.Click -= CancelButton_Click;
				CancelButton.Dispose();
				CancelButton = null;
			}

			if (SaveButton != null)
			{
				SaveButton.Click -= SaveButton_Click;
				SaveButton.Dispose();
				SaveButton = null;
			}
			base.OnDestroyView ();
		}

		public void ShowDialog(FragmentManager manager, Action<string,string> saveAction)
		{
			IsShowing = true;
			SaveAction = saveAction;
			Show (manager, "captureDriversLicense");
		}

		public bool IsShowing
		{
			get;
			set;
		}


		void SaveButton_Click (object sender, EventArgs e)
		{
			// Maps the selected index back to its entry and passes its abbreviation with the raw
			// typed text. The number is not checked here, so an empty string reaches the callback
			// as-is.
			var state = StatesAndProvinces.ValueOf(DriversLicenseState.SelectedItemPosition);
			SaveAction(state.Abbreviation, DriversLicenseNumber.Text);
			Dismiss ();
		}

		void CancelButton_Click (object sender, EventArgs e)
		{
			Dismiss ();
		}

		/// <summary>
		/// Pausing always dismisses, so the dialog does not come back on resume. The caller must
		/// call ShowDialog again.
		/// </summary>
		public override void OnPause ()
		{
			base.OnPause ();
			Dismiss ();
		}

		public override void Dismiss ()
		{
			base.Dismiss ();
			IsShowing = false;
		}
	}
}
