/*
 * Error reports stored through DataStore. Create adds one stamped with local time, and
 * GetErrorReportsSince filters by type and submission time; flux files can point to a report.
 */
using System;
using System.Collections.Generic;
using Eclipse.Logbook.Data;
using Eclipse.Logbook.Entities;
using System.Linq.Expressions;
using System.Linq;

namespace Eclipse.Logbook.Entities
{
	public class ErrorReport
	{
		public ErrorReport()
		{
			FluxFiles = new List<FluxFile>();
		}
		
		public static IQueryable<ErrorReport> GetErrorReportsSince(ErrorTypes errorType, DateTime date)
		{
			return DataStore.Get<ErrorReport>().Where(each => each.ErrorType == errorType && each.SubmissionDate >= date);
		}
		
		public static ErrorReport Create(string message, ErrorTypes type, string referenceId = "")
		{
			// SubmissionDate uses DateTime.Now, local time, unlike the UTC stamps on FluxFile, so
			// GetErrorReportsSince compares against local times. Nothing here calls
			// DataStore.Save.
			return DataStore.Add<ErrorReport>(new ErrorReport
			{
				ErrorType = type,
				Message = message,
				SubmissionDate = DateTime.Now,
				ReferenceId = referenceId
			});
		}
		
		public int ErrorReportId
		{
			get;
			set;
		}
		
		public string ReferenceId
		{
			get;
			set;
		}
		
		public ErrorTypes ErrorType
		{
			get;
			set;
		}
		
		public string Message
		{
			get;
			set;
		}
		
		public DateTime SubmissionDate
		{
			get;
			set;
		}
		
		public List<FluxFile> FluxFiles
		{
			get;
			set;
		}
	}
}
