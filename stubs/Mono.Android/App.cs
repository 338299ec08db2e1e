// Stand-in for the Android/Java libraries (Mono.Android): Android.App — the application, activities in Android's
// lifecycle order, the options menu, dialogs and the Xamarin attributes; and StandIn's part that starts and drives them.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Support.V4.App;

namespace Android.App
{
	public enum Result { Canceled = 0, Ok = -1 }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ActivityAttribute : Attribute
	{
		public string Label { get; set; }
		public bool MainLauncher { get; set; }
		public string Theme { get; set; }
		public bool HardwareAccelerated { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ApplicationAttribute : Attribute
	{
	}

	public class Application : Context
	{
		static Context context;

		public Application()
		{
			context = this;
		}

		public Application(IntPtr javaReference, JniHandleOwnership transfer)
			: base(javaReference, transfer)
		{
			context = this;
		}

		/// <summary>The app's Application object (a plain context until one is made).</summary>
		public static Context Context
		{
			// Until an Application is constructed, this makes and keeps a plain Context. In
			// Xamarin.Android this is always the running app's Application.
			get { return context ?? (context = new Context()); }
		}

		public override Context ApplicationContext
		{
			get { return this; }
		}

		public virtual void OnCreate()
		{
		}
	}

	public class ActionBar : Java.Lang.Object
	{
		public string Title { get; set; }
		public bool IsShowing { get; private set; } = true;

		/// <summary>
		/// Empty in this stub, so nothing draws an up arrow. Android shows one on the action bar
		/// when this is true.
		/// </summary>
		public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp)
		{
		}

		/// <summary>
		/// Empty in this stub. On Android this makes the action bar's home icon clickable.
		/// </summary>
		public void SetHomeButtonEnabled(bool enabled)
		{
		}

		public void Show()
		{
			IsShowing = true;
		}
	}

	public class Activity : Context
	{
		internal static readonly List<Activity> Stack = new List<Activity>();
		internal readonly FragmentManager Fragments;
		readonly FrameLayout content;
		Menu menu;
		bool menuPending;
		Activity caller;
		Fragment requester;
		int requestCode = -1;
		Result result = Result.Canceled;
		Intent resultData;

		public Activity()
		{
			Fragments = new FragmentManager(this);
			content = new FrameLayout(this) { LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent) };
			MenuInflater = new MenuInflater(this);
		}

		public Intent Intent { get; set; }
		public ActionBar ActionBar { get; } = new ActionBar();
		public Window Window { get; } = new Window();
		public MenuInflater MenuInflater { get; private set; }
		public Android.Content.PM.ScreenOrientation RequestedOrientation { get; set; }
		public bool IsFinishing { get; private set; }
		internal bool IsResumed { get; private set; }
		internal bool IsDestroyed { get; private set; }

		/// <summary>The root of the activity's views.</summary>
		public View ContentView
		{
			get { return content; }
		}

		public IMenu OptionsMenu
		{
			get { return menu; }
		}

		public string Title
		{
			get { return ActionBar.Title; }
			set { ActionBar.Title = value; }
		}

		public LayoutInflater LayoutInflater
		{
			get { return new LayoutInflater(this); }
		}

		public void SetContentView(int layoutResID)
		{
			content.RemoveAllViews();
			LayoutInflater.Inflate(layoutResID, content, true);
		}

		public T FindViewById<T>(int id) where T : View
		{
			return (T)FindViewById(id);
		}

		public View FindViewById(int id)
		{
			return content.FindViewById(id);
		}

		/// <summary>The view of this activity that has the focus, or null.</summary>
		public View CurrentFocus
		{
			get { return content.Descendants().FirstOrDefault(v => v.IsFocused); }
		}

		public void RunOnUiThread(Action action)
		{
			StandIn.RunOnUiThread(action);
		}

		public override void StartActivity(Intent intent)
		{
			Start(this, intent, -1, null);
		}

		public void SetResult(Result resultCode)
		{
			SetResult(resultCode, null);
		}

		public void SetResult(Result resultCode, Intent data)
		{
			result = resultCode;
			resultData = data;
		}

