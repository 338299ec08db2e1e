/*
 * Carries one rest forecast as plain integer values: the rest type, target and minimum rest, duty
 * statuses, the available time before and after the rest, and the rule that limits it. Every value
 * comes in through the constructor and can be changed through a property setter.
 * DoesAvailableIncrease is the only value that is computed rather than copied.
 */
namespace PrireTo.Audit
{
    internal class TRestForcast
    {
        private int FTargetRest;
        private bool FDoesAvailableIncrease;

        /// <summary>
        /// Copies each argument straight into its field; the duty statuses are kept as one string.
        /// </summary>
        public TRestForcast(string aRestType, int aTargetRest, int aMinimumRest, string aDutyStatuses, int aCurrentAvailable,
        int aNewAvailable, int aAvailableIncrease, TViolationIndicator aLimitingRule)
        {
            FTargetRest = aTargetRest;
            FRestType = aRestType;
            FMinimumRest = aMinimumRest;
            FDutyStatuses = aDutyStatuses;
            FCurrentAvailable = aCurrentAvailable;
            FNewAvailable = aNewAvailable;
            FAvailableIncrease = aAvailableIncrease;
            // Computed once from the increase, so 0 or a negative value gives false and 1 gives
            // true. Assigning AvailableIncrease later does not update this flag, so set both
            // together.
            FDoesAvailableIncrease = aAvailableIncrease > 0;
            FLimitingRule = aLimitingRule;
        }

        private string FRestType;
        private int FMinimumRest;
        private string FDutyStatuses;
        private int FCurrentAvailable;
        private int FNewAvailable;
        private int FAvailableIncrease;
        private TViolationIndicator FLimitingRule;

        public string RestType
        {
            get{ return FRestType;}
            set{FRestType = value;}
        }

        public int MinimumRest
        {
            get { return FMinimumRest; }
            set { FMinimumRest = value; }
        }

        public string DutyStatuses
        {
            get { return FDutyStatuses; }
            set { FDutyStatuses = value; }
        }

        public int CurrentAvailable
        {
            get { return FCurrentAvailable; }
            set { FCurrentAvailable = value; }
        }

        public int NewAvailable
        {
            get { return FNewAvailable; }
            set { FNewAvailable = value; }
        }

        public int AvailableIncrease
        {
            get { return FAvailableIncrease; }
            set { FAvailableIncrease = value; }
        }

        public TViolationIndicator LimitingRule
        {
            get { return FLimitingRule; }
            set { FLimitingRule = value; }
        }

        public int TargetRest
        {
            get { return FTargetRest; }
            set { FTargetRest = value; }
        }

        public bool DoesAvailableIncrease
        {
            get { return FDoesAvailableIncrease; }
            set { FDoesAvailableIncrease = value; }
        }
    }


    
}
