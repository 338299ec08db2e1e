/*
 * Links a customer to a seller from a start date, with an optional finish date, and creates that
 * link on both the seller object and the data store.
 */
#region

using System;
using Eclipse.Logbook.Data;
using Eclipse.Logbook.Entities.Interfaces;

#endregion

namespace Eclipse.Logbook.Entities
{
    public class CustomerSeller : BaseEntity<CustomerSeller>
    {
        public static CustomerSeller Create(IsSeller seller, IsBillable customer, bool add = true)
        {
            // A seller holder without a Seller gets a new one attached, so the link always has a
            // seller object to hang from.
            if (seller.Seller == null)
            {
                seller.Seller = new Seller();
            }


            var instance = new CustomerSeller();

            instance.Seller = seller.Seller;
            // If the billable party is not an IsCustomer, Customer stays null.
            instance.Customer = (customer as IsCustomer)?.Customer;
            instance.StartDate = DateTime.Now;
            // The link is added to the seller's Customers collection whether or not it is stored
            // here, so with add set to false it exists only in that object graph.
            seller.Seller.Customers.Add(instance);

            if (add)
            {
                DataStore.Add(instance);    
            }

            return instance;
        }

        public int CustomerSellerId { get; set; }
        public Customer Customer { get; set; }
        public int CustomerId { get; set; }
        public Seller Seller { get; set; }
        public int SellerId { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime? FinishDate { get; set; }
    }
}
