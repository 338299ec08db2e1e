/*
 * Holds one rest-type code, parsed as an integer from field 2 of a text record; Int32.Parse throws
 * on a bad value.
 */
using System;

namespace PrireTo.Audit {
	internal class TRestMoment : TMoment {
		protected int FRestType;

		public TRestMoment()
		{
			FRestType = 0;
		}

		public override void SetDataFromFields(TStringList TextFields)
		{
			base.SetDataFromFields(TextFields);
			RestType = Int32.Parse(TextFields[2]);
		}

		public int RestType
		{
			get {
				return FRestType;
			}
			set {
				FRestType = value;
			}
		}
	}
}
