using System;

namespace Eclipse.Logbook.Mvc.Model
{
    public class EnforcementModel
    {
        public EnforcementModel()
        {
            // Stamped once at construction and never refreshed, so AsOf marks when the model was
            // built, not when it is read.
            AsOf = Types.CurrentTime.UtcNow;
        }

        // The timestamp at which this model was constructed
        public DateTime AsOf
        {
            get;set;
        }
    }
}
