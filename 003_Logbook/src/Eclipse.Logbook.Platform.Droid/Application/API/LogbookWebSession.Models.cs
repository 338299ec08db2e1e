/*
 * Signs in to the server and reaches its entity data. Login stores its result in Authentication
 * and sets IsAuthenticated, and GetPersonHistory then reads the person id from Authentication. The
 * other calls post through Call and give null or an empty string on failure. Get and its named
 * shortcuts return an Endpoint, which is a LINQ query against the OData client for one entity
 * type, with Save posting a single entity.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Eclipse.Logbook.Application.Models.Conversations;
using Eclipse.Logbook.Application.Models.Devices;
using Eclipse.Logbook.Application.Models.Employments;
using Eclipse.Logbook.Application.Models.Login;
using Eclipse.Logbook.Application.Models.Persons;
using Eclipse.Logbook.Application.Models.Session;
using Eclipse.Logbook.Application.Models.SupportingDocument;
using Eclipse.Logbook.Application.Models.Vehicles;
using Eclipse.Logbook.Async;
using Eclipse.Logbook.Data;
using Eclipse.Logbook.Shared.Domain;
using Eclipse.Logbook.Web;

namespace Eclipse.Logbook.Application.API
{
    /// <summary>
    /// The server's data: each endpoint queries GET {BaseUrl}data/{Entity}?filter (the OData client) and saves with
    /// POST {BaseUrl}data/{Entity}.
    /// </summary>
    public static partial class LogbookWebSession
    {
        public static AuthenticationResult Authentication { get; private set; }

        public static Promise<AuthenticationResult> Login(SessionModel session)
        {
            return new Promise<AuthenticationResult>(signal =>
            {
                // Execute gives the call's result here. A failed call yields the null fallback, so
                // Authentication becomes null and IsAuthenticated false.
                var result = Call<AuthenticationResult>("login", session, null).Execute();
                Authentication = result;
                // The driver counts as signed in only when the server returned a session, not
                // merely a response.
                IsAuthenticated = result != null && result.Session != null;
                signal.Set(result);
            });
        }

        /// <summary>
        /// Signs the active driver in again with the password saved at sign-in (its hash).
        /// </summary>
        public static Promise<AuthenticationResult> Login(LogbookCredential credential)
        {
            // The company's public number and the employee number serve as domain and identity.
            // The password is the StopActionCode value stored under Current, or the empty default
            // when none is stored.
            return Login(new SessionModel { Domain = credential.CompanyPublicNumber, Identity = credential.EmployeeNumber, Password = LogbookDatabase.Get<string>("Current", "StopActionCode", "") });
        }

        public static Promise<string> GetPersonHistory()
        {
            // Before a successful login, the request carries person id 0; a failure gives an empty
            // string.
            return Call("persons/history", new { PersonId = Authentication == null || Authentication.Session == null ? 0 : Authentication.Session.PersonId }, "");
        }

        public static Promise<PersonModel> GetPersonByEmail(string email)
        {
            return Call<PersonModel>("persons/byemail", new { Email = email }, null);
        }

        public static Promise<InstallationModel> InstallDevice(int vehicleId, string serialNumber, string pin)
        {
            return Call<InstallationModel>("devices/install", new { VehicleId = vehicleId, SerialNumber = serialNumber, PIN = pin }, null);
        }

        public static Promise<InstallationModel> UninstallDevice(string serialNumber, string pin)
        {
            return Call<InstallationModel>("devices/uninstall", new { SerialNumber = serialNumber, PIN = pin }, null);
        }

        public static Endpoint<T> Get<T>()
        {
            // Every call builds a new Endpoint, and with it a new web client and query context.
            return new Endpoint<T>();
        }

        public static Endpoint<DeviceModel> Devices() { return Get<DeviceModel>(); }
        public static Endpoint<VehicleModel> Vehicles() { return Get<VehicleModel>(); }
        public static Endpoint<VehiclePersonModel> VehiclePerson() { return Get<VehiclePersonModel>(); }
        public static Endpoint<EmploymentModel> Employments() { return Get<EmploymentModel>(); }
        public static Endpoint<PersonModel> Persons() { return Get<PersonModel>(); }
        public static Endpoint<LogbookCredential> Credentials() { return Get<LogbookCredential>(); }
        public static Endpoint<Firmware> Firmware() { return Get<Firmware>(); }
        public static Endpoint<SupportingDocumentModel> SupportingDocument() { return Get<SupportingDocumentModel>(); }
        public static Endpoint<CommentModel> Comments() { return Get<CommentModel>(); }

        /// <summary>
        /// The entities of one type on the server: a query, and Save.
        /// </summary>
        public class Endpoint<T> : IQueryable<T>
        {
            /// <summary>
            /// LINQ operators applied to the Endpoint compose through this context's Provider, and
            /// the request runs when the result is enumerated.
            /// </summary>
            private readonly IQueryable<T> query = new ODataClientContext<T>(new LogbookWebClient(), BaseUrl);

            public Promise<T> Save(T entity)
            {
                return new Promise<T>(signal =>
                {
                    try
                    {
                        // The entity goes to data/ plus the type's simple name, so a VehicleModel
                        // saves to {BaseUrl}data/VehicleModel.
                        signal.Set(new LogbookWebClient().Post<T>(BaseUrl + "data/" + typeof(T).Name, entity));
                    }
                    catch (Exception ex)
                    {
                        OnError(ex);
                        // On failure, Error is raised and the promise resolves to default(T),
                        // which is null for class types, instead of failing.
                        signal.Set(default(T));
                    }
                });
            }

            /// <summary>
            /// These members forward to the OData query, so the Endpoint can be used anywhere an
            /// IQueryable is expected.
            /// </summary>
            public Type ElementType { get { return query.ElementType; } }
            public Expression Expression { get { return query.Expression; } }
            public IQueryProvider Provider { get { return query.Provider; } }
            public IEnumerator<T> GetEnumerator() { return query.GetEnumerator(); }
            IEnumerator IEnumerable.GetEnumerator() { return query.GetEnumerator(); }
        }
    }
}
