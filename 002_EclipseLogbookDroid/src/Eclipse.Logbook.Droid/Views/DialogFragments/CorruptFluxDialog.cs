/*
 * Shows a full-screen dialog with two choices. Fix passes the stored truck number to the callback
 * given to ShowDialog and closes the dialog. Exit kills the app's own process.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using Eclipse.Plugin.Network;

namespace Eclipse.Logbook.Views.DialogFragments
{
	public class CorruptFluxDialog : DialogFragmentBase
	{
		private Action<string> fix;
		private Button fixButton;
		private Button exitButton;

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
		}


		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			Dialog.Window.RequestFeature (WindowFeatures.NoTitle);
			var view = inflater.Inflate(Resource.Layout.CorruptFluxDialog, container, true);

			fixButton = view.FindViewById<Button>(Resource.Id.capturecorruptFluxFixButton); 
			fixButton.Click -= FixButton_Click;
			fixButton.Click += FixButton_Click;

			exitButton = view.FindViewById<Button>(Resource.Id.corruptFluxExitButton);
			exitButton.Click -= ExitButton_Click;
			exitButton.Click += ExitButton_Click;

			return view;
		}

		public override void OnResume()
		{
            Dialog.Window.SetLayout(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
			base.OnResume();
		}

		void ExitButton_Click (object sender, EventArgs e)
		{
			// Ends the whole process, not just the dialog or its activity.
			Android.OS.Process.KillProcess(Android.OS.Process.MyPid());
		}

		void FixButton_Click(object sender, EventArgs e)
		{
			fix(TruckNumber);
			Dismiss();
		}

		private string TruckNumber { get; set; }

		public void ShowDialog(Android.Support.V4.App.FragmentManager manager, string truckNumber, Action<string> fixAction)
		{
			// The callback stored here, together with TruckNumber, is what FixButton_Click later
			// invokes.
			fix = fixAction;
			Show(manager, "addDefect");
			TruckNumber = truckNumber; 
		}
	}
}
