// Stand-in for Mindscape.Raygun4Net, the crash reporting service (not served by any registry here,
// and no service to send to): a report is written to the app's log output (standard error) instead.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Mindscape.Raygun4Net
{
	public class RaygunClient
	{
		public static RaygunClient Current { get; private set; }

		public string ApplicationVersion { get; set; }

		public static void Attach(string apiKey)
		{
			Current = new RaygunClient();
		}

		public void SendInBackground(Exception exception, IList<string> tags = null, IDictionary userCustomData = null)
		{
			Console.Error.WriteLine("Raygun report (version " + ApplicationVersion + ", tags " + string.Join(",", tags ?? new string[0]) + "): " + exception);
		}
	}
}
