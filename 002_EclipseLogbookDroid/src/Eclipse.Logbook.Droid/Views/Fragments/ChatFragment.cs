/*
 * Hosts a chat web view and a button that bundles diagnostic files into a zip and hands it to an
 * email app. OnCreateView inflates the layout, wraps the WebView in a DroidWebBrowser, makes that
 * the default mobile browser, logs the active driver into the web session, then shows the
 * conversation controller in it. The button handler copies an external debug log into the app's
 * files directory, zips a fixed list of entries and shares the zip through a FileProvider URI.
 */
using System;
using System.Collections.Generic;

using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Eclipse.Logbook.Application.Controller;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Webkit;
using Eclipse.Logbook.Controllers;
using Eclipse.Logbook.Mvc.Model;
using Eclipse.Logbook.Plugin.Compression;
using Eclipse.Logbook.Types;
using Eclipse.Logbook.Web;
using Eclipse.Mvc;
using Eclipse.Plugin;
using Java.IO;
using System.IO;
using Environment = Android.OS.Environment;
using File = Java.IO.File;
using Uri = Android.Net.Uri;

namespace Eclipse.Logbook.Views.Fragments
{
    public class ChatFragment : Fragment
    {
        public ChatFragment()
        {
            // Keeps this fragment instance across configuration changes such as rotation, so its
            // fields survive while the view is still rebuilt.
            RetainInstance = true;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }
        protected override void Dispose(bool disposing)
        {
            // Drops the browser reference before the base class releases its native peer.
            WebBrowser = null;
            base.Dispose(disposing);
        }

        public Button SendDataButton;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);


            var v = inflater.Inflate(Resource.Layout.ChatFragment, null);
            WebView = v.FindViewById<WebView>(Resource.Id.chatWebview);
            WebBrowser = new DroidWebBrowser(WebView, Activity);

            // Ends with a slash because every file path below is built by plain string
            // concatenation onto it.
            var rootDataPath = Environment.DataDirectory.AbsolutePath + "/data/com.prireto.eld/files/";
            // The default browser is set before the login and before the controller is shown in
            // it.
            MobileWebBrowser.SetDefaultSettings(new MobileWebSettings()
            {
                DefaultBrowser = WebBrowser
            });

            Application.API.LogbookWebSession.Login(Eclipse.Logbook.Data.LogbookDatabase.GetActiveDriver());

            WebBrowser.RegisterController<ConversationController>().Show(WebBrowser);

            SendDataButton = v.FindViewById<Button>(Resource.Id.sendDataButton);
            SendDataButton.Click += (sender, args) =>
            {
                var fileList = new List<string>();
                var externalStoragePath = Environment.ExternalStorageDirectory.AbsolutePath;
                var debugPath = Path.Combine(externalStoragePath, "PrireToEldDebugLog.txt");
                if (System.IO.File.Exists(debugPath))
                {
                    // Overwrite is true, so repeated presses replace the earlier copy; if the
                    // external log is absent, any older copy is zipped instead.
                    System.IO.File.Copy(debugPath, rootDataPath + "DebugLog.txt", true);
                }

                fileList.Add(rootDataPath + "PrireToELD.db3");
                fileList.Add(rootDataPath + "DebugLog.txt");
                fileList.Add(rootDataPath + "DriverHistory");
                // The asterisk is passed as is; how it is matched depends on the IZipper
                // implementation.
                fileList.Add(rootDataPath + "TractorHistory*");

                var zipper = ServiceLocator.Get<IZipper>();
                // The archive is written into the same directory it zips from.
                zipper.Zip(rootDataPath + "PrireToELD.zip", "", rootDataPath, fileList);

                var email = new Intent(Intent.ActionSend);
                var file = new File(rootDataPath + "PrireToELD.zip");
                // The authority must match a provider declared for the app, and the file must lie
                // within its configured paths, or this call throws.
                var uri = FileProvider.GetUriForFile(Activity, "com.prireto.eld.fileprovider", file);
                // Lets the receiving app read the content URI.
                email.AddFlags(ActivityFlags.GrantReadUriPermission);
                email.PutExtra(Intent.ExtraEmail, new[] { "support@company.example" });
                email.PutExtra(Intent.ExtraSubject, "Android Files...");
                email.PutExtra(Intent.ExtraStream, uri);
                email.SetType("message/rfc822");
                Activity.StartActivity(Intent.CreateChooser(email, "Send mail..."));
            };

            return v;
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
        }

        public HomeScreenController HomeScreenController
        {
            // The cast throws if the controller registered for HomeScreenModel is of another type.
            get { return (HomeScreenController) MvcManager.Instance.GetController<HomeScreenModel>(); }
        }

        public HomeScreenModel HomeScreenModel
        {
            get
            {
                // Resolves the controller again on every read.
                return HomeScreenController.Model;
            }
        }
        
        public WebView WebView { get; set; }
        public DroidWebBrowser WebBrowser { get; set; }

        public override void OnResume()
        {
            base.OnResume();
        }
    }
}
