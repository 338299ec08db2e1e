using System.Collections.Generic;
using System.Linq;
using Eclipse.Logbook.Application.API;
using Eclipse.Logbook.Tests.Web;
using ScoutEld;
using Xunit;

namespace Eclipse.Logbook.Tests.Ui
{
	/// <summary>The Activate screen through the host, behind the credential check, against the server and ELD stand-ins.</summary>
	[Collection("App")]
	public class ActivateTests
	{
		[Fact]
		public void TheSeedsEldIsActivatedOnTruckT12ThenDetached()
		{
			using (var server = new LogbookServerProcess())
			using (var eld = new ScoutEldStandIn(new ScoutEldOptions()))
			{
				var ssids = new List<string>();
				eld.SsidChanged += ssids.Add;
				eld.Start();
				var app = new HostProcess(server.BaseUrl, "127.0.0.1:" + eld.Port);
				// PIN ABC999 is refused first, then the retry with ABC123 goes on. Activation and
				// detach each take tens of seconds, hence the long waits.
				var screens = app.Run(HostProcess.SignIn.Concat(new[]
				{
					"navigate ActivateFragment Activate", "type DeviceSerialNumberEditText 654321", "type DevicePinEditText ABC999",
					"type TruckNumberEditText T12", "type TruckVinEditText 1M8GDM9AXKP042788", "tap StartNextButton", "wait 2",
					"type DevicePinEditText ABC123", "tap StartNextButton", "wait 2", "tap GetActivationFileButton", "wait 5",
					"tap ActivateDeviceButton", "wait 35", "tap GoHomeButton", "navigate ActivateFragment Activate",
					"tap StartNextButton", "wait 2", "tap DetachButton", "wait 25"
				}).ToArray());
				LogbookWebSession.BaseUrl = server.BaseUrl;

				// The refusal of the first PIN is still on screen after the right one is typed.
				Assert.Contains("\"Serial Number [654321] does not match PIN [ABC999].", HostProcess.After(screens, "type DevicePinEditText ABC123"));
				Assert.Contains("DoneSummary TextView \"Activation Successful!\"", HostProcess.After(screens, "wait 35"));
				// After takes the last match, so this is the reopened Activate screen on an
				// installed truck.
				Assert.Contains("DetachButton Button", HostProcess.After(screens, "tap StartNextButton"));
				Assert.Equal("RL_0-3", eld.Version);
				// Activation sets the standard name and detach sets the unassigned serial name.
				Assert.Equal(new[] { "ELD T12 - US DOT #123456", "ELD Serial #654321" }, ssids);
				// After detach, the server no longer holds the device as installed.
				Assert.False(LogbookWebSession.IsDeviceInstalledAsync("654321").Execute());
			}
		}
	}
}
