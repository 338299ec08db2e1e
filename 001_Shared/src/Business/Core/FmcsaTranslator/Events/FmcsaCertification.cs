using System;
using System.Globalization;
using Eclipse.Logbook.Core.FmcsaTranslator.Domain;
using Eclipse.Logbook.Core.FmcsaTranslator.Extensions;

namespace Eclipse.Logbook.Core.FmcsaTranslator.Events
{
    /// <summary>
    /// The driver's certification (event code 1) or n-th re-certification (code n) of a day's records (4.8.2.1.6).
    /// </summary>
    public class FmcsaCertification : FmcsaEvent
    {
        public FmcsaCertification()
        {
            EventType = FmcsaEventType.DriverCertification;
            EventCode = 1;
        }

        /// <summary>
        /// The day certified, at the driver's home terminal.
        /// </summary>
        public DateTime CertifiedDate { get; set; }

        public byte CmvOrderNumber { get; set; }

        public override string ToDataCheckValue()
        {
            return FmcsaStringExtensions.JoinFields(SequenceIdHex, EventCode, EventDate, EventTime,
                CertifiedDate.ToString("MMddyy", CultureInfo.InvariantCulture), CmvOrderNumber);
        }

        public override string ToReadableLine()
        {
            return base.ToReadableLine() + " Certified " + CertifiedDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        }
    }
}
