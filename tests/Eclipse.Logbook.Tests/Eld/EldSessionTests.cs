using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Widget;
using Eclipse.Logbook.Application.Controller;
using Eclipse.Logbook.Application.Services.Domain;
using Eclipse.Logbook.Core;
using Eclipse.Logbook.Data;
using Eclipse.Logbook.Mvc.Model;
using Eclipse.Logbook.Scout.SSID;
using Eclipse.Logbook.Shared.Domain;
using Eclipse.Logbook.Tests.Platform;
using Eclipse.Logbook.Types;
using Eclipse.Logbook.Views.DialogFragments;
using ICSharpCode.SharpZipLib.Checksum;
using OpenNETCF.IoC;
using ScoutEld;
using Xunit;

namespace Eclipse.Logbook.Tests.Eld
{
	/// <summary>
	/// ELD sessions run by the app's communicate dialog (scan, connect, communicate, again while the ELD says continue),
	/// against the Scout ELD stand-in on one 127.0.0.1 port that the app's ELD setting points at.
	/// </summary>
	[Collection("App")]
	public class EldSessionTests : IDisposable
	{
		const int Driver = 1001;
		const string Truck = "T1", Carrier = "1234567", Serial = "654321";
		static readonly int Port = FreePort();
		static readonly DateTime Now = DateTime.UtcNow.AddSeconds(-DateTime.UtcNow.Second);
		readonly App app;
		readonly string folder = Path.Combine(Path.GetTempPath(), "prireto-eld-" + Guid.NewGuid().ToString("N"));
		ScoutEldStandIn eld;

		public EldSessionTests(StartedApp started)
		{
			app = started.App;
			// Set before each session so the app's ELD setting points at this class's port, not
			// the fixture's port 9.
			Environment.SetEnvironmentVariable("PRIRETO_ELD_ADDRESS", "127.0.0.1:" + Port);
			Directory.CreateDirectory(folder);
			// The app is shared by the "App" collection, so the database and flux repository are
			// emptied here to keep one test's records out of the next.
			LogbookDatabase.ClearAll();
			Repository.DeleteAllTractorHistories();
			Repository.DeleteSubmitPacket();
			var driver = new LogbookCredential { EmploymentId = 7, DriverGlobalId = Driver, EmployeeNumber = "jsmith01", CompanyPublicNumber = Carrier, TerminalTimezone = "Central" };
			LogbookDatabase.UpsertDriverCredential(driver);
			LogbookDatabase.SetActiveDriver(driver);
			LogbookDatabase.Set("Current", "TruckNumber", Truck);
			// A driver history record that puts driver 1001 in tractor T1, matching the current
			// truck number.
			Repository.SaveDriverHistory(Driver, Now.AddDays(-1).ToString("yyyyMMddHHmmss") + "| |UI_EW|TRACTOR|1001||A|" + Now.AddDays(-1).ToString("yyyyMMddHHmmss") + "|T1|\r\n");
		}

		public void Dispose()
		{
			if (eld != null)
				eld.Dispose();
			// Taken under the lock Announce uses, so the next test starts with no ELD on the air.
			lock (StandIn.WifiNetworks)
				StandIn.WifiNetworks.Clear();
		}

		static EobrFluxRepository Repository
		{
			get { return RootWorkItem.Services.Get<EobrFluxRepository>(); }
		}

		static int FreePort()
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			var port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}

		/// <summary>Starts the ELD and announces its Wi-Fi name in the Android stand-in's scan, as the host does.</summary>
		void StartEld(string truck, string trip = null)
		{
			string tripFile = null;
			if (trip != null)
				File.WriteAllText(tripFile = Path.Combine(folder, "trip.txt"), trip);
			eld = new ScoutEldStandIn(new ScoutEldOptions { Port = Port, TruckNumber = truck, Carrier = Carrier, SerialNumber = Serial, TripFile = tripFile });
			// The current name is announced before Start, and SsidChanged keeps the scan list up
			// to date when a session renames the ELD.
			Announce(eld.Ssid);
			eld.SsidChanged += Announce;
			eld.Start();
		}

		static void Announce(string ssid)
		{
			lock (StandIn.WifiNetworks)
			{
				// Only one network is ever listed: the ELD's latest name.
				StandIn.WifiNetworks.Clear();
				StandIn.WifiNetworks.Add(ssid);
			}
		}

