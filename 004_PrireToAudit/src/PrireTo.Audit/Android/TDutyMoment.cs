/*
 * Holds one duty-status change, reading the status from field 2 and a driving flag from field 3 of
 * a parsed text record.
 */
using System;

namespace PrireTo.Audit {
	internal class TDutyMoment : TMoment {
		private bool FHasSomeDriving;
		protected int FDutyStatus;

		public TDutyMoment()
		{
			FDutyStatus = 0;
			FHasSomeDriving = false;
		}

		public override void SetDataFromFields(TStringList TextFields)
		{
			base.SetDataFromFields(TextFields);
			DutyStatus = Int32.Parse(TextFields[2]);
			try
			{
				string drivingField = TextFields[3];
				int drivingNumber;
				// Field 3 may be a number, where nonzero means true, or a boolean word. Any
				// failure leaves the flag false, but a bad field 2 still throws from Int32.Parse.
				if (Int32.TryParse(drivingField, out drivingNumber)) HasSomeDriving = drivingNumber != 0;
				else HasSomeDriving = Boolean.Parse(drivingField);
			}
			catch (Exception)
			{
				HasSomeDriving = false;
			}
		}

		public int DutyStatus
		{
			get {
				return FDutyStatus;
			}
			set {
				FDutyStatus = value;
			}
		}

		public bool HasSomeDriving
		{
			get {
				return FHasSomeDriving;
			}
			set {
				FHasSomeDriving = value;
			}
		}
	}
}
