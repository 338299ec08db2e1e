/*
 * Sets up and tears down the app's services in two containers, OpenNETCF's RootWorkItem and
 * Eclipse.Plugin's ServiceLocator. The constructor reads the static CommandLineArgs and marks demo
 * mode, and RegisterIocTypes then uses that mark to choose soft or real Wi-Fi and scout types. So
 * the arguments must be filled before construction, and construction must come before
 * RegisterIocTypes. LoadAppSettings needs the "CurrentLogRange" item that RegisterIocTypes adds.
 * Subclasses supply the MVC type registration.
 */
using System;
using Eclipse.Logbook.Application.Controller;
using Eclipse.Logbook.Application.Managers;
using Eclipse.Logbook.Application.Services;
using Eclipse.Logbook.Configuration;
using Eclipse.Logbook.Data;
using Eclipse.Logbook.Data.Adapters;
using Eclipse.Logbook.Data.Adapters.FileSystem;
using Eclipse.Logbook.Mvc.Model;
using ICSharpCode.SharpZipLib.Zip;
using Eclipse.Logbook.Platform.Application.Services;
using Eclipse.Logbook.Platform.Plugin.Crypto;
using Eclipse.Logbook.Plugin.Compression;
using Eclipse.Logbook.Scout;
using Eclipse.Logbook.Services;
using Eclipse.Logbook.Threading;
using Eclipse.Logbook.Types;
using Eclipse.Logbook.Types.Utility;
using Eclipse.Plugin.Crypto;
using Eclipse.Plugin.ErrorReporting;
using Eclipse.Plugin.FileSystem;
using Eclipse.Plugin.Logging;
using Eclipse.Plugin.Network;
using Eclipse.Plugin.Threading;
using OpenNETCF.IoC;
using System.Collections.Generic;
using Eclipse.Plugin;
using Eclipse.Logbook.Application.View.DutyGridView;
using System.Threading;

namespace Eclipse.Logbook.Application
{
	public abstract class AppHelperBase
	{
		/// <summary>
		/// One logger shared by all instances, created lazily by the Logger property.
		/// </summary>
		private static ILogger _logger;

		/// <summary>
		/// Static so it can be filled before any instance exists. Each entry is matched whole, not
		/// searched inside.
		/// </summary>
		public static List<string> CommandLineArgs = new List<string>();

		#region Utilites
		public abstract void RegisterMvcTypes();
		public abstract void UnRegisterMvcTypes();

		protected AppHelperBase()
		{
			// Only the exact entries "demo", "DEMO" or "Demo" count, so "dEmo" does not. The
			// marker item is what RegisterIocTypes checks.
			if(CommandLineArgs.Contains("demo") || CommandLineArgs.Contains("DEMO") || CommandLineArgs.Contains("Demo"))
			{
				RootWorkItem.Items.AddNew<object>( "DemoMode" );
			}
		}


		public static ILogger Logger
		{
			get
			{
				// The first read creates one logger and adds it to each container that has no
				// ILogger yet. If RegisterLoggers or RegisterPlugins already added one, that
				// container keeps its own instance, which differs from _logger.
				if(_logger == null)
				{
					_logger = new Eclipse.Plugin.Logging.Logger();
					if(!RootWorkItem.Services.Contains<ILogger>())
					{
						RootWorkItem.Services.Add<ILogger>(_logger);
					}

					if(!Eclipse.Plugin.ServiceLocator.Contains<ILogger>())
					{
						Eclipse.Plugin.ServiceLocator.Add<ILogger, Eclipse.Plugin.Logging.Logger>((Eclipse.Plugin.Logging.Logger)_logger);
					}
				}

				return _logger;
			}
		}

		public static IErrorReporter ErrorReporter
		{
			get
			{
				return Eclipse.Plugin.ServiceLocator.Get<IErrorReporter>();
			}
		}

		public void RegisterLoggers()
		{
			// Each call attaches and adds a new reporter, while an ILogger is added to
			// RootWorkItem only when none is there.
			var reporter = new Eclipse.Plugin.ErrorReporting.ErrorReporter();
			reporter.Attach();
			Eclipse.Plugin.ServiceLocator.Add<IErrorReporter, Eclipse.Plugin.ErrorReporting.ErrorReporter>(reporter);

			if(!RootWorkItem.Services.Contains<ILogger>())
			{
				RootWorkItem.Services.Add<ILogger>(new Eclipse.Plugin.Logging.Logger());
			}
		}

