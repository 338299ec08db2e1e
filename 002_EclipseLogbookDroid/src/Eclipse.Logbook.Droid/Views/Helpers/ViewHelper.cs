/*
 * Asks the system InputMethodManager to hide or show the keyboard for a view's window. A null
 * activity, focus or view makes the call do nothing.
 */
using Android.App;
using Android.Content;
using Android.Views;
using Android.Views.InputMethods;

namespace Eclipse.Logbook.Views.Helpers
{
	/// <summary>
	/// Shows and hides the soft keyboard.
	/// </summary>
	public static class ViewHelper
	{
		public static void HideKeyboard(Activity activity)
		{
			// The keyboard belongs to whichever view has focus, so with no focused view there is
			// nothing to hide.
			if (activity != null && activity.CurrentFocus != null)
				HideKeyboard(activity.CurrentFocus);
		}

		public static void HideKeyboard(View view)
		{
			if (view == null)
				return;
			var manager = (InputMethodManager)view.Context.GetSystemService(Context.InputMethodService);
			manager.HideSoftInputFromWindow(view.WindowToken, HideSoftInputFlags.None);
		}

		public static void ShowKeyboard(View view)
		{
			if (view == null)
				return;
			var manager = (InputMethodManager)view.Context.GetSystemService(Context.InputMethodService);
			manager.ShowSoftInput(view, ShowFlags.Implicit);
		}
	}
}
