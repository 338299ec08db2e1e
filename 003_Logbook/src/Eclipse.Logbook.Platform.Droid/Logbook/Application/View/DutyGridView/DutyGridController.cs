/*
 * Keeps the editable duty-status log behind a graph grid. A DutyTimeline holds every duty moment,
 * CurrentGrid draws the edited state, and OriginalGrid shows committed segments only where
 * CurrentGrid no longer covers them. Every edit goes through Set, which records the moment on the
 * undo stack and the timeline, redraws the grid, advances the commit watermarks and raises
 * DataChanged. Undo, redo, drag previews, moves and deletes are all built from Set and Undo.
 * Previews mark the undo-stack depth when they start, then either rewind to that mark or replay
 * the final change for real, so listeners only see the accepted result.
 */
using System;
using System.Collections.Generic;
using Eclipse.Plugin.Logging;
using Eclipse.Plugin;
using Eclipse.Logbook.Core.View.DutyGridView;
using Eclipse.Logbook.Types;
using Eclipse.Logbook.Core;
using Eclipse.Logbook.Application.Events;

namespace Eclipse.Logbook.Application.View.DutyGridView
{
    public class DutyGridController : IDisposable
    {
        /// <summary>
        /// EarliestEditableTime starts at DateTime.MinValue, so until AllowEditingOfLockedTimes is
        /// set the time check restricts nothing and only EnforcementMode blocks edits.
        /// </summary>
        public DutyGridController()
        {
            logger = ServiceLocator.Logger;
            CurrentGrid = new DutySegmentBuilder();
            OriginalGrid = new DutySegmentBuilder();
            // Committed segments start hidden; UpdateOriginalSegmentsToDisplay shows them only
            // where CurrentGrid does not encompass them.
            OriginalGrid.DefaultVisibility = false;
            history = new DutyTimeline();
            usersRedoStack = new DutyMomentStack();
            usersUndoStack = new DutyMomentStack();
            SelectedMoments = new List<DutyMoment>();
            Trail = new Trail();

            // Grid row numbers are one-based positions in this list; see RowForDutyCode.
            DutyRows = GetDutyStatusList();
            EarliestEditableTime = DateTime.MinValue;

            originalMoments = new List<DutyMoment>();
        }

        ILogger logger;

        /// <summary>
        /// Snapshot of the locked range, taken when AllowEditingOfLockedTimes turns on;
        /// NotifyOfAlteredMoments compares the timeline against it when the flag turns off.
        /// </summary>
        List<DutyMoment> originalMoments;

        #region IDisposable implementation

        /// <summary>
        /// Releases the grids, timeline and trail, empties the stacks and lists, and sets each
        /// reference to null, so any later call that touches them throws NullReferenceException.
        /// movingMoments is checked first because only PreviewMoveStart creates it.
        /// </summary>
        public void Dispose ()
        {
            CurrentGrid.Dispose ();
            CurrentGrid = null;

            OriginalGrid.Dispose ();
            OriginalGrid = null;

            history.Dispose ();
            history = null;

            usersRedoStack.Clear();
            usersRedoStack = null;

            usersUndoStack.Clear();
            usersUndoStack = null;

            SelectedMoments.Clear ();
            SelectedMoments = null;

            if (movingMoments != null)
            {
                movingMoments.Clear ();
                movingMoments = null;
            }

            Trail.Dispose ();
            Trail = null;

            DutyRows.Clear ();
            DutyRows = null;

            originalMoments.Clear ();
            originalMoments = null;
        }

        #endregion

        bool _allowEditingOfLockedTimes;
        /// <summary>
        /// True from PreviewStart until the preview is aborted or finished; while it is set, Set
        /// and Undo change the grid without raising DataChanged.
        /// </summary>
        bool isPreview;

        /// <summary>
        /// When null, EditingRestricted skips the driving-segment check and permits the edit.
        /// </summary>
        public DutyMomentList AutoDutyMoments { get; set; }

        /// <summary>
        /// While true, every On... event raiser and Set's call to NotifyDataChanged are suppressed.
        /// </summary>
        public bool IsLoading;

        /// <summary>
        /// Furthest grid time of any committed moment that UpdateLatestCommitTimesIfNeeded has
        /// seen; it also sets OriginalGrid.DisplayEnd.
        /// </summary>
        public DateTime LatestGridTimeCommited { get; private set; }

        /// <summary>
        /// Newest CommittedUtc seen. Together with LatestGridTimeForCommitedTime it forms the
        /// watermark that IsMovingForward checks.
        /// </summary>
        public DateTime LatestRealTimeOfCommit { get; private set; }

        /// <summary>
        /// Grid time paired with LatestRealTimeOfCommit. It rises with later grid times and is
        /// reset whenever a newer commit time arrives.
        /// </summary>
        public DateTime LatestGridTimeForCommitedTime { get; private set; }

        public DutySegmentBuilder CurrentGrid { get; private set; }

        public DutySegmentBuilder OriginalGrid { get; private set; }

        public List<DutyStatus> DutyRows { get; set; }

        private Trail Trail { get; set; }

        /// <summary>
        /// Forwards to CurrentGrid only; OriginalGrid's end is moved separately, when committed
        /// data arrives.
        /// </summary>
        public DateTime DisplayEnd
        {
            get { return CurrentGrid.DisplayEnd; }
            set { CurrentGrid.DisplayEnd = value; }
        }

        /// <summary>
        /// When true, EditingRestricted refuses every timestamp, and the selection-extension and
        /// delete methods return without acting.
        /// </summary>
        public bool EnforcementMode { get; set; }

        /// <summary>
        /// Boundary used by EditingRestricted: EarliestViewableTime while locked times are
        /// editable, otherwise EarliestUnlockedTime.
        /// </summary>
        public DateTime EarliestEditableTime { get; private set; }

        /// <summary>
        /// Lower bound of the range that AllowEditingOfLockedTimes snapshots and compares; set it
        /// before toggling that flag.
        /// </summary>
        public DateTime EarliestViewableTime { get; set; }

        // Before this time, there is no record of an NOC's duty setting.
        // It is used to enforce/file display limits.
        // NOTE: If there is 2 dutychange after this time, it should appear in the log editor. (S&F 4.2.1.2)
        public DateTime EarliestUnlockedTime { get; set; }

        public bool AllowEditingOfLockedTimes
        {
            get
            {
                return _allowEditingOfLockedTimes;
            }
            set
            {
                // Setting false when the value is already false returns early, so the boundary is
                // not reset and no notifications are sent again. Setting true again does proceed
                // and retakes the snapshot.
                if (!value && _allowEditingOfLockedTimes == value)
                {
                    return;
                }
                _allowEditingOfLockedTimes = value;

                // Reads the field just assigned, so the boundary follows the new value.
                EarliestEditableTime = AllowEditingOfLockedTimes ? EarliestViewableTime : EarliestUnlockedTime;

                if (value) // if TRUE, movement away from this state is not yet likely to have occurred
                {
                    // Any edits made between this snapshot and the later switch to false are
                    // reported as differences.
                    originalMoments = History.ItemsInRange(EarliestViewableTime, EarliestUnlockedTime);
                }
                else // if FALSE, review the duty changes and tell everyone
                {
                    NotifyOfAlteredMoments();
                }
            }
        }

        /// <summary>
        /// Equal only when both the timestamp and the duty status match; a null on either side is
        /// never equal.
        /// </summary>
        private bool momentsAreSame(DutyMoment dm1, DutyMoment dm2)
        {
            return momentsAreSameTime(dm1, dm2) && dm1.DutyStatus == dm2.DutyStatus;
        }

        private bool momentsAreSameTime(DutyMoment dm1, DutyMoment dm2)
        {
            if (dm1 == null || dm2 == null) return false;

            return dm1.TimestampUtc == dm2.TimestampUtc;
        }

