// Stand-in for the Scout ELD (see ScoutEldStandIn.cs): starts it on 127.0.0.1 and prints its address and its Wi-Fi name
// ("ssid: ..." again whenever it changes) for the host to announce in the Android stand-in's Wi-Fi scan.
// Options: --port N (0: a free port) --data FOLDER --trip FILE --serial N --truck T --authority A --carrier N --version V
using System;
using System.Threading;

namespace ScoutEld
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			ScoutEldOptions options;
			try
			{
				options = ScoutEldOptions.Parse(args);
			}
			catch (Exception ex)
			{
				Console.Error.WriteLine(ex.Message);
				Console.Error.WriteLine("Options: --port N --data FOLDER --trip FILE --serial N --truck T --authority A --carrier N --version V");
				return 2;
			}
			var eld = new ScoutEldStandIn(options);
			eld.SsidChanged += ssid => Console.WriteLine("ssid: " + ssid);
			eld.Start();
			Console.WriteLine("Scout ELD stand-in on http://127.0.0.1:" + eld.Port + "/");
			Console.WriteLine("ssid: " + eld.Ssid);
			Thread.Sleep(Timeout.Infinite);
			return 0;
		}
	}
}
