/*
 * Reads, saves and deletes stored logbook credentials through the base adapter, returning queries
 * ordered by expiry and writes as summed row counts.
 */
using System.Collections.Generic;
using System.Linq;
using Eclipse.Logbook.Data.Adapters;
using Eclipse.Logbook.Data.Criteria;
using Eclipse.Logbook.Shared.Domain;
using Eclipse.Logbook.Shared.WebRequests;
using Eclipse.Logbook.Types;

namespace Eclipse.Logbook.Data.Repositories
{
    public class CredentialsRepository : BaseRepository
    {
        public CredentialsRepository(IDatabaseAdapter adapter) : base(adapter)
        {
        }

        public List<LogbookCredential> Query(CredentialCriteria criteria)
        {
            // A null criteria becomes an empty one, whose EmploymentId of zero returns every
            // credential.
            if (criteria == null)
            {
                criteria = new CredentialCriteria();
            }

            return criteria.Filter(Get<LogbookCredential>()).OrderBy(each => each.CredentialExpires).ToList();
        }

        public int Save(params LogbookCredential[] credentials)
        {
            var rows = 0;
            foreach (var credential in credentials)
            {
                // Each credential is stamped with the current UTC time before saving, so the
                // caller's objects are modified as well.
                credential.LastModified = CurrentTime.UtcNow;
                rows += Save<LogbookCredential>(credential);
            }

            return rows;
        }

        /// <summary>
        /// Delete credentials from the phone.
        /// </summary>
        /// <returns>Effect number</returns>
        public int Delete(params LogbookCredential[] credentials)
        {
            // Sums the adapter's per-credential counts; with no arguments the result is 0.
            return credentials.Sum(credential => Delete<LogbookCredential>(credential));
        }
    }
}