        /// <summary>
        /// Same timestamp but a different status: reports the new status, with the old one as the
        /// prior value (0 when there was none).
        /// </summary>
        private void fireDutyMomentEditedEventForSameTime(DutyMoment originalMoment, DutyMoment currentMoment)
        {
            DutyMomentEdited(this, new EditedDutyMomentArgs(currentMoment.TimestampUtc, currentMoment.DutyStatus, originalMoment == null ? 0 : originalMoment.DutyStatus));
        }

        /// <summary>
        /// Handles heads that differ in time, or a list that is exhausted. It reports whichever
        /// moment is earlier: an original-only moment gets new status 0, a current-only moment gets
        /// prior status 0. Only that list's index advances, and advancing one index per call keeps
        /// the merge loop finite.
        /// </summary>
        private void fireDutyMomentEditedEventForEarliest(DutyMoment originalMoment, DutyMoment currentMoment, ref int originalSlot, ref int currentSlot)
        {
            if (originalMoment == null)
            {
                DutyMomentEdited(this, new EditedDutyMomentArgs(currentMoment.TimestampUtc, currentMoment.DutyStatus, 0));
                currentSlot++;
            }
            else if (currentMoment == null)
            {
                DutyMomentEdited(this, new EditedDutyMomentArgs(originalMoment.TimestampUtc, 0, originalMoment.DutyStatus));
                originalSlot++;
            }
            else if (originalMoment.TimestampUtc < currentMoment.TimestampUtc)
            {
                DutyMomentEdited(this, new EditedDutyMomentArgs(originalMoment.TimestampUtc, 0, originalMoment.DutyStatus));
                originalSlot++;
            }
            else
            {
                DutyMomentEdited(this, new EditedDutyMomentArgs(currentMoment.TimestampUtc, currentMoment.DutyStatus, 0));
                currentSlot++;
            }
        }

        // This method compares all differences that are between the original and the current grid
        // within the range and fires an event for each difference that comes out.
        private void NotifyOfAlteredMoments()
        {
            if (DutyMomentEdited == null) { return; } // no one is listening
            // Current state of the same range that was snapshotted into originalMoments.
            var lowDutyMoments = History.ItemsInRange(EarliestViewableTime, EarliestUnlockedTime);

            int indexLowValues = 0;
            int indexOriginalValues = 0;

            // Merge walk over two lists taken as ascending in time. Example: original [08:00
            // status 1, 10:00 status 4], current [08:00 status 1, 09:00 status 3, 10:00 status 2].
            // At 08:00 both match, so both advance. Next, 10:00 vs 09:00: current is earlier, so
            // (09:00, 3, 0) fires. Then 10:00 vs 10:00 differ only in status, so (10:00, 2, 4)
            // fires.
            while(indexLowValues < lowDutyMoments.Count || indexOriginalValues < originalMoments.Count)
            {
                DutyMoment originalMoment = indexOriginalValues < originalMoments.Count ? originalMoments[indexOriginalValues] : null;
                DutyMoment currentMoment = indexLowValues < lowDutyMoments.Count ? lowDutyMoments[indexLowValues] : null;

                if (momentsAreSame(originalMoment, currentMoment))
                {
                    indexOriginalValues++;
                    indexLowValues++;
                }
                else if (momentsAreSameTime(originalMoment, currentMoment))
                {
                    fireDutyMomentEditedEventForSameTime(originalMoment, currentMoment);

                    indexOriginalValues++;
                    indexLowValues++;
                }
                else
                {
                    fireDutyMomentEditedEventForEarliest(originalMoment, currentMoment, ref indexOriginalValues, ref indexLowValues);
                }
            }
        }

        public bool EditingRestricted(DutyMoment dutyMoment)
        {
            // Its important to re-evaluate the time because it may have changed since the argument was created
            return EditingRestricted(dutyMoment.TimestampUtc);
        }

        /// <summary>
        /// Checks run in order: enforcement mode, then the editable boundary, then (only when
        /// AutoDutyMoments is set) the driving-segment test. Example: with EarliestEditableTime at
        /// 06:00, 05:59 is restricted and 06:00 is not.
        /// </summary>
        public bool EditingRestricted(DateTime timestamp)
        {
            // If we are enforcement, we can't edin
            if (EnforcementMode) { return true; }

            // If we have specified an edit time, the user can't edit before it.
            if (timestamp < EarliestEditableTime) { return true; }

            // If there's no driving info in the log, the user can edit.
            if(AutoDutyMoments == null) { return false; }

            // **** S&F  4.2.1.2  - Automatically recorded Driving Segments****
            // The Eobr MUST NOT permit Edits directly to Driving Segments,
            // UNLESS the enforcement personnel has first deleted the
            // automatically recorded driving Duty Status change that started the Driving Segment.
            if (OnDrivingSegment(timestamp)) { return true;}

            // no restrictions
            return false;
        }

        /// <summary>
        /// Returns false for every timestamp, so the driving-segment tests in EditingRestricted and
        /// NotifyBeforeEarliestEditTime never change their outcome.
        /// </summary>
        private bool OnDrivingSegment(DateTime timestamp)
        {
            return false;
        }

        /// <summary>
        /// Performs one edit as a gesture. Set applies it and, unless previewing or loading, raises
        /// DataChanged with every edited moment. ChangedMoments and LastCommittedTimestamp are then
        /// narrowed to this one moment before AfterDataChanged fires. Returns false for a
        /// restricted time or a back-dated commit that Set rejects.
        /// </summary>
        public bool SetOne(DutyMoment dutySetting)
        {
            if (EditingRestricted(dutySetting)) { return false; }
            if (dutySetting == null) { return false; }

            StartGesture();
            bool ret = Set(dutySetting);
            new LogbookTimelineDataChangeEventArgs(GestureUniqueCookie, dutySetting.CommittedUtc, "UPSERT", new List<DutyMoment> { dutySetting });

            // Force data to do an update
            ChangedMoments = new List<DutyMoment>{dutySetting};

            LastCommittedTimestamp = dutySetting.CommittedUtc;
            // NotifyAfterDataChanged reads the two fields just set and clears them after raising;
            // with no subscriber they keep these values.
            NotifyAfterDataChanged("After");
            EndGesture("SetOne()");
            return ret;
        }

        /// <summary>
        /// Adds the moment as an undoable edit without checking EditingRestricted, so callers that
        /// need the boundary enforced must check it first.
        /// </summary>
        public bool Set(DutyMoment dutySetting)
        {
            return Set(dutySetting, true);
        }

        #region Private Dirty Methods

        /// <summary>
        /// Row value meaning no row. PreviewAddUpdate clears the selection instead of setting a
        /// moment, and DeleteSelection moves the selection to -1.
        /// </summary>
        public int INVALID_ROW = -1;

        bool Set(DutyMoment dutySetting, bool undoable)
        {
            // A committed moment is accepted only when IsMovingForward finds that its commit and
            // grid times pass the watermarks; moments that are not committed skip this check.
            if (dutySetting.IsCommitted && !IsMovingForward(dutySetting.CommittedUtc, dutySetting.TimestampUtc))
            {
                return false;
            }

            if (undoable)
            {
                // Pushing onto the undo stack and adding to the timeline together is what lets
                // Undo roll the timeline back to this timestamp.
                usersUndoStack.Push(dutySetting);

                history.Add(dutySetting);
            }

            // The following moment bounds the segment this one starts, which tells the grid where
            // that segment ends.
            var nextDutySetting = history.NextDutyMomentAfter(dutySetting.TimestampUtc);
            CurrentGrid.Set(dutySetting, nextDutySetting);

            // Redo and preview turn this flag off, so re-applied moments do not discard the rest
            // of the redo stack.
            if (shouldClearRedoStackOnNewData)
            {
                usersRedoStack.Clear();
            }

            UpdateLatestCommitTimesIfNeeded(dutySetting);
            // Must come after the grid update, because it reads CurrentGrid's dirty range to
            // decide which OriginalGrid segments to hide.
            UpdateOriginalSegmentsToDisplay();

            if (!isPreview && !IsLoading)
            {
                NotifyDataChanged();
            }
            return true;
        }

