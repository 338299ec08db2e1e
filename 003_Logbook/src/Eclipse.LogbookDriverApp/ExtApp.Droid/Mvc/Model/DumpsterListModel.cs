namespace Eclipse.Logbook.Platform.Mvc.Model
{
	using System;
	using Eclipse.Logbook.Device;
	using Eclipse.Logbook.Model;
	using Eclipse.Logbook.Model.Data;

	public class SupportingDocModel : IDisposable
	{
		public void Dispose()
		{
		}
	}
}
