using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Eclipse.Logbook.Application.API;
using Eclipse.Logbook.Tests.Web;
using Xunit;

namespace Eclipse.Logbook.Tests.Ui
{
	/// <summary>The timeline through the host's touch commands, reached from Certify or the drawer's Timeline item after an online sign-in.</summary>
	[Collection("App")]
	public class TimelineTests
	{
		/// <summary>
		/// The timeline opens from Certify through its timelineText, and each run taps
		/// howToCloseBtn before acting on the timeline.
		/// </summary>
		static readonly string[] OpenTimeline = { "navigate DayReviewFragment Certify", "tap timelineText", "tap howToCloseBtn" };

		/// <summary>Driver 1001's records, posted to the server as truck T12's ELD submits them.</summary>
		static void PostToServer(LogbookServerProcess server, string records)
		{
			// BaseUrl is static and must be set before the post so the flux goes to this test's
			// server.
			LogbookWebSession.BaseUrl = server.BaseUrl;
			// The EOBR header line of T12's ELD comes first; each record passed in must end with
			// \r\n.
			LogbookWebSession.ParseFlux("| |EOBR|ECLIPSE|654321|00:11:22:33:44:55|ELD T12 - US DOT #123456|3|\r\n" + records).Execute();
		}

		[Fact]
		public void ALongPressAddsAnEntryThatStaysAfterARestartAndADragMovesIt()
		{
			var app = new HostProcess();
			using (var server = new LogbookServerProcess())
			{
				app.ServerUrl = server.BaseUrl;
				// The backreference \1 requires the OffDuty/OnDuty boundary and the new dot to
				// share the same x, so x and y address the added entry.
				var added = Regex.Match(HostProcess.After(app.Run(HostProcess.SignIn.Concat(OpenTimeline).Concat(new[] { "longpress layout 500 428" }).ToArray()), "longpress"), @"bars: OffDuty 0-(\d+), OnDuty \1-1080; dots: OnDuty \1,(\d+)");
				Assert.True(added.Success);
				string x = added.Groups[1].Value, y = added.Groups[2].Value;

				// A second run signs in again from scratch, then presses the saved dot and drags
				// it 450 to the right.
				var screens = app.Run(HostProcess.SignIn.Concat(OpenTimeline).Concat(new[] { "press layout " + x + " " + y, "drag layout " + x + " " + y + " " + (int.Parse(x) + 450) + " " + y }).ToArray());

				// A dot after opening the timeline shows the entry survived the restart.
				Assert.Matches(@"dots: OnDuty \d+,", HostProcess.After(screens, "tap howToCloseBtn"));
				var moved = Regex.Match(HostProcess.After(screens, "drag"), @"bars: OffDuty 0-(\d+), OnDuty \1-1080; dots: OnDuty \1,");
				// Only a move of more than 200 past x is required for the 450 drag; the screen
				// after the drag is the failure message.
				Assert.True(moved.Success && int.Parse(moved.Groups[1].Value) > int.Parse(x) + 200, HostProcess.After(screens, "drag"));
			}
		}

		[Fact]
		public void APressOnADotWithALocationShowsTheMarkerWithThatLocation()
		{
			using (var server = new LogbookServerProcess())
			{
				// On duty 5 minutes ago at Minot: the first selection of that dot, after none, shows its marker and location
				var at = DateTime.UtcNow.AddMinutes(-5).ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture);
				PostToServer(server, at + "| |UI_EW|DUTYCH|1||A|" + at + "|ONDUTY|\r\n" + at + "| |UI_EW|LOCATION|1||A|" + at + "|Minot, ND|\r\n");

				var screens = new HostProcess(server.BaseUrl).Run(HostProcess.SignIn.Concat(OpenTimeline).Concat(new[] { "press layout 540 1880" }).ToArray());

				Assert.Contains("\"Minot, ND\" ", HostProcess.After(screens, "press"));
			}
		}

		[Fact]
		public void AViolationShowsOnTheTimelineOfADeviceOffUtc()
		{
			using (var server = new LogbookServerProcess())
			{
				// 11 h 5 min of driving on the server: the 11 h driving limit passed 5 minutes ago, within the timeline's view of now
				var started = DateTime.UtcNow.AddMinutes(-665).ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture);
				// 665 minutes is 11 h 5 min before now.
				PostToServer(server, started + "| |UI_EW|DUTYCH|1||A|" + started + "|DRIVING|\r\n");

				// Chicago time puts the device off UTC, and the drawer's Timeline item is used
				// instead of Certify.
				var screens = new HostProcess(server.BaseUrl) { TimeZone = "America/Chicago" }.Run(HostProcess.SignIn.Concat(new[] { "navigate TimelineFragment Timeline", "tap howToCloseBtn" }).ToArray());

				Assert.Contains("\"Driving\" ", HostProcess.After(screens, "tap howToCloseBtn"));
			}
		}
	}
}
