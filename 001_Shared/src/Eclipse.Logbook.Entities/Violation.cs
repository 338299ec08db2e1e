/*
 * Recorded violations per person with their measured durations and scoring. Violation implements
 * the security policy itself, keeping only rows for the session's person, while Get returns
 * DataStore's query for the type. The extensions filter by person and project into ViolationModel,
 * sorted newest first.
 */
using System;
using System.Linq;

using Eclipse.Logbook.Application.Models.Violations;
using Eclipse.Logbook.Data;
using Eclipse.Logbook.Security;

namespace Eclipse.Logbook.Entities
{
    public class Violation : ISecurityPolicy<Violation>
    {
        public static IQueryable<Violation> Get()
        {
            return DataStore.Get<Violation>();
        }

        public IQueryable<Violation> ApplySecurity(IQueryable<Violation> source, AccessTypes permissionType)
        {
            // The person id is read when the filter is built, and the same filter is used for
            // every access type.
            var personId = LogbookSession.Current.PersonId;
            
            return source.Where(each => each.PersonId == personId);
        }

        public int ViolationId { get; set; }
        
        public Person Person { get; set; }
        public int PersonId { get; set; }
        
        public ViolationTypes ViolationType { get; set; }
        public ViolationClass ViolationClass { get; set; }
        /// <summary>
        /// ViolationClassId is nullable, so a violation need not belong to a class.
        /// </summary>
        public int? ViolationClassId { get; set; }
        public DateTime ViolationDate { get; set; }
        public DateTime? EndDate { get; set; }

        public double SecondsInViolation { get; set; }
        public double SecondsInViolationTotal { get; set; }
        public double SecondsOverLimit { get; set; }
        public double SecondsInRestDeficit { get; set; }
        public double SecondsInLimitSize { get; set; }
        public double SecondsInRestRequestSize { get; set; }
        public int MultidayCount { get; set; }
        public string Comment { get; set; }
        public string Jurisdiction { get; set; }

        public int Severity { get; set; }
        public int Points { get; set; }
    }

    public static class ViolationExtensions
    {
        public static IQueryable<Violation> ByPerson(this IQueryable<Violation> query, int personId)
        {
            return query.Where(each => each.PersonId == personId);
        }

        /// <summary>
        /// Only id, person, type, date, comment, severity and points reach the model; ordering is
        /// applied after projection, newest date first with ties broken by type.
        /// </summary>
        public static IQueryable<ViolationModel> ToModel(this IQueryable<Violation> query)
        {
            return query.Select(violation => new ViolationModel
            {
                ViolationId = violation.ViolationId,
                PersonId = violation.PersonId,
                Type = violation.ViolationType,
                Date = violation.ViolationDate,
                Comment = violation.Comment,
                Severity = violation.Severity,
                Points = violation.Points
            }).OrderByDescending(each => each.Date).ThenBy(each => each.Type);
        }
    }
}
