/*
 * Holds one distance reading, parsed as an integer from field 2 of a text record; Int32.Parse
 * throws on a bad value.
 */
using System;

namespace PrireTo.Audit {
	internal class TLogDistanceMoment : TMoment {
		protected int FDistance;

		public TLogDistanceMoment()
		{
			FDistance = 0;
		}

		public override void SetDataFromFields(TStringList TextFields)
		{
			base.SetDataFromFields(TextFields);
			Distance = Int32.Parse(TextFields[2]);
		}

		public int Distance
		{
			get {
				return FDistance;
			}
			set {
				FDistance = value;
			}
		}
	}
}
