/*
 * Holds one jurisdiction change, taking the code string unchanged from field 2 of a parsed record;
 * "Null" is its initial value.
 */
namespace PrireTo.Audit {
	internal class TJurisdictionMoment : TMoment {
		protected string FJurisCode;

		public TJurisdictionMoment()
		{
			FJurisCode = "Null";
		}

		public override void SetDataFromFields(TStringList TextFields)
		{
			base.SetDataFromFields(TextFields);
			JurisCode = TextFields[2];
		}

		public string JurisCode
		{
			get {
				return FJurisCode;
			}
			set {
				FJurisCode = value;
			}
		}
	}
}
