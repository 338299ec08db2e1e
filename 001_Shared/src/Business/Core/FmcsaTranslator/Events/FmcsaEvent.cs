using System;
using System.Globalization;
using Eclipse.Logbook.Core.FmcsaTranslator.Domain;

namespace Eclipse.Logbook.Core.FmcsaTranslator.Events
{
    /// <summary>
    /// An ELD event as one line of the output file.
    /// </summary>
    public abstract class FmcsaEvent : IHasLineDataCheck
    {
        /// <summary>
        /// Event sequence ID number, written as up to four hexadecimal characters.
        /// </summary>
        public uint SequenceId { get; set; }

        public FmcsaEventType EventType { get; set; }

        public byte EventCode { get; set; }

        /// <summary>
        /// When the event happened, UTC.
        /// </summary>
        public DateTime RecordTimestamp { get; set; }

        /// <summary>
        /// When the event happened, in the time standard of the driver's home terminal; the file's dates and times.
        /// </summary>
        public DateTime LocalTimestamp { get; set; }

        public string LineDataCheck { get; set; }

        /// <summary>
        /// The line without its line data check value.
        /// </summary>
        public abstract string ToDataCheckValue();

        public string ToCsvLine()
        {
            return ToDataCheckValue() + "," + LineDataCheck;
        }

        public virtual string ToReadableLine()
        {
            return LocalTimestamp.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + " " + EventType + " " + EventCode;
        }

        protected string SequenceIdHex
        {
            get { return (SequenceId & 0xFFFF).ToString("X"); }
        }

        protected string EventDate
        {
            get { return LocalTimestamp.ToString("MMddyy", CultureInfo.InvariantCulture); }
        }

        protected string EventTime
        {
            get { return LocalTimestamp.ToString("HHmmss", CultureInfo.InvariantCulture); }
        }
    }
}
