/*
 * Drives the sign-in screen by seeding a SignInModel from the home screen's current driver and
 * wrapping remote web-session calls (login, company, office, employment and person lookups and
 * saves) in promises. Local state lives in LogbookDatabase: form values are kept as a snapshot,
 * SaveCredential stores and activates a driver, and SignOutAsync clears the active driver and
 * records a timeline entry. The HomeScreenController is resolved lazily from MvcManager and
 * cached, and any reload after a driver is activated goes through it. Passwords are checked by
 * comparing a keyed SHA1 hash with the one stored locally.
 */
using System;
using System.Collections.Generic;
using Eclipse.Logbook.Shared.Domain;
using System.Linq;

namespace Eclipse.Logbook.Application.Controller
{
    public class SignInController : Eclipse.Mvc.MvcController<Eclipse.Logbook.Mvc.Model.SignInModel>
    {
        /// <summary>
        /// Cache for the home screen controller, filled on first read of the HomeScreenController
        /// property.
        /// </summary>
        private HomeScreenController _homeScreenController;

        /// <summary>
        /// Resolves the controller from MvcManager on first use and reuses it afterwards; if the
        /// lookup returns null the field stays null and the lookup is repeated on the next read.
        /// </summary>
        private HomeScreenController HomeScreenController
        {
            get
            {
                if (_homeScreenController == null)
                {
                    _homeScreenController = (HomeScreenController)Eclipse.Mvc.MvcManager.Instance.GetController<Eclipse.Logbook.Mvc.Model.HomeScreenModel>();
                }

                return _homeScreenController;
            }
        }

        /// <summary>
        /// Returns null when either the controller or its model is missing, so callers need one
        /// null check instead of two.
        /// </summary>
        private Eclipse.Logbook.Mvc.Model.HomeScreenModel HomeScreenModel
        {
            get
            {
                if (this.HomeScreenController != null && this.HomeScreenController.Model != null)
                {
                    return this.HomeScreenController.Model;
                }

                return null;
            }
        }

        public override void Initialize(System.Collections.Generic.Dictionary<string, object> parameters)
        {
            base.Initialize(parameters);

			// Reads the driver directly from the home screen model rather than through the cached
			// property above.
			var homeScreenController = (HomeScreenController) Eclipse.Mvc.MvcManager.Instance.GetController<Eclipse.Logbook.Mvc.Model.HomeScreenModel>();
            // A fresh model is created on every Initialize, so values from an earlier session are
            // not carried over.
            Model = new Eclipse.Logbook.Mvc.Model.SignInModel();
			Model.LogbookCredential = homeScreenController.Model.Driver;
			// With no active driver on the home screen, the company and employee fields keep the
			// model's defaults.
			if (Model.LogbookCredential != null)
			{
				Model.CompanyAuthority = Model.LogbookCredential.CompanyAuthority;
				Model.CompanyPublicNumber = Model.LogbookCredential.CompanyPublicNumber;
				Model.EmployeeNumber = Model.LogbookCredential.EmployeeNumber;
			}
        }

        public override void Dispose()
        {
            // The model is set to null after disposal, so a second Dispose call skips it.
            if (Model != null)
            {
                Model.Dispose();
                Model = null;
            }

            base.Dispose();
        }

        /// <summary>
        /// Stores the four form values under the "SignIn" section; RetrieveSnapshot reads the same
        /// four keys back.
        /// </summary>
        public void MakeSnapshot(SignInUserInput userInput)
        {
            Eclipse.Logbook.Data.LogbookDatabase.Set("SignIn", "AuthorityPosition", userInput.AuthorityPosition);
            Eclipse.Logbook.Data.LogbookDatabase.Set("SignIn", "PublicNumber", userInput.PublicNumber);
            Eclipse.Logbook.Data.LogbookDatabase.Set("SignIn", "DriverIdNumber", userInput.DriverIdNumber);
            Eclipse.Logbook.Data.LogbookDatabase.Set("SignIn", "Email", userInput.Email);
        }

