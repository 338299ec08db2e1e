using System.IO;
using System.Linq;
using Eclipse.Logbook.Tests.Web;
using Xunit;

namespace Eclipse.Logbook.Tests.Ui
{
	/// <summary>The support conversation through the host, behind the credential check, against the server stand-in.</summary>
	public class ChatTests
	{
		[Fact]
		public void TheChatShowsTheDriversConversationWithSupport()
		{
			using (var server = new LogbookServerProcess())
			{
				var host = new HostProcess(server.BaseUrl);
				var screens = host.Run(HostProcess.SignIn.Concat(new[] { "navigate ChatFragment Chat", "wait 1", "tap sendDataButton" }).ToArray());

				var chat = HostProcess.After(screens, "wait 1");
				Assert.Contains("chatWebview WebView \"Jim ", chat);
				Assert.Contains("\\nThe server does not know my ELD's serial.\\nSupport ", chat);
				Assert.Contains("\\nSend us the serial and PIN on its label, please.\"", chat);

				// Send data zips the database in the app's own folder, for the mail app through the FileProvider, and leaves no copy on shared storage
				Assert.True(File.Exists(Path.Combine(host.Data, "data", "data", "com.prireto.eld", "files", "PrireToELD.zip")));
				Assert.False(File.Exists(Path.Combine(host.Data, "sdcard", "PrireToELD.zip")));
			}
		}
	}
}
