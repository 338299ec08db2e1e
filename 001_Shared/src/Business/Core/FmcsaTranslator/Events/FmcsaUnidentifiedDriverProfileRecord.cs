/*
 * Formats duty changes recorded while no driver was identified: it is an FmcsaDutyChange marked as
 * made by the ELD under the Unidentified username. Its line leaves out the base line's user order
 * number and data diagnostic indicator. The username still enters the event data check value.
 */
using Eclipse.Logbook.Core.FmcsaTranslator.Domain;
using Eclipse.Logbook.Core.FmcsaTranslator.Extensions;

namespace Eclipse.Logbook.Core.FmcsaTranslator.Events
{
    /// <summary>
    /// A duty change recorded under the unidentified driver profile (4.8.2.1.10).
    /// </summary>
    public class FmcsaUnidentifiedDriverProfileRecord : FmcsaDutyChange
    {
        public const string UnidentifiedUsername = "Unidentified";

        public FmcsaUnidentifiedDriverProfileRecord()
        {
            // This runs after the base constructor, so it replaces the base default of
            // manual-by-driver.
            RecordOrigin = FmcsaEventRecordOrigin.AutoByEld;
            EldUsername = UnidentifiedUsername;
        }

        public override string ToDataCheckValue()
        {
            return FmcsaStringExtensions.JoinFields(SequenceIdHex, (int)RecordStatus, (int)RecordOrigin, (int)EventType, EventCode,
                EventDate, EventTime, VehicleMiles, EngineHours, Latitude, Longitude, DistanceSinceLastValidCoordinates,
                CmvOrderNumber, MalfunctionIndicator ? 1 : 0, EventDataCheck);
        }

        public override string ToReadableLine()
        {
            return base.ToReadableLine() + " " + UnidentifiedUsername;
        }
    }
}