        public SignInUserInput RetrieveSnapshot()
        {
            SignInUserInput temp = new SignInUserInput();
            // With nothing stored, the default "0" gives AuthorityPosition 0; text that is not an
            // integer makes Convert.ToInt32 throw FormatException.
            temp.AuthorityPosition = Convert.ToInt32(Eclipse.Logbook.Data.LogbookDatabase.Get<string>("SignIn", "AuthorityPosition", "0"));
            temp.PublicNumber = Eclipse.Logbook.Data.LogbookDatabase.Get<string>("SignIn", "PublicNumber", "");
            temp.DriverIdNumber = Eclipse.Logbook.Data.LogbookDatabase.Get<string>("SignIn", "DriverIdNumber", "");
            temp.Email = Eclipse.Logbook.Data.LogbookDatabase.Get<string>("SignIn", "Email", "");
            return temp;
        }

        /// <summary>
        /// The credential is inserted or updated before it is made the active driver.
        /// </summary>
        public void SaveCredential(LogbookCredential credential)
        {
            Data.LogbookDatabase.UpsertDriverCredential(credential);
            Data.LogbookDatabase.SetActiveDriver(credential);
        }

        /// <summary>
        /// Activates the credential, then has the home screen reload with force reload set and a
        /// fixed trigger label.
        /// </summary>
        public void SetActiveDriverAndLoadData(LogbookCredential credential)
        {
            Data.LogbookDatabase.SetActiveDriver(credential);
            HomeScreenController.LoadData(true, false, "SignInController.SaveCredentials()", false);
        }

        public void LoadData(bool shouldForceReload, string triggeredBy)
        {
            // Forwards the caller's force flag and trigger label, leaving the other two arguments
            // fixed at false.
            HomeScreenController.LoadData(shouldForceReload, false, triggeredBy, false);
        }

        public void DeleteActiveCredential()
        {
            // The active driver is cleared only when the active employment id is anything other
            // than -1.
            if (Data.LogbookDatabase.GetActiveDriverEmploymentId() != -1)
            {
                Data.LogbookDatabase.SetActiveDriver(null);
            }
        }

        /// <summary>
        /// Looks the credential up in the local database only; no web call is made.
        /// </summary>
        public LogbookCredential FindCredential(string companyPublicNumber, string employeeNumber)
        {
            LogbookCredential retVal = Data.LogbookDatabase.GetDriverCredentialFromEmploymentId(companyPublicNumber, employeeNumber);
            return retVal;
        }
        /// <summary>
        /// Resolves true in both branches; when no driver is active, nothing is cleared and no
        /// timeline entry is written.
        /// </summary>
        public Async.Promise<bool> SignOutAsync()
        {
            return new Async.Promise<bool>((signal) =>
            {
                var credential = Data.LogbookDatabase.GetActiveDriver();
                if (credential == null)
                {
                    signal.Set(true);
                    return;
                }

                // The credential was read before clearing, so its DriverGlobalId is still
                // available for the log entry.
                this.DeleteActiveCredential();
                // Records the sign-out as a login entry with value false; LogLogin writes it only
                // while the web session is authenticated.
                LogLogin(credential.DriverGlobalId, false);
                signal.Set(true);
            });
        }

        private const string logTag = "signin";

        /// <summary>
        /// Login runs synchronously inside the promise through Execute, and the result is read from
        /// IsAuthenticated afterwards rather than from Login's return value. The authority argument
        /// is logged but not sent, and the password is not logged.
        /// </summary>
        public Async.Promise<bool> LoginWithEmploymentAsync(string authority, string publicNumber, string driverIdNumber, string password)
        {
            AppHelperBase.Logger.Debug(logTag, "LoginWithEmployment(" + authority + ", " + publicNumber + ", " + driverIdNumber + ")");
            return new Async.Promise<bool>((signal) =>
            {
                API.LogbookWebSession.Login(new Models.Session.SessionModel { Domain = publicNumber, Identity = driverIdNumber, Password = password }).Execute();
                signal.Set(API.LogbookWebSession.IsAuthenticated);
            });
        }

        /// <summary>
        /// Same flow as employment login, but the identity is the email and no Domain is set.
        /// </summary>
        public Async.Promise<bool> LoginWithEmailAsync(string email, string password)
        {
            AppHelperBase.Logger.Debug(logTag, "LoginWithEmail(" + email + ")");
            return new Async.Promise<bool>((signal) =>
            {
                API.LogbookWebSession.Login(new Models.Session.SessionModel { Identity = email, Password = password }).Execute();
                signal.Set(API.LogbookWebSession.IsAuthenticated);
            });
        }

