/*
 * Copies a SalesTaxRate entity's id, city, state, rate and effective date into a settable model;
 * the empty constructor leaves every field at its default.
 */
using System;
using Eclipse.Logbook.Entities;

namespace Eclipse.Logbook.Application.Models.Accounting
{
    public class SalesTaxRateModel
    {
        public SalesTaxRateModel()
        { 
        }

        /// <summary>
        /// rate must not be null, since its members are read without a check.
        /// </summary>
        public SalesTaxRateModel(SalesTaxRate rate)
        {
            SalesTaxRateId = rate.SalesTaxRateId;
            City           = rate.City;
            State          = rate.State;
            Rate           = rate.Rate;
            EffectiveDate  = rate.EffectiveDate;
        }

        public int SalesTaxRateId { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public decimal Rate { get; set; }
        public DateTime EffectiveDate { get; set; }
    }
}
