/*
 * An office tied to a company and a region. It holds due days, a start hour, a primary flag,
 * jurisdictions, an authority override and an optional ValidUntil; its address comes from
 * GetAddress.
 */
using System;

namespace Eclipse.Logbook.Shared.Interfaces
{
    public interface IOffice
    {
        int CompanyId { get; set; }
        int OfficeId { get; set; }
        int RegionId { get; set; }
        int DueDays { get; set; }
        string CompanysOfficeCode { get; set; }
        int StartHour { get; set; }
        bool IsPrimary { get; set; }
        string Jurisdictions { get; set; }

        string AuthorityOverride { get; set; }

        DateTime? ValidUntil { get; set; }

        IAddress GetAddress();
    }
}
