/*
 * SalesTaxRate holds dated tax rates for a state or city and finds the rate in force on a sale
 * date.
 */
namespace Eclipse.Logbook.Entities
{
    using Eclipse.Logbook.Data;
    using System;
    using System.Linq;

    public class SalesTaxRate
    {
        /// <summary>
        /// Returns at most one row: the state-level "CO" rate (City null) with the latest
        /// EffectiveDate on or before saleDate. The result is empty if no rate started by that
        /// date.
        /// </summary>
        public static IQueryable<SalesTaxRate> GetBySaleDate(DateTime saleDate)
        {
            return DataStore.Get<SalesTaxRate>().Where(each => each.State == "CO" && each.City == null && each.EffectiveDate <= saleDate).OrderByDescending(each => each.EffectiveDate).Take(1);
        }

        public int SalesTaxRateId { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public decimal Rate { get; set; }
        public DateTime EffectiveDate { get; set; }

        /// <summary>
        /// Any non-null City, even an empty one, makes the rate "City".
        /// </summary>
        public string Type
        {
            get
            {
                if (City != null)
                {
                    return "City";
                }

                return "State";
            }
        }
    }
}
