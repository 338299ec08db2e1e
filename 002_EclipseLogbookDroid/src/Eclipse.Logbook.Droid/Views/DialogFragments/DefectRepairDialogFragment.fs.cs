/*
 * Dialog that shows a defect's description and lets the user pick its new repair status.
 * ShowDialog stores the status callback and copies the defect's description and a timestamp into
 * fields, and OnCreateView puts the description into the text box and wires five buttons. Four of
 * the buttons each pass one fixed VehicleDefectStatus to the callback before dismissing, while the
 * fifth only dismisses. Values stored after Show still reach OnCreateView because Show's fragment
 * transaction commits later.
 */
using System;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Eclipse.Logbook;
using Eclipse.Logbook.Types;
using Eclipse.Logbook.Views.Helpers;

namespace Eclipse.Logbook.Views.DialogFragments
{
    public class DefectRepairDialogFragment : DialogFragmentBase
    {
        private const string logTag = "logbook.defectrepair";

        /// <summary>
        /// Set in ShowDialog; every status button invokes it without a null check, so the dialog
        /// has to be opened through ShowDialog.
        /// </summary>
        private Action<VehicleDefectStatus> UpdateDefectStatus;
        private string _description;
        private DateTime _timestamp;
        private Button driverRepairedButton;
        private Button mechanicRepairedButton;
        private Button repairNotNeededButton;
        private Button repairNeededButton;
        private Button cancelButton;
        private EditText defectDescription;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            var view = inflater.Inflate(Resource.Layout.popup_defectrepair, container, true);
            defectDescription = view.FindViewById<EditText>(Resource.Id.txtDefectDescriptionRepair);
            defectDescription.Text = _description;
            driverRepairedButton = view.FindViewById<Button>(Resource.Id.BtnDefectRepairedOperator);
            // Each button gets remove-then-add so a repeated OnCreateView on the same button never
            // leaves two subscriptions.
            driverRepairedButton.Click -= new EventHandler(DriverRepairedButton_Click);
            driverRepairedButton.Click += new EventHandler(DriverRepairedButton_Click);
            mechanicRepairedButton = view.FindViewById<Button>(Resource.Id.BtnDefectRepairedMechanic);
            mechanicRepairedButton.Click -= new EventHandler(MechanicRepairedButton_Click);
            mechanicRepairedButton.Click += new EventHandler(MechanicRepairedButton_Click);
            repairNotNeededButton = view.FindViewById<Button>(Resource.Id.BtnDefectRepairedClear);
            repairNotNeededButton.Click -= new EventHandler(RepairNotNeededButton_Click);
            repairNotNeededButton.Click += new EventHandler(RepairNotNeededButton_Click);
            repairNeededButton = view.FindViewById<Button>(Resource.Id.BtnDefectRepairedUnresolved);
            repairNeededButton.Click -= new EventHandler(RepairNeededButton_Click);
            repairNeededButton.Click += new EventHandler(RepairNeededButton_Click);
            cancelButton = view.FindViewById<Button>(Resource.Id.BtnDefectRepairedCancel);
            cancelButton.Click -= new EventHandler(CancelButton_Click);
            cancelButton.Click += new EventHandler(CancelButton_Click);
            return view;
        }

        public override void OnDestroyView()
        {
            // Each button is detached, disposed and nulled in turn; the null checks skip buttons
            // that were never looked up or were already released.
            if (driverRepairedButton != null)
            {
                driverRepairedButton.Click -= new EventHandler(DriverRepairedButton_Click);
                driverRepairedButton.Dispose();
                driverRepairedButton = null;
            }

            if (mechanicRepairedButton != null)
            {
                mechanicRepairedButton.Click -= new EventHandler(MechanicRepairedButton_Click);
                mechanicRepairedButton.Dispose();
                mechanicRepairedButton = null;
            }

            if (repairNotNeededButton != null)
            {
                repairNotNeededButton.Click -= new EventHandler(RepairNotNeededButton_Click);
                repairNotNeededButton.Dispose();
                repairNotNeededButton = null;
            }

            if (repairNeededButton != null)
            {
                repairNeededButton.Click -= new EventHandler(RepairNeededButton_Click);
                repairNeededButton.Dispose();
                repairNeededButton = null;
            }

            if (cancelButton != null)
            {
                cancelButton.Click -= new EventHandler(CancelButton_Click);
                cancelButton.Dispose();
                cancelButton = null;
            }

            base.OnDestroyView();
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        /// <summary>
        /// The getter reads the text box live and the setter updates both the field and the box;
        /// both need the view to have been created.
        /// </summary>
        private string Description
        {
            get
            {
                return defectDescription.Text;
            }
            set
            {
                _description = value;
                defectDescription.Text = _description;
            }
        }

        private DateTime Timestamp
        {
            get
            {
                return _timestamp;
            }
            set
            {
                _timestamp = value;
            }
        }

        public override void OnResume()
        {
            // Sizes the window to its content each time the dialog resumes; unlike the add dialog,
            // no keyboard is opened.
            Dialog.Window.SetLayout(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            base.OnResume();
        }

        /// <summary>
        /// defect must not be null; its Description is read after Show has queued the dialog, which
        /// still works because the view is built later.
        /// </summary>
        public void ShowDialog(Android.Support.V4.App.FragmentManager manager, VehicleDefect defect, DateTime timestamp, Action<VehicleDefectStatus> updateDefectStatusAction)
        {
            UpdateDefectStatus = updateDefectStatusAction;
            Show(manager, "repairDefect");
            // The timestamp is kept only in this fragment's field; no button passes it to the
            // callback.
            _timestamp = timestamp;
            _description = defect.Description;
        }

        private void DriverRepairedButton_Click(object sender, EventArgs e)
        {
            // Driver repair maps to RepairedByDriver; the sibling handlers below map mechanic,
            // not-needed and needed the same way, each calling back before Dismiss, so an
            // exception in the callback leaves the dialog open.
            UpdateDefectStatus.Invoke(VehicleDefectStatus.RepairedByDriver);
            Dismiss();
        }

        private void MechanicRepairedButton_Click(object sender, EventArgs e)
        {
            UpdateDefectStatus.Invoke(VehicleDefectStatus.RepairedByMechanic);
            Dismiss();
        }

        private void RepairNotNeededButton_Click(object sender, EventArgs e)
        {
            UpdateDefectStatus.Invoke(VehicleDefectStatus.RepairNotNeeded);
            Dismiss();
        }

        private void RepairNeededButton_Click(object sender, EventArgs e)
        {
            UpdateDefectStatus.Invoke(VehicleDefectStatus.RepairNeeded);
            Dismiss();
        }

        /// <summary>
        /// Cancel dismisses without calling the callback, so no status is reported.
        /// </summary>
        private void CancelButton_Click(object sender, EventArgs e)
        {
            Dismiss();
        }
    }
}
