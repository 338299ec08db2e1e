/*
 * Fragment that only inflates the navigation drawer layout and returns it. Its instance is
 * retained across activity recreation, and its create and dispose overrides just defer to the base
 * class.
 */
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Views;
using Eclipse.Logbook.Views.Activities;

namespace Eclipse.Logbook.Views.Fragments
{
    public class NavigationDrawerFragment : Fragment
    {
        public NavigationDrawerFragment()
        {
            RetainInstance = true;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

    
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // Inflated without a root, so the layout's root parameters are not resolved against
            // the container.
            var view = inflater.Inflate(Resource.Layout.NavigationDrawerFragment, null);

            return view;
        }
    }
}
