using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Android.Runtime;
using Eclipse.Logbook.Application;
using Eclipse.Logbook.Application.Controller;
using Eclipse.Logbook.Application.Services;
using Eclipse.Logbook.Application.Services.Domain;
using Eclipse.Logbook.Application.View.DutyGridView;
using Eclipse.Logbook.Configuration;
using Eclipse.Logbook.Core.FmcsaTranslator.Output;
using Eclipse.Logbook.Data;
using Eclipse.Logbook.Mvc.Model;
using Eclipse.Logbook.Platform.Application.Controller;
using Eclipse.Logbook.Platform.Mvc.Model;
using Eclipse.Logbook.Shared.Domain;
using Eclipse.Logbook.Tests.Fmcsa;
using Eclipse.Logbook.Tests.Shared;
using Eclipse.Logbook.Types;
using Eclipse.Mvc;
using Eclipse.Plugin.Crypto;
using OpenNETCF.IoC;
using Xunit;

namespace Eclipse.Logbook.Tests.Platform
{
	/// <summary>The app started once, as Android starts it, on a fresh data folder; every address is 127.0.0.1.</summary>
	public class StartedApp
	{
		public StartedApp()
		{
			Environment.SetEnvironmentVariable("PRIRETO_SERVER_URL", "http://127.0.0.1:9/");
			Environment.SetEnvironmentVariable("PRIRETO_ELD_ADDRESS", "127.0.0.1:9");
			Environment.SetEnvironmentVariable("PRIRETO_REACHABILITY_HOSTS", "*=127.0.0.1:9");
			StandIn.DataFolder = Path.Combine(Path.GetTempPath(), "prireto-platform-" + Guid.NewGuid().ToString("N"));
			StandIn.ResourceClass = typeof(Resource);
			StandIn.ResourcesFolder = Path.Combine(AppContext.BaseDirectory, "Android", "Resources");
			App = new App();
			App.OnCreate();
			// HomeActivity's first showing initializes its controller
			Home = (HomeScreenController)MvcManager.Instance.GetController<HomeScreenModel>();
			Home.Initialize(new Dictionary<string, object>());
		}

		public HomeScreenController Home { get; private set; }

		public App App { get; private set; }
	}

	[CollectionDefinition("App")]
	public class AppCollection : ICollectionFixture<StartedApp>
	{
	}

	[Collection("App")]
	public class AppStartTests
	{
		static readonly DateTime Now = DateTime.UtcNow.AddSeconds(-DateTime.UtcNow.Second);
		readonly App app;
		readonly HomeScreenController home;
		readonly EobrFluxRepository fluxRepository = RootWorkItem.Services.Get<EobrFluxRepository>();

		public AppStartTests(StartedApp started)
		{
			app = started.App;
			home = started.Home;
			LogbookDatabase.ClearAll();
			fluxRepository.DeleteAllDriverHistory();
			fluxRepository.DeleteAllTractorHistories();
		}

		static LogbookCredential SignInDriver(string timezone = "Central")
		{
			var driver = new LogbookCredential { EmploymentId = 7, DriverGlobalId = 1001, FirstName = "John", LastName = "Smith", EmployeeNumber = "jsmith01", DriversLicenseNumber = "D1234567",
				CompanyName = "ACME TRUCKING", CompanyPublicNumber = "123456", TerminalTimezone = timezone, TerminalDefaultJurisdiction = "US 70:8" };
			LogbookDatabase.UpsertDriverCredential(driver);
			LogbookDatabase.SetActiveDriver(driver);
			return driver;
		}

		/// <summary>The home screen's load (HomeActivity's first one), through to DataLoadCompleted.</summary>
		void LoadHome()
		{
			using (var done = new ManualResetEventSlim())
			{
				EventHandler<DataLoadEventArgs> completed = (sender, e) => done.Set();
				home.DataLoadCompleted += completed;
				home.LoadData(true, false, "test");
				Assert.True(done.Wait(10000));
				home.DataLoadCompleted -= completed;
			}
		}

		[Fact]
		public void ALiveDutyChangeIsSavedToTheDatabase()
		{
			SignInDriver();
			LoadHome();
			var minute = CurrentTime.UtcNow.WithoutSeconds();

			home.LiveSwitchDutyStatus((int)HomeScreenController.SwitchDutyStatusEvent.Event.OnDuty);

			var saved = LogbookDatabase.GetAllDutyMoments(1001).Single();
			Assert.Equal((int)DutyStatuses.OnDuty, saved.DutyStatus);
			Assert.InRange(saved.TimestampUtc, minute, CurrentTime.UtcNow);
		}

