/*
 * Edits one timeline setting value at a given time in a small dialog and hands the result back
 * through a caller-supplied callback. ShowDialog stores the callback, calls Show, and then fills
 * the backing fields. OnCreateView runs later, when the fragment transaction is carried out, and
 * reads those fields to fill the label, the editable value and a local-time timestamp. OK passes
 * the timeline, timestamp and edited text to the callback and dismisses; Cancel only dismisses.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Util;
using Android.Views;
using Android.Widget;
using OpenNETCF.IoC;
using Eclipse.Logbook.Types;
using Eclipse.Logbook.Types.Utility;

namespace Eclipse.Logbook.Views.DialogFragments
{
	public class ImmediateSettingDialogFragment : DialogFragmentBase
	{
		/// <summary>
		/// Set by ShowDialog. OK invokes it with the timeline, the timestamp and the current
		/// EditText text.
		/// </summary>
		private Action<ITimeline, DateTime, string> SaveSetting;

		private ITimeline		Timeline;
		private DateTime		_timestamp;
		private string			_value;
		private string			_valueLabel;

		private Button			okButton;
		private Button			cancelButton;
		private EditText		settingValue;
		private TextView		settingValueLabel;
		private TextView		settingTimestamp;

		private const string	logTag	= "logbook.timelinesetting";

		public override View OnCreateView 	(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{	
			Dialog.Window.RequestFeature(WindowFeatures.NoTitle);

			var view = inflater.Inflate (Resource.Layout.ImmediateSettingDialogLayout, container, true);

			settingValueLabel				= view.FindViewById<TextView> (Resource.Id.setting_value_label);
			// An empty or whitespace label falls back to the timeline name plus a colon, e.g.
			// PrettyName "Odometer" gives "Odometer:".
			if (string.IsNullOrWhiteSpace (_valueLabel))
			{
				settingValueLabel.Text = Timeline.PrettyName + ":";
			}
			else
			{
				settingValueLabel.Text = _valueLabel;
			}
			settingValue					= view.FindViewById<EditText> (Resource.Id.setting_value);
			settingValue.Text 				= _value;
			settingTimestamp = view.FindViewById<TextView> (Resource.Id.setting_timestamp);
			// The stored timestamp is UTC. It is shown in the timezone of the shared
			// "CurrentLogRange" date range taken from the IoC container.
			DateRange dateRange = RootWorkItem.Instance.Items.Get<DateRange>("CurrentLogRange");
			settingTimestamp.Text			= BriefTimeFormats.ToDateTimeInLast12Months(CurrentTime.UtcToLocal(_timestamp, dateRange.Timezone));

			okButton 		= view.FindViewById<Button> (Resource.Id.ok_button);
			// Removing before adding ensures the handler is attached to this button at most once.
			okButton.Click 		-= SaveButton_Click;
			okButton.Click 		+= SaveButton_Click;

			cancelButton 		= view.FindViewById<Button> (Resource.Id.cancel_button);
			cancelButton.Click 	-= CancelButton_Click;
			cancelButton.Click 	+= CancelButton_Click;
			return view;
		}

		public override void OnDestroyView ()
		{	
			if(okButton != null)
			{
				okButton.Click -= SaveButton_Click;
				okButton.Dispose ();
				okButton = null;
			}
			if (cancelButton != null)
			{
				cancelButton.Click -= CancelButton_Click;
				cancelButton.Dispose ();
				cancelButton = null;
			}
			base.OnDestroyView ();
		}
		
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			// Drops the timeline reference when the fragment is disposed.
			this.Timeline = null;
		}

		/// <summary>
		/// The setter also refreshes the timestamp view, so it needs OnCreateView to have run.
		/// ShowDialog writes _timestamp directly instead, which works before the view exists.
		/// </summary>
		private DateTime Timestamp {
			get { return _timestamp; }
			set {
				_timestamp = value; 
				DateRange dateRange = RootWorkItem.Instance.Items.Get<DateRange>("CurrentLogRange");
				settingTimestamp.Text = BriefTimeFormats.ToDateTimeInLast12Months(CurrentTime.UtcToLocal(_timestamp, dateRange.Timezone));
			}
		}
		private string Value {
			// The getter reads the live EditText, so OK passes what the user typed rather than the
			// initial _value.
			get	{ return settingValue.Text; }
			set 
			{
				_value = value; 
				settingValue.Text = _value;
			}
		}
		/// <summary>
		/// The setter only stores the text for OnCreateView and touches no view, so it can be used
		/// before the dialog is shown.
		/// </summary>
		private string ValueLabel {
			get	{ return settingValueLabel.Text; }
			set	{
				_valueLabel = value;
			}
		}

		/*
		 *	Lifecycle
		 */

		public override void OnResume ()
		{
			base.OnResume ();
		}

		/*
		 *	Interface Mnethods
		 */

		/// <summary>
		/// shows the "Log Timeline" popup
		/// </summary>
		/// <param name="manager">Manager.</param>
		/// <param name="timeline">Timeline.</param>
		/// <param name="timestamp">Timestamp.</param>
		/// <param name="valueLabel">Value label.</param>
		/// <param name="value">Value.</param>
		/// <param name="saveSettingAction">Save setting action.</param>
		public void ShowDialog(FragmentManager		manager, 
			ITimeline					timeline,
			DateTime					timestamp,
			string						valueLabel,
			string						value,
			Action<ITimeline, DateTime, string>
		saveSettingAction
		)
		{	
			this.SaveSetting = saveSettingAction;

			this.Show(manager, "timelineSetting");

			// These assignments come after Show but still land before OnCreateView, because Show
			// only commits a fragment transaction that runs later.
			this.Timeline		= timeline;
			this._timestamp		= timestamp;
			this._value			= value;
			this.ValueLabel		= valueLabel;
		}

		/*
		 *	Callback events
		 */

		void SaveButton_Click (object sender, EventArgs e)
		{
			this.SaveSetting (this.Timeline, this.Timestamp, this.Value);
			this.Dismiss();
		}
		void CancelButton_Click (object sender, EventArgs e)
		{
			this.Dismiss();
		}
	}
}
