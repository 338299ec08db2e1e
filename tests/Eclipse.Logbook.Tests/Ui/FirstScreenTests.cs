using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Eclipse.Logbook.Tests.Ui
{
	/// <summary>The app started in the Android host, as the README starts it, on a fresh data folder.</summary>
	public class FirstScreenTests
	{
		[Fact]
		public void WithNoSavedCredentialTheFirstScreenIsSignIn()
		{
			var data = Path.Combine(Path.GetTempPath(), "prireto-ui-" + Guid.NewGuid().ToString("N"));
			var start = new ProcessStartInfo("dotnet")
			{
				RedirectStandardInput = true,
				RedirectStandardOutput = true,
				RedirectStandardError = true,
				UseShellExecute = false,
			};
			foreach (var arg in new[] { Path.Combine(AppContext.BaseDirectory, "AndroidHost.dll"), "--data", data, "--server", "http://127.0.0.1:9/", "--eld", "127.0.0.1:9", "--reach", "*=127.0.0.1:9" })
				start.ArgumentList.Add(arg);
			using (var host = Process.Start(start))
			{
				host.ErrorDataReceived += (sender, e) => { };
				host.BeginErrorReadLine();
				host.StandardInput.WriteLine("quit");
				host.StandardInput.Close();
				var screen = host.StandardOutput.ReadToEnd();
				Assert.True(host.WaitForExit(60000));

				Assert.Contains("title: Sign-In", screen);
				Assert.Contains("fragment: SignInFragment (Sign-In)", screen);
				Assert.Contains("SignInStartNextButton Button", screen);
				Assert.DoesNotContain("error:", screen);
			}
		}
	}
}
