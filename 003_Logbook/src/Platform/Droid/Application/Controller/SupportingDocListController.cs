/*
 * Backs the supporting-document list screen. On each lookup it asks MvcManager for the home screen
 * controller to get the current driver. It then converts a local day to UTC in that driver's
 * terminal time zone and queries the database. A fresh model is made on Initialize and released on
 * Dispose.
 */
using System;
using Eclipse.Logbook.Data;
using Eclipse.Logbook.Shared.Validation.Types;
using Eclipse.Logbook.Platform.Mvc.Model;
using Eclipse.Mvc;
using Eclipse.Logbook.Types;
using Eclipse.Logbook.Types.Utility;
using System.Collections.Generic;
using Eclipse.Logbook.Application.Controller;
using Eclipse.Logbook.Mvc.Model;

namespace Eclipse.Logbook.Platform.Application.Controller
{
	public class SupportingDocListController : MvcController<SupportingDocListModel>
	{
		/// <summary>
		/// Resolved on every access rather than cached, so it reflects the controller currently
		/// registered for HomeScreenModel.
		/// </summary>
		private HomeScreenController homeScreenController
		{
			get
			{
				return (HomeScreenController)MvcManager.Instance.GetController<HomeScreenModel>();
			}
		}
		private HomeScreenModel homeScreenModel
		{
			get
			{
				return homeScreenController.Model;
			}
		}

		public override void Initialize(Dictionary<string, object> parameters)
		{
			base.Initialize(parameters);

			Model = new SupportingDocListModel();
		}

		public override void Dispose()
		{
			// Nulling the model after disposing it makes a second Dispose skip it.
			if(Model != null)
			{
				Model.Dispose();
				Model = null;
			}

			base.Dispose();
		}

		public List<SupportingDocument> GetSupportingDocumentsForDay(DateTime day)
		{
			List<SupportingDocument> ret = new List<SupportingDocument>();

			// The day is read as local time in the driver's terminal time zone before the database
			// query.
			DateTime dayAsUtc = TimeLocalizer.LocalToUtc(homeScreenModel.Driver.TerminalTimezone, day);
			var supportingDocuments = LogbookDatabase.GetSupportingDocumentsByDay(homeScreenModel.DriverId, dayAsUtc);

			// Copies the results into a new list owned by the caller.
			ret.AddRange(supportingDocuments);

			return ret;
		}
	}
}