		/// <summary>Closes the activity when the UI thread next runs; the one below it resumes and gets the result.</summary>
		public virtual void Finish()
		{
			if (IsFinishing)
				return;
			IsFinishing = true;
			StandIn.Post(() =>
			{
				bool top = Stack.LastOrDefault() == this;
				PerformPause();
				Stack.Remove(this);
				var below = Stack.LastOrDefault();
				if (top && below != null)
				{
					if (requestCode >= 0 && below == caller)
						DeliverResult(caller, requester, requestCode, result, resultData);
					below.PerformResume();
				}
				PerformDestroy();
			});
		}

		public void InvalidateOptionsMenu()
		{
			if (menuPending)
				return;
			menuPending = true;
			StandIn.Post(() =>
			{
				menuPending = false;
				if (!IsDestroyed)
					CreateMenu();
			});
		}

		protected virtual void OnCreate(Bundle savedInstanceState) { }
		protected virtual void OnPostCreate(Bundle savedInstanceState) { }
		protected virtual void OnStart() { }
		protected virtual void OnResume() { }
		protected virtual void OnPause() { }
		protected virtual void OnStop() { }
		protected virtual void OnDestroy() { }
		protected virtual void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data) { }
		public virtual void OnConfigurationChanged(Configuration newConfig) { }
		public virtual bool OnCreateOptionsMenu(IMenu menu) { return true; }
		public virtual bool OnPrepareOptionsMenu(IMenu menu) { return true; }

		public virtual bool OnOptionsItemSelected(IMenuItem item)
		{
			return false;
		}

		/// <summary>Back finishes the activity (nothing adds to the fragment back stack).</summary>
		public virtual void OnBackPressed()
		{
			Finish();
		}

		void CreateMenu()
		{
			var created = new Menu();
			if (!OnCreateOptionsMenu(created))
				created.Items.Clear();
			OnPrepareOptionsMenu(created);
			menu = created;
		}

		internal void PerformCreate()
		{
			// savedInstanceState is always null here, so an activity never gets saved state back,
			// unlike Android after a process or configuration restart.
			OnCreate(null);
			OnStart();
			OnPostCreate(null);
			Fragments.MoveAllTo(FragmentState.Started);
		}

		internal void PerformResume()
		{
			if (IsResumed)
				return;
			IsResumed = true;
			OnResume();
			Fragments.MoveAllTo(FragmentState.Resumed);
			InvalidateOptionsMenu();
		}

		internal void PerformPause()
		{
			if (!IsResumed)
				return;
			Fragments.MoveAllTo(FragmentState.Started);
			IsResumed = false;
			OnPause();
		}

		internal void PerformDestroy()
		{
			if (IsDestroyed)
				return;
			PerformPause();
			Fragments.MoveAllTo(FragmentState.Created);
			OnStop();
			Fragments.DestroyAll();
			foreach (var dialog in StandIn.Dialogs.Where(d => d.Context == this).ToList())
				dialog.Dismiss();
			IsDestroyed = true;
			OnDestroy();
		}

