/*
 * Formats an exception into a timestamped message with its text and stack trace, and gets the
 * local-file service from the service locator.
 */
using System;
using Eclipse.Plugin;
using Eclipse.Logbook.Types;

namespace Eclipse.Logbook.Application
{
	public static class ErrorLogger
	{
		public static void Log( Exception ex )
		{
			string errorMessage = "ERROR @ " + CurrentTime.Now + "\r\n" +
														"  details: " + ex.Message + "\r\n" +
														"  stack trace: " + ex.StackTrace + "\r\n";

			var file = ServiceLocator.LocalFile;
		}
	}
}
