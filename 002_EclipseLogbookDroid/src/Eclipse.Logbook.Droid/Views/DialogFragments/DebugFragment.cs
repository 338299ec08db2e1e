/*
 * Displays a title-less debug dialog: it switches the home-screen controller's flux to perspective
 * 4, appends each TimelineTractor record's ToString to a text view line by line, then sets the
 * view's text to the value read from local storage under "4" and "DriverHistory".
 */
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Eclipse.Logbook.Views.DialogFragments
{
    public class DebugFragment : Android.App.DialogFragment
    {
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            var view = inflater.Inflate(Resource.Layout.popup_debug, container, true);
            var debugWindow = view.FindViewById<TextView>(Resource.Id.txtDebugLog);

            var driverLogHistoryFileName = new Eclipse.Plugin.FileSystem.LocalFile().ReadOrDefault("4", "DriverHistory");
            // The controller is looked up by its model type in the shared MVC manager; the cast
            // throws if a controller of another type is registered.
            var controller = (Eclipse.Logbook.Application.Controller.HomeScreenController)Eclipse.Mvc.MvcManager.Instance.GetController<Eclipse.Logbook.Mvc.Model.HomeScreenModel>();
            controller.Model.Flux.ChangePerspective(4);

            foreach (var item in controller.Model.Flux.Tractors.AllRecords(typeof(Types.TimelineTractor)))
            {
                debugWindow.Text = debugWindow.Text + item.ToString() + "\r\n";
            }

            debugWindow.Text = driverLogHistoryFileName;
            return view;
        }
    }
}
