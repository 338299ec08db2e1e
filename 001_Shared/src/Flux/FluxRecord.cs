using System;

namespace Eclipse.Logbook.Shared.Flux
{
    /// <summary>
    /// Base for all parsed Flux lines. FluxRecordParser fills the shared fields from columns 0 to 3
    /// and an optional "#" sequence column, and each parser fills the rest.
    /// </summary>
    public class FluxRecord
    {
        /// <summary>
        /// The datetime of commit.
        /// </summary>
        public DateTime? CommittedUtc { get; set; }

        /// <summary>
        /// Whether the carry forward (long day lock) flag is set.
        /// </summary>
        public bool CarryForward { get; set; }

        public string Author { get; set; }
        public string RecordType { get; set; }

        /// <summary>
        /// The index of the record as it appeared in the Flux file.
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// Set through SetError. Error records keep Type but may lack the common columns.
        /// </summary>
        public bool HasError { get; set; }
        public string ErrorDescription { get; set; }
        public FluxRecordTypes Type { get; set; }

        /// <summary>
        /// Gets or sets the sequence ID.
        /// </summary>
        /// <value>
        /// The sequence idea.
        /// </value>
        public UInt16 SequenceId { get; set; }

        public FluxRecord()
        {
        }

        /// <summary>
        /// Sets the error conditions related to us detecting bad records.
        /// </summary>
        /// <param name="errorDescription">The error description.</param>
        public void SetError(string errorDescription)
        {
            this.HasError = true;
            this.ErrorDescription = errorDescription;
        }
    }
}
