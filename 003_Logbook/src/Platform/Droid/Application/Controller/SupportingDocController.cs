using System;
using System.Collections.Generic;
using System.Linq;
using Eclipse.Logbook.Data;
using Eclipse.Logbook.Platform.Mvc.Model;
using Eclipse.Logbook.Shared.Validation.Types;
using Eclipse.Logbook.Types.Utility;
using Eclipse.Mvc;

namespace Eclipse.Logbook.Application.Controller
{
	/// <summary>
	/// One supporting document (a receipt, a bill of lading...) of the driver's log, kept in the database until sent.
	/// </summary>
	public class SupportingDocController : MvcController<SupportingDocModel>
	{
		public SupportingDocController()
		{
			Model = new SupportingDocModel();
		}

		/// <summary>
		/// The categories of supporting documents (49 CFR 395.11(c)); "Other" lets the driver name one.
		/// </summary>
		public List<string> GetDocumentTypes()
		{
			return new List<string> { "Bill of Lading", "Dispatch Record", "Expense Receipt", "Fuel Receipt", "Payroll Record", "Electronic Message", "Other" };
		}

		public SupportingDocument SaveSupportingDocument(SupportingDocument supportingDocument)
		{
			return LogbookDatabase.SaveSupportingDocument(supportingDocument);
		}

		public SupportingDocument GetSupportingDocById(Guid id)
		{
			return LogbookDatabase.GetSupportingDocumentById(id);
		}

		public void DeleteSupportingDocById(Guid id)
		{
			LogbookDatabase.DeleteSupportingDocumentById(id);
		}

		/// <summary>
		/// The place of the time zone in the list the screen shows (TimeLocalizer's), 0 when absent.
		/// </summary>
		public int GetTimezonePositionFor(string timezone)
		{
			return Math.Max(TimeLocalizer.GetTimezones(false).Keys.ToList().IndexOf(timezone), 0);
		}
	}
}
