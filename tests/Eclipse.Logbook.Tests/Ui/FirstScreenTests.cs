using Xunit;

namespace Eclipse.Logbook.Tests.Ui
{
	/// <summary>The app started in the Android host on a fresh data folder.</summary>
	public class FirstScreenTests
	{
		[Fact]
		public void WithNoSavedCredentialTheFirstScreenIsSignIn()
		{
			// A new HostProcess has a fresh data folder and points at port 9, so no credential is
			// saved.
			var screen = new HostProcess().Run();

			Assert.Contains("title: Sign-In", screen);
			Assert.Contains("fragment: SignInFragment (Sign-In)", screen);
			Assert.Contains("SignInStartNextButton Button", screen);
			Assert.DoesNotContain("error:", screen);
		}
	}
}
