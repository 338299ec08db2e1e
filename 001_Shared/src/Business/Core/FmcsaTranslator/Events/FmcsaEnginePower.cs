/*
 * Builds engine power-up and shut-down rows. The fields are joined in file order by JoinFields
 * into the line that the line data check is computed over. The constructor defaults to a power-up,
 * and the translator sets the code from the flux.
 */
using Eclipse.Logbook.Core.FmcsaTranslator.Domain;
using Eclipse.Logbook.Core.FmcsaTranslator.Extensions;

namespace Eclipse.Logbook.Core.FmcsaTranslator.Events
{
    /// <summary>
    /// A CMV engine power-up (event code 1) or shut-down (code 3): a row of 4.8.2.1.9.
    /// </summary>
    public class FmcsaEnginePower : FmcsaEvent
    {
        public FmcsaEnginePower()
        {
            EventType = FmcsaEventType.EnginePower;
            EventCode = 1;
        }

        public string TotalVehicleMiles { get; set; }

        public string TotalEngineHours { get; set; }

        public string Latitude { get; set; }

        public string Longitude { get; set; }

        public string CmvPowerUnitNumber { get; set; }

        public string CmvVin { get; set; }

        public string TrailerNumbers { get; set; }

        public string ShippingDocumentNumber { get; set; }

        public override string ToDataCheckValue()
        {
            // SequenceIdHex keeps only the low 16 bits, so an id of 0x1A2B3 is written as A2B3.
            return FmcsaStringExtensions.JoinFields(SequenceIdHex, EventCode, EventDate, EventTime, TotalVehicleMiles, TotalEngineHours,
                Latitude, Longitude, CmvPowerUnitNumber, CmvVin, TrailerNumbers, ShippingDocumentNumber);
        }

        public override string ToReadableLine()
        {
            // Codes 1 and 2 read as power-up and higher codes as shut-down; AddEnginePowers sets
            // either 1 or 3.
            return base.ToReadableLine() + (EventCode <= 2 ? " Engine power-up " : " Engine shut-down ") + CmvPowerUnitNumber;
        }
    }
}
