// Stand-in for the logbook web server (the fleet server the app signs in to; not to be had here). It listens on
// 127.0.0.1 and answers the requests of the app's LogbookWebSession (003 Application/API), JSON both ways:
//   GET  /data/{Model}?$filter=...   the rows of a model (DeviceModel, VehicleModel, VehiclePersonModel, EmploymentModel,
//                                    PersonModel, CompanyModel, OfficeModel, LogbookCredential, Firmware, InstallationModel,
//                                    SupportingDocumentModel, CommentModel), filtered
//   POST /data/{Model}               saves the model sent, answers the row as stored
//   POST /api/login                  SessionModel {Domain, Identity, Password}: AuthenticationResult; 401 on a wrong password
//   POST /api/login/device           {SerialNumber}: true, signed in as a device
//   POST /api/persons/history        {PersonId}: the flux kept for that driver
//   POST /api/persons/byemail        {Email}: PersonModel or null
//   POST /api/devices/install        {VehicleId, SerialNumber, PIN}: InstallationModel (the device is tied to the truck)
//   POST /api/devices/uninstall      {SerialNumber, PIN}: InstallationModel with its EndDate
//   POST /api/devices/installed      {SerialNumber}: true while the device is installed in a truck
//   POST /api/eld/verify|config|flash|detach   {SerialNumber, PIN, ...}: the certified ELD command line, as plain text
//                                    (verify|<serial>|<crc>, config|<ssid>|<bus>, flash|<serial>, detach|<serial>: the
//                                    lines the Scout ELD stand-in takes; crc is the firmware file's CRC-32)
//   POST /api/flux                   {Flux}: parses and keeps the flux, answers FluxSubmitReceipt
//   POST /api/files                  {Path, Content (base64)}: keeps an uploaded file
//   GET  /files/{StorageId}          a stored file (firmware)
// The rows live in a JSON file store (JsonFileStore) in the data folder, seeded from Seed/seed.json; the project's
// server classes (entities, models, DataStore, FluxImporter) do the work through DataStore.Instance. The app's web
// client sends no token, so the stand-in runs each request as the last one signed in (one app, one session).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Eclipse.Logbook.Data;
using Eclipse.Logbook.Security;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LogbookServer
{
	public class LogbookServerOptions
	{
		/// <summary>Port on 127.0.0.1; 0 takes a free one.</summary>
		public int Port { get; set; }

		/// <summary>Folder of the JSON store (store.json) and the stored files (files/).</summary>
		public string DataFolder { get; set; } = "LogbookServerData";

		/// <summary>The data file a new store starts from; the firmware files beside it (files/) are copied in too.</summary>
		public string SeedFile { get; set; } = Path.Combine(AppContext.BaseDirectory, "Seed", "seed.json");

		public static LogbookServerOptions Parse(string[] args)
		{
			var options = new LogbookServerOptions();
			for (var i = 0; i < args.Length; i += 2)
			{
				if (i + 1 >= args.Length)
					throw new ArgumentException("No value for " + args[i]);
				var value = args[i + 1];
				switch (args[i])
				{
					case "--port": options.Port = int.Parse(value); break;
					case "--data": options.DataFolder = value; break;
					case "--seed": options.SeedFile = value; break;
					default: throw new ArgumentException("Unknown option " + args[i]);
				}
			}
			return options;
		}
	}

	public partial class LogbookServerStandIn : IDisposable
	{
		private readonly LogbookServerOptions options;
		private readonly object locker = new object();
		private WebApplication app;
		private JsonFileStore store;
		private LogbookSession session;

		public LogbookServerStandIn(LogbookServerOptions options)
		{
			this.options = options;
		}

		public string BaseUrl { get; private set; }

		public string FilesFolder
		{
			get { return Path.Combine(options.DataFolder, "files"); }
		}

		public void Start()
		{
			Directory.CreateDirectory(FilesFolder);
			var seedFiles = Path.Combine(Path.GetDirectoryName(options.SeedFile), "files");
			if (Directory.Exists(seedFiles))
			{
				foreach (var file in Directory.GetFiles(seedFiles).Where(each => !File.Exists(Path.Combine(FilesFolder, Path.GetFileName(each)))))
				{
					File.Copy(file, Path.Combine(FilesFolder, Path.GetFileName(file)));
				}
			}
			store = new JsonFileStore(Path.Combine(options.DataFolder, "store.json"), options.SeedFile);
			DataStore.Instance = () => store;

			var builder = WebApplication.CreateSlimBuilder();
			builder.Logging.ClearProviders();
			builder.WebHost.UseUrls("http://127.0.0.1:" + options.Port);
			app = builder.Build();
			app.MapGet("/data/{model}", context => Answer(context, () => Query((string)context.Request.RouteValues["model"], context.Request.Query["$filter"])));
			app.MapPost("/data/{model}", context => Answer(context, () => Save((string)context.Request.RouteValues["model"], Body(context))));
			app.MapPost("/api/{*call}", context => Answer(context, () => Call((string)context.Request.RouteValues["call"], Body(context))));
			app.MapPost("/api/eld/{command}", context => Answer(context, () => Call("eld/" + context.Request.RouteValues["command"], Body(context)), true));
			app.MapGet("/files/{*path}", context => SendFile(context, (string)context.Request.RouteValues["path"]));
			app.StartAsync().GetAwaiter().GetResult();
			var address = app.Services.GetService(typeof(IServer)) as IServer;
			BaseUrl = address.Features.Get<IServerAddressesFeature>().Addresses.First().TrimEnd('/') + "/";
		}

		/// <summary>Blocks until the server is asked to stop (Ctrl+C, SIGTERM).</summary>
		public void WaitForShutdown()
		{
			app.WaitForShutdown();
		}

		public void Dispose()
		{
			if (app != null)
			{
				app.StopAsync().GetAwaiter().GetResult();
				app = null;
			}
		}

		private static JObject Body(HttpContext context)
		{
			using (var reader = new StreamReader(context.Request.Body))
			{
				var text = reader.ReadToEndAsync().GetAwaiter().GetResult();
				return text.Trim() == "" ? new JObject() : JObject.Parse(text);
			}
		}

		/// <summary>
		/// Runs one request's work alone, as the signed-in session, and answers its result as JSON (a certified ELD command
		/// as the plain line the ELD takes); a refusal is a 400 (401 for a wrong password) with the reason as the body.
		/// </summary>
		private Task Answer(HttpContext context, Func<object> work, bool text = false)
		{
			int status;
			string body;
			lock (locker)
			{
				try
				{
					LogbookSession.Current = session;
					var result = work();
					body = text ? (string)result : JsonConvert.SerializeObject(result, new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore });
					status = 200;
				}
				catch (UnauthorizedAccessException ex)
				{
					status = 401;
					body = ex.Message;
				}
				catch (Exception ex)
				{
					status = 400;
					body = ex.Message;
				}
			}
			context.Response.StatusCode = status;
			context.Response.ContentType = status == 200 && !text ? "application/json" : "text/plain";
			return context.Response.WriteAsync(body);
		}

		private Task SendFile(HttpContext context, string path)
		{
			var file = Path.GetFullPath(Path.Combine(FilesFolder, path));
			if (!file.StartsWith(Path.GetFullPath(FilesFolder)) || !System.IO.File.Exists(file))
			{
				context.Response.StatusCode = 404;
				return Task.CompletedTask;
			}
			context.Response.ContentType = "application/octet-stream";
			return context.Response.SendFileAsync(file);
		}
	}
}
