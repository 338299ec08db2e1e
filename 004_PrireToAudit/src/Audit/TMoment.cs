using System;

namespace PrireTo.Audit
{
	/// <summary>
	/// A moment in time, an object approach.
	/// </summary>

	internal class TMoment
	{
		protected int FTimestamp;

		/// <summary>
		/// Return the object.
		/// </summary>

		public TMoment()
		{
         // A new moment starts at timestamp 0 until it is set.
         FTimestamp = 0;
		}

		/// <summary>
		/// Build the object from a 'string list'.
		/// </summary>

		public virtual void SetDataFromFields(TStringList TextFields)
		{
			// Expects at least two fields, date then time, which are joined with a space before
			// parsing.
			Timestamp = __Global.StrToEsTimestamp(TextFields[0] + " " + TextFields[1]);
		}

		/// <summary>
		/// The time this log was made
		/// </summary>

		public int Timestamp
		{
			get
			{
				return FTimestamp;
			}
			set
			{
				FTimestamp = value;
			}
		}

		#region MetaClass

		public class MetaClass
		{
			internal static readonly MetaClass fInstance;
			#region Constructor(s)

			public MetaClass()
			{
			}
			static MetaClass()
			{
				fInstance = new TMoment.MetaClass();
			} 
			#endregion

			#region Property(s)

			public static MetaClass Instance
			{
				get { return fInstance; }
			}


			public virtual Type ActualType
			{
				get { return typeof(TMoment); }
			}

			#endregion

			#region Method(s)

			public virtual Object @new()
			{
				return new TMoment();
			}

			#endregion
		}

		#endregion

		/// <summary>
		/// Polymorphic metaclass access.
		/// </summary>

		public virtual MetaClass GetMetaClass()
		{
			return MetaClass.fInstance;
		}

	}
}
