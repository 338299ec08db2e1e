using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.App;
using Android.Runtime;
using Eclipse.Logbook.Application;
using Eclipse.Logbook.Application.API;
using Eclipse.Logbook.Application.Services;
using Eclipse.Logbook.Configuration;
using Eclipse.Logbook.Plugin.Compression;
using Eclipse.Plugin;
using Eclipse.Plugin.FileSystem;
using OpenNETCF.IoC;

namespace Eclipse.Logbook
{
	/// <summary>
	/// The app's Android Application: its start registers the plugins, services and controllers through the start-up helper.
	/// </summary>
	[Application]
	public class App : Android.App.Application
	{
		public App()
		{
			Current = this;
		}

		public App(IntPtr javaReference, JniHandleOwnership transfer)
			: base(javaReference, transfer)
		{
			Current = this;
		}

		public static App Current { get; private set; }

		/// <summary>
		/// The start-up helper; when none is given, the one subclass of AppHelperBase in the app (002's AppHelper).
		/// </summary>
		public static AppHelperBase Helper { get; set; }

		public bool IsInitialized { get; private set; }

		public AuditService AuditService
		{
			get { return RootWorkItem.Services.Get<AuditService>(); }
		}

		public DataLoadService DataLoadService
		{
			get { return RootWorkItem.Services.Get<DataLoadService>(); }
		}

		public event EventHandler ScoutCommunicateComplete;

		public void FireScoutCommunicationCompleted()
		{
			if (ScoutCommunicateComplete != null)
			{
				ScoutCommunicateComplete(this, EventArgs.Empty);
			}
		}

		public override void OnCreate()
		{
			base.OnCreate();
			var personal = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
			LocalFile.RootDirectory = personal;
			LogbookWebSession.BaseUrl = MachineSettings.ServerUrl;
			var serverData = new Data.WebClientDataContext(LogbookWebSession.BaseUrl, new Web.LogbookWebClient());
			Data.DataStore.Instance = () => serverData;

			var helper = Helper ?? (Helper = FindHelper());
			helper.RegisterLoggers();
			helper.RegisterPlugins();
			helper.RegisterIocTypes();
			helper.RegisterMvcTypes();
			helper.LoadAppSettings();
			AppHelperBase.Logger.Info("startup", "Started; data in " + personal + ", server " + LogbookWebSession.BaseUrl);
			IsInitialized = true;
		}

		/// <summary>
		/// Zips the database and the flux files into PrireToELD.zip in the app's own folder, for support (shared through its FileProvider).
		/// </summary>
		public static void BuildZipFile()
		{
			var root = LocalFile.RootDirectory;
			var files = new List<string> { Path.Combine(root, "PrireToELD.db3"), Path.Combine(root, "DriverHistory") };
			files.AddRange(Directory.GetDirectories(root, "TractorHistory-*"));
			var zipPath = Path.Combine(root, "PrireToELD.zip");
			ServiceLocator.Get<IZipper>().Zip(zipPath, "", root + "/", files);
		}

		static AppHelperBase FindHelper()
		{
			var type = typeof(App).Assembly.GetTypes().Single(t => typeof(AppHelperBase).IsAssignableFrom(t) && !t.IsAbstract);
			var instance = type.GetProperty("Instance");
			return (AppHelperBase)(instance != null ? instance.GetValue(null) : Activator.CreateInstance(type));
		}
	}
}
