// Stand-in for the Android support libraries (Xamarin.Android.Support.v4): Android.Support.V4.App (fragments, their
// manager and transactions, dialog fragments, the drawer toggle), Android.Support.V4.Widget, Android.Support.V4.View and
// Android.Support.V4.Content (FileProvider: a file of the app's files folder as a content:// URI under the provider's authority).
// Transactions, Show and Dismiss take effect when the UI thread next runs; fragments follow Android's lifecycle order.
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Widget;
using Android.Views;

namespace Android.Support.V4.App
{
	using View = Android.Views.View;

	internal enum FragmentState { None, Created, Started, Resumed }

	public class Fragment : Java.Lang.Object
	{
		internal FragmentState State;
		internal int ContainerId;

		public Fragment()
		{
		}

		public FragmentActivity Activity { get; internal set; }
		public FragmentManager FragmentManager { get; internal set; }
		public Bundle Arguments { get; set; }
		public View View { get; internal set; }
		public string Tag { get; internal set; }
		public bool RetainInstance { get; set; }
		public bool IsAdded { get { return Activity != null; } }

		public Resources Resources
		{
			get { return Activity != null ? Activity.Resources : Android.Content.Res.Resources.System; }
		}

		/// <summary>Added, with a view that is on screen.</summary>
		public bool IsVisible
		{
			get { return IsAdded && View != null && View.Parent != null && View.IsShown; }
		}

		public void StartActivityForResult(Intent intent, int requestCode)
		{
			Android.App.Activity.Start(Activity, intent, requestCode, this);
		}

