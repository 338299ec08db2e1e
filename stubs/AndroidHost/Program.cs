// Stands in for an Android device: starts the app as Android does (its [Application] class, then its MainLauncher
// activity) and takes the commands of the README's Start one a line from standard input, printing the screen after each.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace AndroidHost
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			string data = Path.Combine(Path.GetTempPath(), "prireto-eld");
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				switch (args[i])
				{
					case "--data": data = args[i + 1]; break;
					case "--server": System.Environment.SetEnvironmentVariable("PRIRETO_SERVER_URL", args[i + 1]); break;
					case "--eld": System.Environment.SetEnvironmentVariable("PRIRETO_ELD_ADDRESS", args[i + 1]); break;
					case "--reach": System.Environment.SetEnvironmentVariable("PRIRETO_REACHABILITY_HOSTS", args[i + 1]); break;
					default:
						Console.Error.WriteLine("usage: AndroidHost [--data FOLDER] [--server URL] [--eld HOST:PORT] [--reach NAME=HOST:PORT,...]");
						return 2;
				}
			}
			// The screen goes to standard output; what the app itself writes goes to standard error.
			var screen = Console.Out;
			Console.SetOut(Console.Error);
			var host = new Host(screen);
			host.Start(data);
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				if (!host.Run(line))
					break;
			}
			return 0;
		}
	}

	/// <summary>The device: the app's start, the commands, and the screen as text.</summary>
	public class Host
	{
		readonly TextWriter output;
		readonly Assembly app = typeof(Eclipse.Logbook.Resource).Assembly;

		public Host(TextWriter output)
		{
			this.output = output;
		}

		public void Start(string dataFolder)
		{
			StandIn.DataFolder = dataFolder;
			StandIn.ResourceClass = typeof(Eclipse.Logbook.Resource);
			StandIn.ResourcesFolder = Path.Combine(AppContext.BaseDirectory, "Android", "Resources");
			StandIn.BecomeUiThread();
			var eld = System.Environment.GetEnvironmentVariable("PRIRETO_ELD_ADDRESS");
			if (!string.IsNullOrEmpty(eld))
				ListenToTheEld(eld);
			var applicationType = app.GetTypes().Single(t => t.GetCustomAttribute<ApplicationAttribute>() != null);
			var application = (Android.App.Application)Activator.CreateInstance(applicationType);
			application.OnCreate();
			var launcher = app.GetTypes().Single(t => t.GetCustomAttribute<ActivityAttribute>() != null && t.GetCustomAttribute<ActivityAttribute>().MainLauncher);
			StandIn.StartActivity(launcher);
			StandIn.RunUntilIdle();
			PrintScreen();
		}

		System.Threading.Timer eldAnnouncer;

		/// <summary>The Wi-Fi scan lists the name the stand-in ELD at the ELD's address announces (its /ssid page), as it changes.</summary>
		void ListenToTheEld(string eldAddress)
		{
			var http = new System.Net.Http.HttpClient { Timeout = TimeSpan.FromSeconds(1) };
			eldAnnouncer = new System.Threading.Timer(_ =>
			{
				string ssid = null;
				try { ssid = http.GetStringAsync("http://" + eldAddress + "/ssid").Result.Trim(); } catch (Exception) { }
				lock (StandIn.WifiNetworks)
				{
					StandIn.WifiNetworks.Clear();
					if (!string.IsNullOrEmpty(ssid))
						StandIn.WifiNetworks.Add(ssid);
				}
			}, null, TimeSpan.Zero, TimeSpan.FromSeconds(1));
		}

		/// <summary>Runs one command; false after quit.</summary>
		public bool Run(string line)
		{
			var parts = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 0)
				return true;
			output.WriteLine("> " + line.Trim());
			try
			{
				switch (parts[0])
				{
					case "screen":
						break;
					case "tap":
						var tapped = Find<View>(parts[1]);
						if (Untouchable(tapped, parts[1]))
							break;
						tapped.PerformClick();
						break;
					case "type":
						Find<EditText>(parts[1]).Text = parts.Length > 2 ? parts[2] : "";
						break;
					case "pick":
						var group = Find<View>(parts[1]) as RadioGroup;
						if (group != null)
						{
							group.GetChildAt(int.Parse(parts[2])).PerformClick();
							break;
						}
						var list = Find<AdapterView>(parts[1]);
						var position = int.Parse(parts[2]);
						if (position < 0 || position >= list.Count)
						{
							output.WriteLine(parts[1] + " has no item " + position + ": not picked");
							break;
						}
						if (list is Spinner)
							list.SetSelection(position);
						else
							list.PerformItemClick(null, position, position);
						break;
					case "press":
					case "longpress":
					case "drag":
						Touch(parts[0], parts[1], parts.Length > 2 ? parts[2] : "");
						break;
					case "menu":
						if (!StandIn.SelectMenuItem(IdOf(parts[1])))
							output.WriteLine("no menu item " + parts[1]);
						break;
					case "back":
						StandIn.Back();
						break;
					case "photo":
						StandIn.NextPhoto = parts.Length > 1 ? Path.GetFullPath(parts[1]) : null;
						break;
					case "wait":
						StandIn.RunFor(TimeSpan.FromSeconds(double.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture)));
						break;
					case "quit":
						StandIn.Quit();
						StandIn.RunUntilIdle();
						PrintErrors();
						return false;
					default:
						output.WriteLine("unknown command " + parts[0]);
						return true;
				}
			}
			catch (Exception e)
			{
				output.WriteLine("command failed: " + e.Message);
			}
			StandIn.RunUntilIdle();
			PrintScreen();
			return true;
		}

		/// <summary>A device touches only what is shown and enabled: says so of any other view.</summary>
		bool Untouchable(View view, string name)
		{
			if (!view.IsShown)
				output.WriteLine(name + " is hidden: not touched");
			else if (!view.Enabled)
				output.WriteLine(name + " is disabled: not touched");
			return !view.IsShown || !view.Enabled;
		}

		/// <summary>
		/// A finger on the view of that id name at points in its own coordinates ("X Y", for a drag "X1 Y1 X2 Y2"): a press
		/// (down, up), a long press (down, a second's rest, up) or a drag (down, moves in steps, up). As on Android, the
		/// down goes to the deepest shown view under the point that takes it, and the rest of the gesture follows it there.
		/// </summary>
		void Touch(string gesture, string name, string points)
		{
			var root = Find<View>(name);
			if (Untouchable(root, name))
				return;
			var p = points.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(v => float.Parse(v, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
			if (p.Length != (gesture == "drag" ? 4 : 2))
				throw new ArgumentException(gesture == "drag" ? "drag ID X1 Y1 X2 Y2" : gesture + " ID X Y");
			View target = null;
			float dx = 0, dy = 0;
			foreach (var hit in Under(root, p[0], p[1]))
				if (hit.Item1.OnTouchEvent(MotionEvent.Obtain(0, 0, MotionEventActions.Down, hit.Item2, hit.Item3, 0)))
				{
					target = hit.Item1;
					dx = p[0] - hit.Item2;
					dy = p[1] - hit.Item3;
					break;
				}
			StandIn.RunUntilIdle();
			if (target == null)
				return;
			if (gesture == "longpress")
				StandIn.RunFor(TimeSpan.FromMilliseconds(GestureDetector.LongPressTimeout * 2));
			float x = p[0], y = p[1];
			if (gesture == "drag")
			{
				const int steps = 10;
				for (int i = 1; i <= steps; i++)
				{
					x = p[0] + (p[2] - p[0]) * i / steps;
					y = p[1] + (p[3] - p[1]) * i / steps;
					target.OnTouchEvent(MotionEvent.Obtain(0, 0, MotionEventActions.Move, x - dx, y - dy, 0));
					StandIn.RunUntilIdle(10);
				}
			}
			target.OnTouchEvent(MotionEvent.Obtain(0, 0, MotionEventActions.Up, x - dx, y - dy, 0));
		}

		/// <summary>The shown views under a point of view (in its coordinates), deepest and topmost first, each with the point in its own coordinates.</summary>
		static IEnumerable<Tuple<View, float, float>> Under(View view, float x, float y)
		{
			if (!view.IsShown || x < 0 || y < 0 || x >= view.Width || y >= view.Height)
				yield break;
			var group = view as ViewGroup;
			for (int i = group == null ? -1 : group.ChildCount - 1; i >= 0; i--)
			{
				var child = group.GetChildAt(i);
				foreach (var hit in Under(child, x - child.Left, y - child.Top))
					yield return hit;
			}
			yield return Tuple.Create(view, x, y);
		}

		static int IdOf(string name, string type = "id")
		{
			var id = Android.App.Application.Context.Resources.GetIdentifier(name, type, null);
			if (id == 0)
				throw new ArgumentException("no id " + name);
			return id;
		}

		static string NameOf(View view)
		{
			return view.Id <= 0 ? null : Android.App.Application.Context.Resources.GetResourceEntryName(view.Id);
		}

		/// <summary>The roots of what is on screen: the dialogs, top first, then the activity and its action views.</summary>
		static IEnumerable<View> Roots()
		{
			foreach (var dialog in Enumerable.Reverse(StandIn.Dialogs).Where(d => d.IsShowing && d.ContentView != null))
				yield return dialog.ContentView;
			var activity = StandIn.CurrentActivity;
			if (activity == null)
				yield break;
			yield return activity.ContentView;
			if (activity.OptionsMenu != null)
				for (int i = 0; i < activity.OptionsMenu.Size(); i++)
				{
					var view = Android.Support.V4.View.MenuItemCompat.GetActionView(activity.OptionsMenu.GetItem(i));
					if (view != null)
						yield return view;
				}
		}

		/// <summary>The view of that id name, a shown one first (a list inside a closed drawer still counts).</summary>
		static T Find<T>(string name) where T : View
		{
			var id = IdOf(name);
			var all = Roots().SelectMany(r => r.Descendants()).Where(v => v.Id == id).OfType<T>().ToList();
			var view = all.FirstOrDefault(v => v.IsShown) ?? all.FirstOrDefault();
			if (view == null)
				throw new ArgumentException("no " + typeof(T).Name + " " + name + " on screen");
			return view;
		}

		public void PrintScreen()
		{
			var activity = StandIn.CurrentActivity;
			output.WriteLine("title: " + (activity == null ? "(no activity)" : activity.Title));
			var fragmentActivity = activity as Android.Support.V4.App.FragmentActivity;
			if (fragmentActivity != null)
				foreach (var fragment in fragmentActivity.SupportFragmentManager.Fragments)
					output.WriteLine((fragment is Android.Support.V4.App.DialogFragment ? "dialog fragment: " : "fragment: ") + fragment.GetType().Name + (fragment.Tag == null ? "" : " (" + fragment.Tag + ")"));
			foreach (var dialog in StandIn.Dialogs.Where(d => d.IsShowing))
			{
				output.WriteLine("dialog: " + dialog.GetType().Name + (string.IsNullOrEmpty(dialog.Title) ? "" : " \"" + dialog.Title + "\""));
				if (dialog.ContentView != null)
					PrintView(dialog.ContentView, 1);
			}
			if (activity != null)
			{
				PrintView(activity.ContentView, 0);
				if (activity.OptionsMenu != null)
				{
					for (int i = 0; i < activity.OptionsMenu.Size(); i++)
					{
						var item = activity.OptionsMenu.GetItem(i);
						if (!item.IsVisible)
							continue;
						output.WriteLine("menu " + Android.App.Application.Context.Resources.GetResourceEntryName(item.ItemId) + " \"" + item.Title + "\"");
						var view = Android.Support.V4.View.MenuItemCompat.GetActionView(item);
						if (view != null)
							PrintView(view, 1);
					}
				}
			}
			lock (StandIn.Toasts)
			{
				foreach (var toast in StandIn.Toasts)
					output.WriteLine("toast: " + toast);
				StandIn.Toasts.Clear();
			}
			PrintErrors();
			output.WriteLine();
			output.Flush();
		}

		void PrintErrors()
		{
			lock (StandIn.Errors)
			{
				foreach (var error in StandIn.Errors)
					output.WriteLine("error: " + error.GetType().Name + ": " + error.Message + " at " + (error.StackTrace ?? "").Split('\n').FirstOrDefault()?.Trim());
				StandIn.Errors.Clear();
			}
		}

		/// <summary>Each shown view with an id name or a text: id, type, text or state; lists and spinners with their items.</summary>
		void PrintView(View view, int depth)
		{
			if (!view.IsShown)
				return;
			var name = NameOf(view);
			var text = Describe(view);
			if (name != null || !string.IsNullOrEmpty(text))
				output.WriteLine(new string(' ', depth * 2) + (name ?? "-") + " " + view.GetType().Name + (string.IsNullOrEmpty(text) ? "" : " " + text));
			var entries = Entries(view);
			if (entries != null)
				output.WriteLine(new string(' ', depth * 2 + 2) + entries);
			var list = view as AdapterView;
			if (list != null)
			{
				var adapter = list is ListView ? (IAdapter)((ListView)list).Adapter : list is Spinner ? ((Spinner)list).Adapter : null;
				for (int i = 0; adapter != null && i < adapter.Count; i++)
				{
					var row = adapter.GetView(i, null, list);
					var texts = row == null ? new List<string>() : row.Descendants().OfType<TextView>().Where(t => t.IsShown && !string.IsNullOrEmpty(t.Text)).Select(t => t.Text).ToList();
					output.WriteLine(new string(' ', depth * 2 + 2) + "[" + i + "] " + string.Join(" | ", texts));
				}
				return;
			}
			var group = view as ViewGroup;
			if (group != null)
				for (int i = 0; i < group.ChildCount; i++)
					PrintView(group.GetChildAt(i), name != null ? depth + 1 : depth);
		}

		static string Describe(View view)
		{
			var parts = new List<string>();
			var compound = view as CompoundButton;
			var text = view as TextView;
			if (text != null && !string.IsNullOrEmpty(text.Text))
				parts.Add("\"" + text.Text.Replace("\n", "\\n") + "\"");
			var web = view as Android.Webkit.WebView;
			if (web != null && !string.IsNullOrEmpty(web.Text))
				parts.Add("\"" + web.Text.Replace("\n", "\\n") + "\"");
			if (compound != null)
				parts.Add(compound.Checked ? "checked" : "unchecked");
			var status = view as Eclipse.Logbook.Views.UiControls.StatusButton;
			if (status != null && status.IsChecked)
				parts.Add("selected");
			if (status != null && status.IsDimmed)
				parts.Add("dimmed");
			var progress = view as ProgressBar;
			if (progress != null)
			{
				var bar = view as Eclipse.Logbook.Views.UiControls.TextProgressBar;
				if (bar != null && !string.IsNullOrEmpty(bar.Text))
					parts.Add("\"" + bar.Text + "\"");
				parts.Add(progress.Indeterminate ? "busy" : progress.Progress + "/" + progress.Max);
			}
			var spinner = view as Spinner;
			if (spinner != null)
				parts.Add("selected " + spinner.SelectedItemPosition);
			if (!view.Enabled)
				parts.Add("disabled");
			var drawn = Seen(view).Where(o => o.Kind == "text" || o.Kind == "image").Select(o => o.Kind == "text" ? "\"" + o.Text + "\" " + (int)o.X + "," + (int)o.Y : o.Text + " " + (int)((o.X + o.Right) / 2) + "," + (int)((o.Y + o.Bottom) / 2)).Distinct().ToList();
			if (drawn.Count > 0)
				parts.Add("drew " + string.Join(", ", drawn));
			return string.Join(" ", parts);
		}

		/// <summary>What the view's last drawing shows: the calls not fully transparent that reach into its bounds.</summary>
		static List<Android.Graphics.DrawOp> Seen(View view)
		{
			var drawing = view.LastDrawing;
			if (drawing == null)
				return new List<Android.Graphics.DrawOp>();
			lock (drawing.Ops)
				return drawing.Ops.Where(o => o.Color.A > 0 && Math.Max(o.X, o.Right) >= 0 && Math.Min(o.X, o.Right) <= view.Width && Math.Max(o.Y, o.Bottom) >= 0 && Math.Min(o.Y, o.Bottom) <= view.Height).ToList();
		}

		/// <summary>A timeline's entries as it draws them: the bars on the duty rows and the dots on the moment bar, named by their duty colour, from x to x.</summary>
		static string Entries(View view)
		{
			if (!(view is Eclipse.Logbook.Views.UiControls.TimelineView.NewTimelineView) || !view.IsShown)
				return null;
			var duties = new[] { "OffDuty", "Sleeper", "Driving", "OnDuty" }.ToDictionary(d => view.Resources.GetColor(IdOf("Duty_" + d, "color")).ToArgb(), d => d);
			var seen = Seen(view).Where(o => duties.ContainsKey(o.Color.ToArgb())).ToList();
			Func<float, int> clip = x => (int)Math.Max(0, Math.Min(view.Width, x));
			var bars = seen.Where(o => o.Kind == "rect" && clip(o.X) < clip(o.Right)).Select(o => duties[o.Color.ToArgb()] + " " + clip(o.X) + "-" + clip(o.Right));
			var dots = seen.Where(o => o.Kind == "circle").Select(o => duties[o.Color.ToArgb()] + " " + (int)((o.X + o.Right) / 2) + "," + (int)((o.Y + o.Bottom) / 2));
			return "bars: " + string.Join(", ", bars) + (dots.Any() ? "; dots: " + string.Join(", ", dots) : "");
		}
	}
}
