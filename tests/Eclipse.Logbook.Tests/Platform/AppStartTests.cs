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
using Eclipse.Logbook.Data;
using Eclipse.Logbook.Platform.Application.Services;
using Eclipse.Logbook.Platform.Mvc.Model;
using Eclipse.Logbook.Shared.Domain;
using Eclipse.Logbook.Types;
using Eclipse.Mvc;
using Eclipse.Plugin;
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
			App.Helper = new TestAppHelper();
			App = new App();
			App.OnCreate();
		}

		public App App { get; private set; }

		/// <summary>Stands in for 002's AppHelper (not compiled yet): the controllers 003 builds.</summary>
		class TestAppHelper : AppHelperBase
		{
			public override void RegisterMvcTypes()
			{
				MvcManager.Instance.AddController<SupportingDocModel>(new SupportingDocController());
			}

			public override void UnRegisterMvcTypes()
			{
				MvcManager.Instance.Dispose();
			}
		}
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

		public AppStartTests(StartedApp started)
		{
			app = started.App;
			LogbookDatabase.ClearAll();
		}

		static LogbookCredential SignInDriver()
		{
			var driver = new LogbookCredential { EmploymentId = 7, DriverGlobalId = 1001, EmployeeNumber = "jsmith01", CompanyPublicNumber = "123456", TerminalTimezone = "Central" };
			LogbookDatabase.UpsertDriverCredential(driver);
			LogbookDatabase.SetActiveDriver(driver);
			return driver;
		}

		[Fact]
		public void TheStartRegistersAndCreatesTheServices()
		{
			Assert.True(app.IsInitialized);
			Assert.Same(App.Current, app);
			Assert.NotNull(RootWorkItem.Services.Get<DutyGridController>());
			Assert.Same(app.DataLoadService, RootWorkItem.Services.Get<DataLoadService>());
			Assert.Same(app.AuditService, RootWorkItem.Services.Get<AuditService>());
			Assert.NotNull(RootWorkItem.Services.Get<NotificationService>());
			Assert.Equal(8, ((DateRange)RootWorkItem.Items["CurrentLogRange"]).DaysBack);
			Assert.IsType<SupportingDocController>(MvcManager.Instance.GetController<SupportingDocModel>());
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

		[Fact]
		public void AnAuditOfTheLogGivesTheHoursAvailable()
		{
			var moments = new List<DutyMoment>
			{
				new DutyMoment(Now.AddHours(-40), (int)DutyStatuses.OffDuty),
				new DutyMoment(Now.AddHours(-4), (int)DutyStatuses.Driving)
			};
			AuditResults results = null;
			using (var done = new ManualResetEventSlim())
			{
				EventHandler<AuditEventArgs> completed = (sender, e) => { results = e.AuditResults; done.Set(); };
				app.AuditService.AuditCompleted += completed;
				app.AuditService.Audit(new AuditOptions(Now, "1001", moments, TimeSpan.Zero, null, "US 70:8", true, true, false, false, null), "test");
				Assert.True(done.Wait(10000));
				app.AuditService.AuditCompleted -= completed;
			}

			var drive = results.HosRules.Single(rule => rule.Rule == "Drive");
			Assert.Equal(TimeSpan.FromHours(7), drive.Available);
		}

		[Fact]
		public void ASignatureVerifiesOnlyWithItsText()
		{
			using (var dsa = System.Security.Cryptography.DSA.Create(1024))
			{
				var signature = Convert.ToBase64String(dsa.SignData(System.Text.Encoding.UTF8.GetBytes("1001|jsmith01"), System.Security.Cryptography.HashAlgorithmName.SHA1));
				var verifier = ServiceLocator.SignatureVerifier;
				verifier.Initialize(dsa.ToXmlString(false));

				Assert.True(verifier.Verifies("1001|jsmith01", signature));
				Assert.False(verifier.Verifies("1001|jdoe02", signature));
			}
		}

		[Fact]
		public void FilesLandInTheirFolderUnderTheAppsRoot()
		{
			ServiceLocator.LocalFile.Write("20240305120000", "TractorHistory-T12", "flux");

			Assert.True(File.Exists(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "TractorHistory-T12", "20240305120000")));
		}
	}
}
