/*
 * Holds the outcome of a data load: the error state, the active driver credential, the tractor, an
 * EobrFlux and two duty change lists. The constructor creates the flux and both lists. Dispose
 * releases the flux, clears and drops the lists, and nulls the credential and the options.
 */
using System;
using System.Collections.Generic;
using Eclipse.Logbook.Core;
using Eclipse.Logbook.Shared.Domain;
using Eclipse.Logbook.Types;


namespace Eclipse.Logbook.Application.Services.Domain
{
	public class DataLoadResults : IDisposable
	{
        public DataLoadOptions Options;

		public DataLoadResults()
		{
            Flux = new EobrFlux();
            AutoDutyChanges = new DutyMomentList();
            UnaccountedDutyChanges = new DutyMomentList();
		}

        /// <summary>
        /// Every step checks for null first, so calling this twice is harmless. Afterwards Flux is
        /// null, so IsDriverPersonalHistoryLoaded must not be called.
        /// </summary>
        public void Dispose()
        {
            if (Flux != null)
            {
                Flux.Dispose();
                Flux = null;
            }

            if (AutoDutyChanges != null)
            {
                AutoDutyChanges.Clear();
                AutoDutyChanges = null;
            }

            if (UnaccountedDutyChanges != null)
            {
                UnaccountedDutyChanges.Clear();
                UnaccountedDutyChanges = null;
            }

            ActiveDriverCredential = null;
            Options = null;
        }

        public bool HasError { get; set; }
        public string ErrorMessage { get; set; }
        public bool HasActiveDriver { get; set; }
        public LogbookCredential ActiveDriverCredential { get; set; }
        /// <summary>
        /// Falls back to -1 whenever no credential is set, including after Dispose.
        /// </summary>
        public int DriverId
        {
            get
            {
                if(ActiveDriverCredential != null)
                {
                    return ActiveDriverCredential.DriverGlobalId;
                }
                return -1;
            }
        }
        public string ActiveTractor { get; set; }
        public EobrFlux Flux { get; set; }
        public DutyMomentList AutoDutyChanges { get; set; }
        public DutyMomentList UnaccountedDutyChanges { get; set; }
        /// <summary>
        /// The constructor does not create this list, so it starts as null.
        /// </summary>
        public List<MovingSegment2> PersonalUseMovingSegments { get; set; }
        public DateTime Today { get; set; }

        /// <summary>
        /// Delegates to Flux, so it needs a non-null Flux and cannot be used after Dispose.
        /// </summary>
        public bool IsDriverPersonalHistoryLoaded(int driverGlobalId)
        {
            return Flux.IsDriverPersonalHistoryLoaded(driverGlobalId);
        }

        public string ForceAddScoutSessionId { get; set; }
    }
}
