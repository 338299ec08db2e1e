/*
 * Holds no state, and Dispose has nothing to release.
 */
namespace Eclipse.Logbook.Platform.Mvc.Model
{
	using System;

	public class SupportingDocModel : IDisposable
	{
		public void Dispose()
		{
		}
	}
}
