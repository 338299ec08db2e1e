/*
 * Shows a landscape help screen for the timeline. Four buttons open tutorial videos in a player
 * dialog, a checkbox persists a don't-show-again choice and a close button returns to the
 * timeline. Landscape is requested in OnCreate, OnCreateView and OnResume, and before each video
 * opens. OnPause and OnDestroyView hand orientation back to the sensor and show the action bar
 * again, so leaving the screen, even briefly, releases the lock and returning reapplies it.
 */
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
using Android.Support.V4.App;

namespace Eclipse.Logbook.Views.Fragments
{
    public class TimelineHowToFragment : Android.Support.V4.App.Fragment
    {
        private Button HowToAddButton;
        private Button HowToUpdateButton;
        private Button HowToDeleteButton;
        private Button HowToMultiselectButton;
        private CheckBox DontShowAgainCheckbox;
        private Button CloseButton;

        public TimelineHowToFragment()
        {
            // Kept across configuration changes, so an orientation change recreates the view but
            // not this object or its fields.
            RetainInstance = true;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // OnCreate runs after the fragment is attached, so Activity is available here.
            Activity.RequestedOrientation = Android.Content.PM.ScreenOrientation.Landscape;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            Activity.RequestedOrientation = Android.Content.PM.ScreenOrientation.Landscape;
            base.OnCreateView(inflater, container, savedInstanceState);
            // A null parent means the root element's layout parameters are ignored.
            View rootView = inflater.Inflate(Resource.Layout.how_to_timeline, null);

            HowToAddButton = rootView.FindViewById<Button>(Resource.Id.howToAddBtn);
            HowToAddButton.Click+= (sender, args) =>
            {
                // Each video handler requests landscape again before showing its player dialog,
                // passing the video file name.
                Activity.RequestedOrientation = Android.Content.PM.ScreenOrientation.Landscape;
                VideoPlayerFragment vpf = new VideoPlayerFragment();
                vpf.ShowDialog(Activity.SupportFragmentManager, "AddDutyChange.m4v");
            };

            HowToUpdateButton = rootView.FindViewById<Button>(Resource.Id.howToUpdateBtn);
            HowToUpdateButton.Click+= (sender, args) =>
            {
                Activity.RequestedOrientation = Android.Content.PM.ScreenOrientation.Landscape;
                VideoPlayerFragment vpf = new VideoPlayerFragment();
                vpf.ShowDialog(Activity.SupportFragmentManager, "UpdatingDutyChanges.m4v");
            };

            HowToDeleteButton = rootView.FindViewById<Button>(Resource.Id.howToDeleteBtn);
            HowToDeleteButton.Click+= (sender, args) =>
            {
                Activity.RequestedOrientation = Android.Content.PM.ScreenOrientation.Landscape;
                VideoPlayerFragment vpf = new VideoPlayerFragment();
                vpf.ShowDialog(Activity.SupportFragmentManager, "DeleteUndoRedo.m4v");
            };

            HowToMultiselectButton = rootView.FindViewById<Button>(Resource.Id.howToMultiselectBtn);
            HowToMultiselectButton.Click += (sender, args) =>
            {
                Activity.RequestedOrientation = Android.Content.PM.ScreenOrientation.Landscape;
                VideoPlayerFragment vpf = new VideoPlayerFragment();
                vpf.ShowDialog(Activity.SupportFragmentManager, "Multi-Selecting.m4v");
            };

            DontShowAgainCheckbox = rootView.FindViewById<CheckBox>(Resource.Id.howToDontShowAgainCheckbox);
            DontShowAgainCheckbox.CheckedChange += (sender, args) =>
            {
                // Written under the Help section on every toggle; the stored value is not read
                // back here, so the box starts from its layout state.
                LogbookDatabase.Set("Help", "TimelineHowToDontShowAgain", args.IsChecked);
            };

            CloseButton = rootView.FindViewById<Button>(Resource.Id.howToCloseBtn);
            CloseButton.Click += (sender, args) =>
            {
                // Navigates to the timeline using the activity's timeline tag; the cast requires
                // the host activity to be a HomeActivity.
                HomeActivity.NavigateTo<TimelineFragment>((HomeActivity)Activity, HomeActivity.TimelineTag);
            };
            Activity.RequestedOrientation = Android.Content.PM.ScreenOrientation.Landscape;

            return rootView;
        }

        public override void OnResume()
        {
            Activity.RequestedOrientation = Android.Content.PM.ScreenOrientation.Landscape;
            base.OnResume();
        }

        public override void OnPause()
        {
            // Paired with OnResume: pausing drops the landscape lock and shows the action bar,
            // which OnResume does not hide again.
            Activity.RequestedOrientation = Android.Content.PM.ScreenOrientation.Sensor;
            Activity.ActionBar.Show();
            base.OnPause();
        }

        public override void OnDestroyView()
        {
            Activity.RequestedOrientation = Android.Content.PM.ScreenOrientation.Sensor;
            // Repeated from OnPause so that sensor orientation and a visible action bar also hold
            // when the view is torn down.
            Activity.ActionBar.Show();
            base.OnDestroyView();
        }
    }
}
