/*
 * Holds the data for reviewing one log day: driver identity, miles, timezone offset, equipment and
 * document lists, duty totals, remarks, locked edits, the log signatures that bound which day can
 * be shown, and certification flags. LogDate clamps itself to the span of LogSignatures, so the
 * signatures must be filled in before a date is assigned.
 */
using System;
using System.Collections.Generic;
using Eclipse.Logbook.Core;

namespace Eclipse.Logbook.Mvc.Model
{
    public class DayReviewModel
    {
        public DayReviewModel()
        {
            // Every list starts empty rather than null so callers can add to them directly.
            LogSignatures = new List<LogSignature>();
            Tractors = new List<string>();
            Trailers = new List<string>();
            ShipDocs = new List<string>();
            CoDrivers = new List<string>();
            DutyTotals = new List<string>();
            Remarks = new List<string>();
            LockedDutyEdits = new List<List<EditedMomentDisplay>>();
        }

        public void Dispose()
        {
            // Clears and then nulls each list; afterwards LogDate and Dispose itself would
            // dereference null lists, so the model must not be used again.
            Tractors.Clear();
            Tractors = null;
            Trailers.Clear();
            Trailers = null;
            ShipDocs.Clear();
            ShipDocs = null;
            CoDrivers.Clear();
            CoDrivers = null;
            DutyTotals.Clear();
            DutyTotals = null;
            LogSignatures.Clear();
            LogSignatures = null;
            LockedDutyEdits.Clear();
            LockedDutyEdits = null;
            Remarks.Clear();
            Remarks = null;
        }


        private DateTime logDate;
        public DateTime LogDate
        {
            get
            {
                return logDate;
            }

            set
            {
                logDate = value;
                // Clamps to the first and last signature days, which requires LogSignatures to be
                // non-empty and in ascending LocalDay order. With signatures for the 1st through
                // the 8th, assigning the 10th stores the 8th and assigning a day before the 1st
                // stores the 1st.
                if (logDate < LogSignatures[0].LocalDay)
                {
                    logDate = LogSignatures[0].LocalDay;
                }

                if (logDate > LogSignatures[LogSignatures.Count - 1].LocalDay)
                {
                    logDate = LogSignatures[LogSignatures.Count -1].LocalDay;
                }
            }
        }

        public string DriverNameAndId
        {
            get;
            set;
        }

        public double Miles
        {
            get;
            set;
        }

        public string TimeZoneOffset
        {
            get;
            set;
        }

        public List<string> ShipDocs
        {
            get;
            set;
        }

        public List<string> Tractors
        {
            get;
            set;
        }

        public List<string> Trailers
        {
            get;
            set;
        }

        public List<string> CoDrivers
        {
            get;
            set;
        }

        public List<string> DutyTotals
        {
            get;
            set;
        }

        public List<string> Remarks
        {
            get;
            set;
        }

        public List<List<EditedMomentDisplay>> LockedDutyEdits
        {
            get;
            set;
        }

        public List<Eclipse.Logbook.Core.LogSignature> LogSignatures
        {
            get;
            set;
        }

        public string SignaturePrompt
        {
            get;
            set;
        }

        public DateTime FirstCertifiableDate
        {
            get;
            set;
        }

        public bool IsCertified
        {
            get;
            set;
        }

        public bool CanCertify
        {
            get;
            set;
        }
    }
}
