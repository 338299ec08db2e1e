using System.Linq;
using System.Text.RegularExpressions;
using Eclipse.Logbook.Tests.Web;
using Xunit;

namespace Eclipse.Logbook.Tests.Ui
{
	/// <summary>The timeline through the host's touch commands, reached from Certify after an online sign-in.</summary>
	public class TimelineTests
	{
		static readonly string[] OpenTimeline = { "navigate DayReviewFragment Certify", "tap timelineText", "tap howToCloseBtn" };

		[Fact]
		public void ALongPressAddsAnEntryThatStaysAfterARestartAndADragMovesIt()
		{
			var app = new HostProcess();
			using (var server = new LogbookServerProcess())
			{
				app.ServerUrl = server.BaseUrl;
				var added = Regex.Match(HostProcess.After(app.Run(HostProcess.SignIn.Concat(OpenTimeline).Concat(new[] { "longpress layout 500 428" }).ToArray()), "longpress"), @"bars: OffDuty 0-(\d+), OnDuty \1-1080; dots: OnDuty \1,(\d+)");
				Assert.True(added.Success);
				string x = added.Groups[1].Value, y = added.Groups[2].Value;

				var screens = app.Run(HostProcess.SignIn.Concat(OpenTimeline).Concat(new[] { "press layout " + x + " " + y, "drag layout " + x + " " + y + " " + (int.Parse(x) + 450) + " " + y }).ToArray());

				Assert.Matches(@"dots: OnDuty \d+,", HostProcess.After(screens, "tap howToCloseBtn"));
				var moved = Regex.Match(HostProcess.After(screens, "drag"), @"bars: OffDuty 0-(\d+), OnDuty \1-1080; dots: OnDuty \1,");
				Assert.True(moved.Success && int.Parse(moved.Groups[1].Value) > int.Parse(x) + 200, HostProcess.After(screens, "drag"));
			}
		}
	}
}
