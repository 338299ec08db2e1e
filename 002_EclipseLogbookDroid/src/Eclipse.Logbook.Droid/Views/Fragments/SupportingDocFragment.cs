/*
 * Edits one supporting document, a dated entry with a document type, a location and a photo.
 * OnCreateView builds the form and then fills it in one of three ways: from the snapshot kept
 * across a camera trip, from the stored document with the "id" argument, or as a new document with
 * the current time and a location found from the device. Capture snapshots the form, runs the
 * camera and then the crop activity on one image file, and reloads a small preview. Save validates
 * and stores the form, delete asks first and removes by Id, and both return to the list on the
 * same day. The Id and the static image URI link the form, the image file and the stored record.
 */
using Android.App;
using Android.Content;
using Android.Locations;
using Android.Net;
using Android.OS;
using Android.Provider;
using Android.Widget;
using Eclipse.Logbook.Application;
using Eclipse.Logbook.Application.Controller;
using Eclipse.Logbook.Mvc.Model;
using Eclipse.Logbook.Platform.Mvc.Model;
using Eclipse.Logbook.Shared.Validation.Types;
using Eclipse.Logbook.Types;
using Eclipse.Logbook.Types.Utility;
using Eclipse.Logbook.Views.Activities;
using Java.IO;
using Java.Lang;
using System.Linq;
using OpenNETCF.IoC;
using System;
using System.Collections.Generic;

namespace Eclipse.Logbook.Views.Fragments
{
    /// <summary>
    /// Registers itself with the LocationManager as the listener, so the location callbacks at the
    /// end of the class arrive here.
    /// </summary>
    public class SupportingDocFragment : MvcFragmentView<SupportingDocModel>, ILocationListener
    {
        /// <summary>
        /// Request codes that OnActivityResult switches on: one for the camera intent and one for
        /// the crop activity started after it.
        /// </summary>
        private const int PICK_FROM_CAMERA = 1;
        private const int AFTER_CAPTURE = 2;
        /// <summary>
        /// Static, so it is shared by every instance. It holds the image path for the current Id
        /// and is read by the camera intent, the crop step, LoadBitmap and the image check in
        /// ScrapeSupportingDocument.
        /// </summary>
        private static global::Android.Net.Uri mImageCaptureUri;
        private string ImageFilename;

        /// <summary>
        /// Stays empty until the "id" argument is parsed in OnCreateView. The list passes a fresh
        /// Guid for a new document, so that Id has no stored record yet.
        /// </summary>
        private Guid Id = Guid.Empty;

        public SupportingDocFragment()
        {
            // Keeps this instance and its fields, such as SupportingDoc, when the activity is
            // recreated, so the form can be refilled after the camera returns.
            RetainInstance = true;
        }

        private SupportingDocController supportingDocController { get { return (SupportingDocController)Controller; } }
        /// <summary>
        /// Looked up again from MvcManager on each access rather than cached.
        /// </summary>
        private HomeScreenController homeScreenController { get { return (HomeScreenController)Eclipse.Mvc.MvcManager.Instance.GetController<HomeScreenModel>(); } }
        private HomeScreenModel homeScreenModel { get { return homeScreenController.Model; } }


        private Location currentLocation;
        private LocationManager locationManager;
        private string locationProvider;

        private Spinner DateSpinner;
        private CheckBox HasTimeCheckBox;
        private TimePicker TimePicker;
        private Spinner TimezoneSpinner;
        private Spinner DocumentTypeSpinner;

        private EditText OtherDocumentTypeEditText;
        private EditText LocationEditText;

        private Button CaptureButton;
        private ImageView ImageView;

        private Button SaveButton;
        private Button DeleteButton;

        private List<string> DocumentTypes;

        /// <summary>
        /// Unvalidated snapshot taken just before the camera starts. When it is non-null,
        /// OnCreateView restores the form from it instead of from storage.
        /// </summary>
        private SupportingDocument SupportingDoc;

