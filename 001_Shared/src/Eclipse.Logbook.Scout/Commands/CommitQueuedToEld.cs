/*
 * Carries the data for committing queued items to the ELD: a driver id, a truck number and a
 * cutoff time, set by the constructor and left settable, plus a fixed progress description.
 */
using System;

namespace Eclipse.Logbook.Scout.Commands
{
    public class CommitQueuedToEld : IHasDescription
    {
        public CommitQueuedToEld(int driverId, string truckNumber, DateTime commitAsOf)
        {
            DriverId = driverId;
            TruckNumber = truckNumber;
            CommitAsOf = commitAsOf;
        }

        #region IHasDescription implementation

        public int DriverId
        {
            get;
            set;
        }

        public string TruckNumber
        {
            get;
            set;
        }

        public DateTime CommitAsOf
        {
            get;
            set;
        }

        /// <summary>
        /// Returns the fixed description, so logging the command shows that text.
        /// </summary>
        public override string ToString()
        {
            return Description;
        }

        public string Description
        {
            get
            {
                return "Committing queued items to ELD";
            }
        }

        #endregion
    }
}
