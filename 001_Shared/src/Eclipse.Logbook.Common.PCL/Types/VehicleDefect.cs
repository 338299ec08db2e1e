/*
 * A vehicle defect report stored with sqlite-net and serialized with Json.NET; its timestamps are
 * kept as yyyyMMddHHmmss integers and exposed as DateTime properties. A defect counts as open only
 * while its status is RepairNeeded. Instances sort by SortOrder, which is the formatted timestamp
 * followed by the numeric status, compared ordinally, so a sorted list runs in time order.
 */
using System;
using SQLite;
using Eclipse.Logbook.Types.Utility;
using Eclipse.Logbook.Shared.Validation.Types.Interfaces;
using Eclipse.Logbook.Shared.Flux;
using Eclipse.Plugin.Security;
using Newtonsoft.Json;
using SmartAssembly.Attributes;

namespace Eclipse.Logbook.Types
{
    [DoNotObfuscateType]
    public class VehicleDefect : IComparable, IEldRecord
    {
        static public int DescriptionMaxLength = 60;

        /// <summary>
        /// MinValue is stored as 10101000000 rather than 0, because "00010101000000" loses its
        /// leading zeros as an integer.
        /// </summary>
        public VehicleDefect()
        {
            TimestampUtc = DateTime.MinValue;
        }

        [PrimaryKey, AutoIncrement, JsonIgnore]
        public int Id { get; set; }

        public long TimestampUtcInt { get; set; }

        [Ignore]
        public DateTime TimestampUtc
        {
            get{ return this.TimestampUtcInt.ToFluxTimeInt(); }
            set{ this.TimestampUtcInt = value.ToFluxTimeInt(); }
        }

        /// <summary>
        /// Zero means not committed: a null CommittedUtc is written as 0, and 0 reads back as null.
        /// </summary>
        public long CommittedUtcInt { get; set; }

        [Ignore]
        public DateTime? CommittedUtc
        {
            get{ return this.CommittedUtcInt.ToNullableFluxTimeInt(); }
            set{ this.CommittedUtcInt = value.ToNullableFluxTimeInt(); }
        }

        
        [MaxLength(60)]
        public string Description { get; set; }

        public int ReportingDriverId { get; set; }

        [MaxLength(8)]
        public string VehicleNumber { get; set; }

        /// <summary>
        /// Depends only on Description: the description is hashed with a fixed suffix appended, and
        /// at most the first ten characters are kept, so defects with equal descriptions share a
        /// hash.
        /// </summary>
        [Ignore]
        public string RecordHash
        {
            get
            { 
                var tmpHash = Eclipse.Plugin.Security.SHA1.CalculateHashString(Description + "VehicleDefect!12");
                tmpHash = tmpHash.Length > 10 ? tmpHash.Substring(0, 10) : tmpHash;
                return tmpHash;
            }
        }

        public VehicleDefectStatus Status { get; set; }

        [JsonIgnore]
        public string SortOrder
        {
            get
            { 
                return this.TimestampUtc.ToFluxDate() + ((int)this.Status).ToString(); 
            }
        }

        [JsonIgnore]
        public bool IsOpen
        {
            get
            { 
                return Status == VehicleDefectStatus.RepairNeeded;
            }
        }

        [Indexed]
        public uint SequenceId {get; set;}


        /// <summary>
        /// Null sorts before any defect; any other object that is not a VehicleDefect throws
        /// ArgumentException.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj == null)
            {
                return 1;
            }

            var vehicleDefect = obj as VehicleDefect;
            if (vehicleDefect != null)
            {
                return string.Compare(this.SortOrder, vehicleDefect.SortOrder, StringComparison.Ordinal);
            }
            else
            {
                throw new ArgumentException("Object is not a VehicleDefect");
            }
        }

        public override string ToString()
        {
            return this.Description;
        }
    }
}
