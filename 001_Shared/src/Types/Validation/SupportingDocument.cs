/*
 * A document record stored through SQLite-net attributes. Only the Int64 timestamp columns are
 * persisted and indexed. The DateTime properties marked Ignore convert to and from those columns
 * through BriefTimeFormats. SetTime fills the local and UTC timestamps together, since their
 * DateTime setters are private.
 */
using Eclipse.Logbook.Types.Utility;
using SQLite;
using SmartAssembly.Attributes;
using System;

namespace Eclipse.Logbook.Shared.Validation.Types
{
    [DoNotObfuscateType]
    public class SupportingDocument
    {
        [PrimaryKey]
        public Guid Id { get; set; }
        public int EmploymentId { get; set; }
        public int GlobalDriverId { get; set; }
        public String DocumentType { get; set; }

        [Indexed]
        public Int64 TimestampLocalInt { get; set; }
        [Ignore]
        public DateTime TimestampLocal
        {
            get
            {
                return BriefTimeFormats.ToFluxTimeInt(this.TimestampLocalInt);
            }
            private set
            {
                 this.TimestampLocalInt = BriefTimeFormats.ToFluxTimeInt(value);
            }
        }

        public String Timezone{ get; set; }

        [Indexed]
        public Int64 TimestampUtcInt { get; set; }

        [Ignore]
        public DateTime TimestampUtc
        {
            get
            {
                return BriefTimeFormats.ToFluxTimeInt(this.TimestampUtcInt);
            }
            private set
            {
                this.TimestampUtcInt = BriefTimeFormats.ToFluxTimeInt(value);
            }
        }

        /// <summary>
        /// Calendar date of the UTC timestamp, which can differ from the local date near midnight.
        /// </summary>
        [Ignore]
        public DateTime Date
        {
            get
            {
                return TimestampUtc.Date;
            }
        }

        /// <summary>
        /// Time of day taken from the local timestamp, unlike Date, which is UTC.
        /// </summary>
        [Ignore]
        public TimeSpan Time
        {
            get
            {
                return TimestampLocal.TimeOfDay;
            }
        }

        /// <summary>
        /// Timezone must be set first, because the UTC value is computed from it. TimeLocalizer
        /// treats an unknown or null name as Eastern, and a local time inside the skipped spring
        /// hour comes out as the time one hour later.
        /// </summary>
        public void SetTime(DateTime timestampLocal, String timezone)
        {
            Timezone = timezone;
            TimestampLocal = timestampLocal;
            TimestampUtc = TimeLocalizer.LocalToUtc(Timezone, TimestampLocal);
        }

        public String  Location { get; set; }
        public bool    HasTime { get; set; }
        public String  CustomerName { get; set; }
        public String  JobName { get; set; }
        public String  LocalImageFilename { get; set; }
        public String  RemoteImageFilename { get; set; }
        [Indexed]
        public Int64 SubmittedUtcInt { get; set; }

        [Ignore]
        public DateTime? SubmittedUtc
        {
            get
            {
                return BriefTimeFormats.ToNullableFluxTimeInt(this.SubmittedUtcInt);
            }
            set
            {
                SubmittedUtcInt = BriefTimeFormats.ToNullableFluxTimeInt(value);
            }
        }
    }
}
