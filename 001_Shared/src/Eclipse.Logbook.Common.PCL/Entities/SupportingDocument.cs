/*
 * Describes a dated supporting document filed for an employment, hides all such documents from
 * unauthenticated sessions, and projects queries into SupportingDocumentModel rows ordered by UTC
 * time.
 */
using Eclipse.Logbook.Application.Models.SupportingDocument;
using Eclipse.Logbook.Extensions;
using Eclipse.Logbook.Security;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Eclipse.Logbook.Entities
{
	public class SupportingDocument : BaseEntity<SupportingDocument>
	{
		public override IQueryable<SupportingDocument> ApplySecurity(IQueryable<SupportingDocument> source, AccessTypes permissionType)
		{
			// Returns an empty in-memory query rather than null, so callers can keep composing.
			if (!LogbookSession.Current.IsAuthenticated) return new List<SupportingDocument>().AsQueryable();

			if (!LogbookSession.Current.Role.IsDevice()) return source;

			return source;
		}

		public Guid Id { get; set; }

		public Employment Employment { get; set; }
		public int EmploymentId { get; set; }

		public string DocumentType { get; set; }

		public DateTime TimestampLocal { get; set; }
		public string Timezone { get; set; }
		public DateTime TimestampUtc { get; set; }

		public string Location { get; set; }

		public bool HasTime { get; set; }
		public DateTime SubmittedUtc { get; set; }
	}

	public static class SupportingDocumentExtensions
	{
		public static IQueryable<SupportingDocumentModel> ToModel(this IQueryable<SupportingDocument> query)
		{
			// Employment is navigated inside the projection to supply the employee's person id,
			// and ordering is applied afterwards on the model's TimestampUtc.
			return query.Select(each => new SupportingDocumentModel
			{
				Id = each.Id,
				PersonId = each.Employment.EmployeePersonId,

				EmploymentId = each.EmploymentId,

				DocumentType = each.DocumentType,

				TimestampUtc = each.TimestampUtc,
				TimestampLocal = each.TimestampLocal,
				Timezone = each.Timezone,
				HasTime = each.HasTime,

				Location = each.Location,

				SubmittedUtc = each.SubmittedUtc
			}).OrderBy(each => each.TimestampUtc);
		}

		public static IQueryable<SupportingDocument> ByDay(this IQueryable<SupportingDocument> query, DateTime day)
		{
			// Compares the date part of TimestampUtc with day, so day must be a midnight value or
			// nothing matches.
			return query.Where(each => each.TimestampUtc.Date == day);
		}
	}
}