        /// <summary>
        /// Writes the CurrentGrid segments in the dirty range to the console. It starts at the
        /// segment containing LowestDirtyTime (or the first segment when no dirty time is set) and
        /// stops at the first segment starting at or after HighestDirtyTime.
        /// </summary>
        public void ShowSegments()
        {
            if (CurrentGrid.SegmentCount() == 0)
            {
                return;
            }

            // Identify the dirty start segment   
            int segment = 0;
            if (CurrentGrid.LowestDirtyTime == DateTime.MinValue)
            {
                segment = 0;
            }
            else
            {
                segment = CurrentGrid.DutySegmentContainingTime (CurrentGrid.LowestDirtyTime);
            }

            var seg = CurrentGrid.Segment(segment);
            // The index bound also ends the loop after the last segment, since seg is not
            // refreshed once segment reaches the count.
            while (seg != null && segment < CurrentGrid.SegmentCount() && seg.Start < CurrentGrid.HighestDirtyTime)
            {
                System.Console.WriteLine("Start: " + seg.Start + " Finish: " + seg.Finish + " Status: " + seg.DutyStatus);
                segment++;
                if (segment < CurrentGrid.SegmentCount())
                {
                    seg = CurrentGrid.Segment(segment);
                }
            }
        }
        #endregion

        #region Notifications

        /// <summary>
        /// Raises DataChanged and AfterDataChanged for one undo or redo step, under a fresh gesture
        /// cookie. A null moment sends an empty list stamped with the current time; otherwise the
        /// moment is sent with its CommittedUtc. Afterwards ChangedMoments and
        /// LastCommittedTimestamp take the values held by the event args, falling back to now when
        /// TimestampUtc is empty.
        /// </summary>
        void NotifyDataChangedForUndo(string action, DutyMoment dutyMoment)
        {
            StartGesture();
            DateTime lastCommittedTimestamp = CurrentTime.UtcNow;
            if (dutyMoment == null)
            {
                var data = new LogbookTimelineDataChangeEventArgs(GestureUniqueCookie, lastCommittedTimestamp, action, new List<DutyMoment>());
                if (DataChanged != null)
                {
                    OnDataChanged(this, data);
                }
                ChangedMoments = data.ChangedMoments;
                LastCommittedTimestamp = data.TimestampUtc.HasValue ? data.TimestampUtc.Value : lastCommittedTimestamp;
                // Raised directly rather than through NotifyAfterDataChanged, so ChangedMoments
                // and LastCommittedTimestamp keep these values afterwards.
                OnAfterDataChanged(this, data);
            }
            else
            {
                var data = new LogbookTimelineDataChangeEventArgs(GestureUniqueCookie, dutyMoment.CommittedUtc, action, new List<DutyMoment> { dutyMoment });
                if (DataChanged != null)
                {
                    OnDataChanged(this, data);
                }
                ChangedMoments = data.ChangedMoments;
                LastCommittedTimestamp = data.TimestampUtc .HasValue ? data.TimestampUtc.Value : lastCommittedTimestamp;
                OnAfterDataChanged(this, data);
            }
            EndGesture("Undo");
        }

        /// <summary>
        /// Sends every edited current moment, not only the latest, as an Upsert. Moments with a
        /// CommittedUtc at or before the parsed cutoff receive LastCommittedTimestamp, which has
        /// just been reset to PersistedButNotCommited, and every moment gets LastModified set to
        /// now. If the args carry a TimestampUtc once handlers return, the moments go through
        /// ProcessNewlyCommittedDutySettings, which can throw EobrIntegrityException.
        /// </summary>
        void NotifyDataChanged()
        {
            if (DataChanged == null)
            {
                return;
            }

            // Found in TEST STATION:  Speed chewed our last committed time
            // so need to recalculate it again here after we have worked it out
            LastCommittedTimestamp = DutyMoment.PersistedButNotCommited;

            // Get whole lot, really only want newly updated ones, but the grid wont work if we dont.
            ChangedMoments = NewDutySettings(false);

            foreach (var dm in ChangedMoments)
            {
                // From the documentation: LogbookTimelineDataChangeEventArgs Class
                // When the optional commitTime parameter is not set, the Logbook Timeline
                // will do the following:
                //      - If the primary DutySetting has never been committed, the Logbook will assign LogbookTimelineDataChangeEventArgs.CommittedUtc
                //        to each DutySetting in the ChangedMoments collection.
                //      - If the primary DutySetting was committed previously, the Logbook will
                //        apply the latest CommittedUtc from the commit collection to the
                //        CommittedUtc of each DutySetting in the ChangedMoments collection.
                if (dm.CommittedUtc <= DateTime.Parse("01/01/1980"))
                {
                    dm.CommittedUtc = LastCommittedTimestamp;
                }

                dm.LastModified = CurrentTime.UtcNow;
            }
            var data = new LogbookTimelineDataChangeEventArgs(GestureUniqueCookie, LastCommittedTimestamp, "Upsert", ChangedMoments);
            OnDataChanged(this, data);
            if (data.TimestampUtc != null)
            {
                ProcessNewlyCommittedDutySettings(ChangedMoments);
            }
        }

        void NotifyAfterDataChanged(string action)
        {
            // The early return also skips the reset below, so without a subscriber ChangedMoments
            // and LastCommittedTimestamp are not cleared.
            if (AfterDataChanged == null)
            {
                return;
            }

            var data = new LogbookTimelineDataChangeEventArgs(GestureUniqueCookie, LastCommittedTimestamp, action, ChangedMoments);
            OnAfterDataChanged(this, data);

            LastCommittedTimestamp = DutyMoment.PersistedButNotCommited;
            ChangedMoments = null;
        }

        // This tells whoever is watching not to permit the edit..its a time based event so they can override if they want
        void NotifyBeforeEarliestEditTime(DateTime? timestampUtc, DateTime earliestEditTime)
        {
            if (BeforeEarliestEditTime == null)
            {
                return;
            }
            if (timestampUtc != null && OnDrivingSegment(timestampUtc.Value)) { return; }
            var e = new LogbookTimelineBeforeEarliestEditTimeEventArgs(timestampUtc, earliestEditTime);
            OnBeforeEarliestEditTime(this, e);
        }

        #endregion

        #region Undo/Redo

        public bool CanUndo()
        {
            return usersUndoStack.Count > 0;
        }

        /// <summary>
        /// Returns the top moment without popping it, or null when the stack is empty; Undo uses it
        /// to test the restriction before changing anything.
        /// </summary>
        public DutyMoment UndoPeek()
        {
            if (CanUndo())
            {
                return usersUndoStack.Peek();
            }
            return null;
        }

        // For when something peer to the Timeline is driving it.  Triggers DataChanged and AfterDataChanged events.
        public void Undo()
        {
            Undo(true, false);
        }

        /// <summary>
        /// fromInside skips the restriction check so preview code can take back its own tentative
        /// edits, and isRedoable false discards undone moments instead of pushing them to redo. One
        /// call undoes a whole group: moments are popped until EndOfGroup, and the do-while always
        /// pops at least one. After each timeline rollback, the grid segment is deleted if nothing
        /// remains at that time; otherwise the remaining setting is redrawn up to the next moment.
        /// </summary>
        public void Undo(bool isRedoable, bool fromInside)
        {
            var dm = UndoPeek();
            if (dm != null && !fromInside && EditingRestricted(dm))
            {
                NotifyBeforeEarliestEditTime(dm.TimestampUtc, EarliestEditableTime);
                return;
            }

            if (CanUndo())
            {
                // Collects the popped moments into one redo group, so a single Redo re-applies
                // them together.
                usersRedoStack.GroupStart();
                do
                {
                    var current = usersUndoStack.Pop();
                    var gridTime = current.TimestampUtc;

                    if(isRedoable)
                    {
                        usersRedoStack.Push (current);
                    }

                    history.Rollback(gridTime);
                    var setting = history.CurrentDutyMomentFor(gridTime);
                    if (setting == null)
                    {
                        CurrentGrid.Delete(gridTime, history.NextDutyMomentAfter(gridTime));
                        if (!isPreview)
                        {
                            NotifyDataChangedForUndo("Delete", new DutyMoment(gridTime));
                        }
                    }
                    else
                    {
                        CurrentGrid.Set(setting, history.NextDutyMomentAfter(gridTime));
                        if (!isPreview)
                        {
                            NotifyDataChangedForUndo("Upsert", setting);
                        }
                    }

                } while (!usersUndoStack.EndOfGroup);
                usersRedoStack.GroupFinish();

                UpdateOriginalSegmentsToDisplay();
            }
        }

