/*
 * Wraps calls to the web API's company endpoints through one LogbookWebClient that is created when
 * the class is first used. GetCompanyDetails and SaveCompany turn a LogbookWebException into an
 * Error event carrying its message and a null result, while any other exception reaches the
 * caller. The Mock methods build fixed sample models without touching the network.
 */
using System;

using Eclipse.Logbook.Application.Models;
using Eclipse.Logbook.Application.Models.Companies;
using Eclipse.Logbook.Core.Exceptions;
using Eclipse.Logbook.Application.Models.Persons;
using Eclipse.Logbook.Web;
using Eclipse.Logbook.Types;

namespace Eclipse.Logbook.Controllers
{
    public static class WebRequestController
    {
        #region Lifecycle
        static WebRequestController()
        {
            Client = new LogbookWebClient();
        }
        #endregion
        #region Properties
        /// <summary>
        /// Set once in the static constructor and shared by every request.
        /// </summary>
        static LogbookWebClient Client { get; set; }
        #endregion
        #region Operations
        static void OnError(string message)
        {
            // With no subscriber the message is dropped, so callers must treat a null result as
            // failure.
            if (Error != null)
                Error(message);
        }
        #endregion
        #region Events
        public static event Action<String> Error;
        #endregion

        public static CompanyModel GetCompanyDetails(string authority, string publicNumber)
        {
            try
            {
                return Client.Get<CompanyModel>(String.Format("http://api.service.example/companies?authority={0}&publicNumber={1}", authority, publicNumber));
            }
            catch (LogbookWebException ex)
            {
                OnError(ex.Message);
            }
            // Reached only when the request threw a LogbookWebException.
            return null;
        }

        public static CompanyModel SaveCompany(CompanyModel company)
        {
            try
            {
                return Client.Post<CompanyModel>("http://api.service.example/companies", company);
            }
            catch (LogbookWebException ex)
            {
                OnError(ex.Message);
            }
            return null;
        }

        public static PersonModel MockPersonDetails(string email)
        {
            // Only the email comes from the caller; every other field is a constant, including the
            // password.
            return new PersonModel
            {
                AddressLine1 = "Address Line 1",
                AddressLine2 = "Address Line 2",
                City = "Frederick",
                PostalCode = "12345",
                State = "MD",

                FirstName = "John",
                LastName = "Sample",
                SuffixName = "Jr.",
                CellPhone = "123-456-7890",
                Email = email,
                Password = "test"
            };
        }

        public static CompanyModel MockCompanyDetails(string publicNumber, Int32 personId)
        {
            // The publicNumber argument is copied in, and Timezone takes the device's standard
            // time zone name.
            return new CompanyModel
            {
                Authority = "US DOT",
                PublicNumber = publicNumber,

                CompanyName = "Company Name",
                AddressLine1 = "Address Line 1",
                AddressLine2 = "Address Line 2",

                OfficeCode = String.Empty,
                City = "My City",
                State = "MD",
                PostalCode = "12345",
                Timezone = TimeZone.CurrentTimeZone.StandardName
            };
        }
    }
}