		public virtual void OnAttach(Android.App.Activity activity) { }
		public virtual void OnCreate(Bundle savedInstanceState) { }
		public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) { return null; }
		public virtual void OnActivityCreated(Bundle savedInstanceState) { }
		public virtual void OnViewStateRestored(Bundle savedInstanceState) { }
		public virtual void OnStart() { }
		public virtual void OnResume() { }
		public virtual void OnPause() { }
		public virtual void OnStop() { }
		public virtual void OnDestroyView() { }
		public virtual void OnDestroy() { }
		public virtual void OnDetach() { }
		public virtual void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater) { }
		public virtual bool OnOptionsItemSelected(IMenuItem item) { return false; }
		public virtual void OnActivityResult(int requestCode, [GeneratedEnum] Android.App.Result resultCode, Intent data) { }

		/// <summary>Creates the view (OnCreateView) and puts it in its container (or, for a dialog fragment, its dialog).</summary>
		internal virtual void CreateView()
		{
			var container = ContainerId == 0 ? null : Activity.FindViewById(ContainerId) as ViewGroup;
			View = OnCreateView(new LayoutInflater(Activity), container, null);
			if (View != null && container != null)
				container.AddView(View, View.LayoutParameters ?? new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
		}

		internal virtual void RemoveView()
		{
			if (View != null && View.Parent != null)
				View.Parent.RemoveView(View);
		}
	}

	public class DialogFragment : Fragment
	{
		public const int StyleNoFrame = 2;

		public DialogFragment()
		{
		}

		public Android.App.Dialog Dialog { get; private set; }
		public bool Cancelable { get; set; } = true;

		public void SetStyle(int style, int theme)
		{
		}

		public virtual Android.App.Dialog OnCreateDialog(Bundle savedInstanceState)
		{
			return new Android.App.Dialog(Activity);
		}

		/// <summary>Shows the dialog when the UI thread next runs.</summary>
		public void Show(FragmentManager manager, string tag)
		{
			manager.BeginTransaction().Add(this, tag).Commit();
		}

		/// <summary>Closes the dialog when the UI thread next runs.</summary>
		public virtual void Dismiss()
		{
			var manager = FragmentManager;
			if (manager != null)
				manager.BeginTransaction().Remove(this).Commit();
		}

		public void DismissAllowingStateLoss()
		{
			Dismiss();
		}

		internal override void CreateView()
		{
			Dialog = OnCreateDialog(null);
			Dialog.SetCancelable(Cancelable);
			View = OnCreateView(new LayoutInflater(Activity), null, null);
			if (View != null)
				Dialog.SetContentView(View);
			Dialog.Dismissed = () =>
			{
				if (IsAdded && FragmentManager.Added.Contains(this))
					Dismiss();
			};
		}

		internal override void RemoveView()
		{
			if (Dialog != null && Dialog.IsShowing)
			{
				Dialog.Dismissed = null;
				Dialog.Dismiss();
			}
		}

		internal void ShowDialog()
		{
			if (Dialog != null)
				Dialog.Show();
		}
	}

	public class FragmentActivity : Android.App.Activity
	{
		public FragmentActivity()
		{
		}

		public FragmentManager SupportFragmentManager
		{
			get { return Fragments; }
		}

		public bool SupportRequestWindowFeature(int featureId)
		{
			return true;
		}

		public void SupportInvalidateOptionsMenu()
		{
			InvalidateOptionsMenu();
		}
	}

	public class FragmentManager : Java.Lang.Object
	{
		readonly Android.App.Activity activity;
		internal readonly List<Fragment> Added = new List<Fragment>();
		readonly List<FragmentTransaction> pending = new List<FragmentTransaction>();

		internal FragmentManager(Android.App.Activity activity)
		{
			this.activity = activity;
		}

		/// <summary>Nothing adds to the back stack.</summary>
		public int BackStackEntryCount
		{
			get { return 0; }
		}

		/// <summary>The fragments added, in order (dialog fragments among them).</summary>
		public IList<Fragment> Fragments
		{
			get { return Added.ToList(); }
		}

		public Fragment FindFragmentByTag(string tag)
		{
			return Added.LastOrDefault(f => f.Tag == tag);
		}

		public Fragment FindFragmentById(int id)
		{
			return Added.LastOrDefault(f => f.ContainerId == id && id != 0);
		}

		public FragmentTransaction BeginTransaction()
		{
			return new FragmentTransaction(this);
		}

		internal void Enqueue(FragmentTransaction transaction)
		{
			pending.Add(transaction);
			StandIn.Post(() =>
			{
				if (pending.Remove(transaction))
					Run(transaction);
			});
		}

		void Run(FragmentTransaction transaction)
		{
			if (activity.IsDestroyed)
				return;
			foreach (var op in transaction.Ops)
			{
				if (op.Replace)
				{
					foreach (var old in Added.Where(f => f.ContainerId == op.ContainerId && f != op.Fragment && !(f is DialogFragment)).ToList())
						Remove(old);
				}
				if (op.Add)
				{
					if (!Added.Contains(op.Fragment))
						Attach(op.Fragment, op.ContainerId, op.Tag);
				}
				else if (Added.Contains(op.Fragment))
					Remove(op.Fragment);
			}
		}

		/// <summary>OnAttach, OnCreate, OnCreateView, OnActivityCreated, OnViewStateRestored, then as far as the activity is.</summary>
		void Attach(Fragment fragment, int containerId, string tag)
		{
			fragment.Activity = activity as FragmentActivity;
			fragment.FragmentManager = this;
			fragment.ContainerId = containerId;
			fragment.Tag = tag;
			Added.Add(fragment);
			fragment.OnAttach(activity);
			fragment.OnCreate(null);
			fragment.State = FragmentState.Created;
			fragment.CreateView();
			fragment.OnActivityCreated(null);
			fragment.OnViewStateRestored(null);
			MoveTo(fragment, activity.IsResumed ? FragmentState.Resumed : FragmentState.Started);
		}

		/// <summary>OnPause, OnStop, OnDestroyView, OnDestroy, OnDetach; then Activity is null.</summary>
		internal void Remove(Fragment fragment)
		{
			MoveTo(fragment, FragmentState.Created);
			fragment.OnDestroyView();
			fragment.RemoveView();
			fragment.View = null;
			Added.Remove(fragment);
			fragment.OnDestroy();
			fragment.OnDetach();
			fragment.State = FragmentState.None;
			fragment.Activity = null;
			fragment.FragmentManager = null;
		}

		internal void MoveAllTo(FragmentState state)
		{
			foreach (var fragment in Added.ToList())
				MoveTo(fragment, state);
		}

		internal void DestroyAll()
		{
			foreach (var fragment in Enumerable.Reverse(Added).ToList())
				Remove(fragment);
		}

		static void MoveTo(Fragment fragment, FragmentState state)
		{
			if (fragment.State < FragmentState.Started && state >= FragmentState.Started)
			{
				fragment.State = FragmentState.Started;
				fragment.OnStart();
				var dialog = fragment as DialogFragment;
				if (dialog != null)
					dialog.ShowDialog();
			}
			if (fragment.State < FragmentState.Resumed && state == FragmentState.Resumed)
			{
				fragment.State = FragmentState.Resumed;
				fragment.OnResume();
			}
			if (fragment.State == FragmentState.Resumed && state < FragmentState.Resumed)
			{
				fragment.State = FragmentState.Started;
				fragment.OnPause();
			}
			if (fragment.State == FragmentState.Started && state < FragmentState.Started)
			{
				fragment.State = FragmentState.Created;
				fragment.OnStop();
			}
		}

		internal class Op
		{
			public bool Add;
			public bool Replace;
			public Fragment Fragment;
			public int ContainerId;
			public string Tag;
		}
	}

	public class FragmentTransaction : Java.Lang.Object
	{
		readonly FragmentManager manager;
		internal readonly List<FragmentManager.Op> Ops = new List<FragmentManager.Op>();

		internal FragmentTransaction(FragmentManager manager)
		{
			this.manager = manager;
		}

		public FragmentTransaction Add(int containerViewId, Fragment fragment, string tag)
		{
			Ops.Add(new FragmentManager.Op { Add = true, Fragment = fragment, ContainerId = containerViewId, Tag = tag });
			return this;
		}

		public FragmentTransaction Add(Fragment fragment, string tag)
		{
			return Add(0, fragment, tag);
		}

		public FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag)
		{
			Ops.Add(new FragmentManager.Op { Add = true, Replace = true, Fragment = fragment, ContainerId = containerViewId, Tag = tag });
			return this;
		}

		public FragmentTransaction Remove(Fragment fragment)
		{
			Ops.Add(new FragmentManager.Op { Fragment = fragment, ContainerId = fragment.ContainerId, Tag = fragment.Tag });
			return this;
		}

		public FragmentTransaction DisallowAddToBackStack()
		{
			return this;
		}

		/// <summary>The transaction runs when the UI thread next runs.</summary>
		public int Commit()
		{
			manager.Enqueue(this);
			return 0;
		}
	}

	public class ActionBarDrawerToggle : Java.Lang.Object, DrawerLayout.IDrawerListener
	{
		readonly DrawerLayout drawerLayout;

		public ActionBarDrawerToggle(Android.App.Activity activity, DrawerLayout drawerLayout, int drawerImageRes, int openDrawerContentDescRes, int closeDrawerContentDescRes)
		{
			this.drawerLayout = drawerLayout;
		}

		public bool DrawerIndicatorEnabled { get; set; } = true;

		public void SyncState()
		{
		}

		public void OnConfigurationChanged(Configuration newConfig)
		{
		}

		/// <summary>The home button (id "home") opens or closes the drawer.</summary>
		public bool OnOptionsItemSelected(IMenuItem item)
		{
			if (item == null || item.ItemId != ResourceTable.Number("id", "home", true) || !DrawerIndicatorEnabled)
				return false;
			drawerLayout.ToggleFirstDrawer();
			return true;
		}

		public virtual void OnDrawerOpened(View drawerView) { }
		public virtual void OnDrawerClosed(View drawerView) { }
	}
}