        /// <summary>
        /// Depth saved by SetRollbackPoint. It starts at int.MaxValue, so Rollback does nothing
        /// until a point has been set.
        /// </summary>
        int undoItemStackSize = int.MaxValue;

        public void SetRollbackPoint()
        {
            undoItemStackSize = usersUndoStack.Count;
        }

        /// <summary>
        /// Undoes whole groups until the stack is no deeper than the saved depth, and a group can
        /// take it below the mark. It stops early if an Undo pops nothing, as when the next moment
        /// is restricted. Example: with the mark at 3 and depth 5 in single-moment groups, two Undo
        /// calls bring the depth to 3.
        /// </summary>
        public void Rollback()
        {
            while (usersUndoStack.Count > undoItemStackSize)
            {
                int countBeforeUndo = usersUndoStack.Count;
                Undo();
                if (usersUndoStack.Count == countBeforeUndo)
                {
                    break;
                }
            }
        }

        public bool CanRedo()
        {
            return usersRedoStack.Count > 0;
        }

        public DutyMoment RedoPeek()
        {
            if (CanRedo())
            {
                return usersRedoStack.Peek();
            }
            return null;
        }


        // For when something peer to the Timeline is driving it.  Triggers DataChanged and AfterDataChanged events.
        public void Redo()
        {
            // Re-applies a whole redo group through Set, which pushes each moment back onto the
            // undo stack inside one undo group. Turning shouldClearRedoStackOnNewData off keeps
            // Set from wiping the redo entries that are still being popped. Set also raises
            // DataChanged itself unless previewing or loading.
            var dm = RedoPeek();
            if (dm != null && EditingRestricted(dm))
            {
                NotifyBeforeEarliestEditTime(dm.TimestampUtc, EarliestEditableTime);
                return;
            }

            if (CanRedo())
            {
                StartGesture();
                shouldClearRedoStackOnNewData = false;
                usersUndoStack.GroupStart();
                do
                {
                    var deleted = usersRedoStack.Pop();

                    Set(deleted); //This will add to the undo stack, we don't want this to happen yet
                    if (!isPreview)
                    {
                        NotifyDataChangedForUndo ("Redo", deleted);
                    }
                } while (!usersRedoStack.EndOfGroup);
                usersUndoStack.GroupFinish();
                shouldClearRedoStackOnNewData = true;
                EndGesture("Redo");
            }
        }
        #endregion

        #region Preview Support

        /// <summary>
        /// Cleared while redoing or previewing, so that Set keeps the redo stack; restored
        /// afterwards.
        /// </summary>
        bool shouldClearRedoStackOnNewData = true;

        /// <summary>
        /// Undo-stack depth that PreviewAbort rewinds to; PreviewAccept and BackstopUndo move it
        /// forward.
        /// </summary>
        int previewStartUndoStackSize;

        /// <summary>
        /// Must come before any tentative Set calls, since it records the depth to rewind to and
        /// turns off notification and redo clearing.
        /// </summary>
        public void PreviewStart()
        {
            isPreview = true;
            shouldClearRedoStackOnNewData = false;
            previewStartUndoStackSize = usersUndoStack.Count;
        }

        /// <summary>
        /// Rewinds with Undo(false, true), so undone moments skip both the redo stack and the
        /// restriction check. Because isPreview is still true during the loop, no DataChanged is
        /// raised.
        /// </summary>
        public void PreviewAbort()
        {
            while (usersUndoStack.Count > previewStartUndoStackSize)
            {
                Undo(false, true);
            }
            shouldClearRedoStackOnNewData = true;
            isPreview = false;
        }

        /// <summary>
        /// Keeps the previewed edits: it drops redo entries and moves the rewind mark to the
        /// current depth, so a later PreviewAbort cannot undo them. isPreview is not changed here.
        /// </summary>
        public void PreviewAccept()
        {
            usersRedoStack.Clear();
            previewStartUndoStackSize = usersUndoStack.Count;
            shouldClearRedoStackOnNewData = true;

            NotifyAfterDataChanged ("After");
        }

        /// <summary>
        /// Moves the rewind mark to the current depth and changes nothing else, so PreviewAbort
        /// stops at this point.
        /// </summary>
        public void BackstopUndo()
        {
            previewStartUndoStackSize = usersUndoStack.Count;
        }
        #endregion

        #region Preview Add Support

        public void PreviewAddStart()
        {
            PreviewStart();
            previewContainsAlterations = false;
        }

        /// <summary>
        /// True while a tentative moment from an add or move sits on the undo stack and must be
        /// undone before the next placement.
        /// </summary>
        bool previewContainsAlterations;
        DateTime lastAddUpdateTimestamp = DateTime.MinValue;
        /// <summary>
        /// -100 and MinValue mark that no add update has happened; -100 is kept apart from
        /// INVALID_ROW.
        /// </summary>
        int lastAddUpdateRow = -100;

        /// <summary>
        /// Called repeatedly during an add drag. It undoes the previous tentative moment, if there
        /// is one, then sets and selects a moment at the new position; INVALID_ROW sets nothing and
        /// clears the selection. Any unrestricted position is recorded so that PreviewAddFinish can
        /// replay it.
        /// </summary>
        public void PreviewAddUpdate(DateTime timestamp, int row)
        {
            var moment = new DutyMoment(timestamp, row);

            if (EditingRestricted(moment)) { return; }

            lastAddUpdateTimestamp = timestamp;
            lastAddUpdateRow = row;

            if (previewContainsAlterations)
            {
                Undo(true, true);
            }
            if (row != INVALID_ROW)
            {
                Set(moment);
                SelectMomentAt(timestamp);
            }
            else
            {
                ClearSelection();
            }
            previewContainsAlterations = row != INVALID_ROW;
        }

        /// <summary>
        /// Commits the last dragged position; a restricted position notifies listeners and aborts
        /// the preview. Otherwise the tentative moment is undone and set again with preview off, so
        /// DataChanged fires, and PreviewAccept then keeps it. With no tentative moment the preview
        /// is simply aborted.
        /// </summary>
        public void PreviewAddFinish()
        {
            var moment = new DutyMoment(lastAddUpdateTimestamp, lastAddUpdateRow);

            if (EditingRestricted(moment))
            {
                NotifyBeforeEarliestEditTime(moment.TimestampUtc, EarliestEditableTime);
                PreviewAbort();
                return;
            }

            if (previewContainsAlterations)
            {
                Undo(true, true);
                // Preview is switched off before the replay so that Set raises DataChanged for the
                // final moment.
                isPreview = false;
                if (lastAddUpdateTimestamp != DateTime.MinValue)
                {
                    if (lastAddUpdateRow != INVALID_ROW)
                    {
                        Set(moment);
                        SelectMomentAt(lastAddUpdateTimestamp);
                    }
                    else
                    {
                        ClearSelection();
                    }

                    previewContainsAlterations = (lastAddUpdateRow != INVALID_ROW);
                }
                PreviewAccept();
            }
            else
            {
                PreviewAbort();
            }

            // Resets to the no-update markers, ready for the next add drag.
            lastAddUpdateRow = -100;
            lastAddUpdateTimestamp = DateTime.MinValue;
        }
        #endregion

