/*
 * Shows a help screen for the current-status view and keeps it in landscape while its views exist.
 * OnCreateView wires each button to its own action: two open tutorial videos in a dialog fragment,
 * one zips local data and hands it to an email chooser, and one returns to the current-status
 * fragment. The checkbox writes its state to the logbook database on every change. OnDestroyView
 * restores sensor-driven rotation, undoing the lock set when the view was created.
 */
using System;
using System.IO;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Eclipse.Logbook.Data;
using Eclipse.Logbook.Mvc.Model;
using Eclipse.Logbook.Platform.Application.Controller;
using Eclipse.Logbook.Types;
using Eclipse.Logbook.Views.Activities;
using Eclipse.Logbook.Views.DialogFragments;
using Eclipse.Logbook.Views.ListAdapters;
using Eclipse.Mvc;
using OpenNETCF.IoC;
using Android.Net;
using Android.Support.V4.App;

namespace Eclipse.Logbook.Views.Fragments
{
    public class CurrentStatusHowToFragment : Android.Support.V4.App.Fragment
    {
        private Button HowToGetStartedButton;
        private Button HowToDrivingIsDimButton;
        private Button SendDataToSupportButton;
        private CheckBox DontShowAgainCheckbox;
        private Button CloseButton;

        public CurrentStatusHowToFragment()
        {
            // The same fragment instance survives activity recreation, such as a rotation, instead
            // of being rebuilt.
            RetainInstance = true;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
            // Posted to the UI thread; the landscape lock stays in force until OnDestroyView
            // resets it.
            Activity.RunOnUiThread(() =>
            {
                Activity.RequestedOrientation = Android.Content.PM.ScreenOrientation.Landscape;
            });

			base.OnCreateView(inflater, container, savedInstanceState);
            // Inflated with no parent, so layout parameters on the layout's root element are not
            // applied.
            View rootView = inflater.Inflate(Resource.Layout.how_to_current_status, null);
            
            HowToGetStartedButton = rootView.FindViewById<Button>(Resource.Id.howToGetStartedBtn);
            HowToGetStartedButton.Click += (sender, args) =>
            {
                VideoPlayerFragment vpf = new VideoPlayerFragment();
                vpf.ShowDialog(Activity.SupportFragmentManager, "TestingPortrait.mp4");
            };

            SendDataToSupportButton = rootView.FindViewById<Button>(Resource.Id.sendDataToSupportBtn);
            SendDataToSupportButton.Click+= (sender, args) =>
            {
                string PATH =  Eclipse.Plugin.FileSystem.LocalFile.RootDirectory;
                // Builds the archive first; the file object below is then looked up by name in the
                // same root directory.
                App.BuildZipFile();

                Intent emailIntent = new Intent(Intent.ActionSend);
                Java.IO.File file = new Java.IO.File(System.IO.Path.Combine(PATH, "PrireToELD.zip"));
                // A content URI from the FileProvider with this authority lets the mail app read
                // the archive without direct file-path access, once the read grant on the next
                // line is added.
                Android.Net.Uri uri = Android.Support.V4.Content.FileProvider.GetUriForFile(Activity, "com.prireto.eld.fileprovider", file);
                emailIntent.AddFlags(ActivityFlags.GrantReadUriPermission);
                emailIntent.PutExtra(Intent.ExtraEmail, new string[] { "support@logbook-help.example" });
                emailIntent.PutExtra(Intent.ExtraSubject, "Android Files...");
                emailIntent.PutExtra(Intent.ExtraStream, uri);
                // The message/rfc822 type steers the chooser toward email clients.
                emailIntent.SetType("message/rfc822");                   
                Activity.StartActivity(Intent.CreateChooser(emailIntent, "Send mail..."));
            };

            HowToDrivingIsDimButton = rootView.FindViewById<Button>(Resource.Id.howToDrivingIsDimBtn);
            HowToDrivingIsDimButton.Click += (sender, args) =>
            {
                VideoPlayerFragment vpf = new VideoPlayerFragment();
                vpf.ShowDialog(Activity.SupportFragmentManager, "DeleteUndoRedo.m4v");
            };

            DontShowAgainCheckbox = rootView.FindViewById<CheckBox>(Resource.Id.howToDontShowAgainCheckbox);
            DontShowAgainCheckbox.CheckedChange += (sender, args) =>
            {
                // Written on every toggle, for both checked and unchecked, so the stored value
                // always matches the checkbox.
                LogbookDatabase.Set("Help", "CurrentStatusHowToDontShowAgain", args.IsChecked);
            };

            CloseButton = rootView.FindViewById<Button>(Resource.Id.howToCloseBtn);
            CloseButton.Click += (sender, args) =>
            {
                // The cast requires the host activity to be a HomeActivity; any other host throws
                // InvalidCastException here.
                HomeActivity.NavigateTo<CurrentStatusFragment>((HomeActivity)Activity, HomeActivity.CurrentStatusTag);
            };

			return rootView;
		}

        public override void OnDestroyView()
        {
            // Restores sensor-based rotation before the base teardown, undoing the landscape lock
            // from OnCreateView.
            Activity.RequestedOrientation = Android.Content.PM.ScreenOrientation.Sensor;
            base.OnDestroyView();
        }

        public override void OnPause()
        {
            base.OnPause();
        }

        public override void OnResume()
        {
            base.OnResume();
        }
    }
}
