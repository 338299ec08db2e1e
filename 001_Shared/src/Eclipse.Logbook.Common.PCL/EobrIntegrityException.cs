/*
 * Exception type whose three constructors pass an optional message and inner exception straight to
 * Exception.
 */
using System;

namespace Eclipse.Logbook.Types
{
	public class EobrIntegrityException : Exception
	{
		public EobrIntegrityException()
		{
		}

		public EobrIntegrityException(string message)
			: base(message)
		{
		}

		public EobrIntegrityException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}
}
