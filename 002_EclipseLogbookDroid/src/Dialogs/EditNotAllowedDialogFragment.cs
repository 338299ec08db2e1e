/*
 * Shows a modal telling the user an edit is not allowed, with the earliest allowed edit time
 * filled into the reason text. ShowDialog records the timestamp in a field and in the fragment's
 * Arguments bundle, then shows the dialog. OnCreateView reads the timestamp back from Arguments,
 * inflates the layout, and replaces the %TIMESTAMP% placeholder in the layout's reason text with a
 * short formatted time. The close button only dismisses, and OnDestroyView unhooks and disposes
 * the views.
 */
using System;
using Eclipse.Logbook.Types;
using Eclipse.Logbook.Types.Utility;

using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Content;
using Android.Util;
using Android.Support.V4.App;

namespace Eclipse.Logbook.Views.DialogFragments
{
	public class EditNotAllowedDialogFragment : DialogFragmentBase
	{
		private Button					closeButton;
		private TextView				reasonView;
		private string					originalReason;
		private DateTime				EarliestTimestamp;

		public override View OnCreateView 	(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			Dialog.Window.RequestFeature (WindowFeatures.NoTitle);

			var view = inflater.Inflate (Resource.Layout.EditNotAllowedDialogLayout, container, true);

			closeButton		= view.FindViewById<Button> (Resource.Id.btnClose);
			closeButton.Click += CloseButton_Click;

			// Arguments survive fragment recreation, so this restores the time even when the field
			// has been reset. Without the key, the field keeps its default DateTime, and that
			// value is what gets formatted.
			if (Arguments != null && Arguments.ContainsKey ("earliestTimestamp"))
				EarliestTimestamp = DateTime.FromBinary (Arguments.GetLong ("earliestTimestamp"));

			reasonView		= view.FindViewById<TextView> (Resource.Id.tvReason);
			originalReason	= reasonView.Text;
			reasonView.Text = originalReason.Replace("%TIMESTAMP%", BriefTimeFormats.ToDateTimeInLast12Months(EarliestTimestamp));

			return view;
		}
		public override void OnDestroyView ()
		{
			if (closeButton != null)
			{
				closeButton.Click -= CloseButton_Click;
				closeButton.Dispose ();
				closeButton = null;
			}
			if(reasonView != null)
			{
				reasonView.Dispose ();
				reasonView = null;
			}
			base.OnDestroyView ();

		}

		/*
		 *	Interface Methods
		 */

		/// <summary>
		/// shows the "Edit is not allowed" popup
		/// </summary>
		/// <param name="manager">Manager.</param>
		/// <param name="earliestTimestamp">Earliest timestamp for edits.</param>
		public void ShowDialog(FragmentManager	manager, DateTime earliestTimestamp)
		{	
			this.EarliestTimestamp = earliestTimestamp;
			// An existing bundle is reused rather than replaced, so repeated calls overwrite the
			// key in place.
			var args = this.Arguments ?? new Bundle ();
			// ToBinary keeps the DateTime Kind, which FromBinary restores in OnCreateView.
			args.PutLong ("earliestTimestamp", earliestTimestamp.ToBinary ());
			if (this.Arguments == null)
				this.Arguments = args;
			
			this.Show(manager, "editnotallowed");
		}

		/*
		 *	Callback events
		 */

		void CloseButton_Click (object sender, EventArgs e)
		{
			this.Dismiss();
		}
	}
}