		public void RegisterIocTypes()
		{
			RootWorkItem.Services.AddOnDemand<FileSystemDatabaseAdapter, IDatabaseAdapter>();

			RootWorkItem.Services.Add(typeof(DutyGridController), new DutyGridController());

			// If any of these three adds throws, the rest of the block is skipped and only logged.
			// The on-demand registrations below still run.
			try
			{
				RootWorkItem.Services.Add<DataLoadService>(new DataLoadService());
				RootWorkItem.Services.Add<AuditService>(new AuditService());

				RootWorkItem.Services.Add<Logbook.Platform.Application.Services.NotificationService>(new Logbook.Platform.Application.Services.NotificationService());

			}
			catch(Exception ex)
			{
				Logger.Error("startup", "Service add error: " + ex.Message);
			}

			RootWorkItem.Services.AddOnDemand<InternetConnectedService>();
			RootWorkItem.Services.AddOnDemand<EobrFluxRepository>();
			RootWorkItem.Services.AddOnDemand<ServerRepository>();
			RootWorkItem.Services.AddOnDemand<NetworkManager>();

			// The DemoMode item set in the constructor swaps in the soft IWifiBoss and IScout
			// implementations.
			if(RootWorkItem.Items.Contains("DemoMode"))
			{
				RootWorkItem.Services.AddOnDemand<SoftWifiBoss, IWifiBoss>();
				RootWorkItem.Services.AddOnDemand<Scout.SoftScout, IScout>();
			}
			else
			{
				RootWorkItem.Services.AddOnDemand<WifiBoss, IWifiBoss>();
				RootWorkItem.Services.AddOnDemand<Scout.Scout, IScout>();
			}

			// keep this item to manage date ranges
			RootWorkItem.Items.AddNew<DateRange>("CurrentLogRange");
		}

		public void UnRegisterIocTypes()
		{
			// Disposes the whole root work item, which holds every service and item registered
			// above.
			RootWorkItem.Instance.Dispose();
		}

		public void RegisterPlugins()
		{
			if(!ServiceLocator.Contains<ILogger>())
			{
				ServiceLocator.Add<ILogger, Eclipse.Plugin.Logging.Logger>(new Eclipse.Plugin.Logging.Logger());
			}

			ServiceLocator.AddAlwaysNew<ISecurityProvider, LogbookSecurityProvider>();
			ServiceLocator.AddAlwaysNew<ILogbookTimer, LogbookTimer>();

			ServiceLocator.AddOnDemand<IReachability, Reachability>();
			ServiceLocator.AddOnDemand<IThreadHelper, ThreadHelper>();
			ServiceLocator.AddOnDemand<ISignatureVerifier, SignatureVerifier>();
			ServiceLocator.AddOnDemand<IMessageAuthenticator, MessageAuthenticator>();
			ServiceLocator.AddOnDemand<IZipper, Zipper>();

		    // "softscout" picks the soft Wi-Fi boss. "nowifi" then adds another SoftWifiBoss after
		    // whichever instance was added here.
		    if (CommandLineArgs.Contains("softscout"))
		    {
		        ServiceLocator.Add<IWifiBoss, SoftWifiBoss>(new SoftWifiBoss());
		    }
		    else
		    {
		        ServiceLocator.Add<IWifiBoss, WifiBoss>(new WifiBoss());
		    }
			if (CommandLineArgs.Contains("nowifi"))
			{
				ServiceLocator.Add<IWifiBoss, SoftWifiBoss>(new SoftWifiBoss());
			}

			ServiceLocator.Add<ILocalFile, LocalFile>(new LocalFile());
		}

		public void UnRegisterPlugins()
		{
			// Clears every locator registration, including the ILogger and IErrorReporter.
			ServiceLocator.Clear();
		}
		#endregion


		public void LoadAppSettings()
		{
			// Needs the "CurrentLogRange" item from RegisterIocTypes. The Get calls pass 8 days
			// back and 3 days forward as fallback values.
			DateRange dateRange = (DateRange)RootWorkItem.Items["CurrentLogRange"];
			dateRange.DaysBack = LogbookDatabase.Get<int>("Preferences", "NumberOfDaysBack", 8);
			dateRange.DaysForward = LogbookDatabase.Get<int>("Preferences", "NumberOfDaysForward", 3);

			dateRange.MainDate = CurrentTime.Today;

			Logger.StartTask( "Kickoff LoadCityList" );
			// The city list loads on a lowest-priority background thread, so this method returns
			// without waiting. "Kickoff" timing ends once the thread starts, while "Do" timing
			// covers the actual load.
			Thread locationlookupLoader = new Thread( () =>
			{
				Logger.StartTask( "Do LoadCityList" );
				Platform.Data.LatLonToLocation.Initialize();
				Logger.EndTask( "Do LoadCityList" );
			} );
			locationlookupLoader.Priority = ThreadPriority.Lowest;
			locationlookupLoader.Start();
			Logger.EndTask( "Kickoff LoadCityList" );
		}

		public static void CreateDatabaseIfNeeded()
		{
		}

		public virtual void CreateSampleData()
		{

		}

		public void DeleteDatabase()
		{
			LogbookDatabase.ClearAll();
		}

		public void DeleteScoutSessions()
		{
			// Resolves the EobrFluxRepository registered on demand in RegisterIocTypes.
			RootWorkItem.Services.Get<EobrFluxRepository>().DeleteAllTractorHistories();
		}

		/// <summary>
		/// Must be set before CommunicateWithEld is called, because that call forwards straight to
		/// it.
		/// </summary>
		public static ICommunicateWithEldHost CommunicateWithEldHost { get; set; }

		public static void CommunicateWithEld(ScoutSessionModel scoutSession, Action<string>  communicationComplete)
		{
			CommunicateWithEldHost.CommunicateWithEld(scoutSession, communicationComplete);
		}
	}
}
