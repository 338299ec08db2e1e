/*
 * Holds no state, and Dispose has nothing to release.
 */
namespace Eclipse.Logbook.Platform.Mvc.Model
{
	using System;

	public class SupportingDocListModel : IDisposable
	{
		public void Dispose()
		{
		}
	}
}
