using System;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Eclipse.Logbook.Views.DialogFragments
{
    /// <summary>
    /// Sets a text setting of a timeline (trailer, shipping document, remark, location) at a time; Prior and Next browse the settings.
    /// </summary>
    public class TimelineSettingDialogFragment : DialogFragmentBase
    {
        private Action<Types.ITimeline, DateTime, string> SaveSetting;
        private Types.ITimeline Timeline;
        private DateTime _timestamp;
        private string _value;
        private EditText settingValue;
        private TextView settingTimestamp;

        /// <summary>
        /// When the system recreates this dialog without ShowDialog, Timeline and SaveSetting are
        /// null. The dialog closes itself instead of failing.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            if (Timeline == null || SaveSetting == null)
            {
                DismissAllowingStateLoss();
                return null;
            }
            // The window feature must be requested before the content view is added.
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            var view = inflater.Inflate(Resource.Layout.popup_timelinesettings, container, true);
            view.FindViewById<TextView>(Resource.Id.TimelineSettingValueLabel).Text = Timeline.PrettyName + ":";
            settingValue = view.FindViewById<EditText>(Resource.Id.TimelineSettingValue);
            settingValue.Text = _value;
            settingTimestamp = view.FindViewById<TextView>(Resource.Id.TimelineSettingTimestamp);
            // Assigned through the property now that settingTimestamp exists, so the label is
            // filled in.
            Timestamp = _timestamp;
            view.FindViewById<Button>(Resource.Id.TimelineSettingSaveButton).Click += (sender, e) =>
            {
                SaveSetting(Timeline, Timestamp, settingValue.Text);
                Dismiss();
            };
            view.FindViewById<Button>(Resource.Id.TimelineSettingNoneButton).Click += (sender, e) =>
            {
                // None saves an empty string for the shown timestamp.
                SaveSetting(Timeline, Timestamp, "");
                Dismiss();
            };
            view.FindViewById<Button>(Resource.Id.TimelineSettingCancelButton).Click += (sender, e) => Dismiss();
            view.FindViewById<ImageView>(Resource.Id.TimelineSettingPrior).Click += (sender, e) =>
            {
                // Prior and Next do nothing at either end of the settings.
                if (Timeline.HasPriorSetting)
                    ShowSetting(Timeline.PriorStandardSetting());
            };
            view.FindViewById<ImageView>(Resource.Id.TimelineSettingNext).Click += (sender, e) =>
            {
                if (Timeline.HasNextSetting)
                    ShowSetting(Timeline.NextStandardSetting());
            };
            return view;
        }

        private DateTime Timestamp
        {
            get
            {
                return _timestamp;
            }
            // Also updates the label. It needs settingTimestamp, so it is only usable once the
            // view exists.
            set
            {
                _timestamp = value;
                // The time is shown in the timezone of the "CurrentLogRange" registered in the IoC
                // container.
                var range = OpenNETCF.IoC.RootWorkItem.Instance.Items.Get<Types.DateRange>("CurrentLogRange");
                settingTimestamp.Text = Types.Utility.BriefTimeFormats.ToDateTimeInLast12Months(Types.CurrentTime.UtcToLocal(_timestamp, range.Timezone));
            }
        }

        private void ShowSetting(Types.TimelineValueBase setting)
        {
            Timestamp = setting.TimestampUtc;
            settingValue.Text = setting.Value;
        }

        /// <summary>
        /// Stores the state before Show, because OnCreateView reads it.
        /// </summary>
        public void ShowDialog(Android.Support.V4.App.FragmentManager manager, Types.ITimeline timeline, DateTime timestamp, string value, Action<Types.ITimeline, DateTime, string> saveSettingAction)
        {
            SaveSetting = saveSettingAction;
            Timeline = timeline;
            // Set through the backing field because the label does not exist yet.
            _timestamp = timestamp;
            _value = value;
            Show(manager, "timelineSetting");
        }
    }
}