        /// <summary>
        /// Both public number and authority must match; the resulting list is empty when no company
        /// matches.
        /// </summary>
        public Async.Promise<List<Models.Companies.CompanyModel>> GetCarrierAsync(string companyAuthority, string companyPublicNumber)
        {
            AppHelperBase.Logger.Debug(logTag, "GetCarrierAsync(" + companyAuthority + ", " + companyPublicNumber + ")");
            return API.LogbookWebSession.Get<Models.Companies.CompanyModel>().Where(c => c.PublicNumber == companyPublicNumber && c.Authority == companyAuthority).ToListAsync();
        }

        /// <summary>
        /// Matches on employee number and company id together, so the same employee number at
        /// another carrier is excluded.
        /// </summary>
        public Async.Promise<List<Models.Employments.EmploymentModel>> GetEmploymentsAsync(int carrierId, string empNumber)
        {
            AppHelperBase.Logger.Debug(logTag, "GetEmploymentAsync(" + carrierId + ", " + empNumber + ")");
            return API.LogbookWebSession.Employments().Where(e => e.EmployeeNumber == empNumber && e.CompanyId == carrierId).ToListAsync();
        }

        /// <summary>
        /// Takes the first remote credential matching both numbers, or null when there is none.
        /// </summary>
        public Async.Promise<LogbookCredential> GetCredentialAsync(string companyPublicNumber, string employeeNumber)
        {
            AppHelperBase.Logger.Debug(logTag, "GetCredentialAsync(" + companyPublicNumber + ", " + employeeNumber + ")");
            return new Async.Promise<LogbookCredential>(signal =>
            {
                var credential = API.LogbookWebSession.Credentials().Where(c =>
                    c.EmployeeNumber == employeeNumber &&
                    c.CompanyPublicNumber == companyPublicNumber
                ).ToList().FirstOrDefault();
                signal.Set(credential);
            });
        }

        /// <summary>
        /// Returns every office whose CompanyId equals the carrier id.
        /// </summary>
        public Async.Promise<List<Models.Companies.OfficeModel>> GetOfficesAsync(int carrierId)
        {
            AppHelperBase.Logger.Debug(logTag, "GetOfficesAsync(" + carrierId + ")");
            return API.LogbookWebSession.Get<Models.Companies.OfficeModel>().Where(o => o.CompanyId == carrierId).ToListAsync();
        }

        public Async.Promise<Models.Companies.OfficeModel> SaveOfficeAsync(Models.Companies.OfficeModel office)
        {
            AppHelperBase.Logger.Debug(logTag, "SaveOfficeAsync()");
            // Logs in as the device and waits for it through Execute before the office save is
            // started.
            API.LogbookWebSession.LoginAsDeviceAsync().Execute();
            return API.LogbookWebSession.Get<Models.Companies.OfficeModel>().Save(office);
        }

        /// <summary>
        /// Unlike SaveOfficeAsync, no device login is done before saving.
        /// </summary>
        public Async.Promise<Models.Companies.CompanyModel> SaveCompanyAsync(Models.Companies.CompanyModel company)
        {
            AppHelperBase.Logger.Debug(logTag, "SaveCompanyAsync()");
            return API.LogbookWebSession.Get<Models.Companies.CompanyModel>().Save(company);

        }