		/// <summary>
		/// Runs the session as the app does: its CommunicateDialogFragment shown on an activity (as HomeActivity.CommunicateWithEld
		/// shows it), this thread the UI thread, until the dialog completes, shows an error, or the driver taps Cancel after
		/// cancelAfter. The result is what the dialog gave: the flux session it completed with, or the error it showed.
		/// </summary>
		static CommunicationResult Communicate(ScoutSessionModel model, string serialNumber, TimeSpan? cancelAfter = null)
		{
			// Restored in finally, so the context the session ran under does not outlive the call.
			var context = SynchronizationContext.Current;
			StandIn.BecomeUiThread();
			try
			{
				StandIn.StartActivity(typeof(FragmentActivity));
				// Lets the activity be created before CurrentActivity is read.
				StandIn.RunUntilIdle();
				var activity = (FragmentActivity)StandIn.CurrentActivity;
				var result = new CommunicationResult();
				var dialog = new CommunicateDialogFragment(model);
				dialog.ShowDialog(activity.SupportFragmentManager, "US DOT", Carrier, serialNumber, session => { result.FluxSession = session; result.Successful = true; }, reason => result.Error = reason);
				// Without cancelAfter the wait is capped at three minutes. With it, the loop runs
				// that long and then Cancel is tapped.
				var end = DateTime.UtcNow + (cancelAfter ?? TimeSpan.FromMinutes(3));
				while (!result.Successful && result.Error == null && DateTime.UtcNow < end)
				{
					StandIn.RunFor(TimeSpan.FromMilliseconds(200));
					// The view is null until the dialog has built it. An error shown in the status
					// text ends the wait even before the error callback runs.
					var status = dialog.View == null ? null : dialog.View.FindViewById<TextView>(Resource.Id.communicateStatus);
					if (status != null && status.Text.StartsWith("Error", StringComparison.OrdinalIgnoreCase))
						result.Error = status.Text;
				}
				if (cancelAfter != null)
					dialog.View.FindViewById<Button>(Resource.Id.communicateCancelButton).PerformClick();
				activity.Finish();
				// Runs what Cancel and Finish queued; a cancel's error callback can arrive here.
				StandIn.RunUntilIdle();
				return result;
			}
			finally
			{
				SynchronizationContext.SetSynchronizationContext(context);
			}
		}

		DataLoadResults Load()
		{
			return app.DataLoadService.Load(new DataLoadOptions { ShouldForceReload = true, TriggeredBy = "test" }, null).Execute();
		}

		ScoutSessionModel InstallFirmware(string crc)
		{
			var firmware = Path.Combine(folder, "RL_1-0.hex");
			// An Intel HEX file of one data record and the end-of-file record. The version the ELD
			// reports afterwards comes from the file name.
			File.WriteAllText(firmware, ":10010000214601360121470136007EFE09D2190140\r\n:00000001FF\r\n");
			var crc32 = new Crc32();
			// The verify line carries this CRC-32 as eight lowercase hex digits unless crc is
			// given; a value that doesn't match makes the ELD refuse it.
			crc32.Update(File.ReadAllBytes(firmware));
			// The certified lines the logbook server issues for this ELD
			return CommunicateWithScoutController.BuildInstallFirmwareSessionModel(Serial, Truck, firmware,
				"verify|" + Serial + "|" + (crc ?? crc32.Value.ToString("x8")), "config|" + SsidHelper.BuildStandardSsid(Truck, "US DOT", Carrier) + "|J1939", "flash|" + Serial);
		}

		[Fact]
		public void ACommitSessionSendsTheSavedDutyChangesToTheEld()
		{
			StartEld(Truck);
			LogbookDatabase.SaveDutyMoments(Driver, new List<DutyMoment>
			{
				new DutyMoment(Now.AddHours(-2), (int)DutyStatuses.OnDuty) { CommittedUtc = DutyMoment.PersistedButNotCommited },
				new DutyMoment(Now.AddHours(-1), (int)DutyStatuses.OffDuty) { CommittedUtc = DutyMoment.PersistedButNotCommited }
			});

			// Sessions other than a firmware install pass an empty serial number.
			var result = Communicate(CommunicateWithScoutController.BuildCommitSessionModel(Driver, CurrentTime.UtcNow, true), "");

			Assert.True(result.Successful, result.Error);
			Assert.Empty(LogbookDatabase.GetUnCommittedDutyMoments(Driver, CurrentTime.UtcNow));
			var flux = Repository.GetTractorHistory(Truck, result.FluxSession, new EobrFlux());
			// The two saved moments, in order, as status numbers: on duty, then off duty.
			Assert.Equal(new[] { 4, 1 }, ((DutyMomentList)flux.Locate<DutyMoment>(Driver, "")).Select(moment => moment.DutyStatus));
			Assert.Contains("DUTYCH", Repository.GetSubmitPacket());
		}

		[Fact]
		public void ACommitSessionSendsARecordOfNoDriverOnce()
		{
			StartEld(Truck);
			LogbookDatabase.TimelineUpsert(new TimelineTrailer { DriverGlobalId = 0, TimestampUtc = Now.AddHours(-1), Value = "TR77" });

			var result = Communicate(CommunicateWithScoutController.BuildCommitSessionModel(Driver, CurrentTime.UtcNow, true), "");

			Assert.True(result.Successful, result.Error);
			// The no-driver trailer record must appear on exactly one line of the packet.
			Assert.Single(Repository.GetSubmitPacket().Split('\n'), line => line.Contains("TR77"));
		}

