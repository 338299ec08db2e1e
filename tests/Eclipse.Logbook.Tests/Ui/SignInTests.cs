using Eclipse.Logbook.Tests.Web;
using Xunit;

namespace Eclipse.Logbook.Tests.Ui
{
	/// <summary>The Sign-In screen through the host, against the server stand-in.</summary>
	public class SignInTests
	{
		[Fact]
		public void AfterAnOnlineSignInTheDriverSignsInOfflineWithThePasswordOnly()
		{
			// The app is made outside the server's using, so its data folder and saved credential
			// carry into the second run.
			var app = new HostProcess();
			using (var server = new LogbookServerProcess())
			{
				app.ServerUrl = server.BaseUrl;
				Assert.Contains("fragment: CurrentStatusFragment (Home)", HostProcess.After(app.Run(HostProcess.SignIn), "wait"));
			}

			// The server is gone by now, so sign-in falls back to the offline password.
			var screens = app.Run("type UnitNumber 123456", "type DriverId 1001", "tap SignInStartNextButton",
				"type SignInOfflineLoginPassword hauler22", "tap SignInOfflineLoginButton",
				"type SignInOfflineLoginPassword trucker1", "tap SignInOfflineLoginButton");

			// The wrong password is refused first.
			Assert.Contains("\"Users or Passwords don't match. Please try again.\"", HostProcess.After(screens, "type SignInOfflineLoginPassword trucker1"));
			// The last tap, with the right password, reaches Home.
			Assert.Contains("fragment: CurrentStatusFragment (Home)", HostProcess.After(screens, "tap SignInOfflineLoginButton"));
		}
	}
}
