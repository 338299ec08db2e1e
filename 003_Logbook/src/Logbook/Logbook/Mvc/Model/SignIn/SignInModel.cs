/*
 * Holds sign-in form input (company number, authority, employee number and password) together with
 * a credential.
 */
using System;

using Eclipse.Logbook.Shared.Domain;

namespace Eclipse.Logbook.Mvc.Model
{
    public class SignInModel : IDisposable
    {
        /// <summary>
        /// The text fields start empty rather than null.
        /// </summary>
        public  SignInModel()
        {
            this.CompanyPublicNumber = string.Empty;
            this.CompanyAuthority = string.Empty;
            this.EmployeeNumber = string.Empty;
            this.Password = string.Empty;            
        }

        public LogbookCredential LogbookCredential
        {
            get;
            set;
        }

        public string CompanyPublicNumber
        {
            get;
            set;
        }

        public string CompanyAuthority
        {
            get;
            set;
        }

        public string EmployeeNumber
        {
            get;
            set;
        }

        public string Password
        {
            get;
            set;
        }

        public void Dispose()
        {
            // Only the credential is dropped; the entered text, including the password, stays on
            // the model.
            LogbookCredential = null;
        }
    }
}
