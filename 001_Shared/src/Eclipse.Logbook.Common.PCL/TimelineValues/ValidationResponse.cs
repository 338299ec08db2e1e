/*
 * Carries a validation result: a success flag, a message explaining a failure, and the validated
 * object.
 */
namespace Eclipse.Logbook.Types
{
    public class ValidationResponse
    {
        public bool Successful { get; set; }

        public string Information { get; set; }

        public object Value { get; set; }

		public override string ToString()
		{
			return Successful + "(value: "+Value.ToString()+" info: "+Information+")";
		}
    }
}
