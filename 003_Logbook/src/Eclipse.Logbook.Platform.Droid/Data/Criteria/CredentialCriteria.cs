/*
 * Narrows credentials to one employment when EmploymentId is positive; zero or negative leaves the
 * sequence unfiltered, and the filter runs lazily.
 */
using System.Collections.Generic;
using System.Linq;
using Eclipse.Logbook.Shared.Domain;

namespace Eclipse.Logbook.Data.Criteria
{
	public class CredentialCriteria
	{
		public int EmploymentId { get; set; }

		public IEnumerable<LogbookCredential> Filter(IEnumerable<LogbookCredential> credentials)
		{
			if (EmploymentId > 0)
			{
				credentials = credentials.Where(each => each.EmploymentId == EmploymentId);
			}

			return credentials;
		}
	}
}
