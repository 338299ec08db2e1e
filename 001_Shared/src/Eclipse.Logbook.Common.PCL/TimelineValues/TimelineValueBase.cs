/*
 * Base record for timeline entries stored with sqlite-net; properties marked Ignore are not
 * columns. SettingType is the stored column but forwards to the virtual RealSettingType, which
 * subclasses fix with a constant getter. The base Validate always succeeds and wraps the instance
 * as Value, so subclasses call it first and then add their own checks.
 */
using System;
using SQLite;
using SmartAssembly.Attributes;
using Eclipse.Logbook.Types.Utility;
using Newtonsoft.Json;

namespace Eclipse.Logbook.Types
{
	[DoNotObfuscateType]
    public class TimelineValueBase : IDisposable
    {
		[PrimaryKey, AutoIncrement]
        public int Id { get ; set; }

        public string SettingType {
            get { 
				return RealSettingType;
            }
            set {
                RealSettingType = value;
            }
        }

        private string realSettingType = "";
        [Ignore]
        public virtual string RealSettingType
        {
            get { return realSettingType; }
            set { realSettingType=value; }
        }

        [Indexed]
		public int DriverGlobalId { get ; set; }

        [Indexed, MaxLength(25)]
        public string TractorNumber { get ; set; }

		[Indexed]
		public long TimestampUtcInt { get ; set; }

		/// <summary>
		/// Round-trips through the stored yyyyMMddHHmmss integer, so milliseconds are lost.
		/// </summary>
		[Ignore]
        public DateTime TimestampUtc { 
			get{ return this.TimestampUtcInt.ToFluxTimeInt(); }
			set{ TimestampUtcInt = value.ToFluxTimeInt(); }
		}

		[MaxLength(2000)]
        public virtual string Value { get ; set; }

		[Ignore]
		public DateTime? CommittedUtc { get ; set; }

		public virtual ValidationResponse Validate()
		{
			return new ValidationResponse(){Successful = true, Value=this};
		}

		[Indexed]
		public uint SequenceId { get; set; }

		public void Dispose ()
		{
		}
    }
}
