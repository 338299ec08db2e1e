/*
 * Plays a video from the app's assets full-screen in a dialog, forcing landscape, keeping the
 * screen on and raising brightness to full while it is open. ShowDialog stores the asset path, and
 * OnCreateView changes the window settings and calls Play. SurfaceCreated then attaches the player
 * to the video surface, and OnCompletion dismisses the dialog. OnDestroyView undoes the window
 * changes and releases the player.
 */
using System;
using Android.App;
using Android.Content.Res;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Util;
using Android.Views;
using Android.Widget;
using Eclipse.Logbook.Application.Models;
using Eclipse.Logbook.Application;
using Eclipse.Mvc;
using Eclipse.Logbook.Application.Controller;
using Eclipse.Logbook.Views.UiControls.ListAdapters;
using Eclipse.Logbook.Types;
using FragmentManager = Android.Support.V4.App.FragmentManager;

namespace Eclipse.Logbook.Views.DialogFragments
{
    public class VideoPlayerFragment : DialogFragmentBase, MediaPlayer.IOnPreparedListener, MediaPlayer.IOnCompletionListener, ISurfaceHolderCallback
    {
        VideoView videoView;
        MediaPlayer player;
        string Filename { get; set; }
        /// <summary>
        /// The window brightness from before playback, written back in OnDestroyView.
        /// </summary>
        float saveScreenBrightness;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Activity.RequestedOrientation = Android.Content.PM.ScreenOrientation.Landscape;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            Activity.RequestedOrientation = Android.Content.PM.ScreenOrientation.Landscape;
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);

            Activity.Window.AddFlags(WindowManagerFlags.KeepScreenOn);
            Activity.RequestedOrientation = Android.Content.PM.ScreenOrientation.Landscape;

            //save the users screen brightness and then turn it up so they can see.
            WindowManagerLayoutParams attrs = Activity.Window.Attributes;
            // Android uses -1 here to mean no override, so the system setting applies; 1 forces
            // full brightness for this window only.
            saveScreenBrightness = attrs.ScreenBrightness;
            attrs.ScreenBrightness = 1f;
            Activity.Window.Attributes = attrs;

            View rootview = inflater.Inflate (Resource.Layout.video_viewer, container, true);
            rootview.RequestLayout();

            videoView = rootview.FindViewById<VideoView>(Resource.Id.video_viewer);

            Play(Filename);

            return rootview;
        }

        public override void OnDestroyView()
        {
            // Sensor lets the device rotate freely again rather than returning to an earlier fixed
            // orientation.
            Activity.RequestedOrientation = Android.Content.PM.ScreenOrientation.Sensor;
            //restore the stored screen brightness
            if (Math.Abs(saveScreenBrightness) > 0.001)
            {
                // Restoring is skipped only when the saved value is within 0.001 of zero; the
                // usual -1 passes the test and is written back.
                WindowManagerLayoutParams attrs = Activity.Window.Attributes;
                attrs.ScreenBrightness = saveScreenBrightness;
                Activity.Window.Attributes = attrs;
            }
            Activity.Window.ClearFlags(WindowManagerFlags.KeepScreenOn);

            // Release frees the native player, and nulling the field lets a later pass through
            // here skip it.
            if (player != null)
            {
                player.Release();
                player = null;
            }

            base.OnDestroyView();
        }

        public override void OnResume()
        {
            base.OnResume();
        }

        /// <summary>
        /// fullPath is an asset path opened with OpenFd, so the file must be stored uncompressed
        /// among the assets. Play registers this fragment for surface events before creating the
        /// player, then prepares synchronously and starts at once. The picture appears only when
        /// SurfaceCreated hands the surface to the player.
        /// </summary>
        void Play(string fullPath)
        {
            ISurfaceHolder holder = videoView.Holder;
            holder.SetType(SurfaceType.PushBuffers);
            holder.AddCallback(this);

            player = new MediaPlayer ();
            var fd = Activity.Assets.OpenFd(fullPath);
            if (fd != null) 
            {
                player.SetOnCompletionListener (this);
                player.SetDataSource (fd.FileDescriptor, fd.StartOffset, fd.Length);
                player.Prepare ();
                player.Start ();
            }
        }
        /// <summary>
        /// This runs after Play has assigned player, because the surface is created only once the
        /// inflated view is laid out.
        /// </summary>
        public void SurfaceCreated(ISurfaceHolder holder)
        {
            System.Console.WriteLine("SurfaceCreated");
            player.SetDisplay(holder);
        }

        public void SurfaceDestroyed(ISurfaceHolder holder)
        {
            System.Console.WriteLine("SurfaceDestroyed");
        }

        public void SurfaceChanged(ISurfaceHolder holder, Android.Graphics.Format format, int w, int h)
        {
            System.Console.WriteLine("SurfaceChanged");
        }

        public void OnPrepared(MediaPlayer mp)
        {

        }

        public void ShowDialog(FragmentManager manager, string filename)
        {
            Filename = filename;
            Show(manager, "videoplayer");
        }

        /// <summary>
        /// Dismissing at the end of playback leads to OnDestroyView, which restores the window
        /// settings and releases the player.
        /// </summary>
        public void OnCompletion (MediaPlayer mp)
        {
            Dismiss ();
        }
    }
}
