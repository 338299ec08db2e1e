/*
 * Dialog for entering a new vehicle defect description. ShowDialog stores a callback and the
 * driver, truck and time values, and OnCreateView copies the stored description into the text box
 * and wires the buttons. Add passes the edited text and the stored values to the callback before
 * closing. The fields set after Show are still in place for OnCreateView because the fragment
 * transaction behind Show commits later, not inside the call.
 */
using System;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Eclipse.Logbook;
using Eclipse.Logbook.Views.Helpers;

namespace Eclipse.Logbook.Views.DialogFragments
{
    public class DefectAddDialogFragment : DialogFragmentBase
    {
        private const string logTag = "logbook.defectadd";

        private Action<string, int, string, DateTime> AddDefect;
        private string _description;
        private DateTime _timestamp;
        private Button addButton;
        private Button cancelButton;
        private EditText defectDescription;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            var view = inflater.Inflate(Resource.Layout.popup_defectadd, container, true);
            defectDescription = view.FindViewById<EditText>(Resource.Id.txtEventDescription);
            defectDescription.Text = _description;
            addButton = view.FindViewById<Button>(Resource.Id.BtnDefectAdd);
            // Removing before adding leaves exactly one Click handler even if this runs again on
            // the same button; delegates made from the same method on the same instance compare
            // equal, so the removal matches.
            addButton.Click -= new EventHandler(AddButton_Click);
            addButton.Click += new EventHandler(AddButton_Click);
            cancelButton = view.FindViewById<Button>(Resource.Id.BtnDefectAddCancel);
            cancelButton.Click -= new EventHandler(CancelButton_Click);
            cancelButton.Click += new EventHandler(CancelButton_Click);
            return view;
        }

        public override void OnDestroyView()
        {
            if (addButton != null)
            {
                // Handlers are detached before the managed button wrappers are disposed, and the
                // fields are nulled so these guards skip them if OnDestroyView runs again.
                addButton.Click -= new EventHandler(AddButton_Click);
                addButton.Dispose();
                addButton = null;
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
        /// Reads the live text box, so the callback gets whatever the user typed rather than the
        /// value handed to ShowDialog; both accessors need the view to exist.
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

        private int DriverId { get; set; }

        private string TruckNumber { get; set; }

        public override void OnResume()
        {
            // Wrap-content sizing is applied on each resume, before the base call, and the
            // keyboard is then opened on the description box.
            Dialog.Window.SetLayout(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            base.OnResume();
            ViewHelper.ShowKeyboard(defectDescription);
        }

        public void ShowDialog(Android.Support.V4.App.FragmentManager manager, string description, int driverId, string truckNumber, DateTime timestamp, Action<string, int, string, DateTime> addDefectAction)
        {
            AddDefect = addDefectAction;
            Show(manager, "addDefect");
            DriverId = driverId;
            TruckNumber = truckNumber;
            _timestamp = timestamp;
            _description = description;
        }

        private void AddButton_Click(object sender, EventArgs e)
        {
            // The callback runs before the keyboard is hidden and the dialog dismissed, so if it
            // throws the dialog stays open.
            AddDefect.Invoke(Description, DriverId, TruckNumber, Timestamp);
            ViewHelper.HideKeyboard(this.View);
            Dismiss();
        }

        private void CancelButton_Click(object sender, EventArgs e)
        {
            ViewHelper.HideKeyboard(this.View);
            Dismiss();
        }
    }
}