        /// <summary>
        /// Non-Ok results, such as a cancelled camera or crop, are ignored. After the camera writes
        /// to mImageCaptureUri, that same path goes to the crop activity. After cropping, the
        /// preview is decoded again from that path.
        /// </summary>
        public override async void OnActivityResult(int requestCode, [global::Android.Runtime.GeneratedEnum] Result resultCode, Intent data)
        {
            var maxHeight = Resources.DisplayMetrics.HeightPixels;
            var maxWidth = ImageView.Width;

            if (resultCode != Result.Ok)
                return;

            switch (requestCode)
            {
                case PICK_FROM_CAMERA:
                    // after picture has been taken
                    var cropImage = new Intent(Activity.ApplicationContext, typeof(CropImage.CropImage));
                    cropImage.PutExtra("image-path", mImageCaptureUri.Path);
                    cropImage.PutExtra("scale", true);
                    StartActivityForResult(cropImage, AFTER_CAPTURE);
                    break;
                case AFTER_CAPTURE:
                    LoadBitmap();
                    GC.Collect();
                    break;
            }
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Picks the location provider here so that locationProvider is set before OnCreateView
            // decides whether to request updates.
            InitializeLocationManager();
        }

        public override void Initialize(Dictionary<string, object> parameters)
        {
            base.Initialize(parameters);
        }

        public override void OnPause()
        {
            base.OnPause();
            // Stops location callbacks while the fragment is paused. Updates are requested only
            // when a new document is opened.
            locationManager.RemoveUpdates(this);
        }

        public override void OnResume()
        {
            base.OnResume();
        }