        #region Preview Move Support

        public bool IsMoving { get; private set; }

        /// <summary>
        /// Time at which the drag started; time updates shift the moments by their offset from it.
        /// </summary>
        DateTime moveAnchor;

        /// <summary>
        /// New moments built from the timestamp and status of each moment selected at move start;
        /// every placement is computed from these, not from the timeline.
        /// </summary>
        List<DutyMoment> movingMoments;

        DateTime origSelectAnchor;
        /// <summary>
        /// Selection ends at move start; PreviewMoveFinish restores them shifted by lastDelta.
        /// </summary>
        DateTime origSelectEndPoint;
        int lastNewRow;

        bool lastMoveWasTimeBased;
        /// <summary>
        /// Records the last placement, so that PreviewMoveFinish can replay it after rewinding the
        /// preview.
        /// </summary>
        TimeSpan lastDelta;

        /// <summary>
        /// A move already in progress is first closed by an add update at the anchor with row -1
        /// followed by PreviewAddFinish. Under a new preview, each original moment is then replaced
        /// by a deleted blank and the copies are set back with a zero shift, so later updates only
        /// have to undo the placement group.
        /// </summary>
        public void PreviewMoveStart(DateTime anchor)
        {
            var moment = SelectedMoments[0];
            if (EditingRestricted(moment))
            {
                NotifyBeforeEarliestEditTime(moment.TimestampUtc, EarliestEditableTime);
                return;
            }

            if (IsMoving)
            {
                PreviewAddUpdate(anchor, -1);
                PreviewAddFinish();
            }
            if (!HasSelection)
            {
                return;
            }

            origSelectAnchor = SelectAnchor;
            origSelectEndPoint = SelectionEndPoint.TimestampUtc;

            movingMoments = new List<DutyMoment>();
            moveAnchor = anchor;

            foreach (var dutySetting in SelectedMoments)
            {
                movingMoments.Add(new DutyMoment(dutySetting.TimestampUtc, dutySetting.DutyStatus));
            }

            PreviewStart();

            RemoveOriginalMovingItems();
            RepositionMovingItems(new TimeSpan(0));
            IsMoving = true;
        }

        /// <summary>
        /// Sets a deleted blank at each moving timestamp. These Sets lie outside the group that
        /// RepositionMovingItems wraps, so the Undo in each update reverses the placement while the
        /// blanks stay.
        /// </summary>
        void RemoveOriginalMovingItems()
        {
            var moment = movingMoments[0];
            if (EditingRestricted(moment)) { return; }

            foreach (var dutySetting in movingMoments)
            {
                var blank = new DutyMoment (dutySetting.TimestampUtc);
                blank.IsDeleted = true;
                Set(blank);
            }
        }

        /// <summary>
        /// Undoes the previous placement and sets the copies shifted by newPosition minus
        /// moveAnchor. Example: with the anchor at 10:00 and moments at 10:00 and 11:30, a new
        /// position of 10:15 gives a 15-minute shift, placing them at 10:15 and 11:45.
        /// </summary>
        public void PreviewMoveUpdateTime(DateTime newPosition)
        {
            if (EditingRestricted(newPosition)) { return; }

            if (!IsMoving)
            {
                return;
            }

            Undo(true, true);
            RepositionMovingItems(newPosition.Subtract(moveAnchor));
        }

        /// <summary>
        /// Returns the moving moments to their starting times by updating to a zero shift.
        /// </summary>
        public void PreviewMoveSuspend()
        {
            if (EditingRestricted (moveAnchor)) { return; }

            if (!IsMoving)
            {
                return;
            }
            PreviewMoveUpdateTime(moveAnchor);
        }

        /// <summary>
        /// Undoes the previous placement and puts every moving moment at its original timestamp on
        /// newRow; the time shift is not applied in this placement.
        /// </summary>
        public void PreviewMoveUpdateRow(int newRow)
        {
            if (EditingRestricted(SelectAnchor)) { return; }

            if (!IsMoving)
            {
                return;
            }
            Undo(true, true);
            RepositionMovingItems(newRow);
        }

        /// <summary>
        /// The integer given to the DutyMoment constructor is the row, and with the default row
        /// list row n holds duty code n. The preview counts as altered even when the row is
        /// unchanged.
        /// </summary>
        void RepositionMovingItems(int newRow)
        {
            if (EditingRestricted(movingMoments[0])) { return; }

            previewContainsAlterations = true;
            GroupStart();

            foreach (var dutySetting in movingMoments)
            {
                Set(new DutyMoment(dutySetting.TimestampUtc, newRow));
            }

            GroupFinish();
            SelectMomentAt(movingMoments[0].TimestampUtc);
            lastNewRow = newRow;
            lastMoveWasTimeBased = false;
        }

        /// <summary>
        /// Both the first original time and its shifted time must be editable. The first moved
        /// moment is selected and, when several move, the selection extends to the last one. A zero
        /// shift counts as no alteration, so finishing then leaves the log as it was before the
        /// move.
        /// </summary>
        void RepositionMovingItems(TimeSpan delta)
        {
            if (EditingRestricted(movingMoments[0].TimestampUtc)) { return; }
            if (EditingRestricted(movingMoments[0].TimestampUtc.Add(delta))) { return; }

            GroupStart();

            foreach (var dutySetting in movingMoments)
            {
                Set(new DutyMoment(dutySetting.TimestampUtc.Add(delta), dutySetting.DutyStatus));
            }

            GroupFinish();
            SelectMomentAt(movingMoments[0].TimestampUtc.Add(delta));
            if (movingMoments.Count > 1)
            {
                ExtendSelectionTo(movingMoments[movingMoments.Count - 1].TimestampUtc.Add(delta));
            }
            previewContainsAlterations = delta != new TimeSpan (0);
            lastDelta = delta;
            lastMoveWasTimeBased = true;
        }

        /// <summary>
        /// Rewinds the whole preview. If the move changed anything, it then replays the deletions
        /// and the last placement for real inside one undo group, so one Undo reverses the move and
        /// listeners only get DataChanged for the final result. After a row move, lastDelta still
        /// holds the last time shift, which is zero from PreviewMoveStart unless time was also
        /// moved.
        /// </summary>
        public void PreviewMoveFinish()
        {
            if (EditingRestricted(origSelectAnchor) || EditingRestricted(origSelectAnchor.Add(lastDelta)))
            {
                NotifyBeforeEarliestEditTime(origSelectAnchor, EarliestEditableTime);
                PreviewAbort();
                return;
            }

            if (!IsMoving)
            {
                NotifyAfterDataChanged("After");
                return;
            }

            // PreviewAbort also clears isPreview, so the replay below notifies listeners.
            PreviewAbort();
            if (previewContainsAlterations)
            {
                GroupStart();
                RemoveOriginalMovingItems ();
                if (lastMoveWasTimeBased)
                {
                    RepositionMovingItems(lastDelta);
                }
                else
                {
                    RepositionMovingItems(lastNewRow);
                }
                GroupFinish();
                SelectMomentAt(origSelectAnchor.Add(lastDelta));
                ExtendSelectionTo(origSelectEndPoint.Add(lastDelta));
                NotifyAfterDataChanged ("After");
            }
            IsMoving = false;
        }
        #endregion

        /// <summary>
        /// Lets callers batch their own Set calls into one undo step; each GroupStart needs a
        /// matching GroupFinish.
        /// </summary>
        public void GroupStart()
        {
            usersUndoStack.GroupStart();
        }

        public void GroupFinish()
        {
            usersUndoStack.GroupFinish();
        }

        public List<DutyMoment> NewDutySettings(bool includePersisted)
        {
            return history.CurrentSettingsForEditedTimesInTimestampOrder(includePersisted);
        }

