/*
 * Dialog for viewing, editing or clearing the co-driver recorded at a point on a timeline.
 * ShowDialog stores the save callback, shows the dialog and then stores the timeline, time and
 * name fields, which OnCreateView copies into the form once the fragment's view is built. The
 * prior and next arrows replace the time and all three fields with the timeline's adjacent
 * co-driver setting. Save or None hands the timeline, time and current field text to the callback
 * before dismissing.
 */
using System;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Eclipse.Logbook.Views.DialogFragments
{
    public class TimelineCoDriverDialogFragment : DialogFragmentBase
    {
        private const string logTag = "logbook.timelinecodriver";

        /// <summary>
        /// Receives timeline, time, last name, first name and employee number in that order.
        /// </summary>
        private Action<Types.ITimeline, DateTime, string, string, string> SaveSetting;
        private Types.ITimeline Timeline;
        private DateTime _timestamp;
        private string _lastName;
        private string _firstName;
        private string _employeeNumber;
        private Button saveButton;
        private Button noneButton;
        private Button cancelButton;
        private EditText coDriverLastName;
        private TextView coDriverLastNameLabel;
        private EditText coDriverFirstName;
        private TextView coDriverFirstNameLabel;
        private EditText coDriverEmployeeNumber;
        private TextView coDriverEmployeeNumberLabel;
        private TextView settingTimestamp;
        private ImageView priorSettingButton;
        private ImageView nextSettingButton;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // If the fragment is created without ShowDialog having supplied a timeline and
            // callback, it closes itself and returns no view; DismissAllowingStateLoss avoids the
            // exception a plain dismiss can raise after state has been saved.
            if (Timeline == null || SaveSetting == null)
            {
                DismissAllowingStateLoss();
                return null;
            }
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            var view = inflater.Inflate(Resource.Layout.popup_codriver, container, true);
            coDriverLastNameLabel = view.FindViewById<TextView>(Resource.Id.txtCoDriverLastNameLabel);
            // Label texts are set in code, overriding whatever the layout defines.
            coDriverLastNameLabel.Text = "Last Name:";
            coDriverLastName = view.FindViewById<EditText>(Resource.Id.txtCoDriverLastName);
            coDriverLastName.Text = _lastName;
            coDriverFirstNameLabel = view.FindViewById<TextView>(Resource.Id.txtCoDriverFirstNameLabel);
            coDriverFirstNameLabel.Text = "First Name:";
            coDriverFirstName = view.FindViewById<EditText>(Resource.Id.txtCoDriverFirstName);
            coDriverFirstName.Text = _firstName;
            coDriverEmployeeNumberLabel = view.FindViewById<TextView>(Resource.Id.txtCoDriverEmployeeNumberLabel);
            coDriverEmployeeNumberLabel.Text = "ID Number:";
            coDriverEmployeeNumber = view.FindViewById<EditText>(Resource.Id.txtCoDriverEmployeeNumber);
            coDriverEmployeeNumber.Text = _employeeNumber;
            settingTimestamp = view.FindViewById<TextView>(Resource.Id.txttimelineCoDriverTimestamp);
            var range = OpenNETCF.IoC.RootWorkItem.Instance.Items.Get<Types.DateRange>("CurrentLogRange");
            // The UTC time is shown converted to the timezone of the "CurrentLogRange" date range
            // from the shared IoC container.
            settingTimestamp.Text = Types.Utility.BriefTimeFormats.ToDateTimeInLast12Months(Types.CurrentTime.UtcToLocal(_timestamp, range.Timezone));
            nextSettingButton = view.FindViewById<ImageView>(Resource.Id.btnNexttimelineCoDriverChange);
            priorSettingButton = view.FindViewById<ImageView>(Resource.Id.btnPriortimelineCoDriverChange);
            saveButton = view.FindViewById<Button>(Resource.Id.BtnCoDriverChangeSave);
            saveButton.Click -= new EventHandler(SaveButton_Click);
            saveButton.Click += new EventHandler(SaveButton_Click);
            noneButton = view.FindViewById<Button>(Resource.Id.BtnCoDriverChangeNone);
            noneButton.Click -= new EventHandler(NoneButton_Click);
            noneButton.Click += new EventHandler(NoneButton_Click);
            cancelButton = view.FindViewById<Button>(Resource.Id.BtnCoDriverChangeCancel);
            cancelButton.Click -= new EventHandler(CancelButton_Click);
            cancelButton.Click += new EventHandler(CancelButton_Click);
            // These lookups use the same ids as the ones above, so the fields refer to the same
            // views before handlers are attached with remove-then-add.
            priorSettingButton = view.FindViewById<ImageView>(Resource.Id.btnPriortimelineCoDriverChange);
            priorSettingButton.Click -= new EventHandler(PriorSettingButton_Click);
            priorSettingButton.Click += new EventHandler(PriorSettingButton_Click);
            nextSettingButton = view.FindViewById<ImageView>(Resource.Id.btnNexttimelineCoDriverChange);
            nextSettingButton.Click -= new EventHandler(NextSettingButton_Click);
            nextSettingButton.Click += new EventHandler(NextSettingButton_Click);
            return view;
        }

        public override void OnDestroyView()
        {
            // Only the five clickable controls are detached and disposed here; each null check
            // skips controls never looked up or already released.
            if (saveButton != null)
            {
                saveButton.Click -= new EventHandler(SaveButton_Click);
                saveButton.Dispose();
                saveButton = null;
            }

            if (noneButton != null)
            {
                noneButton.Click -= new EventHandler(NoneButton_Click);
                noneButton.Dispose();
                noneButton = null;
            }

            if (cancelButton != null)
            {
                cancelButton.Click -= new EventHandler(CancelButton_Click);
                cancelButton.Dispose();
                cancelButton = null;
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

            base.OnDestroyView();
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // Drops the timeline reference after the base disposal; OnCreateView treats a null
            // Timeline as a reason to close.
            Timeline = null;
        }

        /// <summary>
        /// The setter also refreshes the time label, so it needs the view; ShowDialog writes the
        /// backing field directly because the view does not exist yet.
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

        /// <summary>
        /// Getters read the text boxes live and setters update both the field and the box, so the
        /// arrows and None change what Save will send.
        /// </summary>
        private string LastName
        {
            get
            {
                return coDriverLastName.Text;
            }
            set
            {
                _lastName = value;
                coDriverLastName.Text = _lastName;
            }
        }

        private string FirstName
        {
            get
            {
                return coDriverFirstName.Text;
            }
            set
            {
                _firstName = value;
                coDriverFirstName.Text = _firstName;
            }
        }

        private string EmployeeNumber
        {
            get
            {
                return coDriverEmployeeNumber.Text;
            }
            set
            {
                _employeeNumber = value;
                coDriverEmployeeNumber.Text = _employeeNumber;
            }
        }

        public override void OnResume()
        {
            base.OnResume();
        }

        public void ShowDialog(Android.Support.V4.App.FragmentManager manager, Types.ITimeline timeline, DateTime timestamp, string lastName, string firstName, string employeeNumber, Action<Types.ITimeline, DateTime, string, string, string> saveCoDriverAction)
        {
            // The callback is stored before Show and the remaining values after it; both are in
            // place by OnCreateView because Show's transaction commits later, and the guard there
            // catches the case where they are not.
            SaveSetting = saveCoDriverAction;
            Show(manager, "timelineCoDriver");
            Timeline = timeline;
            _timestamp = timestamp;
            _lastName = lastName;
            _firstName = firstName;
            _employeeNumber = employeeNumber;
        }

        private void SaveButton_Click(object sender, EventArgs e)
        {
            // Sends whatever is in the boxes now, which may be user edits or values loaded by the
            // arrows, together with the possibly moved time.
            SaveSetting.Invoke(Timeline, Timestamp, LastName, FirstName, EmployeeNumber);
            Dismiss();
        }

        private void NoneButton_Click(object sender, EventArgs e)
        {
            // None clears all three boxes through the setters, so the callback receives empty
            // strings for every field.
            LastName = "";
            FirstName = "";
            EmployeeNumber = "";
            SaveSetting.Invoke(Timeline, Timestamp, LastName, FirstName, EmployeeNumber);
            Dismiss();
        }

        private void CancelButton_Click(object sender, EventArgs e)
        {
            Dismiss();
        }

        private void PriorSettingButton_Click(object sender, EventArgs e)
        {
            if (Timeline.HasPriorSetting)
            {
                // The setting is cast to TimelineCodriver, so a timeline that returns another
                // setting type throws here; with no prior setting the click does nothing.
                var priorSetting = (Types.TimelineCodriver)Timeline.PriorStandardSetting();
                Timestamp = priorSetting.TimestampUtc;
                LastName = priorSetting.LastName;
                FirstName = priorSetting.FirstName;
                EmployeeNumber = priorSetting.EmployeeNumber;
            }
        }

        private void NextSettingButton_Click(object sender, EventArgs e)
        {
            if (Timeline.HasNextSetting)
            {
                // Mirrors the prior step in the other direction, replacing the time and all three
                // fields.
                var setting = (Types.TimelineCodriver)Timeline.NextStandardSetting();
                Timestamp = setting.TimestampUtc;
                LastName = setting.LastName;
                FirstName = setting.FirstName;
                EmployeeNumber = setting.EmployeeNumber;
            }
        }
    }
}
