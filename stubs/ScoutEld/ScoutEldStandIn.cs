// Stand-in for the Scout ELD, the logging unit in the truck that the app keeps its log in step with over the unit's own
// Wi-Fi with plain HTTP (192.168.15.15:80 on the real unit). It listens on 127.0.0.1 and answers as the app's Scout client
// (001 Eclipse.Logbook.Scout.Scout) and firmware upload (003 CommunicateWithScoutController, WebFiles.Upload) expect:
//   GET  /find.htm      "FOUND"
//   GET  /swrev.htm     the firmware version between <H2> and </H2>
//   POST /cmd.htm       form field data=<line>: "OK", or "bad data" for a line it cannot read or refuses
//   GET  /history.flx   the flux since the last history|<time> line, with the carry-forward records from before it
//   GET  /server.flx    the flux since the submit time of the last submit receipt committed to it
//   POST /upload.htm    multipart/form-data field "file": a firmware file named <version>.hex
//   GET  /ssid          its Wi-Fi name (not on the real unit: for a host or test to announce in the Android stand-in's scan)
// A line posted to cmd.htm is a record to commit, as 001's ScoutRecordExtensions writes it (the ELD stamps it with its
// commit time, and an event time of "@" with the same), or a command keyword|args (001's SimpleEldCommandFactory):
//   bye | truck|<truck> | keys|<ein>|<min>|<mdn> | integrity|<0 or 1> | history|<yyyyMMddHHmmss> | server
//   audit|<driving>|<shift>|<egregious>|<warning>|<pilot driver id>   records PILOT <id> (0: nobody pilots the truck)
//   personal|<minutes to start>|<unmoving minutes to end>|<max minutes or 0>   records PERSONAL 1, and PERSONAL 0 once
//     personal use ends: the truck did not move within the minutes to start, or stood still for the unmoving minutes
//     after it moved (from its first STOPPED waypoint), or the max minutes (0: no limit) have passed
// or one of the certified lines the logbook server issues (RequestEld*Command; the server stand-in, stubs/LogbookServer):
//   verify|<serial>|<crc>   crc: CRC-32 (as zip) of the uploaded firmware file, 8 hex digits, any case
//   config|<ssid>|<bus>     the Wi-Fi name (and engine bus) it takes when it next starts
//   flash|<serial>          installs the verified upload and restarts: its version and Wi-Fi name change
//   detach|<serial>         back to unassigned: Wi-Fi "ELD Serial #<serial>", no truck
// Flux files: the device line, then records and waypoints in commit-time order, then the SIG line (SHA-256, hex, of the
// text before it and LogbookSettings.UiPrivateKey); lines end with CRLF.
// Trip file: one waypoint a line, "yyyyMMddHHmmss latitude longitude" (UTC; '#' starts a comment). A waypoint is MOVING
// when its position differs from the one before; it is served once its time has come.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using Eclipse.Logbook.Configuration;
using Eclipse.Logbook.Scout.Commands;
using Eclipse.Logbook.Scout.SSID;
using Eclipse.Logbook.Shared.Flux;
using ICSharpCode.SharpZipLib.Checksum;

namespace ScoutEld
{
	public class ScoutEldOptions
	{
		/// <summary>Port on 127.0.0.1; 0 takes a free one.</summary>
		public int Port { get; set; }

		/// <summary>Folder keeping the committed records (committed.flx) from one start to the next; none: kept in memory.</summary>
		public string DataFolder { get; set; }

		public string TripFile { get; set; }

		public string SerialNumber { get; set; } = "654321";

		/// <summary>The truck it is installed in; none: unassigned.</summary>
		public string TruckNumber { get; set; }

		public string Authority { get; set; } = "US DOT";

		public string Carrier { get; set; } = "";

		public string Version { get; set; } = "RL_0-2";

