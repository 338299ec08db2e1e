using Eclipse.Logbook.Shared.Flux;
using Eclipse.Logbook.Shared.Validation.Types.Interfaces;
using Eclipse.Logbook.Types.Utility;
using Newtonsoft.Json;
using SQLite;
using System;

namespace Eclipse.Logbook.Types
{
    /// <summary>
    /// SQLite row and JSON record of an edit and its approval. Times persist as long columns, and
    /// the DateTime wrappers are marked Ignore so only the ints are stored.
    /// </summary>
    [SmartAssembly.Attributes.DoNotObfuscateType]
    public class EditAuthorization2 : IComparable, IEldRecord
    {
        /// <summary>
        /// You don't need to fill this in unless you're editing it
        /// </summary>
        [PrimaryKey, JsonIgnore, AutoIncrement]
        public int Id { get; set; }

        /// <summary>
        /// See TimeOfEditUtc, it's shorter for storage and indexing in SQLite
        /// </summary>
        [Indexed]
        public long TimeOfEditUtcInt { get; set; }

        /// <summary>
        /// The crunchier golden timestamp of the edit here
        /// </summary>
        [Ignore]
        public DateTime TimeOfEditUtc
        {
            get
            {
                // The long is the only stored copy. The DateTime is rebuilt on every get.
                return BriefTimeFormats.ToFluxTimeInt(TimeOfEditUtcInt);
            }
            set
            {
                // This writes the indexed column, so queries and ordering on edit time go through
                // the int.
                TimeOfEditUtcInt = BriefTimeFormats.ToFluxTimeInt(value);
            }
        }

        /// <summary>
        /// Validview allows driving to be edited fine to back for back dated entries new entries go to the end of log
        /// Also makes sure you didn't edit something older than 24 hour cycle
        /// </summary>
        [Ignore]
        public DateTime? CommittedUtc { get; set; }

        /// <summary>
        /// people say the reason why they're modifying a log.
        /// </summary>
        [MaxLength(60)]
        public string Reason { get; set; }

        /// <summary>
        /// The if of the driver who's does the editing
        /// </summary>
        public int CreatorDriverId { get; set; }

        /// <summary>
        /// if it's uninitalized, then it's undefined. Must be > 0
        /// </summary>
        public int? ApproverPersonId { get; set; }

        /// <summary>
        /// The date/time the change was approved as int
        /// </summary>
        public long AprovalTimestampUtcInt { get; set; }

        /// <summary>
        /// if it's uninitalized, then it's undefined. Must be > 0
        /// </summary>
        [Ignore]
        public DateTime? ApprovalTimestampUtc
        {
            get
            {
                // How null maps to and from the long is left to
                // BriefTimeFormats.ToNullableFluxTimeInt.
                return BriefTimeFormats.ToNullableFluxTimeInt(AprovalTimestampUtcInt);
            }
            set
            {
                AprovalTimestampUtcInt = BriefTimeFormats.ToNullableFluxTimeInt(value);
            }
        }

        /// <summary>
        ///For logging
        /// </summary>
        [MaxLength(60)]
        public string ApprovalNotes { get; set; }

        /// <summary>
        /// Sequence ID of this edit authorization
        /// </summary>
        [Indexed]
        public uint SequenceId { get; set; }

        /// <summary>
        /// Alphabetize this way for speed searching user in a list
        /// </summary>
        [JsonIgnore]
        public string SortOrder
        {
            get
            {
                // The key is text, compared ordinally, so driver "10 ..." sorts before driver "9
                // ...".
                return CreatorDriverId + " " + TimeOfEditUtc.ToFluxDate();
            }
        }

        public int CompareTo(object obj)
        {
            // Null sorts before any instance. Any other type throws ArgumentException.
            if (obj == null) return 1;
            var otherEditAuth = obj as EditAuthorization2;
            if (otherEditAuth != null)
                return String.Compare(SortOrder, otherEditAuth.SortOrder, StringComparison.Ordinal);
            else
                throw new ArgumentException("Object is not an EditAuthorization");
        }

        public override string ToString()
        {
            return CreatorDriverId + ":" + TimeOfEditUtc.ToFluxDate() + ":" + Reason;
        }
    }    
}
