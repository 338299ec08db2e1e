/*
 * Dialog for picking a jurisdiction at a point on a timeline. ShowDialog stores the timeline,
 * start time, jurisdiction list, active name and OK callback, then shows the dialog, and
 * OnCreateView builds one radio button per jurisdiction and checks the active one. The prior and
 * next arrows step through the timeline's settings, moving the shown time and checking the
 * matching radio button. OK passes the current time and the checked button's text to the callback.
 * IsShowing is true from ShowDialog until Dismiss, which pausing also triggers.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Eclipse.Logbook.Views.DialogFragments
{
    public class JurisdictionDialogFragment : DialogFragmentBase
    {
        private Types.ITimeline Timeline;
        private DateTime _timestamp;
        private Button okButton;
        private Button cancelButton;
        private RadioGroup jurisdictionRadioGroup;
        private TextView settingTimestamp;
        private ImageView priorSettingButton;
        private ImageView nextSettingButton;
        private DateTime CurrentSelectedUtc;
        private List<string> AllJurisdictions;
        private string ActiveJurisdiction;

        private Action<DateTime, string> OkAction;

        private View TheView;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            var view = inflater.Inflate(Resource.Layout.popup_jurisdiction, container, true);
            TheView = view;
            settingTimestamp = view.FindViewById<TextView>(Resource.Id.txtJurisdictionTimestamp);
            var range = OpenNETCF.IoC.RootWorkItem.Instance.Items.Get<Types.DateRange>("CurrentLogRange");
            // The UTC time is shown in local time for the timezone of the "CurrentLogRange" date
            // range held in the shared IoC container.
            settingTimestamp.Text = Types.Utility.BriefTimeFormats.ToDateTimeInLast12Months(Types.CurrentTime.UtcToLocal(_timestamp, range.Timezone));
            nextSettingButton = view.FindViewById<ImageView>(Resource.Id.btnNextJurisdictionChange);
            priorSettingButton = view.FindViewById<ImageView>(Resource.Id.btnPriorJurisdictionChange);
            okButton = view.FindViewById<Button>(Resource.Id.BtnJurisdictionOK);
            okButton.Click += new EventHandler(OkButton_Click);
            cancelButton = view.FindViewById<Button>(Resource.Id.BtnJurisdictionCancel);
            cancelButton.Click += new EventHandler(CancelButton_Click);
            // These lookups replace the prior and next views found just above with different ids,
            // so the click handlers attach to the btnPriorEventJurisdiction and
            // btnNextEventJurisdiction views.
            priorSettingButton = view.FindViewById<ImageView>(Resource.Id.btnPriorEventJurisdiction);
            priorSettingButton.Click -= new EventHandler(PriorSettingButton_Click);
            priorSettingButton.Click += new EventHandler(PriorSettingButton_Click);
            nextSettingButton = view.FindViewById<ImageView>(Resource.Id.btnNextEventJurisdiction);
            nextSettingButton.Click -= new EventHandler(NextSettingButton_Click);
            nextSettingButton.Click += new EventHandler(NextSettingButton_Click);
            jurisdictionRadioGroup = view.FindViewById<RadioGroup>(Resource.Id.rbtnJurisdiction);
            // Clearing first removes any children the layout defined, so the group holds only the
            // buttons built here.
            jurisdictionRadioGroup.RemoveAllViews();
            // Ids start at 1000 and rise by one per entry, e.g. three jurisdictions get 1000, 1001
            // and 1002; OK later finds the checked button by this id.
            int id = 1000;
            foreach (var jurisdiction in AllJurisdictions)
            {
                var radioButton = new RadioButton(Activity);
                radioButton.Text = jurisdiction;
                radioButton.Id = id;
                id = id + 1;
                // Matching is by exact string; if no entry equals the active name, nothing starts
                // checked.
                if (jurisdiction == ActiveJurisdiction)
                {
                    radioButton.Checked = true;
                }
                jurisdictionRadioGroup.AddView(radioButton);
            }
            return view;
        }

        public override void OnDestroyView()
        {
            if (cancelButton != null)
            {
                cancelButton.Click -= new EventHandler(CancelButton_Click);
                cancelButton.Dispose();
                cancelButton = null;
            }

            if (okButton != null)
            {
                okButton.Click -= new EventHandler(OkButton_Click);
                okButton.Dispose();
                okButton = null;
            }

            if (priorSettingButton != null)
            {
                priorSettingButton.Click -= new EventHandler(PriorSettingButton_Click);
                priorSettingButton.Dispose();
                priorSettingButton = null;
            }

            if (nextSettingButton != null)
            {
                nextSettingButton.Click -= new EventHandler(NextSettingButton_Click);
                nextSettingButton.Dispose();
                nextSettingButton = null;
            }

            // The radio group has no handlers of its own, so it is only disposed and nulled.
            if (jurisdictionRadioGroup != null)
            {
                jurisdictionRadioGroup.Dispose();
                jurisdictionRadioGroup = null;
            }
            base.OnDestroyView();
        }

        /// <summary>
        /// Setting the time also refreshes the label using the current log range's timezone, so the
        /// setter needs the view to exist.
        /// </summary>
        private DateTime Timestamp
        {
            get
            {
                return _timestamp;
            }
            set
            {
                _timestamp = value;
                var range = OpenNETCF.IoC.RootWorkItem.Instance.Items.Get<Types.DateRange>("CurrentLogRange");
                settingTimestamp.Text = Types.Utility.BriefTimeFormats.ToDateTimeInLast12Months(Types.CurrentTime.UtcToLocal(_timestamp, range.Timezone));
            }
        }

        public void ShowDialog(Android.Support.V4.App.FragmentManager manager, Types.ITimeline timeline, DateTime currentSelectedUtc, List<string> jurisdictions, string activeJurisdiction, Action<DateTime, string> okAction)
        {
            // Marked as showing before Show is called, so callers checking IsShowing see it at
            // once.
            IsShowing = true;
            OkAction = okAction;
            Timeline = timeline;
            _timestamp = currentSelectedUtc;
            CurrentSelectedUtc = currentSelectedUtc;
            // A null list falls back to a one-entry list holding the active jurisdiction, so the
            // dialog always offers at least one choice.
            AllJurisdictions = jurisdictions ?? new List<string> { activeJurisdiction };
            ActiveJurisdiction = activeJurisdiction;
            Show(manager, "selectjurisdiction");
        }

        public bool IsShowing { get; set; }

        private void OkButton_Click(object sender, EventArgs e)
        {
            // With nothing checked the id is -1, FindViewById returns null and the click is
            // ignored, leaving the dialog open.
            var id = jurisdictionRadioGroup.CheckedRadioButtonId;
            var v = TheView.FindViewById<RadioButton>(id);
            if (v == null)
            {
                return;
            }
            OkAction.Invoke(Timestamp, v.Text);
            Dismiss();
        }

        private void CancelButton_Click(object sender, EventArgs e)
        {
            Dismiss();
        }

        private List<RadioButton> GetChildRadioButtons()
        {
            // The group is looked up again from the stored root view, and only RadioButton
            // children are collected, in display order.
            jurisdictionRadioGroup = TheView.FindViewById<RadioGroup>(Resource.Id.rbtnJurisdiction);
            var childCount = jurisdictionRadioGroup.ChildCount;
            var childRadioButtons = new List<RadioButton>();
            for (int i = 0; i < childCount; i++)
            {
                var v = jurisdictionRadioGroup.GetChildAt(i);
                if (v is RadioButton)
                {
                    childRadioButtons.Add((RadioButton)v);
                }
            }
            return childRadioButtons;
        }

        private void PriorSettingButton_Click(object sender, EventArgs e)
        {
            // The time label moves to the setting's time even when no radio button has matching
            // text; in that case the old selection stays checked.
            if (Timeline.HasPriorSetting)
            {
                var priorSetting = Timeline.PriorStandardSetting();
                Timestamp = priorSetting.TimestampUtc;
                foreach (var r in GetChildRadioButtons())
                {
                    if (r.Text == priorSetting.Value)
                    {
                        r.Checked = true;
                        return;
                    }
                }
            }
        }

        private void NextSettingButton_Click(object sender, EventArgs e)
        {
            if (Timeline.HasNextSetting)
            {
                var setting = Timeline.NextStandardSetting();
                Timestamp = setting.TimestampUtc;
                foreach (var r in GetChildRadioButtons())
                {
                    if (r.Text == setting.Value)
                    {
                        r.Checked = true;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Pausing always closes the dialog, and the Dismiss override below then clears IsShowing.
        /// </summary>
        public override void OnPause()
        {
            base.OnPause();
            Dismiss();
        }

        public override void Dismiss()
        {
            // IsShowing is cleared after the base dismissal, covering OK, Cancel and pause alike.
            base.Dismiss();
            IsShowing = false;
        }
    }
}