		public static ScoutEldOptions Parse(string[] args)
		{
			var options = new ScoutEldOptions();
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				var value = args[i + 1];
				switch (args[i])
				{
					case "--port": options.Port = int.Parse(value, CultureInfo.InvariantCulture); break;
					case "--data": options.DataFolder = value; break;
					case "--trip": options.TripFile = value; break;
					case "--serial": options.SerialNumber = value; break;
					case "--truck": options.TruckNumber = value; break;
					case "--authority": options.Authority = value; break;
					case "--carrier": options.Carrier = value; break;
					case "--version": options.Version = value; break;
					default: throw new ArgumentException("Unknown option " + args[i]);
				}
			}
			if (args.Length % 2 != 0)
				throw new ArgumentException("Option " + args[args.Length - 1] + " has no value");
			return options;
		}
	}

	public class ScoutEldStandIn : IDisposable
	{
		const string TimeFormat = "yyyyMMddHHmmss";
		const string Ok = "OK";
		const string BadData = "bad data";

		class Waypoint
		{
			public string Time, Latitude, Longitude;
			public bool IsMoving;
		}

		readonly object locker = new object();
		readonly ScoutEldOptions options;
		readonly List<string> records = new List<string>();
		readonly List<Waypoint> trip = new List<Waypoint>();
		HttpListener listener;
		string truck, ssid, pendingSsid, version, uploadVersion;
		byte[] upload;
		bool verified;
		DateTime historySince = DateTime.MinValue;
		DateTime? personalSince;
		int[] personalLimits;

		/// <summary>Raised with the new Wi-Fi name after a flash or detach.</summary>
		public event Action<string> SsidChanged;

		public ScoutEldStandIn(ScoutEldOptions options)
		{
			this.options = options;
			version = options.Version;
			truck = options.TruckNumber ?? "";
			ssid = truck == "" ? SsidHelper.BuildUnassignedSsid(options.SerialNumber) : SsidHelper.BuildStandardSsid(truck, options.Authority, options.Carrier);
			if (options.DataFolder != null)
			{
				Directory.CreateDirectory(options.DataFolder);
				if (File.Exists(CommittedFile))
					records.AddRange(File.ReadAllLines(CommittedFile).Where(line => line.Length > 14));
			}
			if (options.TripFile != null)
				ReadTrip(options.TripFile);
		}

		public int Port { get; private set; }

		public string Ssid
		{
			get { lock (locker) return ssid; }
		}

		public string Version
		{
			get { lock (locker) return version; }
		}

		string CommittedFile
		{
			get { return Path.Combine(options.DataFolder, "committed.flx"); }
		}

		public void Start()
		{
			Port = options.Port;
			if (Port == 0)
			{
				var probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				Port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
			listener.Start();
			new Thread(Serve) { IsBackground = true, Name = "Scout ELD stand-in" }.Start();
		}

		public void Dispose()
		{
			if (listener != null)
				listener.Close();
		}

		void ReadTrip(string file)
		{
			Waypoint previous = null;
			foreach (var raw in File.ReadAllLines(file))
			{
				var fields = raw.Split('#')[0].Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
				if (fields.Length == 0)
					continue;
				DateTime.ParseExact(fields[0], TimeFormat, CultureInfo.InvariantCulture);
				var waypoint = new Waypoint { Time = fields[0], Latitude = fields[1], Longitude = fields[2] };
				waypoint.IsMoving = previous != null && (double.Parse(fields[1], CultureInfo.InvariantCulture) != double.Parse(previous.Latitude, CultureInfo.InvariantCulture)
					|| double.Parse(fields[2], CultureInfo.InvariantCulture) != double.Parse(previous.Longitude, CultureInfo.InvariantCulture));
				trip.Add(waypoint);
				previous = waypoint;
			}
		}

		void Serve()
		{
			while (true)
			{
				HttpListenerContext context;
				try
				{
					context = listener.GetContext();
				}
				catch (Exception)
				{
					return;
				}
				try
				{
					Answer(context);
				}
				catch (Exception ex)
				{
					Console.Error.WriteLine("Scout ELD stand-in: " + ex);
					context.Response.Abort();
				}
			}
		}

		void Answer(HttpListenerContext context)
		{
			var request = context.Request;
			var status = 200;
			string body;
			lock (locker)
			{
				switch (request.Url.AbsolutePath.ToLowerInvariant())
				{
					case "/find.htm": body = "<html><body>FOUND</body></html>"; break;
					case "/swrev.htm": body = "<html><body><h2>" + version + "</h2></body></html>"; break;
					case "/ssid": body = ssid; break;
					case "/cmd.htm": body = Line(HttpUtility.ParseQueryString(new StreamReader(request.InputStream).ReadToEnd())["data"] ?? ""); break;
					case "/history.flx": body = Flux(historySince); break;
					case "/server.flx": body = Flux(LatestSubmit()); break;
					case "/upload.htm": body = Upload(request); break;
					default: status = 404; body = "404 Not Found"; break;
				}
			}
			var bytes = Encoding.UTF8.GetBytes(body);
			context.Response.StatusCode = status;
			context.Response.ContentType = request.Url.AbsolutePath.EndsWith(".flx") ? "text/plain" : "text/html";
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		}

		static string Now()
		{
			return DateTime.UtcNow.ToString(TimeFormat, CultureInfo.InvariantCulture);
		}

		string Line(string line)
		{
			return Command(line) ?? Commit(line);
		}

		/// <summary>The answer to a command line; null when the line is no command.</summary>
		string Command(string line)
		{
			var args = line.Split('|').Select(arg => arg.Trim()).ToArray();
			DateTime since;
			int pilot;
			switch (SimpleEldCommandFactory.KeywordForCommand(line))
			{
				case "bye":
				case "server":
					return Ok;
				case "keys":
					return args.Length < 4 || args.Skip(1).Take(3).Any(arg => arg == "") ? BadData : Ok;
				case "integrity":
					return args.Length < 2 || (args[1] != "0" && args[1] != "1") ? BadData : Ok;
				case "truck":
					if (args.Length < 2 || args[1] == "")
						return BadData;
					truck = args[1];
					return Ok;
				case "history":
					if (args.Length < 2 || !DateTime.TryParseExact(args[1], TimeFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out since))
						return BadData;
					historySince = since;
					return Ok;
				case "audit":
					if (args.Length < 6 || !int.TryParse(args[5], NumberStyles.Integer, CultureInfo.InvariantCulture, out pilot))
						return BadData;
					Record(string.Format(CultureInfo.InvariantCulture, "{0}| |EOBR  |PILOT     |0         |{1,-10}||{0}|{2}|", Now(), truck, pilot));
					return Ok;
				case "personal":
					if (args.Length < 4 || !args.Skip(1).Take(3).All(arg => int.TryParse(arg, NumberStyles.Integer, CultureInfo.InvariantCulture, out _)))
						return BadData;
					EndPersonalUse();
					var now = Now();
					Record(string.Format(CultureInfo.InvariantCulture, "{0}| |EOBR  |PERSONAL  |0         |{1,-10}||1|", now, truck));
					personalSince = DateTime.ParseExact(now, TimeFormat, CultureInfo.InvariantCulture);
					personalLimits = args.Skip(1).Take(3).Select(arg => int.Parse(arg, CultureInfo.InvariantCulture)).ToArray();
					return Ok;
				case "verify":
					verified = args.Length >= 3 && args[1] == options.SerialNumber && upload != null && string.Equals(args[2], Crc(upload), StringComparison.OrdinalIgnoreCase);
					return verified ? Ok : BadData;
				case "config":
					if (args.Length < 3 || args[1] == "")
						return BadData;
					pendingSsid = args[1];
					return Ok;
				case "flash":
					if (args.Length < 2 || args[1] != options.SerialNumber || !verified)
						return BadData;
					version = uploadVersion;
					verified = false;
					if (pendingSsid != null)
						ChangeSsid(pendingSsid);
					pendingSsid = null;
					return Ok;
				case "detach":
					if (args.Length < 2 || args[1] != options.SerialNumber)
						return BadData;
					truck = "";
					ChangeSsid(SsidHelper.BuildUnassignedSsid(options.SerialNumber));
					return Ok;
				default:
					return null;
			}
		}

		string Commit(string line)
		{
			var committedAt = Now();
			var columns = (committedAt + "|" + line).Split('|');
			if (columns.Length > 7 && columns[7].Trim() == "@")
				columns[7] = committedAt;
			var record = string.Join("|", columns);
			var type = new FluxLine(record).Type;
			if (type == FluxRecordTypes.Unknown || type == FluxRecordTypes.Device || type == FluxRecordTypes.Signature)
				return BadData;
			using (var parser = new FluxParser())
				if (parser.Read(record).HasErrors)
					return BadData;
			Record(record);
			return Ok;
		}

		void Record(string record)
		{
			records.Add(record);
			if (options.DataFolder != null)
				File.AppendAllText(CommittedFile, record + "\r\n");
		}

		void ChangeSsid(string newSsid)
		{
			ssid = newSsid;
			if (SsidChanged != null)
				SsidChanged(newSsid);
		}

		DateTime LatestSubmit()
		{
			var since = DateTime.MinValue;
			foreach (var columns in records.Select(record => record.Split('|')))
				if (columns.Length > 5 && columns[1].Trim() == ">" && columns[3].Trim() == "SUBMIT")
					DateTime.TryParseExact(columns[5].Trim(), TimeFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out since);
			return since;
		}

		/// <summary>Records PERSONAL 0 at the end of the personal use in force, once that time has come (the personal line's limits).</summary>
		void EndPersonalUse()
		{
			if (personalSince == null)
				return;
			var since = personalSince.Value;
			Func<Waypoint, DateTime> time = each => DateTime.ParseExact(each.Time, TimeFormat, CultureInfo.InvariantCulture);
			var moves = trip.Where(each => each.IsMoving && time(each) > since).Select(time).ToList();
			var end = since.AddMinutes(personalLimits[0]);
			if (moves.Count > 0 && moves[0] <= end)
			{
				var stop = trip.Where(each => !each.IsMoving && time(each) > moves[0]).Select(time)
					.FirstOrDefault(stopped => !moves.Any(move => move > stopped && move <= stopped.AddMinutes(personalLimits[1])));
				end = stop == DateTime.MinValue ? DateTime.MaxValue : stop.AddMinutes(personalLimits[1]);
			}
			if (personalLimits[2] > 0 && since.AddMinutes(personalLimits[2]) < end)
				end = since.AddMinutes(personalLimits[2]);
			if (end > DateTime.UtcNow)
				return;
			Record(string.Format(CultureInfo.InvariantCulture, "{0}| |EOBR  |PERSONAL  |0         |{1,-10}||0|", end.ToString(TimeFormat, CultureInfo.InvariantCulture), truck));
			personalSince = null;
		}

		string Flux(DateTime since)
		{
			EndPersonalUse();
			var from = since.ToString(TimeFormat, CultureInfo.InvariantCulture);
			var now = Now();
			var lines = new List<string>();
			var carriedForward = new Dictionary<string, string>();
			foreach (var record in records)
			{
				var columns = record.Split('|');
				if (string.CompareOrdinal(columns[0], from) >= 0)
					lines.Add(record);
				else if (columns[1].Trim() == "*")
					carriedForward[columns[3].Trim() + "|" + columns[4].Trim()] = record;
			}
			lines.AddRange(carriedForward.Values);
			lines.AddRange(trip.Where(each => string.CompareOrdinal(each.Time, from) >= 0 && string.CompareOrdinal(each.Time, now) <= 0)
				.Select(each => string.Format("{0}| |EOBR  |{1,-10}|{2}|{3}||{4}|", each.Time, each.IsMoving ? "MOVING" : "STOPPED", each.Latitude, each.Longitude, truck)));

			var data = new StringBuilder();
			data.Append("              | |EOBR  |Eclipse   |" + options.SerialNumber + "|000000000000|" + ssid + "|1|\r\n");
			foreach (var line in lines.OrderBy(line => line.Substring(0, 14), StringComparer.Ordinal))
				data.Append(line + "\r\n");
			var hash = SHA256.HashData(Encoding.UTF8.GetBytes(data + LogbookSettings.UiPrivateKey));
			return data + "              | |EOBR  |SIG  |" + Convert.ToHexString(hash).ToLowerInvariant() + "|\r\n";
		}

		string Upload(HttpListenerRequest request)
		{
			var boundary = "--" + request.ContentType.Substring(request.ContentType.IndexOf("boundary=", StringComparison.Ordinal) + 9).Trim('"');
			string body;
			using (var reader = new StreamReader(request.InputStream, Encoding.Latin1))
				body = reader.ReadToEnd();
			foreach (var part in body.Split(boundary))
			{
				var headersEnd = part.IndexOf("\r\n\r\n", StringComparison.Ordinal);
				var filename = Regex.Match(part.Substring(0, Math.Max(headersEnd, 0)), "name=\"file\"; filename=\"([^\"]*)\"");
				if (headersEnd < 0 || !filename.Success)
					continue;
				var content = part.Substring(headersEnd + 4);
				upload = Encoding.Latin1.GetBytes(content.EndsWith("\r\n") ? content.Substring(0, content.Length - 2) : content);
				uploadVersion = Path.GetFileNameWithoutExtension(filename.Groups[1].Value);
				verified = false;
				return "<html><body>Upload complete</body></html>";
			}
			return BadData;
		}

		static string Crc(byte[] bytes)
		{
			var crc = new Crc32();
			crc.Update(bytes);
			return crc.Value.ToString("x8", CultureInfo.InvariantCulture);
		}
	}
}
