using System;
using System.Globalization;

namespace Eclipse.Logbook.Core.Flux
{
    /// <summary>
    /// A class for storing and matching up driverId numbers and tractor strings.
    /// Driver and tractor strings can be separated into their respective containers 
    /// data by setting the other value to the data structure default.
    /// (0 == default(int)) == true, (null == default(string)) == true).
    /// </summary>
    public class FluxOwner
    {
        /// <summary>
        /// This is intended to be a read-only value after the object is constructed.
        /// </summary>
        private readonly int driverId;
        /// <summary>
        /// This is intended to be a read-only value after the object is constructed.
        /// </summary>
        private readonly string tractor;

        /// <summary>
        /// Primary constructor
        /// </summary>
        /// <param name="driverId">value used for driverId in the constructed object</param>
        /// <param name="tractor">value used for tractor in the constructed object</param>
        public FluxOwner(int driverId, string tractor)
        {
            this.driverId = driverId;
            // Null and empty tractor are stored the same way, so both give equal keys and equal
            // hashes.
            this.tractor = string.IsNullOrEmpty(tractor) ? null : tractor;
        }

        /// <summary>
        /// Secondary constructor - sets null as the tractor.
        /// </summary>
        /// <param name="driverId"></param>
        public FluxOwner(int driverId) : this(driverId, null) { }

        /// <summary>
        /// Provides an accessor for the driverId value to be consumed.
        /// </summary>
        public int DriverId
        {
            get
            {
                return this.driverId;
            }
        }

        /// <summary>
        /// Provides an accessor for the tractor value to be consumed.
        /// </summary>
        public string Tractor
        {
            get
            {
                return this.tractor;
            }
        }

        /// <summary>
        /// Static object factory for making iterating code cleaner.
        /// </summary>
        public static FluxOwner Make(int driverId, string tractor)
        {
            return new FluxOwner(driverId, tractor);
        }

        /// <summary>
        /// Overridden equality logic for comparing two objects.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as FluxOwner;
            if (other == null)
                return false;

            // Delegates to ==, so Equals and the operators always agree.
            return this == other;
        }

        /// <summary>
        /// Overridden hashing functionality required for equality comparison purposes
        /// Employees numeric prime composition on the input values.
        /// Based on the source: http://en.wikipedia.org/wiki/Java_hashCode()
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Equal owners hash alike because only the compared fields are used, with a null
            // tractor counting as 0. For example, driverId 5 with a null tractor gives
            // (5+37)^(0+17) = 42^17 = 59.
            var hash1 = this.driverId.GetHashCode();
            var hash2 = this.tractor == null ? 0 : this.tractor.GetHashCode();
            return (hash1 + 37) ^ (hash2 + 17);
        }

        /// <summary>
        /// Overridden == operator providing equality comparison capability.
        /// </summary>
        public static bool operator == (FluxOwner left, FluxOwner right)
        {
            // The casts to object keep these null checks from calling this operator again.
            var lnull = ((object)left == null);
            var rnull = ((object)right == null);

            if (lnull && rnull)
                return true;

            if (lnull || rnull)
                return false;

            // The comparison is ordinal, so tractor strings that differ only in case are different
            // keys.
            return ((left.driverId == right.driverId) && (string.Compare(left.tractor, right.tractor, StringComparison.Ordinal) == 0));
        }

        /// <summary>
        /// Overridden != operator providing inequality comparison capability.
        /// </summary>
        public static bool operator != (FluxOwner left, FluxOwner right)
        {
            return !(left == right);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "Key[{0}, {1}]", DriverId, Tractor ?? "null");
        }

    }
}
