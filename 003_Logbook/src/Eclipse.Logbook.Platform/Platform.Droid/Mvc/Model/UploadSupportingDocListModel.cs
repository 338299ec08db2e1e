namespace Eclipse.Logbook.Platform.Mvc.Model
{
	using System;
	using Eclipse.Logbook.Device;
	using Eclipse.Logbook.Exception;
	using Eclipse.Logbook.Model;
	using Eclipse.Logbook.Model.Data;
	using Eclipse.Logbook.Platform.BackgroundServices;
	using Eclipse.Logbook.Platform.Service.Caching;

	public class SupportingDocListModel : IDisposable
	{
		public void Dispose()
		{
		}
	}
}
