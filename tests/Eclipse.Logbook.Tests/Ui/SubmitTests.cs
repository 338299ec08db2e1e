using System;
using System.IO;
using System.Linq;
using Eclipse.Logbook.Tests.Web;
using ScoutEld;
using Xunit;

namespace Eclipse.Logbook.Tests.Ui
{
	/// <summary>The Submit screen through the host, against the server and ELD stand-ins.</summary>
	public class SubmitTests
	{
		[Fact]
		public void SubmitSendsTheFluxTheEldGaveToTheServer()
		{
			using (var server = new LogbookServerProcess())
			using (var eld = new ScoutEldStandIn(new ScoutEldOptions { TruckNumber = "T12", Carrier = "123456" }))
			{
				eld.Start();
				// the sync server out of reach: the data load leaves the flux the join takes from the ELD unsubmitted
				var app = new HostProcess(server.BaseUrl, "127.0.0.1:" + eld.Port) { Reach = "sync-server.example=127.0.0.1:9,*=" + new Uri(server.BaseUrl).Authority };
				app.Run(HostProcess.SignIn.Concat(HostProcess.JoinT12).ToArray());
				// The ELD is gone before the second run.
				eld.Dispose();

				// later, away from the truck, on this machine's network
				var screens = app.Run("tap communicateCancelButton", "menu action_submit", "tap button_submit", "wait 2");

				Assert.Contains("button_submit Button \"Submit\"", HostProcess.After(screens, "menu action_submit"));
				// "wait" matches the last command starting with it, "wait 2".
				Assert.Contains("transmission_error TextView \"Submit Successful\"", HostProcess.After(screens, "wait"));
				Assert.Contains("\"SerialNumber\": \"654321\"", File.ReadAllText(server.Store).Split("\"FluxFile\"")[1]);
			}
		}
	}
}
