/*
 * Asks the user for a reason for an edit, pre-filled with a default, and passes a non-blank answer
 * to a callback. ShowDialog marks IsShowing, stores the callback and the default, and shows the
 * dialog. OK rejects blank text with a toast and keeps the dialog open; otherwise it calls the
 * callback and dismisses. The dialog also dismisses itself on pause, and the Dismiss override
 * clears IsShowing on every close path.
 */
using System;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Content;
using Android.Util;
using Android.Support.V4.App;

namespace Eclipse.Logbook.Views.DialogFragments
{
	public class EditReasonDialogFragment : DialogFragmentBase
	{
		private Button					okButton;
		private Button					cancelButton;
		private EditText				ReasonEditView;
		/// <summary>
		/// The default text placed into the edit box when the view is created.
		/// </summary>
		private string					TheReason;		// the default reason to display
		private Action<string>			OkAction;

		public override View OnCreateView 	(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{	
			Dialog.Window.RequestFeature(WindowFeatures.NoTitle);

			var view = inflater.Inflate (Resource.Layout.EditReasonDialogLayout, container, true);

			okButton			= view.FindViewById<Button> (Resource.Id.btnok);
			okButton.Click 		+= OkButton_Click;

			cancelButton 		= view.FindViewById<Button> (Resource.Id.btncancel);
			cancelButton.Click 	+= CancelButton_Click;

			ReasonEditView		= view.FindViewById<EditText> (Resource.Id.editreason);
			ReasonEditView.Text = TheReason;

			return view;
		}

		public override void OnDestroyView ()
		{	
			if (cancelButton != null)
			{
				cancelButton.Click -= CancelButton_Click;
				cancelButton.Dispose ();
				cancelButton = null;
			}
			if (okButton != null)
			{
				okButton.Click 		-= OkButton_Click;
				okButton.Dispose ();
				okButton = null;
			}
			if (ReasonEditView != null)
			{
				ReasonEditView.Dispose ();
				ReasonEditView = null;
			}
			base.OnDestroyView ();
		}

		/*
		 *	Interface Mnethods
		 */

		/// <summary>
		/// shows the "edit reason" popup
		/// </summary>
		public void ShowDialog(FragmentManager	manager, string theReason, Action<string> okAction)
		{
			// Set before Show, so IsShowing is true as soon as ShowDialog returns, even before the
			// view is created.
			this.IsShowing = true;
			this.OkAction = okAction;
			TheReason = theReason;

			this.Show(manager, "editreason");
		}

		public bool IsShowing {
			get;
			set;
		}

		/*
		 *	Callback events
		 */

		void OkButton_Click (object sender, EventArgs e)
		{
			// Empty or whitespace-only text shows a toast and returns. Any other text is passed to
			// the callback untrimmed.
			if(string.IsNullOrWhiteSpace (ReasonEditView.Text))
			{
				Toast.MakeText (Activity.ApplicationContext, "A reason is required.", ToastLength.Long).Show ();

				return;
			}

			this.OkAction (ReasonEditView.Text);
			this.Dismiss();
		}
		void CancelButton_Click (object sender, EventArgs e)
		{
			this.Dismiss();
		}

		public override void OnPause ()
		{
			base.OnPause ();
			// Closing on pause means the dialog does not stay open while the screen is in the
			// background; Dismiss then also clears IsShowing.
			Dismiss ();
		}

		public override void Dismiss ()
		{
			base.Dismiss ();
			// Reset after every close path: OK, Cancel and pause all go through this override.
			IsShowing = false;
		}
	}
}
