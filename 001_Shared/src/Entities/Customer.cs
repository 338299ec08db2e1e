/*
 * Represents a customer and the sellers linked to it over time through CustomerSeller records.
 */
#region

using System.Collections.Generic;
using Eclipse.Logbook.Entities.Interfaces;

#endregion

namespace Eclipse.Logbook.Entities
{
    public class Customer
    {
        public int CustomerId { get; set; }
        public List<CustomerSeller> CustomerSellers { get; set; }
    }
}
