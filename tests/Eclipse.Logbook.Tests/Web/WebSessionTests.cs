using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using Eclipse.Logbook.Application.API;
using Eclipse.Logbook.Application.Controller;
using Eclipse.Logbook.Data;
using Eclipse.Logbook.Mvc.Model;
using Eclipse.Logbook.Shared.Flux;
using Eclipse.Mvc;
using OpenNETCF.IoC;
using Xunit;

namespace Eclipse.Logbook.Tests.Web
{
	/// <summary>The logbook web server stand-in as its own process, on a free 127.0.0.1 port, with a fresh store from its seed.</summary>
	public sealed class LogbookServerProcess : IDisposable
	{
		readonly Process process;
		readonly string dataFolder = Path.Combine(Path.GetTempPath(), "prireto-server-" + Guid.NewGuid().ToString("N"));

		public LogbookServerProcess()
		{
			// Under the dotnet host its own path is reused; otherwise "dotnet" is found on the
			// PATH.
			var host = Process.GetCurrentProcess().MainModule.FileName;
			var start = new ProcessStartInfo(Path.GetFileNameWithoutExtension(host) == "dotnet" ? host : "dotnet") { UseShellExecute = false, RedirectStandardOutput = true };
			// Port 0 lets the server pick a free port; ArgumentList quotes paths that contain
			// spaces.
			foreach (var arg in new[] { Path.Combine(AppContext.BaseDirectory, "LogbookServer.dll"), "--port", "0", "--data", dataFolder })
				start.ArgumentList.Add(arg);
			process = Process.Start(start);
			// The server's first output line announces its URL. A null line means it exited first,
			// and 60 s is the limit.
			var line = process.StandardOutput.ReadLineAsync();
			if (!line.Wait(60000) || line.Result == null)
				throw new InvalidOperationException("The logbook server stand-in did not start.");
			// The URL is taken from the first "http" to the end of that line.
			BaseUrl = line.Result.Substring(line.Result.IndexOf("http", StringComparison.Ordinal));
		}

		public string BaseUrl { get; private set; }

		/// <summary>The store file (store.json) of its data folder.</summary>
		public string Store
		{
			get { return Path.Combine(dataFolder, "store.json"); }
		}

		public void Dispose()
		{
			// The process is ended and awaited before its data folder is deleted, so nothing holds
			// the store open.
			process.Kill();
			process.WaitForExit();
			Directory.Delete(dataFolder, true);
		}
	}

	/// <summary>The app's server jobs through its controllers, against the server stand-in (seed: carrier DOT 123456, driver 1001).</summary>
	[Collection("App")]
	public class WebSessionTests : IDisposable
	{
		const string Vin = "1XKAD49X0DJ331234";
		readonly LogbookServerProcess server = new LogbookServerProcess();

		public WebSessionTests()
		{
			// The database and the web session are static, shared by every test in the "App"
			// collection, so each test starts from a cleared database.
			LogbookDatabase.ClearAll();
			LogbookWebSession.BaseUrl = server.BaseUrl;
			// Registered only once, because the MVC manager outlives each test instance.
			if (MvcManager.Instance.GetController<HomeScreenModel>() == null)
				MvcManager.Instance.AddController<HomeScreenModel>(new HomeScreenController());
		}

		public void Dispose()
		{
			server.Dispose();
		}

		static void SignIn()
		{
			Assert.True(new SignInController().LoginWithEmploymentAsync("", "123456", "1001", "trucker1").Execute());
		}

		static string FluxTime(DateTime utc)
		{
			return utc.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture);
		}

		[Fact]
		public void AWrongPasswordIsRefused()
		{
			Exception error = null;
			// The handler is removed in finally so later tests do not write into this closure.
			Action<Exception> onError = ex => error = ex;
			LogbookWebSession.Error += onError;
			try
			{
				Assert.False(new SignInController().LoginWithEmploymentAsync("", "123456", "1001", "hauler22").Execute());
				// Login gives person id 0 when refused; 1002 with trucker1 must fail too.
				Assert.Equal(0, new JoinReleaseTruckController().Login("US DOT", "123456", "1002", "trucker1").Execute());
			}
			finally
			{
				LogbookWebSession.Error -= onError;
			}

			Assert.False(LogbookWebSession.IsAuthenticated);
			// The message is from the last error raised, the second refusal.
			Assert.Contains("401", error.Message);
		}

		[Fact]
		public void ADriverJoinsATruckAndReleasesIt()
		{
			var trucks = new JoinReleaseTruckController();

			var personId = trucks.Login("US DOT", "123456", "1001", "trucker1").Execute();
			var truck = trucks.FindTruck("T12").Execute();
			var joined = trucks.JoinTruck(personId, truck.Id.ToString(), truck.Number).Execute();
			var current = trucks.GetCurrentTruck(personId).Execute();
			Assert.True(trucks.ReleaseTruck(personId).Execute());

			// The seed's driver 1001 has person id 1.
			Assert.Equal(1, personId);
			Assert.Null(trucks.FindTruck("T99").Execute());
			Assert.Equal(truck.Id, joined.VehicleId);
			Assert.Equal("T12", current);
			Assert.False(trucks.IsJoinedToAnyTruck(personId).Execute());
			// A release keeps the driver's vehicle row and sets its EndDate.
			Assert.NotNull(LogbookWebSession.VehiclePerson().Where(each => each.PersonId == personId).ToList().Single().EndDate);
		}

