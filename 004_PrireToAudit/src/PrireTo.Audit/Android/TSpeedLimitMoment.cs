/*
 * Holds one speed limit, parsed as a float from field 2 of a text record; Single.Parse throws on a
 * bad value.
 */
using System;

namespace PrireTo.Audit {
	internal class TSpeedLimitMoment : TMoment {
		protected float FAllowed;

		public TSpeedLimitMoment()
		{
			FAllowed = 0f;
		}

		public override void SetDataFromFields(TStringList TextFields)
		{
			base.SetDataFromFields(TextFields);
			Allowed = Single.Parse(TextFields[2]);
		}

		public float Allowed
		{
			get {
				return FAllowed;
			}
			set {
				FAllowed = value;
			}
		}
	}
}
