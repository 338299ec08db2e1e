using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Eclipse.Logbook.Tests.Web;
using ScoutEld;
using Xunit;

namespace Eclipse.Logbook.Tests.Ui
{
	/// <summary>
	/// The truck, the ELD syncs and the certifications through the host behind the credential check, against the server
	/// stand-in and the Scout ELD stand-in of truck T12.
	/// </summary>
	public sealed class TruckAndSyncTests : IDisposable
	{
		static readonly string[] CertifyOneDay = { "navigate DayReviewFragment Certify", "tap reviewCertifyButton", "wait 1" };
		readonly LogbookServerProcess server = new LogbookServerProcess();
		/// <summary>
		/// A unique path per test instance; only the driving test writes it, and File.Delete does
		/// nothing when the file is absent.
		/// </summary>
		readonly string trip = Path.Combine(Path.GetTempPath(), "prireto-trip-" + Guid.NewGuid().ToString("N"));
		ScoutEldStandIn eld;

		public void Dispose()
		{
			if (eld != null)
				eld.Dispose();
			server.Dispose();
			File.Delete(trip);
		}

		HostProcess App()
		{
			if (eld == null)
			{
				eld = new ScoutEldStandIn(new ScoutEldOptions { TruckNumber = "T12", Carrier = "123456", TripFile = File.Exists(trip) ? trip : null });
				eld.Start();
			}
			return new HostProcess(server.BaseUrl, "127.0.0.1:" + eld.Port);
		}

		static string[] Commands(params string[][] parts)
		{
			// Command groups are joined in the order given.
			return parts.SelectMany(part => part).ToArray();
		}

		[Fact]
		public void AJoinedTruckIsTheCurrentTruckAfterTheDataLoadAndAReleaseClearsIt()
		{
			var app = App();

			var joined = app.Run(Commands(HostProcess.SignIn, HostProcess.JoinT12, new[] { "navigate JoinTruckFragment Truck", "tap truckIsNotAvailableButton", "type JoinTruckPasswordEditField trucker1", "tap JoinTruckOkButton", "wait 2" }));
			// A later run with only the sign-in must show the truck released.
			var released = app.Run(HostProcess.SignIn);

			Assert.Contains("btnTruckNumber TextView \"T12\"", HostProcess.After(joined, "wait 5"));
			Assert.Contains("fragment: CurrentStatusFragment (Home)", HostProcess.After(released, "wait 2"));
			Assert.Contains("btnTruckNumber TextView \"None\"", HostProcess.After(released, "wait 2"));
		}

		[Fact]
		public void ASyncAfterASubmitCommitsTheReceiptAndTheQueuedRecords()
		{
			var app = App();
			// The join syncs with the ELD and submits to the server; the receipt and the certification wait for the next sync
			app.Run(Commands(HostProcess.SignIn, HostProcess.JoinT12, CertifyOneDay));

			var started = app.Run("wait 6");

			Assert.DoesNotContain("Error while Committing", started);
			// Ordinal name order is taken as session order, so the last file is the latest
			// session.
			var sessions = Directory.GetFiles(Path.Combine(app.Data, "data", "data", "com.prireto.eld", "files", "TractorHistory-T12")).OrderBy(each => each, StringComparer.Ordinal);
			var latest = File.ReadAllText(sessions.Last());
			Assert.Contains(">|MASTER|SUBMIT", latest);
			Assert.Contains("|SIGNATURE |", latest);
		}

		[Fact]
		public void DrivingStaysOnTheLogAfterPilotingEnds()
		{
			// T12 stands, drives in a minute that begins at least 45 s from now (after the driver unlocks driving), and stands again
			var start = DateTime.UtcNow;
			// The minute is cut to whole minutes and moved ahead 1 or 2, so it begins 45 to 105 s
			// from now: at second 14 it is 46 s away, at second 15 it is 105 s.
			var minute = new DateTime(start.Ticks - start.Ticks % TimeSpan.TicksPerMinute, DateTimeKind.Utc).AddMinutes(start.Second < 15 ? 1 : 2);
			// Fixes at -10, 2, 12 and 22 s: latitude 35, 35.01, 35.02, 35.02, so the truck moves,
			// then stands still over the last two.
			File.WriteAllLines(trip, new[] { -10, 2, 12, 22 }.Select((second, i) => minute.AddSeconds(second).ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture)
				+ " " + (35 + 0.01 * Math.Min(i, 2)).ToString(CultureInfo.InvariantCulture) + " -90.0"));
			var app = App();
			// The wait runs until 65 s after that minute starts, past the last fix at +22 s.
			var untilStopped = (int)(minute - start).TotalSeconds + 65;

			var screens = app.Run(Commands(HostProcess.SignIn, HostProcess.JoinT12, new[] { "navigate DayReviewFragment Certify" },
				Enumerable.Repeat("tap reviewCertifyButton", 7).ToArray(),
				new[] { "wait 1", "tap btnOnDuty", "tap btnPreTrip", "tap button_iInspected", "wait 1", "tap btnAllowDriving", "wait " + untilStopped, "tap btnOffDuty", "wait 6",
					"menu action_sync", "wait 10", "navigate DayReviewFragment Certify" }));

			var day = HostProcess.After(screens, "navigate DayReviewFragment Certify");
			Assert.Contains("- TextView \"Driving:", day);
			Assert.DoesNotContain("- TextView \"Driving:None\"", day);
			Assert.DoesNotContain("Deleted:", day);
		}

		[Fact]
		public void ACertifiedDayStaysCertifiedAfterAReloadFromTheServer()
		{
			var app = App();
			// Certified, then committed to the ELD and submitted to the server by the join's sync
			var certified = app.Run(Commands(HostProcess.SignIn, CertifyOneDay, HostProcess.JoinT12));

			var reloaded = App().Run(Commands(HostProcess.SignIn, new[] { "navigate DayReviewFragment Certify" }));

			var day = new Regex("reviewLogDate TextView \"(.*)\"");
			var certifiedDay = day.Match(HostProcess.After(certified, "navigate DayReviewFragment Certify"));
			var reloadedScreen = HostProcess.After(reloaded, "navigate DayReviewFragment Certify");
			var reloadedDay = day.Match(reloadedScreen);
			Assert.True(certifiedDay.Success && reloadedDay.Success);
			// The reloaded Certify screen opens on a day other than the certified one.
			Assert.NotEqual(certifiedDay.Groups[1].Value, reloadedDay.Groups[1].Value);
			// The certified day's button is not selected (a day not certified is)
			var date = DateTime.ParseExact(certifiedDay.Groups[1].Value, "MMMM d, yyyy", CultureInfo.InvariantCulture);
			// The newline must follow the day's label directly for the button to count as not
			// selected.
			Assert.Contains("StatusButton \"" + date.Day + "\"\n", reloadedScreen);
		}
	}
}
