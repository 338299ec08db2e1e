namespace Eclipse.Logbook.Application.Controller
{
    public partial class HomeScreenController
    {
        /// <summary>
        /// The duty statuses the current-status buttons switch to (LiveSwitchDutyStatus).
        /// </summary>
        public class SwitchDutyStatusEvent
        {
            public enum Event
            {
                OffDuty = 1,
                Sleeper = 2,
                Driving = 3,
                OnDuty = 4
            }
        }
    }
}
