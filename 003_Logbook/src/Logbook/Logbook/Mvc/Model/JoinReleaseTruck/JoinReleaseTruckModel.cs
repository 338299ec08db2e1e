/*
 * Carries a driver credential and a truck number, exposing the credential's employment id.
 */
using System;

using Eclipse.Logbook.Shared.Domain;

namespace Eclipse.Logbook.Mvc.Model
{
    public class JoinReleaseTruckModel : IDisposable
    {
        public LogbookCredential LogbookCredential
        {
            get;
            set;
        }

        public string TruckNumber
        {
            get;
            set;
        }

        public int EmploymentId
        {
            get
            {
                // Returns -1 when no credential is held; Dispose drops the credential, so after
                // Dispose this also gives -1.
                if (LogbookCredential != null)
                {
                    return LogbookCredential.EmploymentId;
                }
                return -1;
            }
        }

        public void Dispose()
        {
            LogbookCredential = null;
        }
    }
}