        public override global::Android.Views.View OnCreateView(global::Android.Views.LayoutInflater inflater, global::Android.Views.ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var view = inflater.Inflate(Resource.Layout.supportingdocs, null);

            Activity.RequestedOrientation = global::Android.Content.PM.ScreenOrientation.Portrait;

            DateSpinner = view.FindViewById<Spinner>(Resource.Id.sd_datespinner);
            // Day strings come from the shared "CurrentLogRange" item. ScrapeSupportingDocument
            // parses the selected string back with DateTime.Parse, so these strings must be
            // parseable dates.
            var days = ((DateRange)RootWorkItem.Items["CurrentLogRange"]).ToStringList(false);
            var dateSpinnerAdapter = new ArrayAdapter<string>(Activity.ApplicationContext, Resource.Layout.simple_spinner_item, days);
            DateSpinner.Adapter = dateSpinnerAdapter;
            DateSpinner.ItemSelected += delegate (object sender, AdapterView.ItemSelectedEventArgs args)
            {
            };

            HasTimeCheckBox = view.FindViewById<CheckBox>(Resource.Id.sd_timecheckbox);
            HasTimeCheckBox.CheckedChange += delegate (object sender, CompoundButton.CheckedChangeEventArgs args)
            {
                // Also runs when LoadScreenFromSupportingDocument sets Checked, so a stored
                // document with no time hides the picker.
                TimePicker.Visibility = args.IsChecked ? global::Android.Views.ViewStates.Visible : global::Android.Views.ViewStates.Gone;
            };

            TimePicker = view.FindViewById<TimePicker>(Resource.Id.sd_timepicker);

            TimezoneSpinner = view.FindViewById<Spinner>(Resource.Id.sd_timezonespinner);
            // The spinner shows the dictionary keys. The selected key string is what SetTime
            // receives in ScrapeSupportingDocument.
            var timezoneDictionary = TimeLocalizer.GetTimezones(false);
            var timezoneSpinnerAdapter = new ArrayAdapter<string>(Activity.ApplicationContext, Resource.Layout.simple_spinner_item, timezoneDictionary.Keys.ToList());
            TimezoneSpinner.Adapter = timezoneSpinnerAdapter;

            DocumentTypeSpinner = view.FindViewById<Spinner>(Resource.Id.sd_doctypespinner);
            DocumentTypes = supportingDocController.GetDocumentTypes();
            var documentTypeAdapter = new ArrayAdapter<string>(Activity.ApplicationContext, Resource.Layout.simple_spinner_item, DocumentTypes);
            DocumentTypeSpinner.Adapter = documentTypeAdapter;
            DocumentTypeSpinner.ItemSelected += delegate (object sender, AdapterView.ItemSelectedEventArgs args)
            {
                // Shows the free-text field only for the literal entry "Other". The same literal
                // decides whether ScrapeSupportingDocument and LoadScreenFromSupportingDocument
                // use that field.
                OtherDocumentTypeEditText.Visibility = DocumentTypes[args.Position] == "Other" ? global::Android.Views.ViewStates.Visible : global::Android.Views.ViewStates.Gone;
            };

            OtherDocumentTypeEditText = view.FindViewById<EditText>(Resource.Id.sd_otherdoctypeedittext);
            LocationEditText = view.FindViewById<EditText>(Resource.Id.sd_locationedittext);

            SaveButton = view.FindViewById<Button>(Resource.Id.sd_savebutton);
            // In enforcement mode the save and delete buttons are hidden, so the form is
            // view-only.
            if (homeScreenController.IsEnforcementMode())
            {
                SaveButton.Visibility = global::Android.Views.ViewStates.Gone;
            }
            SaveButton.Click += delegate (object sender, EventArgs args)
            {
                // A null result means a validation Toast was already shown, and nothing is saved
                // or navigated.
                var supportingDoc = ScrapeSupportingDocument(true);

                if (supportingDoc != null)
                {
                    supportingDocController.SaveSupportingDocument(supportingDoc);

                    // Passes the current date position back so the list reopens on the same day.
                    HomeActivity.NavigateTo<SupportingDocListFragment>((HomeActivity)Activity, HomeActivity.SupportingDocListTag,
                        new KeyValuePair<string, string>("datepos", DateSpinner.SelectedItemPosition.ToString()));
                }
            };

            ImageView = view.FindViewById<ImageView>(Resource.Id.sd_imagepreview);

            CaptureButton = view.FindViewById<Button>(Resource.Id.sd_capturephotobutton);
            CaptureButton.Click += onClick;

            DeleteButton = view.FindViewById<Button>(Resource.Id.sd_deletebutton);
            if (homeScreenController.IsEnforcementMode())
            {
                DeleteButton.Visibility = global::Android.Views.ViewStates.Gone;
            }
            DeleteButton.Click += delegate (object sender, EventArgs args)
            {
                AlertDialog.Builder builder = new AlertDialog.Builder(Activity);

                builder.SetTitle("Confirm delete");
                builder.SetMessage("Are you sure you want to delete this Supporting Document?");

                // Deletes by Id. For a document that was never saved, the Id is the fresh Guid
                // from the list.
                builder.SetPositiveButton("Deleted", delegate (object senderAlert, DialogClickEventArgs alertArgs)
                {
                    supportingDocController.DeleteSupportingDocById(Id);
                    HomeActivity.NavigateTo<SupportingDocListFragment>((HomeActivity)Activity, HomeActivity.SupportingDocListTag,
                        new KeyValuePair<string, string>("datepos", DateSpinner.SelectedItemPosition.ToString()));
                });

                builder.SetNegativeButton("Cancel", delegate (object senderAlert, DialogClickEventArgs alertArgs)
                {
                    Toast.MakeText(Activity, "Cancelled", ToastLength.Short).Show();
                });
              
                builder.Create().Show();
            };

            var arguments = Arguments;
            // Restores the day the list had selected when it opened this screen.
            if (arguments != null && arguments.ContainsKey("datepos"))
            {
                var pos = int.Parse(arguments.GetString("datepos"));
                DateSpinner.SetSelection(pos);
            }

            // A non-null snapshot means this retained instance is being rebuilt after a camera
            // capture. It takes priority over reloading by id, so unsaved edits survive the trip.
            if (SupportingDoc != null)
            {
                LoadScreenFromSupportingDocument(SupportingDoc);
            }
            else if (arguments != null && arguments.ContainsKey("id"))
            {
                Id = Guid.Parse(arguments.GetString("id"));
                var supportingDoc = supportingDocController.GetSupportingDocById(Id);
                // No stored document for this Id means a new one. Location lookup starts only if a
                // provider was found, the image path is fixed from the Id, and the picker defaults
                // to the current time.
                if (supportingDoc == null)
                {
                    if (!string.IsNullOrEmpty(locationProvider))
                        locationManager.RequestLocationUpdates(locationProvider, 0, 0, this);

                    ImageFilename = $"supDoc_{Id}.jpg";
                    mImageCaptureUri = global::Android.Net.Uri.FromFile(new File(createDirectoryForPictures(), $"supDoc_{Id}.jpg"));

                    var now = DateTime.Now.TimeOfDay;
                    TimePicker.CurrentHour = new Integer(now.Hours);
                    TimePicker.CurrentMinute = new Integer(now.Minutes);
                }
                else
                {
                    LoadScreenFromSupportingDocument(supportingDoc);
                }
            }

            return view;
        }

