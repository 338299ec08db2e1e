/*
 * Holds the state behind a current-status screen: the present time, the log range, the state of
 * each button-bar button, and the hours-of-service driving limits and rest targets. Assigning
 * DrivingLimits or RestTargets recomputes the derived values (smallest limits, next and recent
 * rests, selections and visibility flags) inside the setter, so CurrentLogRange and Current should
 * be set before those lists are assigned. Two private flags look up the duty grid controller from
 * the service container and the home screen controller from the MVC manager at the moment a list
 * is assigned.
 */
using System;
using System.Collections.Generic;

namespace Eclipse.Logbook.Mvc.Model
{
    public class CurrentStatusModel
    {
        public CurrentStatusModel()
        {

        }

        /// <summary>
        /// The instant the rest-target checks measure against; the RestTargets setter compares it
        /// with each CompleteAtUtc without conversion, so it must be set before the list is
        /// assigned.
        /// </summary>
        public DateTime Current
        {
            get;
            set;
        }

        public Eclipse.Logbook.Types.DateRange CurrentLogRange
        {
            get;
            set;
        }

        public string Timezone
        {
            get
            {
                // Falls back to "Mountain" when no log range has been assigned.
                if (CurrentLogRange != null)
                {
                    return CurrentLogRange.Timezone;
                }
                return "Mountain";
            }
        }



        #region Button Bar

        private Dictionary<buttonNames, ButtonState> _buttonStates;
        /// <summary>
        /// The external state of each button
        /// </summary>
        public Dictionary<buttonNames, ButtonState> ButtonStates
        {
            get
            {
                // Built on first read with one entry per listed button, eleven in all, each
                // starting visible, unselected and not dimmed. Later reads return the same
                // dictionary, so callers change a button's state by editing its entry in place.
                if (_buttonStates == null)
                {
                    _buttonStates = new Dictionary<buttonNames, ButtonState>();
                    _buttonStates.Add(buttonNames.OffDuty, new ButtonState());
                    _buttonStates.Add(buttonNames.Sleeper, new ButtonState());
                    _buttonStates.Add(buttonNames.OffDutyOil, new ButtonState());
                    _buttonStates.Add(buttonNames.OnDuty, new ButtonState());
                    _buttonStates.Add(buttonNames.PersonalUse, new ButtonState());
                    _buttonStates.Add(buttonNames.PreTrip, new ButtonState());
                    _buttonStates.Add(buttonNames.Driving, new ButtonState());
                    _buttonStates.Add(buttonNames.PostTrip, new ButtonState());
                    _buttonStates.Add(buttonNames.Certify, new ButtonState());
                    _buttonStates.Add(buttonNames.Timeline, new ButtonState());
                    _buttonStates.Add(buttonNames.Enforcement, new ButtonState());
                }
                return _buttonStates;
            }
        }

        #endregion

        #region Driving Limit Section

        private string _MainDrivingLimit;
        public string MainDrivingLimit
        {
            get
            {
                return _MainDrivingLimit;
            }
            set
            {
                _MainDrivingLimit = value;
            }
        }

        private Eclipse.Logbook.Types.HosRule _SmallestDrivingLimit;
        public Eclipse.Logbook.Types.HosRule SmallestDrivingLimit
        {
            get
            {
                return _SmallestDrivingLimit;
            }
            set
            {
                _SmallestDrivingLimit = value;
            }
        }

        public string MainDrivingLimitSubHeading
        {
            get;
            set;
        }

        public bool MiniDrivingBarVisible
        {
            get;
            private set;
        }

        private List<Eclipse.Logbook.Types.HosRule> _drivingLimits;
        public List<Eclipse.Logbook.Types.HosRule> DrivingLimits
        {
            get
            {
                return _drivingLimits;
            }
            set
            {
                _drivingLimits = value;
                // The flag is recomputed even when null is assigned; with no CurrentLogRange it
                // comes out false without touching the duty grid.
                ShowDrivingLimits = hasDutyStatusAtStartOfRange;

                if (_drivingLimits == null)
                {
                    return;
                }

                // Both minimums are reset before the scan so a new list never keeps picks from the
                // previous one; an empty list leaves them and the selection null.
                SmallestDrivingLimit = null;
                SmallestWorkLimit = null;
                for (int k = 0; k < DrivingLimits.Count; k++)
                {
                    // Strict less-than keeps the earliest entry on ties. For example, Drive 120,
                    // Shift 60 and Cycle 300 available make Shift both the smallest limit and the
                    // smallest work limit, while Drive 30 and Shift 60 make Drive the smallest and
                    // Shift the smallest work limit.
                    if (SmallestDrivingLimit == null || DrivingLimits[k].Available < SmallestDrivingLimit.Available)
                    {
                        SmallestDrivingLimit = DrivingLimits[k];
                    }

                    if (isWorkLimit(DrivingLimits[k].Rule))
                    {
                        if (SmallestWorkLimit == null || DrivingLimits[k].Available < SmallestWorkLimit.Available)
                        {
                            SmallestWorkLimit = DrivingLimits[k];
                        }
                    }
                }

                // The selection is reset to the overall smallest limit on every assignment,
                // replacing any choice made since the last one.
                this.SelectedDrivingLimit = SmallestDrivingLimit;
            }
        }
        /// <summary>
        /// Any rule whose name is not exactly "Drive" counts as a work limit.
        /// </summary>
        private bool isWorkLimit(string ruleName)
        {
            return ruleName != "Drive";
        }