namespace Android.Support.V4.Widget
{
	using View = Android.Views.View;

	/// <summary>The first child is the content; the children after it are drawers, gone until opened.</summary>
	public class DrawerLayout : ViewGroup
	{
		IDrawerListener listener;

		public DrawerLayout(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { }

		public override void AddView(View child, int index, LayoutParams @params)
		{
			base.AddView(child, index, @params);
			if (ChildCount > 1 && child == GetChildAt(ChildCount - 1))
				child.Visibility = ViewStates.Gone;
		}

		public void SetDrawerShadow(int shadowDrawable, int gravity)
		{
		}

		public void SetDrawerListener(IDrawerListener listener)
		{
			this.listener = listener;
		}

		public bool IsDrawerOpen(View drawer)
		{
			return drawer != null && drawer.Visibility == ViewStates.Visible;
		}

		public void OpenDrawer(View drawer)
		{
			if (drawer == null || IsDrawerOpen(drawer))
				return;
			drawer.Visibility = ViewStates.Visible;
			listener?.OnDrawerOpened(drawer);
		}

		public void CloseDrawer(View drawer)
		{
			if (drawer == null || !IsDrawerOpen(drawer))
				return;
			drawer.Visibility = ViewStates.Gone;
			listener?.OnDrawerClosed(drawer);
		}

		internal void ToggleFirstDrawer()
		{
			var drawer = GetChildAt(1);
			if (IsDrawerOpen(drawer))
				CloseDrawer(drawer);
			else
				OpenDrawer(drawer);
		}

		public interface IDrawerListener
		{
			void OnDrawerClosed(View drawerView);
			void OnDrawerOpened(View drawerView);
		}
	}
}

namespace Android.Support.V4.View
{
	public static class MenuItemCompat
	{
		public static Android.Views.View GetActionView(IMenuItem item)
		{
			return MenuInflater.ActionViewOf(item);
		}
	}

	public static class WindowCompat
	{
		public const int FeatureActionBar = 8;
	}
}

namespace Android.Support.V4.Content
{
	public class FileProvider : Java.Lang.Object
	{
		/// <summary>The file, which the manifest's provider shares from the app's files folder, as a content:// URI under the authority.</summary>
		public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file)
		{
			return Android.Net.Uri.FromContent(authority, file);
		}
	}
}
