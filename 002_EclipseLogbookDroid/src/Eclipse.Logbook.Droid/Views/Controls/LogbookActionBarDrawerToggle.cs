/*
 * Wraps the support drawer toggle so that other code can subscribe to the drawer opening and
 * closing instead of subclassing it.
 */
using System;
using Android.App;
using Android.Support.V4.App;
using Android.Support.V4.Widget;
using View = Android.Views.View;

namespace Eclipse.Logbook.Views.Controls
{
	/// <summary>
	/// The action bar's drawer toggle, raising DrawerOpened and DrawerClosed.
	/// </summary>
	public class LogbookActionBarDrawerToggle : ActionBarDrawerToggle
	{
		public LogbookActionBarDrawerToggle(Activity activity, DrawerLayout drawerLayout, int drawerImageRes, int openDrawerContentDescRes, int closeDrawerContentDescRes)
			: base(activity, drawerLayout, drawerImageRes, openDrawerContentDescRes, closeDrawerContentDescRes)
		{
		}

		public event EventHandler DrawerOpened;
		public event EventHandler DrawerClosed;

		public override void OnDrawerOpened(View drawerView)
		{
			// The base call runs first, so the toggle finishes its own handling before subscribers
			// run. With no subscribers the event is null and nothing is raised.
			base.OnDrawerOpened(drawerView);
			if (DrawerOpened != null)
				DrawerOpened(this, EventArgs.Empty);
		}

		public override void OnDrawerClosed(View drawerView)
		{
			base.OnDrawerClosed(drawerView);
			if (DrawerClosed != null)
				DrawerClosed(this, EventArgs.Empty);
		}
	}
}
