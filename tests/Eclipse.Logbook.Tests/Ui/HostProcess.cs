using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.Runtime;
using Eclipse.Logbook.Views.Activities;

namespace Eclipse.Logbook.Tests.Ui
{
	/// <summary>
	/// The app in the Android host, each run its own process (the app's state is static), on a data folder kept across
	/// runs. It takes the host's commands and, for tests only, "navigate FRAGMENT TAG": HomeActivity.NavigateTo, as a
	/// drawer item calls it once the credential check has let it through, and "jurisdiction": the Jurisdiction item's
	/// dialog, as that item opens it past the check. No user command reaches them.
	/// </summary>
	public class HostProcess
	{
		/// <summary>
		/// Port 9 is the discard port, where no test server listens.
		/// </summary>
		public HostProcess(string serverUrl = "http://127.0.0.1:9/", string eldAddress = "127.0.0.1:9")
		{
			ServerUrl = serverUrl;
			EldAddress = eldAddress;
			// The folder belongs to the instance and is reused by each Run on it, so a second Run
			// sees what the first one saved.
			Data = Path.Combine(Path.GetTempPath(), "prireto-ui-" + Guid.NewGuid().ToString("N"));
		}

		public string Data { get; private set; }

		public string ServerUrl { get; set; }

		public string EldAddress { get; set; }

		/// <summary>PRIRETO_REACHABILITY_HOSTS; none: every host is the server.</summary>
		public string Reach { get; set; }

		/// <summary>TZ, the device's time zone; none: this machine's.</summary>
		public string TimeZone { get; set; }

		/// <summary>Starts the app, runs the commands, quits; the screens printed.</summary>
		public string Run(params string[] commands)
		{
			var start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false };
			// The test assembly itself is the host, and Main below is its entry point.
			start.ArgumentList.Add(typeof(HostProcess).Assembly.Location);
			start.ArgumentList.Add(Data);
			start.Environment["PRIRETO_SERVER_URL"] = ServerUrl;
			start.Environment["PRIRETO_ELD_ADDRESS"] = EldAddress;
			// The default maps every host name to the server's authority. Entries take the form
			// "host=authority", separated by commas.
			start.Environment["PRIRETO_REACHABILITY_HOSTS"] = Reach ?? "*=" + new Uri(ServerUrl).Authority;
			if (TimeZone != null)
				start.Environment["TZ"] = TimeZone;
			using (var host = Process.Start(start))
			{
				host.ErrorDataReceived += (sender, e) => { };
				// The child's console output goes to stderr, so it must be drained or a full pipe
				// would stall the child.
				host.BeginErrorReadLine();
				foreach (var command in commands.Concat(new[] { "quit" }))
					host.StandardInput.WriteLine(command);
				// Closing input lets the host read end of input even if "quit" is never handled.
				host.StandardInput.Close();
				// Read to the end before waiting. Otherwise a full stdout pipe would block the
				// child until the timeout.
				var screen = host.StandardOutput.ReadToEnd();
				if (!host.WaitForExit(120000))
					throw new TimeoutException(screen);
				return screen;
			}
		}

		/// <summary>The online sign-in through the Sign-In screen as the seed's driver 1001.</summary>
		public static readonly string[] SignIn =
		{
			"type UnitNumber 123456", "type DriverId 1001", "tap SignInStartNextButton", "wait 1",
			"type SignInLoginPassword trucker1", "tap SignInSignInButton", "wait 2"
		};

		/// <summary>Truck T12 joined from the drawer's Truck screen with the driver's password (the join syncs with the ELD).</summary>
		public static readonly string[] JoinT12 =
		{
			"navigate JoinTruckFragment Truck", "type TruckNumberEditText T12", "type JoinTruckPasswordEditField trucker1", "tap JoinTruckOkButton", "wait 5"
		};

		/// <summary>The screen printed after the last command that starts with the given text.</summary>
		public static string After(string screens, string command)
		{
			// LastIndexOf makes a repeated command give its final screen. A missing command gives
			// "", so Contains fails.
			var at = screens.LastIndexOf("> " + command, StringComparison.Ordinal);
			if (at < 0)
				return "";
			var next = screens.IndexOf("\n> ", at, StringComparison.Ordinal);
			// The screen ends at the next echoed command, and the last command's screen runs to
			// the end of the text.
			return next < 0 ? screens.Substring(at) : screens.Substring(at, next - at);
		}

		/// <summary>The test process as the host: args are the data folder; the settings come from the environment.</summary>
		public static int Main(string[] args)
		{
			if (args.Length == 0)
				return 0;
			var screen = Console.Out;
			// The real stdout is kept for screens only, and the app's other console writes go to
			// stderr.
			Console.SetOut(Console.Error);
			var host = new AndroidHost.Host(screen);
			host.Start(args[0]);
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				var parts = line.Split(' ');
				if (parts[0] != "navigate" && parts[0] != "jurisdiction")
				{
					// A false return from Run ends the session.
					if (!host.Run(line))
						break;
					continue;
				}
				// The echo uses the same "> " form as the host's commands, so After finds these
				// too.
				screen.WriteLine("> " + line);
				var home = (HomeActivity)StandIn.CurrentActivity;
				if (parts[0] == "jurisdiction")
					StandIn.RunOnUiThread(() => typeof(HomeActivity).GetMethod("ShowSelectJurisdictionDialog", BindingFlags.NonPublic | BindingFlags.Instance)
						.Invoke(home, new object[] { home.Model.Driver, home.Model.JurisdictionsTimeline }));
				else
					StandIn.RunOnUiThread(() => HomeActivity.NavigateTo(typeof(HomeActivity).Assembly.GetTypes().Single(t => t.Name == parts[1]), home, parts[2]));
				// Pending UI work settles before the screen is printed.
				StandIn.RunUntilIdle();
				host.PrintScreen();
			}
			return 0;
		}
	}
}