        /// <summary>
        /// The back-dating check runs before any watermark moves, so a throw leaves the watermarks
        /// unchanged.
        /// </summary>
        public void ProcessNewlyCommittedDutySettings(List<DutyMoment> newTransactions)
        {
            DontAllowBackDating(newTransactions);

            foreach (var newTransaction in newTransactions)
            {
                UpdateLatestCommitTimesIfNeeded(newTransaction);
            }
        }

        // When the commited duty moments can be backdated, they are ignored.
        // This is used for HOS violation rollbacks.
        // It is only necessary to check the first moment, because it represents
        // the earliest changed
        private void DontAllowBackDating(List<DutyMoment> newTransactions)
        {
            // Returns when the list is empty or every CommittedUtc is PersistedButNotCommited or
            // MinValue. Otherwise only the first moment is tested, with now as its commit time,
            // and a failed IsMovingForward throws. Example: last commit at 12:00:00 with grid time
            // 10:00 and now also 12:00:00; a first moment at 09:00 throws.
            if(newTransactions.Count == 0) { return; }

            // only check for non persisted moments
            bool found = false;
            foreach(var item in newTransactions)
            {
                if(item.CommittedUtc != DutyMoment.PersistedButNotCommited && item.CommittedUtc != DateTime.MinValue)
                {
                    found = true;
                }
            }

            if(!found) { return; }

            // make sure the first change is not in the past
            if(!IsMovingForward(CurrentTime.UtcNow, newTransactions[0].TimestampUtc))
            {
                throw new EobrIntegrityException(
                    "Commit failure: would cause back-dating of data. (Now: " + CurrentTime.UtcNow +
                    " > " + LatestRealTimeOfCommit +
                    " earliest: " + newTransactions[0].TimestampUtc  +
                    " > " + LatestGridTimeForCommitedTime + ")");
            }
        }

        void UpdateOriginalSegmentsToDisplay()
        {
            // Since OriginalGrid is just committed stuff, there is no point redisplaying those bits. We just
            // need to hide the bits that is different in the CurrentGrid.
            int s = OriginalGrid.DutySegmentContainingTime(CurrentGrid.LowestDirtyTime);

            var high = CurrentGrid.HighestDirtyTime;

            // -1 means no original segment contains the dirty start, so the scan begins at the
            // first segment.
            if (s == -1) {
                s = 0;
            }

            while (s < OriginalGrid.SegmentCount())
            {
                var seg = OriginalGrid.Segment(s);
                seg.IsVisible = !CurrentGrid.Encompasses(seg);

                // The scan ends after the first segment finishing at or after the highest dirty
                // time; setting s to the count lets the increment exit the loop.
                if (seg.Finish >= high)
                {
                    s = OriginalGrid.SegmentCount();
                }
                s++;
            }
        }

        /// <summary>
        /// Only committed moments move the watermarks. The third check runs last and overrides the
        /// second, so a newer commit time resets the paired grid time, even to an earlier value.
        /// Example: with the last commit at 12:00 and grid time 11:00, a moment committed at 12:05
        /// with grid time 08:00 fails the second check, then the third sets the values to 12:05 and
        /// 08:00.
        /// </summary>
        void UpdateLatestCommitTimesIfNeeded(DutyMoment dutySetting)
        {
            if (dutySetting.IsCommitted)
            {
                if (dutySetting.TimestampUtc > LatestGridTimeCommited)
                {
                    LatestGridTimeCommited = dutySetting.TimestampUtc;
                    // A later committed grid time extends OriginalGrid and draws the moment there
                    // with no following moment.
                    OriginalGrid.DisplayEnd = dutySetting.TimestampUtc;
                    OriginalGrid.Set(dutySetting, null);
                }
                if (dutySetting.TimestampUtc > LatestGridTimeForCommitedTime)
                {
                    LatestGridTimeForCommitedTime = dutySetting.TimestampUtc;
                }
                if (dutySetting.CommittedUtc > LatestRealTimeOfCommit)
                {
                    LatestRealTimeOfCommit = dutySetting.CommittedUtc;
                    LatestGridTimeForCommitedTime = dutySetting.TimestampUtc;
                }
            }
        }

        // We have to be careful that we dont back-date stuff that has been commited already!
        bool IsMovingForward(DateTime commitTimeUtc, DateTime gridTimeUtc)
        {
            // PersistedButNotCommited always passes. Otherwise the commit time must be newer than
            // the last one, or equal to it with a later grid time. Example: with the last commit
            // at 12:00 and grid time 10:00, (12:01, any) and (12:00, 10:30) pass, while (12:00,
            // 10:00) and (11:59, any) fail.
            if (commitTimeUtc == DutyMoment.PersistedButNotCommited)
            {
                return true;
            }

            return commitTimeUtc > LatestRealTimeOfCommit ||
                (commitTimeUtc == LatestRealTimeOfCommit && gridTimeUtc > LatestGridTimeForCommitedTime);
        }

        #region Selection Management

        public DutyTimeline History { get { return history; } }

        /// <summary>
        /// Reset replaces this timeline rather than clearing it, so references taken from History
        /// before a Reset still point at the old one.
        /// </summary>
        DutyTimeline history;

        DutyMomentStack usersUndoStack;

        DutyMomentStack usersRedoStack;

        /// <summary>
        /// Set by every selection change and read by EndGesture; no code in this class sets it back
        /// to false.
        /// </summary>
        bool selecting;

        /// <summary>
        /// Moments sent with the next AfterDataChanged; NotifyAfterDataChanged sets it to null
        /// after sending.
        /// </summary>
        List<DutyMoment> ChangedMoments;

        // This is the anchor point to extend a selection; If a range is selected, it is an endpoint. If an instant is selected, it is the only point.
        public DateTime SelectAnchor { get; private set; }

        /// <summary>
        /// Requested range bounds. ExtendSelection grows them one moment at a time, and they can
        /// differ from the times of the moments actually selected.
        /// </summary>
        public DateTime SelectionRequestStarts { get; private set; }

        public DateTime SelectionRequestFinishes { get; private set; }

        public List<DutyMoment> SelectedMoments { get; set; }

        // Represents what to position the cursor to when billing up
        public DutyMoment SelectionEndPoint
        {
            // Returns the end of the selection opposite the anchor: the last moment when the
            // anchor is on the first one, otherwise the first; null when nothing is selected.
            get
            {
                if (SelectedMoments.Count == 0) { return null; }
                if (SelectAnchor == SelectedMoments[0].TimestampUtc) { return SelectedMoments[SelectedMoments.Count - 1]; } else { return SelectedMoments[0]; }
            }
        }

        public bool HasMultipleSelection
        {
            get
            {
                return SelectedMoments.Count > 1;
            }
        }

        public bool HasSelection
        {
            get
            {
                return SelectedMoments.Count > 0;
            }
        }

        public DutyMoment SelectedMoment
        {
            get
            {
                if (SelectedMoments.Count == 0)
                {
                    return null;
                }
                else
                {
                    return SelectedMoments[0];
                }
            }
        }

        public void ClearSelection()
        {
            SelectedMoments.Clear();
            OnTimeSelectedChanged();
        }

        public DateTime SelectionStarts
        {
            get
            {
                // MaxValue here, and MinValue in SelectionFinishes, make ExtendSelection on an
                // empty selection start from the far ends of the log.
                return SelectedMoments.Count > 0 ? SelectedMoments[0].TimestampUtc : DateTime.MaxValue;
            }
        }

        public DateTime SelectionFinishes
        {
            get
            {
                return SelectedMoments.Count > 0 ? SelectedMoments[SelectedMoments.Count - 1].TimestampUtc : DateTime.MinValue;
            }
        }

        // This sets a selection to discrete values in the middle of a grid segment with
        // notification turned off.
        public void SelectMomentAt(DateTime timestamp)
        {
            // Exact-time match with zero tolerance, raising TimeSelectedChanged.
            SelectMomentNear(timestamp, new TimeSpan(0), true);
        }