		[Fact]
		public void DrivingIsRefusedAsALiveSwitch()
		{
			SignInDriver();
			LoadHome();

			home.LiveSwitchDutyStatus((int)HomeScreenController.SwitchDutyStatusEvent.Event.Driving);

			Assert.Empty(LogbookDatabase.GetAllDutyMoments(1001));
		}

		[Fact]
		public void TheRoadsideOutputOfADayFromTheTrucksFluxIsWrittenToAFile()
		{
			// FmcsaTranslatorTests' day in truck T12, yesterday
			var day = CurrentTime.UtcNow.Date.AddDays(-1);
			Func<string, string> yesterday = flux => flux.Replace("20240305", day.ToString("yyyyMMdd"));
			SignInDriver("Eastern");
			LogbookDatabase.SaveVehicle(new Vehicle { TractorNumber = "T12", Vin = "1FUJGHDV0CLBP8834" });
			fluxRepository.SaveDriverHistory(1001, yesterday(FmcsaTranslatorTests.DriverHistory));
			fluxRepository.SaveNewTractorSession("T12", FluxTests.Signed(yesterday(FmcsaTranslatorTests.TruckSession).Replace("\n", "\r\n"), LogbookSettings.UiPrivateKey));
			LoadHome();

			var range = (DateRange)RootWorkItem.Items["CurrentLogRange"];
			var rods = (RodsOutputController)MvcManager.Instance.GetController<RodsOutputModel>();
			var document = rods.GenerateFmcsaDocument(CurrentTime.UtcToLocal(range.From, range.Timezone), CurrentTime.UtcToLocal(range.To, range.Timezone));
			document.ToFile("Fmcsa", CurrentTime.UtcNow, "1");

			var lines = document.ToCsv();
			var events = lines.SkipWhile(line => line != "ELD Event List:").Skip(1).TakeWhile(line => !line.EndsWith(":")).Select(line => line.Split(',')).ToList();
			// The driving at 12:30Z in the terminal's time zone
			Assert.Equal(CurrentTime.UtcToLocal(day.AddHours(12.5), "Eastern").ToString("MMddyy,HHmmss"), events[3][5] + "," + events[3][6]);
			var file = Directory.GetFiles(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Fmcsa")).Single();
			Assert.Equal(lines, File.ReadAllLines(file));
		}

		[Fact]
		public void ASavedCredentialAndDutyMomentsLoadIntoTheDutyGrid()
		{
			var driver = SignInDriver();
			LogbookDatabase.SaveDutyMoments(driver.DriverGlobalId, new List<DutyMoment>
			{
				new DutyMoment(Now.AddHours(-5), (int)DutyStatuses.OnDuty) { CommittedUtc = DutyMoment.PersistedButNotCommited },
				new DutyMoment(Now.AddHours(-2), (int)DutyStatuses.Sleeper) { CommittedUtc = DutyMoment.PersistedButNotCommited }
			});

			var results = app.DataLoadService.Load(new DataLoadOptions { ShouldForceReload = true, TriggeredBy = "test" }, null).Execute();

			Assert.Equal(1001, results.ActiveDriverCredential.DriverGlobalId);
			var history = RootWorkItem.Services.Get<DutyGridController>().History;
			Assert.Equal((int)DutyStatuses.OnDuty, history.StatusAt(Now.AddHours(-3)));
			Assert.Equal((int)DutyStatuses.Sleeper, history.StatusAt(Now.AddHours(-1)));
		}

		[Fact]
		public void WithNoDriverTheLoadEndsAndAsksForOneOnce()
		{
			var asked = 0;
			EventHandler<DataLoadEventArgs> noDriver = (sender, e) => asked++;
			app.DataLoadService.NoActiveDriverFound += noDriver;
			try
			{
				var results = app.DataLoadService.Load(new DataLoadOptions { ShouldForceReload = true }, null).Execute();
				Assert.Null(results.ActiveDriverCredential);
				Assert.Equal(1, asked);
			}
			finally
			{
				app.DataLoadService.NoActiveDriverFound -= noDriver;
			}
		}
	}
}