		[Fact]
		public void SubmittedFluxGivesAReceiptAndTheDriversHistory()
		{
			SignIn();
			LogbookWebSession.InstallDevice(1, "654321", "ABC123").Execute();
			var now = DateTime.UtcNow.AddSeconds(-DateTime.UtcNow.Second);
			var repository = RootWorkItem.Services.Get<EobrFluxRepository>();
			// The packet holds the header, on duty 3 h ago, driving 2 h ago, and a submit 1 h ago
			// with a next required submit 13 days ahead.
			repository.SaveSubmitPacket(
				"| |EOBR|ECLIPSE|654321|00:11:22:33:44:55|ELD T12 - US DOT #123456|3|\r\n" +
				FluxTime(now.AddHours(-3)) + "| |UI_EW|DUTYCH|1||A|" + FluxTime(now.AddHours(-3)) + "|ONDUTY|\r\n" +
				FluxTime(now.AddHours(-2)) + "| |UI_EW|DUTYCH|1||A|" + FluxTime(now.AddHours(-2)) + "|DRIVING|\r\n" +
				FluxTime(now.AddHours(-1)) + "|>|MASTER|SUBMIT|A|" + FluxTime(now.AddHours(-1)) + "|" + FluxTime(now.AddDays(13)) + "|654321|SIGNATURE|\r\n");
			string message = null;

			var receipt = new SendServerFluxController().SubmitNewDataToServer((r, m) => message = m).Execute();
			var history = new JoinReleaseTruckController().DownloadPersonalHistory(1, 0, "").Execute();

			Assert.Equal("Submit Successful", message);
			Assert.Equal(654321, receipt.DeviceSerialNumber);
			Assert.Equal("T12", receipt.TractorNumber);
			Assert.True(receipt.NextRequiredSubmit > now.AddDays(13));
			// A successful submit empties the stored packet.
			Assert.Equal("", repository.GetSubmitPacket());
			Assert.Contains("DRIVING", history);
			repository.SaveSubmitPacket("not flux");
			// A packet that is not flux gives no receipt and an "Error Submitting" message.
			Assert.Null(new SendServerFluxController().SubmitNewDataToServer((r, m) => message = m).Execute());
			Assert.StartsWith("Error Submitting", message);
		}

		[Fact]
		public void ActivatingAnEldAddsTheTruckDownloadsItsFirmwareAndInstallsIt()
		{
			SignIn();
			var activate = new ActivateScoutController();
			activate.Initialize(new Dictionary<string, object>());

			// A code that does not belong to serial 654321 is refused.
			Assert.False(activate.ValidateSerialNumberAsync("654321", "ABC999").Execute());
			Assert.True(activate.ValidateSerialNumberAsync("654321", "ABC123").Execute());
			// The destination moves Add, then Download after the truck is added, then Attached
			// after the install; an empty string means the step succeeded.
			Assert.Equal(ActivatePages.Add, activate.PickADestinationAsync("T77", Vin, "654321").Execute().Destination);
			Assert.Equal("", activate.AddTruckAsync("T77", Vin, "654321", 0).Execute());
			Assert.Equal(ActivatePages.Download, activate.PickADestinationAsync("T77", Vin, "654321").Execute().Destination);
			Assert.Equal("No Device found", activate.DownloadFirmwareAsync("T77", Vin, "ABC999", "654321").Execute());
			Assert.Equal("", activate.DownloadFirmwareAsync("T77", Vin, "ABC123", "654321").Execute());
			var commands = activate.RequestInstallFirmwareCertifiedCommandsAsync("US DOT", "123456", "T77", Vin, "654321", "ABC123", "9").Execute();

			Assert.True(activate.IsFirmwareDownloaded);
			Assert.StartsWith(":10000000", File.ReadAllText(activate.FirmwareFullPath));
			Assert.True(LogbookWebSession.IsDeviceInstalledAsync("654321").Execute());
			Assert.Equal(ActivatePages.Attached, activate.PickADestinationAsync("T77", Vin, "654321").Execute().Destination);
			Assert.Equal("verify|654321|843dd9a6", commands.Verify);
			// The config name uses the same "ELD <truck> - US DOT #<carrier>" form as a flux
			// header.
			Assert.Equal("config|ELD T77 - US DOT #123456|9", commands.Config);
			Assert.Equal("flash|654321", commands.Flash);
			Assert.Equal("detach|654321", commands.Detach);
			Assert.True(activate.DetachEldAsync("654321", "ABC123", "T77", Vin).Execute());
			Assert.False(LogbookWebSession.IsDeviceInstalledAsync("654321").Execute());
			activate.DeleteFirmwareFile();
		}
	}
}