        private void LoadScreenFromSupportingDocument(SupportingDocument supportingDoc)
        {
            // The image path is rebuilt from Id rather than read from the document. It resolves to
            // the same file name that a new document gets, so each document's photo is found by
            // its Id.
            ImageFilename = $"supDoc_{Id}.jpg";
            mImageCaptureUri = global::Android.Net.Uri.FromFile(new File(createDirectoryForPictures(), $"supDoc_{Id}.jpg"));

            HasTimeCheckBox.Checked = supportingDoc.HasTime;
            TimePicker.CurrentHour = new Integer(supportingDoc.Time.Hours);
            TimePicker.CurrentMinute = new Integer(supportingDoc.Time.Minutes);
            TimezoneSpinner.SetSelection(supportingDocController.GetTimezonePositionFor(supportingDoc.Timezone));
            // A type not in the list falls to the last position. When the selected entry there
            // reads "Other", the stored type is shown as free text.
            DocumentTypeSpinner.SetSelection(GetDocumentTypePositionFor(supportingDoc.DocumentType));
            if (DocumentTypeSpinner.SelectedItem.ToString() == "Other")
            {
                OtherDocumentTypeEditText.Text = supportingDoc.DocumentType;
            }
            LocationEditText.Text = supportingDoc.Location;
            LoadBitmap();
        }

        

        /// <summary>
        /// Builds a fresh document from the controls. With validateFields false, as used by the
        /// capture button, it never returns null. With true, the checks run in order (other-type
        /// text, then location, then image file), and the first to fail shows a Toast and returns
        /// null.
        /// </summary>
        private SupportingDocument ScrapeSupportingDocument(bool validateFields)
        {
            var supportingDoc = new SupportingDocument();
            supportingDoc.Id = Id;

            if (DocumentTypeSpinner.SelectedItem.ToString() == "Other")
            {
                if (validateFields && OtherDocumentTypeEditText.Text.IsNullOrEmpty())
                {
                    Toast.MakeText(Activity, "Other document type required.", ToastLength.Long).Show();
                    OtherDocumentTypeEditText.RequestFocus();
                    return null;
                }

                supportingDoc.DocumentType = OtherDocumentTypeEditText.Text;
            }
            else
            {
                supportingDoc.DocumentType = DocumentTypeSpinner.SelectedItem.ToString();
            }

            // The spinner day starts at midnight and the time is added only when the checkbox is
            // on. For example, a day plus 14:30 gives 14:30 on that day, and with the box
            // unchecked it stays at midnight.
            DateTime date = DateTime.Parse(DateSpinner.SelectedItem.ToString());

            if (HasTimeCheckBox.Checked)
            {
                TimeSpan time = new TimeSpan(TimePicker.CurrentHour.IntValue(), TimePicker.CurrentMinute.IntValue(), 0);
                date = date.Add(time);
            }

            supportingDoc.SetTime(date, TimezoneSpinner.SelectedItem.ToString());
            supportingDoc.HasTime = HasTimeCheckBox.Checked;

            if (validateFields && LocationEditText.Text.IsNullOrEmpty())
            {
                Toast.MakeText(Activity, "Location required.", ToastLength.Long).Show();
                LocationEditText.RequestFocus();
                return null;
            }

            supportingDoc.Location = LocationEditText.Text;
            supportingDoc.GlobalDriverId = homeScreenModel.DriverId;
            supportingDoc.EmploymentId = homeScreenModel.Driver.EmploymentId;

            // The photo must already exist at the Id-based path, so Capture has to be used before
            // saving.
            if (validateFields && !System.IO.File.Exists(mImageCaptureUri.Path))
            {
                Toast.MakeText(Activity, "Image required. (Click [Capture])", ToastLength.Long).Show();
                return null;
            }

            supportingDoc.LocalImageFilename = mImageCaptureUri.Path;
            // Cleared on every scrape, so each save stores the document with no submission time.
            supportingDoc.SubmittedUtc = null;

            return supportingDoc;
        }