        /// <summary>
        /// Replaces the selection with at most one moment found within tolerance of timestamp. When
        /// one is found the anchor snaps to its time; otherwise the anchor stays at the requested
        /// time and the selection is empty.
        /// </summary>
        public void SelectMomentNear(DateTime timestamp, TimeSpan tolerance, bool notifySelection)
        {
            selecting = true;

            // This is the anchor point to extend a selection; If a range is selected, it is an endpoint. If an instant is selected, it is the only point.
            SelectAnchor = timestamp;

            SelectionRequestStarts = SelectAnchor;
            SelectionRequestFinishes = SelectAnchor;

            SelectedMoments.Clear();

            var dutyMoment = History.FindNearbyMoment(timestamp, tolerance);
            if (dutyMoment != null)
            {
                SelectedMoments.Add(dutyMoment);
                SelectAnchor = dutyMoment.TimestampUtc;
            }

            if (notifySelection)
            {
                OnTimeSelectedChanged();
            }
        }

        // Sets the range-selection to extend from the anchor point to the specified end point.
        public void ExtendSelectionTo(DateTime newEndpoint)
        {
            if (EnforcementMode)
            {
                return;
            }

            // Orders the anchor and the endpoint into a range and selects every timeline moment in
            // it. The anchor itself stays put, so the range can flip sides. Example: anchor 10:00
            // and endpoint 08:00 select 08:00 to 10:00.
            selecting = true;
            SelectionRequestStarts = SelectAnchor < newEndpoint ? SelectAnchor : newEndpoint;
            SelectionRequestFinishes = SelectAnchor > newEndpoint ? SelectAnchor : newEndpoint;

            SelectedMoments = History.ItemsInRange(SelectionRequestStarts, SelectionRequestFinishes);

            OnTimeSelectedChanged();
        }

        // Extends the selection to the next or previous changed status in history.
        public void ExtendSelection(bool forward, DateTime earliest)
        {
            if (EnforcementMode)
            {
                return;
            }

            // Forward moves the requested finish to the first moment after the last selected one.
            // Backward moves the requested start to the moment before the first, but returns
            // without notifying if that moment is earlier than earliest. When no neighbour exists,
            // the range is re-read unchanged and TimeSelectedChanged still fires.
            selecting = true;
            if (forward)
            {
                var dutyMoment = History.NextDutyMomentAfter(SelectionFinishes);
                if (dutyMoment != null)
                {
                    SelectionRequestFinishes = dutyMoment.TimestampUtc;
                }
            }
            else
            {
                var dutyMoment = History.FirstDutyMomentBefore(SelectionStarts);
                if (dutyMoment != null)
                {
                    if (dutyMoment.TimestampUtc < earliest)
                    {
                        return;
                    }
                    SelectionRequestStarts = dutyMoment.TimestampUtc;
                }
            }

            SelectedMoments = History.ItemsInRange(SelectionRequestStarts, SelectionRequestFinishes);

            OnTimeSelectedChanged();
        }

        /// <summary>
        /// Empties only the undo stack and leaves the redo entries and the preview mark;
        /// PreviewAbort's loop finds nothing to undo while the mark sits above the new depth.
        /// </summary>
        public void ClearUndoStack()
        {
            usersUndoStack.Clear();
        }

        public event EventHandler<LogbookTimelineSelectionChangeEventArgs> TimeSelectedChanged;

        /// <summary>
        /// Reports the first selected moment's time, or null when nothing is selected.
        /// </summary>
        internal void OnTimeSelectedChanged()
        {
            if (TimeSelectedChanged != null && !IsLoading)
            {
                DateTime? timestampUtc = null;
                if (SelectedMoment != null)
                {
                    timestampUtc = SelectedMoment.TimestampUtc;
                }
                TimeSelectedChanged(this, new LogbookTimelineSelectionChangeEventArgs(GestureUniqueCookie, timestampUtc));
            }
        }

        public event EventHandler<LogbookTimelineSelectionChangeEventArgs> AfterTimeSelectedChanged;

        internal void OnAfterTimeSelectedChanged(object sender, LogbookTimelineSelectionChangeEventArgs e)
        {
            if (AfterTimeSelectedChanged != null && !IsLoading)
            {
                AfterTimeSelectedChanged(sender, e);
            }
        }

        public event EventHandler<LogbookTimelineDataChangeEventArgs> DataChanged;

        /// <summary>
        /// Each raiser in this group skips its event while IsLoading is true.
        /// </summary>
        internal void OnDataChanged(object sender, LogbookTimelineDataChangeEventArgs e)
        {
            if (DataChanged != null && !IsLoading)
            {
                DataChanged(sender, e);
            }
        }

        public event EventHandler<LogbookTimelineDataChangeEventArgs> AfterDataChanged;

        internal void OnAfterDataChanged(object sender, LogbookTimelineDataChangeEventArgs e)
        {
            if (AfterDataChanged != null && !IsLoading)
            {
                AfterDataChanged(sender, e);
            }
        }

        public event EventHandler<LogbookTimelineBeforeEarliestEditTimeEventArgs> BeforeEarliestEditTime;

        internal void OnBeforeEarliestEditTime(object sender, LogbookTimelineBeforeEarliestEditTimeEventArgs e)
        {            
            if (BeforeEarliestEditTime != null && !IsLoading)
            {
                BeforeEarliestEditTime(sender, e);
            }
        }

        /// <summary>
        /// Deletes by running the move pipeline: start a move, place every selected timestamp on
        /// row -1, then finish. The deletion therefore forms one undo group, and listeners only see
        /// the final result.
        /// </summary>
        public void DeleteSelection()
        {
            if (EnforcementMode)
            {
                return;
            }
            if (HasSelection)
            {
                if (EditingRestricted(SelectedMoment))
                {
                    NotifyBeforeEarliestEditTime(SelectedMoment.TimestampUtc, EarliestEditableTime);
                    return;
                }
                PreviewMoveStart (new DateTime());
                RepositionMovingItems(-1);
                PreviewMoveFinish();
            }
        }

        public void AddWaypoint(Breadcrumb waypoint)
        {
            // The trail is replaced by Reset, so waypoints added before a Reset are not kept.
            Trail.Add(waypoint);
        }

        public Distance GetDistanceBetween(DateTime startUtc, DateTime finishUtc)
        {
            return Trail.DistanceBetween(startUtc, finishUtc);
        }

        public Breadcrumb GetBreadcrumb(DateTime timestampUtc)
        {
            return Trail.GetBreadcrumb(timestampUtc);
        }

        List<DutyStatus> GetDutyStatusList()
        {
            // Rows are numbered from 1 by list position, so with this list row n holds duty code
            // n.
            var rows = new List<DutyStatus>{
                new DutyStatus{ Description = "Off Duty" , IntCode = 1},
                new DutyStatus{ Description = "Sleeper" ,  IntCode = 2},
                new DutyStatus{ Description = "Driving" ,  IntCode = 3},
                new DutyStatus{ Description = "On Duty" ,  IntCode = 4},
            };

            return rows;
        }

        public int DrivingRow
        {
            // Returns the one-based row of the first entry with code 3, which is row 3 with the
            // default list; throws when no entry has that code.
            get
            {
                for (int index = 0; index < DutyRows.Count; index++)
                {
                    if (DutyRows[index].IntCode == 3)
                    {
                        return index + 1;
                    }
                }
                throw new Exception("No row exists for driving time (duty status code 3).");
            }
        }

        public int DutyCodeForRow(int row)
        {
            // Row 0 or below returns -1; a row above DutyRows.Count makes the list indexer throw
            // ArgumentOutOfRangeException.
            if (row < 1)
            {
                return -1;
            }
            return DutyRows[row - 1].IntCode;
        }

