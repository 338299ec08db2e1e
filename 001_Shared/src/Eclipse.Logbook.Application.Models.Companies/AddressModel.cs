/*
 * Holds an editable postal address with a time zone. It is filled from an IHasAddress, an IAddress
 * or an OfficeModel, and Update writes it back onto an IAddress. Only the parameterless and
 * IAddress constructors fill the TimeZones list; the other two leave it null and AddressId at 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eclipse.Logbook.Application.Models.Addresses;
using Eclipse.Logbook.Entities;
using Eclipse.Logbook.Entities.Interfaces;
using Eclipse.Logbook.Shared.Interfaces;

namespace Eclipse.Logbook.Application.Models.Companies
{
    public class AddressModel
    {
        public AddressModel()
        {
            this.TimeZones = new string[] { "Pacific", "Mountain", "Central", "Eastern", "Arizona", "Atlantic", "Alaska", "Hawaii" }.ToList();
        }

        /// <summary>
        /// Does not chain to the parameterless constructor, so TimeZones stays null. The address
        /// argument must not be null, because every line reads from it.
        /// </summary>
        public AddressModel(IHasAddress address)
        {
            State = address.State;
            AddressLine1 = address.AddressLine1;
            AddressLine2 = address.AddressLine2;
            City = address.City;
            PostalCode = address.PostalCode;
            Timezone = address.Timezone;
        }

        /// <summary>
        /// Chains to the parameterless constructor first, so TimeZones is filled even when address
        /// is null. A null address leaves every other field at its default.
        /// </summary>
        public AddressModel(IAddress address) : this()
        {
            if(address != null)
            {
                AddressId = address.AddressId;
                State = address.State;
                AddressLine1 = address.AddressLine1;
                AddressLine2 = address.AddressLine2;
                City = address.City;
                PostalCode = address.PostalCode;
                Timezone = address.Timezone;
            }
        }

        public AddressModel(OfficeModel office)
        {
            this.AddressLine1 = office.AddressLine1;
            this.AddressLine2 = office.AddressLine2;
            this.PostalCode = office.PostalCode;
            this.City = office.City;
            this.State = office.State;
            this.Timezone = office.Timezone;
        }

        /// <summary>
        /// Overwrites every address field on the target, AddressId included, with this model's
        /// values. Type and TimeZones are not copied.
        /// </summary>
        public void Update(IAddress address)
        {
            address.AddressId = this.AddressId;
            address.AddressLine1 = this.AddressLine1;
            address.AddressLine2 = this.AddressLine2;
            address.PostalCode = this.PostalCode;
            address.State = this.State;
            address.City = this.City;
            address.Timezone = this.Timezone;
        }

        public int AddressId { get; set; }
        public string Type { get; set; }
        public string AddressLine1 { get; set; }
        public string AddressLine2 { get; set; }

        public string PostalCode { get; set; }
        public string State { get; set; }
        public string City { get; set; }
        public string Timezone { get; set; }
        public List<string> TimeZones { get; set; }


        /// <summary>
        /// Produces "City, State - AddressLine1". A null part becomes empty text, so a missing City
        /// gives a result that begins with a comma.
        /// </summary>
        public string FormattedAddress
        {
            get { return string.Format("{0}, {1} - {2}", this.City, this.State, this.AddressLine1); }
        }
    }
}
