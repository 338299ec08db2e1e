/*
 * Holds a payment's amount, the invoice date and the date it was paid.
 */
using System;

namespace Eclipse.Logbook.Application.Models.Sales
{
    public class PaymentModel
    {
        public decimal Amount { get; set; }
        public DateTime InvoiceDate { get; set; }
        public DateTime PaymentDate { get; set; }
    }
}
