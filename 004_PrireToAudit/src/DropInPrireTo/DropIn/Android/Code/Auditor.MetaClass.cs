/*
 * Provides a factory object for Auditor. A single shared MetaClass instance reports Auditor as its
 * type and builds Auditors through either constructor, and GetMetaClass returns that instance;
 * because the members are virtual, a derived factory can build another type.
 */
using System;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace PrireTo.Audit
{
	public partial class Auditor
	{
		public class MetaClass
		{
			internal static readonly MetaClass fInstance = new MetaClass ();

			public MetaClass ()
			{
			}

			public static MetaClass Instance {
				get {
					return fInstance;
				}
			}

			public virtual Type ActualType {
				get {
					return typeof(Auditor);
				}
			}

			public virtual object @new ()
			{
				return new Auditor ();
			}

			public virtual object @new (string aJurisFilename)
			{
				return new Auditor (aJurisFilename);
			}
		}

		public virtual MetaClass GetMetaClass ()
		{
			return MetaClass.fInstance;
		}
	}
}