        public int RowForDutyCode(int dutyCode)
        {
            // Inverse of DutyCodeForRow: the first matching entry's position plus one, for example
            // row 4 for code 4 with the default list. Throws when no entry matches.
            for (int index = 0; index < DutyRows.Count; index++)
            {
                if (DutyRows[index].IntCode == dutyCode)
                {
                    return index + 1;
                }
            }
            throw new Exception(string.Format("No row exists for duty code {0}.", dutyCode));
        }

        public DutyMoment Next()
        {
            // Steps from the last selected moment to the next one and selects it. Returns null and
            // keeps the selection when nothing is selected or no later moment exists.
            if (HasSelection)
            {
                var dutyMoment = SelectedMoments[SelectedMoments.Count - 1];
                var nextDutyMoment = History.NextDutyMomentAfter(dutyMoment.TimestampUtc);
                if (nextDutyMoment != null)
                {
                    SelectMomentAt(nextDutyMoment.TimestampUtc);
                }
                return nextDutyMoment;
            }
            return null;
        }

        public DutyMoment PriorPeek()
        {
            // Same lookup as Prior, but the selection is left unchanged.
            if (HasSelection)
            {
                var dutyMoment = SelectedMoments[0];
                var priorDutySetting = History.FirstDutyMomentBefore(dutyMoment.TimestampUtc);
                return priorDutySetting;
            }
            return null;
        }

        public DutyMoment Prior()
        {
            // Steps back from the first selected moment, selecting the earlier one only when it
            // exists.
            if (HasSelection)
            {
                var dutyMoment = SelectedMoments[0];
                var priorDutySetting = History.FirstDutyMomentBefore(dutyMoment.TimestampUtc);
                if (priorDutySetting != null)
                {
                    SelectMomentAt(priorDutySetting.TimestampUtc);
                }
                return priorDutySetting;
            }
            return null;
        }

        /// <summary>
        /// Moves the selected moments one row toward row 1 through the move pipeline: start at the
        /// selected time, apply a zero time update, change the row, then finish. Example: a moment
        /// with code 4 sits on row 4 and moves to row 3, while one on row 1 stays put.
        /// </summary>
        public void MoveSelectionUp()
        {
            if (EnforcementMode)
            {
                return;
            }

            if (HasSelection)
            {
                if (EditingRestricted(SelectedMoment))
                {
                    NotifyBeforeEarliestEditTime(SelectedMoment.TimestampUtc, EarliestEditableTime);
                    return;
                }

                int row = RowForDutyCode(SelectedMoment.DutyStatus);
                if (row > 1)   // Row 1 is the end of the list
                {
                    PreviewMoveStart(SelectedMoment.TimestampUtc);
                    PreviewMoveUpdateTime(SelectedMoment.TimestampUtc);
                    PreviewMoveUpdateRow(row - 1);
                    PreviewMoveFinish();
                }
            }
        }

        public void MoveSelectionDown()
        {
            if (SelectedMoment != null && EditingRestricted(SelectedMoment)) { return; }

            if (HasSelection)
            {
                if (EditingRestricted(SelectedMoment))
                {
                    NotifyBeforeEarliestEditTime(SelectedMoment.TimestampUtc, EarliestEditableTime);
                    return;
                }

                // Same pipeline, moving one row away from row 1; nothing happens on the last row.
                int row = RowForDutyCode(SelectedMoment.DutyStatus);
                if (row < DutyRows.Count)
                {
                    PreviewMoveStart(SelectedMoment.TimestampUtc);
                    PreviewMoveUpdateTime(SelectedMoment.TimestampUtc);
                    PreviewMoveUpdateRow(row + 1);
                    PreviewMoveFinish();
                }
            }
        }

        /// <summary>
        /// Shifts the selection by amount as one move; for example, 15 minutes moves a moment at
        /// 10:00 to 10:15. A zero amount re-applies nothing.
        /// </summary>
        public void MoveSelectionThroughTime(TimeSpan amount)
        {
            if (HasSelection)
            {
                if (EditingRestricted(SelectedMoment))
                {
                    NotifyBeforeEarliestEditTime(SelectedMoment.TimestampUtc, EarliestEditableTime);
                    return;
                }

                PreviewMoveStart (SelectedMoment.TimestampUtc);
                PreviewMoveUpdateTime(SelectedMoment.TimestampUtc.Add (amount));
                PreviewMoveFinish();
            }
        }
        #endregion

        /// <summary>
        /// Only logs counts; no state changes.
        /// </summary>
        public void ShowDebugInfo()
        {
            logger.Debug("Logbook", "CurrentGrid.SegmentCount: " + CurrentGrid.SegmentCount());
            logger.Debug("Logbook", "OriginalGrid.SegmentCount: " + OriginalGrid.SegmentCount());
            logger.Debug("Logbook", "History.unDeletedMoments.Count: " + history.Count);
            logger.Debug("Logbook", "History.currentMoments.Count: " + history.CurrentMomentsCount);
            logger.Debug("Logbook", "History.priorMoments.Count: " + history.PriorMomentsCount);
        }

        /// <summary>
        /// Clears the grids and stacks, replaces the timeline and trail, and resets the three
        /// commit watermarks to MinValue. Editing boundaries, modes, the rollback and preview
        /// marks, subscribers and DutyRows are kept.
        /// </summary>
        public void Reset()
        {
            CurrentGrid.Reset();

            OriginalGrid.Reset();
            OriginalGrid.DefaultVisibility = false;

            history = new DutyTimeline();

            usersRedoStack.Clear();
            usersUndoStack.Clear();

            SelectedMoments.Clear();

            Trail = new Trail();

            LatestRealTimeOfCommit = DateTime.MinValue;
            LatestGridTimeCommited = DateTime.MinValue;
            LatestGridTimeForCommitedTime = DateTime.MinValue;
        }

        #region Scrolling Support

        public DateTime EditableMinuteUtc
        {
            get
            {
                // Current minute with the seconds removed, or the next minute when the timeline is
                // driving at it. Example: at 14:37:45 this gives 14:37, or 14:38 while driving.
                DateTime now = CurrentTime.UtcNow.WithoutSeconds();
                if (History.IsDrivingAt(now))
                {
                    return now.AddMinutes(1);
                }
                return now;
            }
        }

        #endregion

        #region Implementation to drive form input type

        /// <summary>
        /// Invoked directly by the locked-range comparison; NotifyOfAlteredMoments returns early
        /// when this is null.
        /// </summary>
        public DutyMomentEditedEventHandler DutyMomentEdited { get; set; }

        #endregion

        #region if called from multiple places within gesture, track them

        /// <summary>
        /// Tags the events of one gesture so listeners can relate them; EndGesture sets it back to
        /// 0 only when it reports a selection change.
        /// </summary>
        int GestureUniqueCookie = 0;

        /// <summary>
        /// A new Random on each call supplies a non-negative value; every undo or redo step starts
        /// its own gesture through NotifyDataChangedForUndo.
        /// </summary>
        public void StartGesture()
        {
            var rand = new Random();
            GestureUniqueCookie = rand.Next();
        }

        public void EndGesture(string from)
        {
            // Raises AfterTimeSelectedChanged, carrying the first selected moment's time, once any
            // selection call has set selecting.
            if (selecting)
            {
                DateTime? timestampUtc = null;
                if (SelectedMoment != null)
                {
                    timestampUtc = SelectedMoment.TimestampUtc;
                }
                OnAfterTimeSelectedChanged(this, new LogbookTimelineSelectionChangeEventArgs(GestureUniqueCookie, timestampUtc));

                GestureUniqueCookie = 0;
            }
        }
        #endregion

        #region DataChanged stuff

        /// <summary>
        /// Holds PersistedButNotCommited between notifications; SetOne and the undo notifications
        /// set it for the AfterDataChanged that follows.
        /// </summary>
        DateTime LastCommittedTimestamp = DutyMoment.PersistedButNotCommited;

        #endregion

        #region whether to send atNow notification again
        public bool BeforeEarliestEditTimeAdded = false;
        #endregion
    }
}