		/// <summary>Starts an app activity, answers a camera request with StandIn.NextPhoto; other outside intents go nowhere.</summary>
		internal static void Start(Activity caller, Intent intent, int requestCode, Fragment requester)
		{
			// An intent matching neither branch is dropped without error, whereas Android throws
			// ActivityNotFoundException when no activity can handle it.
			if (intent.ComponentType != null && typeof(Activity).IsAssignableFrom(intent.ComponentType))
			{
				var activity = (Activity)Activator.CreateInstance(intent.ComponentType);
				activity.Intent = intent;
				activity.caller = caller;
				activity.requester = requester;
				activity.requestCode = requestCode;
				StandIn.Post(() =>
				{
					if (caller != null)
						caller.PerformPause();
					Stack.Add(activity);
					activity.PerformCreate();
					activity.PerformResume();
					if (caller != null)
						caller.OnStop();
				});
			}
			else if (intent.Action == Android.Provider.MediaStore.ActionImageCapture && caller != null)
			{
				var photo = StandIn.NextPhoto;
				StandIn.NextPhoto = null;
				var output = intent.Extras.ContainsKey(Android.Provider.MediaStore.ExtraOutput) ? intent.Extras[Android.Provider.MediaStore.ExtraOutput] as Android.Net.Uri : null;
				StandIn.Post(() =>
				{
					if (photo != null && output != null)
					{
						System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(output.Path));
						System.IO.File.Copy(photo, output.Path, true);
					}
					if (requestCode >= 0)
						DeliverResult(caller, requester, requestCode, photo != null ? Result.Ok : Result.Canceled, new Intent());
				});
			}
		}

		static void DeliverResult(Activity caller, Fragment requester, int requestCode, Result result, Intent data)
		{
			if (requester != null)
				requester.OnActivityResult(requestCode, result, data);
			else
				caller.OnActivityResult(requestCode, result, data);
		}

		/// <summary>Lays out and draws what is on screen: the top activity and the dialogs shown over it.</summary>
		internal static void RunTraversals()
		{
			var top = Stack.LastOrDefault();
			var metrics = Resources.System.DisplayMetrics;
			if (top != null)
				Traverse(top.content, metrics.WidthPixels, metrics.HeightPixels, true);
			foreach (var dialog in StandIn.Dialogs.ToList())
			{
				var lp = dialog.Window.Attributes;
				Traverse(dialog.ContentView, lp.Width > 0 ? lp.Width : metrics.WidthPixels, lp.Height > 0 ? lp.Height : metrics.HeightPixels, lp.Height > 0);
			}
		}

		static void Traverse(View root, int width, int height, bool exactHeight)
		{
			try
			{
				if (root.Descendants().Any(v => v.layoutRequested))
				{
					root.Measure(View.MeasureSpec.MakeMeasureSpec(width, MeasureSpecMode.Exactly), View.MeasureSpec.MakeMeasureSpec(height, exactHeight ? MeasureSpecMode.Exactly : MeasureSpecMode.AtMost));
					root.Layout(0, 0, root.MeasuredWidth, root.MeasuredHeight);
				}
				foreach (var view in root.Descendants().Where(v => v.drawRequested && v.IsShown).ToList())
					view.Draw(new Android.Graphics.Canvas());
			}
			catch (Exception e)
			{
				// An exception in measuring, layout or drawing is collected into StandIn.Errors
				// and the loop goes on. On Android it would reach the main thread and stop the
				// app.
				lock (StandIn.Errors)
					StandIn.Errors.Add(e);
			}
		}
	}

	public class Dialog : Java.Lang.Object, IDialogInterface
	{
		readonly FrameLayout root;

		public Dialog(Context context)
		{
			Context = context;
			root = new FrameLayout(context);
		}

		internal Action Dismissed;

		public Context Context { get; private set; }
		public Window Window { get; } = new Window();
		public bool IsShowing { get; private set; }
		public string Title { get; private set; }
		public bool Cancelable { get; private set; } = true;

		/// <summary>The root of the dialog's views.</summary>
		public View ContentView
		{
			get { return root; }
		}

		public void SetTitle(string title)
		{
			Title = title;
		}

		public void SetCancelable(bool flag)
		{
			Cancelable = flag;
		}

		public void SetContentView(View view)
		{
			root.RemoveAllViews();
			root.AddView(view, view.LayoutParameters ?? new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent));
		}

		public virtual void Show()
		{
			if (IsShowing)
				return;
			IsShowing = true;
			lock (StandIn.Dialogs)
				StandIn.Dialogs.Add(this);
		}

		public virtual void Dismiss()
		{
			if (!IsShowing)
				return;
			IsShowing = false;
			lock (StandIn.Dialogs)
				StandIn.Dialogs.Remove(this);
			Dismissed?.Invoke();
		}

		public void Cancel()
		{
			// Cancel here only dismisses, whereas Android's Dialog.Cancel first notifies the
			// cancel listener and then dismisses.
			Dismiss();
		}
	}

	public class AlertDialog : Dialog
	{
		internal AlertDialog(Context context)
			: base(context)
		{
		}

		public string Message { get; private set; }

		/// <summary>Title, message and the buttons (ids button1 positive, button2 negative) as views a host can tap.</summary>
		internal void Build(string title, string message, List<Tuple<int, string, EventHandler<DialogClickEventArgs>>> buttons)
		{
			SetTitle(title);
			Message = message;
			var layout = new LinearLayout(Context) { Orientation = Orientation.Vertical };
			if (title != null)
				layout.AddView(new TextView(Context) { Text = title, Id = ResourceTable.Number("id", "alertTitle", true) });
			layout.AddView(new TextView(Context) { Text = message ?? "", Id = ResourceTable.Number("id", "message", true) });
			foreach (var b in buttons)
			{
				var which = b.Item1;
				var handler = b.Item3;
				var button = new Button(Context) { Text = b.Item2, Id = ResourceTable.Number("id", "button" + (which == -1 ? 1 : 2), true) };
				button.Click += (sender, e) =>
				{
					handler?.Invoke(this, new DialogClickEventArgs(which));
					Dismiss();
				};
				layout.AddView(button);
			}
			SetContentView(layout);
		}

		public class Builder : Java.Lang.Object
		{
			readonly Context context;
			readonly List<Tuple<int, string, EventHandler<DialogClickEventArgs>>> buttons = new List<Tuple<int, string, EventHandler<DialogClickEventArgs>>>();
			string title, message;

			public Builder(Context context)
			{
				this.context = context;
			}

			public Builder SetTitle(string title) { this.title = title; return this; }
			public Builder SetMessage(string message) { this.message = message; return this; }
			public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { buttons.Add(Tuple.Create(-1, text, handler)); return this; }
			public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { buttons.Add(Tuple.Create(-2, text, handler)); return this; }

			public AlertDialog Create()
			{
				var dialog = new AlertDialog(context);
				dialog.Build(title, message, buttons);
				return dialog;
			}

			public AlertDialog Show()
			{
				var dialog = Create();
				dialog.Show();
				return dialog;
			}
		}
	}

	public class ProgressDialog : AlertDialog
	{
		public ProgressDialog(Context context)
			: base(context)
		{
		}

		/// <summary>
		/// The indeterminate flag is ignored and only title and message views are built. Android's
		/// ProgressDialog also shows a progress indicator.
		/// </summary>
		public static ProgressDialog Show(Context context, string title, string message, bool indeterminate)
		{
			var dialog = new ProgressDialog(context);
			dialog.Build(title, message, new List<Tuple<int, string, EventHandler<DialogClickEventArgs>>>());
			dialog.Show();
			return dialog;
		}
	}

	/// <summary>The framework (not support) dialog fragment, which DebugFragment subclasses; nothing shows it.</summary>
	public class DialogFragment : Java.Lang.Object
	{
		public Dialog Dialog { get; internal set; }

		public virtual void OnCreate(Bundle savedInstanceState) { }
		public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) { return null; }
	}
}

