// Stand-in for the logbook web server (see LogbookServerStandIn.cs): starts it on 127.0.0.1 and prints its address;
// it runs until Ctrl+C or SIGTERM.
// Options: --port N (0: a free port) --data FOLDER (its JSON store and files) --seed FILE (the data file a new store starts from)
using System;

namespace LogbookServer
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			LogbookServerOptions options;
			try
			{
				options = LogbookServerOptions.Parse(args);
			}
			catch (Exception ex)
			{
				Console.Error.WriteLine(ex.Message);
				Console.Error.WriteLine("Options: --port N --data FOLDER --seed FILE");
				return 2;
			}
			var server = new LogbookServerStandIn(options);
			server.Start();
			Console.WriteLine("Logbook server stand-in on " + server.BaseUrl);
			server.WaitForShutdown();
			return 0;
		}
	}
}