        /// <summary>
        /// Two-pass decode: the first pass reads only the image dimensions, and the second decodes
        /// at a sample size aimed at 150 by 150 for the preview.
        /// </summary>
        private async void LoadBitmap()
        {
            var options = await GetBitmapOptionsOfImageAsync(mImageCaptureUri.Path);
            var bitmap = await LoadScaledDownBitmapForDisplayAsync(mImageCaptureUri.Path, options, 150, 150);
            ImageView.SetImageBitmap(bitmap);
        }

        /// <summary>
        /// Linear search by exact string. With no match it returns the last index, and with an
        /// empty list it returns -1.
        /// </summary>
        private int GetDocumentTypePositionFor(string documentType)
        {
            for (var i = 0; i < DocumentTypes.Count; i++)
            {
                if (documentType == DocumentTypes[i]) { return i; }
            }

            return DocumentTypes.Count - 1;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
        }

        private File createDirectoryForPictures()
        {
            // Folder under the shared Pictures directory, created on first use, where every
            // document's image file is written.
            var dir = new File(global::Android.OS.Environment.GetExternalStoragePublicDirectory(global::Android.OS.Environment.DirectoryPictures), "PrireToSupportingDocs");
            if (!dir.Exists()) dir.Mkdirs(); return dir;
        }

        /// <summary>
        /// The options must come from GetBitmapOptionsOfImageAsync so that OutWidth and OutHeight
        /// are filled. Turning InJustDecodeBounds off makes this call decode the pixels.
        /// </summary>
        public async System.Threading.Tasks.Task<Android.Graphics.Bitmap> LoadScaledDownBitmapForDisplayAsync(string filename, Android.Graphics.BitmapFactory.Options options, int reqWidth, int reqHeight)
        {
            options.InSampleSize = CalculateInSampleSize(options, reqWidth, reqHeight);
            options.InJustDecodeBounds = false;
            return await global::Android.Graphics.BitmapFactory.DecodeFileAsync(filename, options);
        }

        /// <summary>
        /// Returns a power of two, and doubles it while both half-dimensions divided by it stay
        /// above the target. For example, 4000x3000 with a 150x150 target gives halves 2000 and
        /// 1500, which go 1000/750, 500/375 and 250/187.5, then 125/93.75 fails, so the result is
        /// 16. That decodes to about 250x188. Images no larger than the target get 1.
        /// </summary>
        public static int CalculateInSampleSize(global::Android.Graphics.BitmapFactory.Options options, int reqWidth, int reqHeight)
        {
            var height = (float)options.OutHeight;
            var width = (float)options.OutWidth;
            double inSampleSize = 1D;

            if (height > reqHeight || width > reqWidth)
            {
                int halfHeight = (int)(height / 2f);
                int halfWidth = (int)(width / 2f);

                while (halfHeight / inSampleSize > reqHeight && halfWidth / inSampleSize > reqWidth)
                {
                    inSampleSize *= 2;
                }
            }

            return (int)inSampleSize;
        }


