/*
 * Implements IDisposable for Auditor. Dispose releases the jurisdictions, the calculator lists,
 * the log data and the violation gateway, then nulls every reference the auditor holds.
 */
using System;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace PrireTo.Audit
{
	public partial class Auditor : IDisposable
	{
		public void Dispose ()
		{
			Dispose (true);
			GC.SuppressFinalize (this);
		}

		protected void Dispose (bool disposing)
		{
			// The disposed flag turns a repeat call into a no-op. References are nulled even when
			// disposing is false, but objects are disposed only when it is true.
			if (!disposed) {
				if (disposing) {
					FJurs.Dispose ();
					DayCalculators.Dispose ();
					FSpanningCalculators.Dispose ();
					FMultidayCalculators.Dispose ();
					if (FLogData != null)
						FLogData.Dispose ();
					ViolationGateway.Dispose ();
				}

				Violations = null;
				ViolationGateway = null;
				FLogData = null;
				FSpanningCalculators = null;
				FMultidayCalculators = null;
				DayCalculators = null;
				FJurs = null;
				disposed = true;
			}
		}

	}
}
