using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Eclipse.Logbook.Application.API;
using Eclipse.Logbook.Tests.Web;
using Xunit;

namespace Eclipse.Logbook.Tests.Ui
{
	/// <summary>Home, its notifications, the jurisdiction and the supporting documents through the host, behind the credential check.</summary>
	[Collection("App")]
	public class HomeTests
	{
		/// <summary>
		/// Every run signs in first, which gets past the credential check.
		/// </summary>
		static string Run(LogbookServerProcess server, params string[] commands)
		{
			return new HostProcess(server.BaseUrl).Run(HostProcess.SignIn.Concat(commands).ToArray());
		}

		[Fact]
		public void TheRestBarsFillAfterOffDuty()
		{
			using (var server = new LogbookServerProcess())
				Assert.Contains("rest2 RestProgress \"10 hour\" 600/600", HostProcess.After(Run(server, "tap btnOffDuty"), "tap btnOffDuty"));
		}

		[Fact]
		public void ANotificationShowsAgainWhenHomeIsReopened()
		{
			using (var server = new LogbookServerProcess())
				Assert.Contains("NotificationLabel TextView \"You have uncertified logs.\"", HostProcess.After(Run(server, "tap btnCertify", "back"), "back"));
		}

		[Fact]
		public void ChoosingUs60Of7MakesTheCycleBar60Hours()
		{
			using (var server = new LogbookServerProcess())
			{
				var screens = Run(server, "jurisdiction", "pick rbtnJurisdiction 1", "tap BtnJurisdictionOK");
				Assert.Contains("RadioButton \"US 60:7\"", HostProcess.After(screens, "jurisdiction"));
				// US 60:7 makes the cycle bar's maximum 3600 minutes, which is 60 hours.
				Assert.Matches(new Regex("\"Cycle\" \\d+/3600"), HostProcess.After(screens, "tap BtnJurisdictionOK"));
			}
		}

		[Fact]
		public void OkOnAnEarlierJurisdictionLeavesTheCurrentOne()
		{
			using (var server = new LogbookServerProcess())
			{
				// This sets 60:7, then option 0, then picks the prior event's jurisdiction and
				// presses OK.
				var screens = Run(server, "jurisdiction", "pick rbtnJurisdiction 1", "tap BtnJurisdictionOK", "wait 2",
					"jurisdiction", "pick rbtnJurisdiction 0", "tap BtnJurisdictionOK", "wait 2",
					"jurisdiction", "tap btnPriorEventJurisdiction", "tap BtnJurisdictionOK");
				Assert.Contains("RadioButton \"US 60:7\" checked", HostProcess.After(screens, "tap btnPriorEventJurisdiction"));
				// Even with 60:7 shown checked, OK keeps option 0, whose cycle is 4200 minutes, or
				// 70 hours.
				Assert.Matches(new Regex("\"Cycle\" \\d+/4200"), HostProcess.After(screens, "tap BtnJurisdictionOK"));
			}
		}

		[Fact]
		public void ASupportingDocumentWithAPhotoIsSavedAndUploadedWithItsTimeZone()
		{
			using (var server = new LogbookServerProcess())
			{
				var photo = Path.Combine(System.AppContext.BaseDirectory, "Android", "Resources", "drawable", "badge_check.png");
				// The driver signs out and back in so the list is read back from saved data.
				var screens = Run(server, new[]
				{
					"tap btnCertify", "tap ReviewSupportingDocButton", "tap sdl_addbutton", "pick sd_datespinner 0", "pick sd_timezonespinner 2",
					"type sd_locationedittext Fargo, ND", "photo " + photo, "tap sd_capturephotobutton", "tap save", "tap sd_savebutton",
					"navigate SignInFragment Sign-In"
				}.Concat(HostProcess.SignIn).Concat(new[] { "navigate SupportingDocListFragment SupportingDocList", "pick sdl_listview 0" }).ToArray());
				LogbookWebSession.BaseUrl = server.BaseUrl;

				Assert.Contains("fragment: SupportingDocListFragment", HostProcess.After(screens, "tap sd_savebutton"));
				Assert.Contains("sd_timezonespinner Spinner selected 2", HostProcess.After(screens, "pick sdl_listview 0"));
				// Spinner position 2 is held on the server as "Mountain".
				Assert.Equal("Mountain", LogbookWebSession.SupportingDocument().ToList().Single().Timezone);
			}
		}
	}
}