        /// <summary>
        /// With InJustDecodeBounds set, the decode only fills OutWidth and OutHeight in the
        /// options. Those options are what this method returns.
        /// </summary>
        private async System.Threading.Tasks.Task<Android.Graphics.BitmapFactory.Options> GetBitmapOptionsOfImageAsync(string filename)
        {
            var options = new global::Android.Graphics.BitmapFactory.Options
            {
                InJustDecodeBounds = true
            };

            var bitmap = await global::Android.Graphics.BitmapFactory.DecodeFileAsync(filename, options);
            var height = (float)options.OutHeight;
            var width = (float)options.OutWidth;

            return options;
        }


        private void InitializeLocationManager()
        {
            locationManager = (LocationManager)Activity.GetSystemService(Context.LocationService);
            var criteria = new Criteria
            {
                Accuracy = Accuracy.Fine
            };

            // Takes the first enabled provider that meets fine accuracy. If there is none, it
            // stores an empty string, which OnCreateView checks before requesting updates.
            var acceptableLocationProviders = locationManager.GetProviders(criteria, true);

            if (acceptableLocationProviders.Any())
            {
                locationProvider = acceptableLocationProviders.First();
            }
            else
            {
                locationProvider = string.Empty;
            }

        }

        /// <summary>
        /// Needs currentLocation to be set, as OnLocationChanged does first. It asks for up to 10
        /// addresses and returns the first, or null when there are none.
        /// </summary>
        async System.Threading.Tasks.Task<Address> ReverseGeocodeCurrentLocation()
        {
            var geocoder = new Geocoder(Activity);
            IList<Address> addressList = await geocoder.GetFromLocationAsync(currentLocation.Latitude, currentLocation.Longitude, 10);
            var address = addressList.FirstOrDefault();
            return address;
        }

        /// <summary>
        /// Leaves the field alone once it has any text, so user input or an earlier fill is never
        /// overwritten. After one geocode attempt it stops updates even if no address came back,
        /// and a found address is shown as "locality, admin area".
        /// </summary>
        public async void OnLocationChanged(Location location)
        {
            if (!LocationEditText.Text.IsNullOrEmpty())
            {
                return;
            }

            currentLocation = location;
            if (currentLocation == null)
            {
                LocationEditText.Text = "";
            }
            else
            {
                var address = await ReverseGeocodeCurrentLocation();

                if (address != null)
                    LocationEditText.Text = address.Locality + ", " + address.AdminArea;

                locationManager.RemoveUpdates(this);
            }
        }

        public void OnProviderDisabled(string provider)
        {
        }

        public void OnProviderEnabled(string provider)
        {
        }

        public void OnStatusChanged(string provider, global::Android.Locations.Availability status, Bundle extras)
        {
        }

        /// <summary>
        /// Snapshots the unvalidated form into SupportingDoc so the retained instance can restore
        /// it when the view is rebuilt. The camera is told to write the full image to
        /// mImageCaptureUri. If no camera app handles the intent, the exception is only printed.
        /// </summary>
        private void onClick(object sender, EventArgs args)
        {
            SupportingDoc = ScrapeSupportingDocument(false);

            Intent intent = new Intent("android.media.action.IMAGE_CAPTURE");
            intent.PutExtra(MediaStore.ExtraOutput, mImageCaptureUri);
            try
            {
                intent.PutExtra("return-data", true);
                StartActivityForResult(intent, PICK_FROM_CAMERA);
            }
            catch (ActivityNotFoundException e)
            {
                e.PrintStackTrace();
            }
        }
    }
}
