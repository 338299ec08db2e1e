// Stands in for an Android device: starts the app as Android does (its [Application] class, then its MainLauncher
// activity) and takes the commands of PLAN.md one a line from standard input, printing the screen after each.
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
						Find<View>(parts[1]).PerformClick();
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
						if (list is Spinner)
							list.SetSelection(position);
						else
							list.PerformItemClick(null, position, position);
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

		static int IdOf(string name)
		{
			var id = Android.App.Application.Context.Resources.GetIdentifier(name, "id", null);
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
			return string.Join(" ", parts);
		}
	}
}