		[Fact]
		public void ARetrieveSessionBringsBackATruckSessionThatLoadsWithTheTripsDriving()
		{
			// Thirteen fixes five minutes apart, from 4 hours to 3 hours ago. Latitude rises 0.01
			// per fix for ten fixes and then holds at 35.10.
			var trip = string.Join("\n", Enumerable.Range(0, 13).Select(i => Now.AddHours(-4).AddMinutes(5 * i).ToString("yyyyMMddHHmmss")
				+ " " + (35 + 0.01 * Math.Min(i, 10)).ToString(CultureInfo.InvariantCulture) + " -90.0"));
			StartEld(Truck, trip);

			var result = Communicate(CommunicateWithScoutController.BuildRetrieveSessionModel("US DOT", Carrier), "");

			Assert.True(result.Successful, result.Error);
			var results = Load();
			Assert.Equal(13, results.Flux.Waypoints.Count);
			// Nobody piloted the truck: the trip is unassigned driving
			Assert.Contains(results.UnaccountedDutyChanges, moment => moment.DutyStatus == (int)DutyStatuses.Driving && moment.TimestampUtc < Now.AddHours(-3));
		}

		[Fact]
		public void EnableAndDisablePilotSessionsStartAndEndTheDriversDriving()
		{
			StartEld(Truck);

			var enabled = Communicate(CommunicateWithScoutController.BuildEnablePilotSessionModel(Driver, Driver, 600, 840, 700, 30), "");
			Assert.True(enabled.Successful, enabled.Error);
			Assert.Equal(Driver, Load().Flux.LookupPilot(CurrentTime.UtcNow));

			var disabled = Communicate(CommunicateWithScoutController.BuildDisablePilotSessionModel(), "");
			Assert.True(disabled.Successful, disabled.Error);
			// Zero is the pilot once piloting is disabled.
			Assert.Equal(0, Load().Flux.LookupPilot(CurrentTime.UtcNow));
		}

		[Fact]
		public void ThePersonalUseSessionCommitsTheReasonAndUnlocksPersonalUse()
		{
			StartEld(Truck);
			LogbookDatabase.TimelineUpsert(new TimelinePersonalUseRequest { DriverGlobalId = Driver, TimestampUtc = Now, Value = "Going home" });

			var result = Communicate(CommunicateWithScoutController.BuildUnlockPersonalUseSessionModel(Driver, CurrentTime.UtcNow, "", 5, 5, 999), "");

			Assert.True(result.Successful, result.Error);
			Assert.Empty(LogbookDatabase.TimelineLoadAll<TimelinePersonalUseRequest>(Driver));
			var flux = Load().Flux;
			Assert.Equal("Going home", flux.PersonalUseRequests.LastSetting().Value);
			Assert.Equal("1", flux.PersonalUses.LastSetting().Value);
		}

		[Fact]
		public void TheFirmwareInstallSessionFlashesTheEldAndFindsItAgainUnderItsTrucksName()
		{
			// No truck number: the ELD starts under a name without T1 and at version RL_0-2. The
			// flash renames it.
			StartEld(null);

			var result = Communicate(InstallFirmware(null), Serial);

			Assert.True(result.Successful, result.Error);
			Assert.Equal("RL_1-0", eld.Version);
			Assert.Equal("ELD T1 - US DOT #1234567", eld.Ssid);
			Assert.True(LogbookDatabase.Get<bool>("Activate", "TruckNumberSet", false));
			// A second install of the same firmware is refused.
			Assert.Equal("Error: Already up to date.", Communicate(InstallFirmware(null), Serial).Error);
		}

		[Fact]
		public void AFirmwareInstallFailsWhenTheEldIsNotSeenAfterItsReboot()
		{
			StartEld(null);
			// The ELD stays off the air after the flash reboots it
			eld.SsidChanged -= Announce;

			Assert.Equal("Error: Flash completed but unable to verify ELD after reboot.", Communicate(InstallFirmware(null), Serial).Error);
		}

		[Fact]
		public void WithNoEldARefusedLineOrACancelTheSessionFails()
		{
			// No ELD on the air: the dialog waits for it until the driver cancels
			Assert.Equal("Cancelled by user", Communicate(CommunicateWithScoutController.BuildRetrieveSessionModel("US DOT", Carrier), "", TimeSpan.FromSeconds(3)).Error);

			// On the air but not answering
			StartEld(Truck);
			// Disposed after being announced: its name stays in the scan, but nothing answers on
			// the port.
			eld.Dispose();
			Assert.Equal("Error: Unable to communicate with ELD.", Communicate(CommunicateWithScoutController.BuildRetrieveSessionModel("US DOT", Carrier), "").Error);

			// The ELD refuses a verify line that does not match the uploaded firmware
			StartEld(null);
			Assert.Equal("Error: Failed to verify activation file.", Communicate(InstallFirmware("00000000"), Serial).Error);
			Assert.Equal("RL_0-2", eld.Version);
		}
	}
}