namespace Android.Runtime
{
	public static partial class StandIn
	{
		/// <summary>Dialogs shown, oldest first (dialog fragments' dialogs among them).</summary>
		public static readonly List<Android.App.Dialog> Dialogs = new List<Android.App.Dialog>();

		/// <summary>The activity on top, or null.</summary>
		public static Android.App.Activity CurrentActivity
		{
			get { return Android.App.Activity.Stack.LastOrDefault(); }
		}

		/// <summary>Starts an activity of the app as the launcher would (it runs when the UI thread next runs).</summary>
		public static void StartActivity(Type activityType)
		{
			Android.App.Activity.Start(CurrentActivity, new Intent(Android.App.Application.Context, activityType), -1, null);
		}

		/// <summary>Presses Back: the top dialog is dismissed (a dialog fragment through its Dismiss), else the activity handles it.</summary>
		public static void Back()
		{
			var dialog = Dialogs.LastOrDefault();
			if (dialog != null)
			{
				var owner = CurrentActivity == null ? null : CurrentActivity.Fragments.Added.OfType<DialogFragment>().FirstOrDefault(f => f.Dialog == dialog);
				if (owner != null)
					owner.Dismiss();
				else if (dialog.Cancelable)
					dialog.Cancel();
				return;
			}
			if (CurrentActivity != null)
				CurrentActivity.OnBackPressed();
		}

		/// <summary>Selects an item of the top activity's options menu; false when it has no such visible item.</summary>
		public static bool SelectMenuItem(int id)
		{
			var activity = CurrentActivity;
			var item = activity == null || activity.OptionsMenu == null ? null : activity.OptionsMenu.FindItem(id);
			if (item == null || !item.IsVisible)
				return false;
			activity.OnOptionsItemSelected(item);
			return true;
		}

		/// <summary>Stops the app: each activity pauses, stops and is destroyed, top first.</summary>
		public static void Quit()
		{
			foreach (var activity in Enumerable.Reverse(Android.App.Activity.Stack).ToList())
				activity.PerformDestroy();
			Android.App.Activity.Stack.Clear();
		}
	}
}
