/*
 * Keeps the signed-in user per asynchronous flow, so concurrent requests each see their own
 * session and awaits carry it along.
 */
using System.Threading;
using Eclipse.Logbook.Application.Models.Employments;
using Eclipse.Logbook.Application.Models.Login;
using Newtonsoft.Json;

namespace Eclipse.Logbook.Security
{
    /// <summary>
    /// The signed-in user of the current request; the server sets Current, the app reads it from AuthenticationResult.Session.
    /// </summary>
    public class LogbookSession
    {
        /// <summary>
        /// A value set inside an async method flows to the code it calls and awaits, but not back
        /// out to its caller.
        /// </summary>
        private static readonly AsyncLocal<LogbookSession> current = new AsyncLocal<LogbookSession>();

        public static LogbookSession Current
        {
            // When nothing is set, a fresh empty session is returned but not stored. Changes to it
            // are lost, and its IsAuthenticated is false.
            get { return current.Value ?? new LogbookSession(); }
            set { current.Value = value; }
        }

        public bool IsAuthenticated { get { return LoginId > 0; } }

        /// <summary>
        /// The login entity is left out of JSON, so only LoginId travels.
        /// </summary>
        [JsonIgnore]
        public Entities.Login Login { get; set; }
        public int LoginId { get; set; }
        public RoleTypes Role { get; set; }
        public int PersonId { get; set; }
        public string Email { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public int InvoiceOwnerId { get; set; }
        public int VehicleOwnerId { get; set; }
        public int CompanyId { get; set; }
        public int CompanyVehicleOwnerId { get; set; }
        public int EmploymentId { get; set; }
        public string EmployeeNumber { get; set; }
        public VisibilityTypes VisibilityType { get; set; }
        public int OfficeId { get; set; }
        public int RegionId { get; set; }
        public string Timezone { get; set; }
    }
}
