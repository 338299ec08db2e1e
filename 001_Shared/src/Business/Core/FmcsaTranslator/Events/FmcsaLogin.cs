using Eclipse.Logbook.Core.FmcsaTranslator.Domain;
using Eclipse.Logbook.Core.FmcsaTranslator.Extensions;

namespace Eclipse.Logbook.Core.FmcsaTranslator.Events
{
    /// <summary>
    /// The driver's login (event code 1) or logout (code 2): a row of the login/logout report (4.8.2.1.8).
    /// </summary>
    public class FmcsaLogin : FmcsaEvent
    {
        public FmcsaLogin()
        {
            EventType = FmcsaEventType.DriverLoginOrLogout;
            EventCode = 1;
        }

        public string EldUsername { get; set; }

        /// <summary>
        /// Odometer at the event.
        /// </summary>
        public string TotalVehicleMiles { get; set; }

        public string TotalEngineHours { get; set; }

        public override string ToDataCheckValue()
        {
            return FmcsaStringExtensions.JoinFields(SequenceIdHex, EventCode, EldUsername, EventDate, EventTime, TotalVehicleMiles, TotalEngineHours);
        }

        public override string ToReadableLine()
        {
            return base.ToReadableLine() + (EventCode == 1 ? " Login " : " Logout ") + EldUsername;
        }
    }
}
