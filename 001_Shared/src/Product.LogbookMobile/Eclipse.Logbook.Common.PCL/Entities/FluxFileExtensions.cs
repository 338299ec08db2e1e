/*
 * Filters over FluxFile queries by parent, failure and receipt time. ToModel is a projection that
 * flattens each file and its optional error report into a FluxFileModel.
 */
using Eclipse.Logbook.Entities;
using System.Linq;
using System;
using Eclipse.Logbook.Application.Models.Files;
using System.Linq.Expressions;

namespace Eclipse.Logbook.Entities
{
	public static class FluxFileExtensions
	{
		public static IQueryable<FluxFile> WithoutParent(this IQueryable<FluxFile> query)
		{
			// WithoutParent tests the Parent navigation, while ByParent compares the ParentId
			// column.
			return query.Where(each => each.Parent == null);
		}
		
		public static IQueryable<FluxFile> ByParent(this IQueryable<FluxFile> query, int parentId)
		{
			return query.Where(each => each.ParentId == parentId);
		}
		
		public static IQueryable<FluxFile> ByFailedSince(this IQueryable<FluxFile> query, DateTime date)
		{
			// Matches only files with an attached error report submitted at or after date; files
			// without a report never match.
			return query.Where(each => each.ErrorReport != null && each.ErrorReport.SubmissionDate >= date);
		}
		
		public static IQueryable<FluxFile> ByReceivedPriorTo(this IQueryable<FluxFile> query, DateTime date)
		{
			// The comparison is strict, so a file received exactly at date is excluded.
			return query.Where(each => each.ReceivedTimestamp < date);
		}
		
		public static IQueryable<FluxFileModel> ToModel(this IQueryable<FluxFile> query)
		{
			// Missing file or report fields become empty strings, an ErrorReportId of 0 and a null
			// ErrorSubmissionDate. HasError follows ErrorReportId: a record with id 5 gives
			// HasError true and ErrorReportId 5, while a null id gives false and 0.
			return query.Select(each => new FluxFileModel
			{
				FluxFileId = each.FluxFileId,
				SavedFileId = each.FileId,
				SerialNumber = each.SerialNumber,
				StorageId = each.File != null ? each.File.StorageId : string.Empty,
				Status = each.Status.ToString(),
				ReceivedTimestamp = each.ReceivedTimestamp,
				LatestTimestamp = each.LatestTimestamp,
				HasError = each.ErrorReportId != null,
				ErrorReportId = each.ErrorReportId ?? 0,
				ErrorType = each.ErrorReport != null ? each.ErrorReport.ErrorType.ToString() : string.Empty,
				ErrorMessage = each.ErrorReport != null ? each.ErrorReport.Message : string.Empty,
				ErrorSubmissionDate = each.ErrorReport != null ? (DateTime?)each.ErrorReport.SubmissionDate : null,
				ErrorReferenceId = each.ErrorReport != null ? each.ErrorReport.ReferenceId : string.Empty
			});
		}
	}
}
