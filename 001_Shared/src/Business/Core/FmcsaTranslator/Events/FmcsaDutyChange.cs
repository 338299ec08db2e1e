using Eclipse.Logbook.Core.FmcsaTranslator.Domain;
using Eclipse.Logbook.Core.FmcsaTranslator.Extensions;
using Eclipse.Logbook.Core.FmcsaTranslator.Helpers;

namespace Eclipse.Logbook.Core.FmcsaTranslator.Events
{
    /// <summary>
    /// A change of duty status (event type 1) or of personal use or yard move (event type 3):
    /// a row of the ELD event list (4.8.2.1.4).
    /// </summary>
    public class FmcsaDutyChange : FmcsaEvent
    {
        public FmcsaDutyChange()
        {
            EventType = FmcsaEventType.DutyChange;
            RecordStatus = FmcsaEventRecordStatus.Active;
            RecordOrigin = FmcsaEventRecordOrigin.ManualByDriver;
        }

        public FmcsaEventRecordStatus RecordStatus { get; set; }

        public FmcsaEventRecordOrigin RecordOrigin { get; set; }

        /// <summary>
        /// Miles accumulated in the ignition power-on cycle.
        /// </summary>
        public string VehicleMiles { get; set; }

        /// <summary>
        /// Engine hours elapsed in the ignition power-on cycle.
        /// </summary>
        public string EngineHours { get; set; }

        public string Latitude { get; set; }

        public string Longitude { get; set; }

        public byte DistanceSinceLastValidCoordinates { get; set; }

        public byte CmvOrderNumber { get; set; }

        /// <summary>
        /// Order number, in the user list, of the record's originator.
        /// </summary>
        public byte UserOrderNumber { get; set; }

        public bool MalfunctionIndicator { get; set; }

        public bool DataDiagnosticIndicator { get; set; }

        /// <summary>
        /// The CMV's power unit number; it enters the event data check value.
        /// </summary>
        public string CmvPowerUnitNumber { get; set; }

        /// <summary>
        /// The ELD username of the driver; it enters the event data check value.
        /// </summary>
        public string EldUsername { get; set; }

        public string EventDataCheck
        {
            get
            {
                return FmcsaCheckDataCalculator.CalculateEventCheckValue(
                    ((int)EventType).ToString(), EventCode.ToString(), EventDate, EventTime,
                    VehicleMiles, EngineHours, Latitude, Longitude, CmvPowerUnitNumber, EldUsername);
            }
        }

        public override string ToDataCheckValue()
        {
            return FmcsaStringExtensions.JoinFields(SequenceIdHex, (int)RecordStatus, (int)RecordOrigin, (int)EventType, EventCode,
                EventDate, EventTime, VehicleMiles, EngineHours, Latitude, Longitude, DistanceSinceLastValidCoordinates,
                CmvOrderNumber, UserOrderNumber, MalfunctionIndicator ? 1 : 0, DataDiagnosticIndicator ? 1 : 0, EventDataCheck);
        }

        public override string ToReadableLine()
        {
            var what = EventType == FmcsaEventType.DutyChange ? ((FmcsaDutyStatusCategories)EventCode).ToString() : EventType + " " + EventCode;
            return base.ToReadableLine() + " " + what + " (" + RecordOrigin + ", " + RecordStatus + ")";
        }
    }
}