        public Eclipse.Logbook.Types.HosRule SmallestWorkLimit
        {
            get;
            private set;
        }

        public Eclipse.Logbook.Types.HosRule SelectedDrivingLimit
        {
            get;
            set;
        }

        #endregion

        #region Rest Target Section

        private List<Eclipse.Logbook.Types.RestTarget> _restTargets;
        public List<Eclipse.Logbook.Types.RestTarget> RestTargets
        {
            get
            {
                return _restTargets;
            }
            set
            {
                _restTargets = value;

                if (_restTargets == null)
                {
                    return;
                }
                // Only reached for a non-null list; assigning null leaves the earlier flags and
                // rest picks as they were.
                ShowRestDetails = hasDutyStatusAtStartOfRange && isResting;

                // The mini bars show only when there are at least two targets.
                MiniRestBarsVisible = RestTargets.Count > 1;
                // These two must be computed before autoSelectRestTarget, which reads the
                // properties they set.
                NextCompletableRest = nextCompletableRest();
                RecentlyCompletedRest = recentlyCompletedRest();
                SelectedRestTarget = autoSelectRestTarget();
            }
        }

        private bool isResting
        {
            get
            {                
                // Resolves both controllers on every read; the result is true when the duty grid
                // history shows rest at its editable minute and the driver is not the current
                // pilot.
                var homeScreenModel = ((Application.Controller.HomeScreenController)Eclipse.Mvc.MvcManager.Instance.GetController<Eclipse.Logbook.Mvc.Model.HomeScreenModel>()).Model;
                Application.View.DutyGridView.DutyGridController dutyGrid = OpenNETCF.IoC.RootWorkItem.Services.Get<Application.View.DutyGridView.DutyGridController>();
                return dutyGrid.History.IsRestingAt(dutyGrid.EditableMinuteUtc) && !homeScreenModel.IsCurrentPilot();
            }
        }

        private bool hasDutyStatusAtStartOfRange
        {
            get
            {
                if (CurrentLogRange == null)
                {
                    return false;
                }
                Application.View.DutyGridView.DutyGridController dutyGrid = OpenNETCF.IoC.RootWorkItem.Services.Get<Application.View.DutyGridView.DutyGridController>();
                // A non-zero status at the start of the log range counts as having a duty status
                // there.
                return dutyGrid.History.StatusAt(CurrentLogRange.FromUtc) != 0;
            }
        }

        /// <summary>
        /// Returns the first target in list order that completes after Current, or null. With
        /// Current at 10:00 and targets completing at 09:50, 10:30 and 11:00, the 10:30 target is
        /// returned.
        /// </summary>
        private Eclipse.Logbook.Types.RestTarget nextCompletableRest()
        {
            int i = -1;
            for (int k = 0; k < RestTargets.Count && i == -1; k++)
            {
                if (Current < RestTargets[k].CompleteAtUtc)
                {
                    i = k;
                }
            }
            if (i >= 0)
            {
                return RestTargets[i];
            }
            return null;
        }

        /// <summary>
        /// Returns the first target in list order that completed at or before Current and less than
        /// 15 minutes earlier. With Current at 10:00, a target completed at 09:50 (10 minutes ago)
        /// qualifies and one completed at 09:40 (20 minutes ago) does not.
        /// </summary>
        private Eclipse.Logbook.Types.RestTarget recentlyCompletedRest()
        {
            int i = -1;
            for (int k = 0; k < RestTargets.Count && i == -1; k++)
            {
                if (Current >= RestTargets[k].CompleteAtUtc)
                {
                    if (Current.Subtract(RestTargets[k].CompleteAtUtc).TotalMinutes < 15)
                    {
                        i = k;
                    }
                }
            }
            if (i >= 0)
            {
                return RestTargets[i];
            }
            return null;
        }

        /// <summary>
        /// Prefers a just-completed rest over the upcoming one and returns null when neither
        /// exists.
        /// </summary>
        private Eclipse.Logbook.Types.RestTarget autoSelectRestTarget()
        {
            // if there has been a rest complete in the last N mins, select it
            if (RecentlyCompletedRest != null)
            {
                return RecentlyCompletedRest;
            }

            // otherwise, choose the next completable rest
            if (NextCompletableRest != null)
            {
                return NextCompletableRest;
            }

            return null;
        }

        public Eclipse.Logbook.Types.RestTarget NextCompletableRest
        {
            get;
            private set;
        }

        public Eclipse.Logbook.Types.RestTarget RecentlyCompletedRest
        {
            get;
            private set;
        }

        public bool ShowRestDetails
        {
            get;
            private set;
        }

        public bool ShowDrivingLimits
        {
            get;
            private set;
        }

        public Eclipse.Logbook.Types.RestTarget SelectedRestTarget
        {
            get;
            set;
        }

        public string MainRestTargetHeading
        {
            get;
            set;
        }

        public string MainRestTargetSubHeading
        {
            get;
            set;
        }

        public bool MiniRestBarsVisible
        {
            get;
            private set;
        }

        #endregion

        public void Dispose()
        {
            // CurrentLogRange is cleared first so the DrivingLimits setter triggered next sees no
            // range and sets ShowDrivingLimits to false without querying the duty grid; the
            // RestTargets setter then returns early on null.
            this.CurrentLogRange = null;
            this.DrivingLimits = null;
            this.RestTargets = null;
        }
    }
}
