using System;
using Eclipse.Logbook.Shared.Flux.Domain;
using Eclipse.Logbook.Shared.Flux.Parsers;

namespace Eclipse.Logbook.Shared.Flux
{
    /// <summary>
    /// One pipe-delimited line of a Flux file. Columns are trimmed, and the record type is worked
    /// out on first access.
    /// </summary>
    public class FluxLine
    {
        private FluxRecordTypes _type = FluxRecordTypes.Unknown;
        public string[] Columns { get; set; }
        public string Raw { get; set; }
        public bool HasError { get; set; }

        public FluxRecordTypes Type
        {
            get
            {
                // Unknown doubles as the "not computed yet" marker, so a line that really is
                // Unknown is classified again on every read. Classifying also uppercases columns 2
                // and 3 in place.
                if (_type == FluxRecordTypes.Unknown)
                {
                    _type = this.GetRecordType();
                }
                return _type;
            }
        }

        #region Constructors

        public FluxLine() { }

        public FluxLine(string line) : this()
        {
            // NUL characters become spaces so that Trim strips them along with other padding.
            this.Raw = line.Replace("\0", " ");
            // A trailing pipe is always ensured, so Split ends with one empty element: "a|b"
            // becomes "a|b|", giving a, b and "". Parsers that read Columns[Length - 2] rely on
            // this to reach the last real field.
            if (!this.Raw.EndsWith("|")) { this.Raw += "|"; }
            this.Columns = this.Raw.Split('|');

            for (int i = 0; i < this.Columns.Length; i++)
            {
                this.Columns[i] = this.Columns[i].Trim();
            }
        }

        #endregion Constructors

        /// <summary>
        /// The common columns are skipped because the line may be too short for them. The record
        /// carries only Type and the error.
        /// </summary>
        public FluxRecord ToErrorRecord(string errorDescription)
        {
            FluxRecord record = FluxRecordParser<FluxRecord>.Create(this, setCommonColumns: false);
            record.SetError(errorDescription);
            return record;
        }

        public FluxWaypoint ToWaypoint()
        {
            return FluxWaypointParser.Create(this);
        }
        public FluxDutyChange ToDutyChange()
        {
            return FluxDutyChangeParser.Create(this);
        }
        public FluxSetting ToSetting()
        {
            return FluxSettingParser.Create(this);
        }
        public FluxSetting ToPersonalUseSetting()
        {
            return FluxPersonalUseParser.Create(this);
        }
        public FluxSubmit ToSubmit()
        {
            return FluxSubmitParser.Create(this);
        }
        public FluxVehicleDefect ToVehicleDefect()
        {
            return FluxVehicleDefectParser.Create(this);
        }
        public FluxEditAuthorization ToEditAuthorization()
        {
            return FluxEditAuthorizationParser.Create(this);
        }
        public FluxDataDiagnostic ToDataDiagnostic()
        {
            return FluxDataDiagnosticParser.Create(this);
        }

        /// <summary>
        /// Determines whether this line was committed at or after the specified
        /// minimum commit time. This function only works on lines with committed duty changes.
        /// </summary>
        /// <param name="minimumCommitTime">The minimum commit time.</param>
        /// <returns></returns>
        public bool WithinCommitTime(DateTime minimumCommitTime)
        {
            return WithinCommitTime(minimumCommitTime.ToString("yyyyMMddHHmmss"));
        }

        /// <summary>
        /// Determines whether this line was committed at or after the specified
        /// minimum commit time. This function only works on lines with committed duty changes.
        /// </summary>
        /// <param name="minimumCommitTime">The minimum commit time.</param>
        /// <returns></returns>
        public bool WithinCommitTime(string minimumCommitTime)
        {
            // The first 14 characters are compared as a yyyyMMddHHmmss stamp. Because the width is
            // fixed, ordinal order matches time order, e.g. "20140107120000" is not less than
            // "20140107000000". Lines shorter than 14 characters always pass.
            if (this.Raw.Length < 14) { return true; }
            return !(String.Compare(this.Raw.Substring(0, 14), minimumCommitTime, StringComparison.Ordinal) < 0);
        }
    }
}
