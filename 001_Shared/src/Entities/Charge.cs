/*
 * Records one billable use of a license against an invoice line: how much was used, when it was
 * created, and optionally when it was used, by whom and for which time.
 */
#region

using System;

#endregion

namespace Eclipse.Logbook.Entities
{
    public class Charge
    {
        public int ChargeId { get; set; }
        public bool IsRemovable { get; set; }
        public InvoiceLine InvoiceLine { get; set; }
        public int InvoiceLineId { get; set; }
        public decimal Quantity { get; set; }
        /// <summary>
        /// When set, this presumably replaces the amount that would otherwise follow from Quantity;
        /// nothing in this class works out that amount.
        /// </summary>
        public decimal? OverrideTotalAmount { get; set; }
        public DateTime CreatedTimestampUtc { get; set; }
        public DateTime? ForTimestamp { get; set; }
        public License License { get; set; }
        public int LicenseId { get; set; }
        public DateTime? UseDate { get; set; }
        public Person UsedBy { get; set; }
    }
}
