namespace Eclipse.Logbook.Views.DialogFragments
{
	/// <summary>
	/// The base of the app's dialogs: a support dialog fragment shown with Show(manager, tag).
	/// </summary>
	public class DialogFragmentBase : Android.Support.V4.App.DialogFragment
	{
	}
}
