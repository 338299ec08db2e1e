/*
 * Stores a driver's credential as one SQLite row keyed by EmploymentId, with an index on
 * DriverGlobalId for lookup by driver. The jurisdiction list stays out of the table and is stored
 * through its JSON-string twin, while JSON serialization of the object skips that twin.
 * ValidateSignature reduces the VerifySignature extension's result to a bool.
 */
using System;
using System.Collections.Generic;
using Eclipse.Logbook.Core.Extensions;
using Newtonsoft.Json;
using SQLite;

namespace Eclipse.Logbook.Shared.Domain
{
    /// <summary>
    /// A driver's signed credential from the server, kept on the device for signing in offline
    /// </summary>
    public class LogbookCredential
    {
        /// <summary>
        /// Each employment has one row, so a driver can have several rows sharing one
        /// DriverGlobalId.
        /// </summary>
        [PrimaryKey]
        public int EmploymentId { get; set; }

        [Indexed]
        public int DriverGlobalId { get; set; }

        public string EmployeeNumber { get; set; }
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
        public string LastName { get; set; }
        public string Suffix { get; set; }
        public string FullName { get; set; }
        public string Email { get; set; }
        public string DriversLicenseNumber { get; set; }

        public string CompanyName { get; set; }
        public string CompanyPublicNumber { get; set; }
        public string CompanyAuthority { get; set; }
        public string CompanyAddress1 { get; set; }
        public string CompanyAddress2 { get; set; }
        public string CompanyCity { get; set; }
        public string CompanyStateProvince { get; set; }
        public string CompanyPostalCode { get; set; }

        public string TerminalTimezone { get; set; }
        public string TerminalAddress1 { get; set; }
        public string TerminalAddress2 { get; set; }
        public string TerminalCity { get; set; }
        public string TerminalStateProvince { get; set; }
        public string TerminalPostalCode { get; set; }
        public string TerminalDefaultJurisdiction { get; set; }

        /// <summary>
        /// This is not a column; SQLite reads and writes it only through
        /// AvailableJurisdictionsJson.
        /// </summary>
        [Ignore]
        public List<string> AvailableJurisdictions { get; set; }

        /// <summary>
        /// AvailableJurisdictions as the database keeps it (a JSON list)
        /// </summary>
        [JsonIgnore]
        public string AvailableJurisdictionsJson
        {
            // It is serialized again on every read, and null stays null in both directions. A list
            // of TX and OK is stored as ["TX","OK"].
            get { return AvailableJurisdictions == null ? null : JsonConvert.SerializeObject(AvailableJurisdictions); }
            set { AvailableJurisdictions = value == null ? null : JsonConvert.DeserializeObject<List<string>>(value); }
        }

        public DateTime CredentialExpires { get; set; }
        public bool RequireSignIn { get; set; }
        public DateTime LastModified { get; set; }
        public string CredentialSignature { get; set; }

        /// <summary>
        /// The credential as the server sent it; the signature covers this text.
        /// </summary>
        public string JsonRaw { get; set; }

        public bool ValidateSignature()
        {
            // True only when the result's Successful flag is set; any other detail in the result
            // is dropped here.
            return this.VerifySignature().Successful;
        }
    }
}