        public Async.Promise<Models.Employments.EmploymentModel> SaveEmploymentAsync(Models.Employments.EmploymentModel employment)
        {
            AppHelperBase.Logger.Debug(logTag, "SaveEmploymentAsync()");
            return API.LogbookWebSession.Employments().Save(employment);
        }
        /// <summary>
        /// Resolves true when GetPersonByEmail returns any result and false when it returns null.
        /// </summary>
        public Async.Promise<bool> AccountExistsAsync(string email)
        {
            AppHelperBase.Logger.Debug(logTag, "AccountExistsAsync(" + email + ")");
            return new Async.Promise<bool>((signal) =>
            {
                var branch = API.LogbookWebSession.GetPersonByEmail(email).Execute();
                if (branch == null)
                {
                    signal.Set(false);
                    return;
                }

                signal.Set(true);
            });
        }
        public Async.Promise<List<Models.Persons.PersonModel>> GetPersonAsync(string email, string password)
        {
            AppHelperBase.Logger.Debug(logTag, "GetPersonAsync(" + email + ")");
            // Matches persons on Email only; the list is empty when none match.
            return API.LogbookWebSession.Persons().Where(p => p.Email == email).ToListAsync();
        }
        public Async.Promise<Models.Persons.PersonModel> SavePersonAsync(Models.Persons.PersonModel person)
        {
            AppHelperBase.Logger.Debug(logTag, "SavePersonAsync()");
            return API.LogbookWebSession.Persons().Save(person);
        }
        #region Validation
        /// <summary>
        /// A public number is valid only when it has no spaces or hyphens and is at least 5
        /// characters long: "12345" passes, "1234" fails on length, and "12-345" fails on the
        /// hyphen.
        /// </summary>
        public bool ValidateCompanyPublicNumber(string companyPublicNumber)
        {
            if (companyPublicNumber.Contains(' '))
            {
                return false;
            }

            if (companyPublicNumber.Contains('-'))
            {
                return false;
            }

            if (companyPublicNumber.Length < 5)
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Returns true when no person holds this license state and number, or when the holder is
        /// the caller. For example, with the license held by person 42, myPersonId 42 gives true
        /// and myPersonId 7 gives false. Only the first match is examined.
        /// </summary>
        public Async.Promise<bool> ValidateDriverLicenseIsUniqueAsync(string state, string number, int myPersonId)
        {
            AppHelperBase.Logger.Debug(logTag, "ValidateDriverLicenseIsUniqueAsync(" + state + ", " + number + "," + myPersonId + ")");
            return new Async.Promise<bool>(signal =>
            {
                var person = API.LogbookWebSession.Get<Models.Persons.PersonModel>().Where(each =>
                    each.DriversLicenseState == state
                    && each.DriversLicenseNumber == number
                ).ToList().FirstOrDefault();

                // Not found means no other person checked
                if (person == null)
                {
                    signal.Set(true);
                    return;
                }

                // Found a check, and its me
                else if (person.PersonId == myPersonId)
                {
                    signal.Set(true);
                    return;
                }

                // Found a check and its not me
                else
                {
                    signal.Set(false);
                    return;
                }
            });
        }

        /// <summary>
        /// Returns false only when a person with this email exists and has a null or empty license
        /// number; an unknown email resolves true.
        /// </summary>
        public Async.Promise<bool> CheckHasDriversLicenseAsync(string email)
        {
            AppHelperBase.Logger.Debug(logTag, "CheckHasDriversLicenseAsync(" + email + ")");
            return new Async.Promise<bool>(signal =>
            {

                var person = API.LogbookWebSession.Get<Models.Persons.PersonModel>().Where(each =>
                    each.Email == email
                ).ToList().FirstOrDefault();

                // Not found means no other person checked
                if (person == null)
                {
                    signal.Set(true);
                    return;
                }

                if (string.IsNullOrEmpty(person.DriversLicenseNumber))
                {
                    signal.Set(false);
                    return;
                }

                signal.Set(true);
            });
        }
        #endregion

        #region Helper Functions
        /// <summary>
        /// Finds the company by authority and public number, then checks the employments of the
        /// person in the current web session with that company. The driverId argument only appears
        /// in the log line. An unknown company resolves false.
        /// </summary>
        public Async.Promise<bool> HasAnyOpenEmploymentsAsync(string authority, string publicNumber, string driverId)
        {
            AppHelperBase.Logger.Debug(logTag, "HasAnyOpenEmploymentAsync(" + authority + ", " + publicNumber + ", " + driverId + ")");
            return new Async.Promise<bool>(signal =>
            {
                // To find open employment, find the company
                var company = API.LogbookWebSession.Get<Models.Companies.CompanyModel>().Where(each =>
                    each.Authority == authority
                    && each.PublicNumber == publicNumber
                ).ToList().FirstOrDefault();
                if (company == null)
                {
                    signal.Set(false);
                    return;
                }
                var companyId = company.CompanyId;

                // When a company is found, retrieve the signed-in person's employments with it
                var openEmployments = API.LogbookWebSession.Employments().Where(each =>
                    each.CompanyId == companyId
                    && each.PersonId == API.LogbookWebSession.Authentication.Session.PersonId
                ).ToList();

                // An employment counts as open when Finish has no value; the first open one found
                // ends the search with true.
                foreach (var employment in openEmployments)
                {
                    if (!employment.Finish.HasValue)
                    {
                        signal.Set(true);
                        return;
                    }
                }

                // Open employment not found
                signal.Set(false);
            });
        }

        /// <summary>
        /// Resolves to an error message when the company is not found and to an empty string after
        /// any open employments are closed. Employments are matched on company and on
        /// EmployeeNumber equal to driverId, not on the session person.
        /// </summary>
        public Async.Promise<string> EndAnyOpenEmploymentsAsync(string authority, string publicNumber, string driverId)
        {
            AppHelperBase.Logger.Debug(logTag, "EndAnyOpenEmploymentAsync(" + authority + ", " + publicNumber + ", " + driverId + ")");
            return new Async.Promise<string>(signal =>
            {
                // To find open employment, find the company
                var company = API.LogbookWebSession.Get<Models.Companies.CompanyModel>().Where(each =>
                    each.Authority == authority
                    && each.PublicNumber == publicNumber
                ).ToList().FirstOrDefault();
                if (company == null)
                {
                    signal.Set($"Company [{authority} : {publicNumber}] doesnt exist.");
                    return;
                }
                var companyId = company.CompanyId;

                // When a company is found, retrieve its employments matching the driverId/employee#
                var openEmployments = API.LogbookWebSession.Employments().Where(each =>
                    each.CompanyId == companyId
                    && each.EmployeeNumber == driverId
                ).ToList();

                // Each open employment is finished and saved synchronously before the next one;
                // already finished employments are left as they are.
                foreach (var employment in openEmployments)
                {
                    if (!employment.Finish.HasValue)
                    {
                        // Each employment is stamped with the current UTC time at the moment it is
                        // closed.
                        employment.Finish = Types.CurrentTime.UtcNow;
                        API.LogbookWebSession.Employments().Save(employment).Execute();
                    }
                }

                signal.Set("");
            });
        }
        #endregion

        /// <summary>
        /// The shared security provider's SecretKey is set before hashing so that SavePassword and
        /// CheckPassword use the same key; the hash is stored under "Current"/"StopActionCode".
        /// </summary>
        public void SavePassword(string password)
        {
            var securityPlugin = Eclipse.Plugin.ServiceLocator.Get<Configuration.ISecurityProvider>();
            securityPlugin.SecretKey = Configuration.LogbookSettings.PrivateClientKey;
            var hashCode = securityPlugin.HashSHA1(password);
            Data.LogbookDatabase.Set("Current", "StopActionCode", hashCode);
        }

        /// <summary>
        /// Hashes the input with the same key as SavePassword and compares it with the stored hash.
        /// </summary>
        public bool CheckPassword(string password)
        {
            var securityPlugin = Eclipse.Plugin.ServiceLocator.Get<Configuration.ISecurityProvider>();
            securityPlugin.SecretKey = Configuration.LogbookSettings.PrivateClientKey;
            var hashCode = securityPlugin.HashSHA1(password);

            // When no hash has been saved yet, the comparison is made against the default value.
            var oldHashCode = Data.LogbookDatabase.Get<string>("Current", "StopActionCode", "");

            if (hashCode == oldHashCode)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Writes a timeline login entry only while the web session is authenticated; the bool is
        /// stored as text through ToString, giving "True" or "False".
        /// </summary>
        public void LogLogin(int driverGlobalId, bool value)
        {
            if (API.LogbookWebSession.IsAuthenticated)
            {
                Data.LogbookDatabase.TimelineUpsert(new Shared.Validation.Types.TimelineLogin
                {
                    DriverGlobalId = driverGlobalId,
                    TimestampUtc = Types.CurrentTime.UtcNow,
                    Value = value.ToString(),
                });
            }
        }
    }
}
