/*
 * Computes dates for a tree of scheduling activities linked by constraints, and levels work
 * resources by delaying activities that overload them. For the critical path, a forward pass sets
 * early dates and the project end, with cycle detection. A backward pass then sets late dates from
 * that end. A second forward pass runs when as-late-as-possible activities were met, and Schedule
 * writes times, slack and critical flags back. LevelResources first runs InitLeveling, then sweeps
 * a time cursor, adds leveling delay to one overloading activity at a time and recomputes early
 * dates only for invalidated activities, ending with a full critical path run and EndLeveling. The
 * hashtables are per-run caches keyed by activity or resource.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace ILOG.Views.Gantt.Data
{
    /// <summary>
    /// The scheduler computes the early start, early finish, 
    /// late start, late finish and slack for the activities of a
    /// ProjectSchedulingModel.
    /// </summary>
    internal sealed class Scheduler
    {
        /// <summary>
        /// Source of the root activities, start date, calendar, constraints and resources, and the
        /// target of SetEndDate and the OnLeveling progress callbacks.
        /// </summary>
        private ProjectSchedulingModel _model;

        // The calculated end of the project.
        public DateTime _projectEnd;
        /// <summary>
        /// True while ComputeEarlyStart recomputes only invalidated activities. In this mode cycle
        /// detection is off, non-invalidated activities keep their dates, and recomputed activities
        /// get their StartTime and EndTime written at once.
        /// </summary>
        private bool _partialEarlyStartComputation;
        // Table of computed activities
        private Hashtable _earlyStartComputed = new Hashtable();
        /// <summary>
        /// Memo set for the backward pass, cleared before and after each full pass so no marks
        /// carry over.
        /// </summary>
        private Hashtable _lateFinishComputed = new Hashtable();
        /// <summary>
        /// Activities on the current recursion path of a full forward pass; finding one here again
        /// means the constraint graph loops back on itself.
        /// </summary>
        private Hashtable _computed = new Hashtable();
        /// <summary>
        /// Per-activity cache of outgoing constraints, own ones first and then those inherited from
        /// ancestors. It is filled lazily and cleared only by Init and End, so constraint edits
        /// made in between are not seen.
        /// </summary>
        private Hashtable _fromConstraints = new Hashtable();
        /// <summary>
        /// Same cache as the outgoing one, for incoming constraints.
        /// </summary>
        private Hashtable _toConstraints = new Hashtable();
        /// <summary>
        /// Preorder index given to each activity by InitLeveling; the last tiebreak in
        /// LevelingComparer, so sorting stays deterministic.
        /// </summary>
        private Hashtable _activityIds = new Hashtable();
        /// <summary>
        /// Activities whose early dates must be recomputed after a leveling delay: the delayed
        /// activity, its transitive successors and the ancestors of all of them. ComputeEarlyStart
        /// removes each one as it is recomputed.
        /// </summary>
        private Hashtable _invalidatedActivities = new Hashtable();
        /// <summary>
        /// Transitive predecessors per activity, through incoming constraints and through child
        /// activities. A missing key means there are none, because empty arrays are never stored.
        /// </summary>
        private Hashtable _cumulatedPredecessors = new Hashtable();
        /// <summary>
        /// Visited marker for ComputePredecessors. It is needed because an activity with no
        /// predecessors leaves no entry in the predecessor table.
        /// </summary>
        private Hashtable _cumulatedPredComputed = new Hashtable();
        /// <summary>
        /// Transitive successors per activity, including its descendants. Every visited activity
        /// gets an array here, which may be empty.
        /// </summary>
        private Hashtable _cumulatedSuccessors = new Hashtable();
        // demands table (SchedulingActivity -> Hashtable(SchedulingResource -> float))
        private Hashtable _demands = new Hashtable();

        /// <summary>
        /// Creates a new scheduler.
        /// </summary>
        /// <param name="model">The Scheduling model</param>
        public Scheduler(ProjectSchedulingModel model)
        {
            // The scheduler only keeps the model reference; all computed state lives in the tables
            // above and in the activities themselves.
            this._model = model;
        }

        /// <summary>
        /// Model-wide calendar, used for slack. Leveling uses a resource's own calendar when it has
        /// one.
        /// </summary>
        private WorkCalendar Calendar
        {
            get { return _model.Calendar; }
        }

        /// <summary>
        /// Drops the cached constraint arrays and invalidation marks so that the next pass rereads
        /// each activity's constraints.
        /// </summary>
        internal void Init()
        {
            this._fromConstraints.Clear();
            this._toConstraints.Clear();
            this._invalidatedActivities.Clear();
        }

        /// <summary>
        /// Clears the same tables as Init, so no constraint arrays are held between scheduling
        /// sessions.
        /// </summary>
        internal void End()
        {
            this._fromConstraints.Clear();
            this._toConstraints.Clear();
            this._invalidatedActivities.Clear();
        }

        /// <summary>
        /// Computes the critical path of the model.
        /// This is the main method of the scheduler.
        /// </summary>
        public void ComputeCriticalPath(bool doAsLate)
        {
            // The first pass treats every activity by its early dates. It returns true when any
            // as-late-as-possible activity was seen, either directly or as a child or predecessor.
            bool rescheduleAsLate = this.ComputeEarlyStart(false);
            // Must follow the forward pass, because late finishes start from the _projectEnd that
            // pass computed.
            this.ComputeLateFinish();
            // The second forward pass can place successors and parents of as-late-as-possible
            // activities using late dates, which only exist now.
            if (rescheduleAsLate)
                this.ComputeEarlyStart(true);
            // Writes the computed dates into StartTime and EndTime, then slack; without this step
            // the activities' visible times do not change.
            this.Schedule();
        }

        /// <summary>
        /// Marks or clears an activity as being on the current recursion path.
        /// </summary>
        private void SetComputing(IActivity a, bool val)
        {
            if (val)
                _computed[a] = a;
            else
                _computed.Remove(a);
        }

        private bool IsComputing(IActivity a)
        {
            // The Hashtable indexer yields null for a missing key, so an activity never marked
            // compares unequal and reads as not computing.
            return _computed[a] == a;
        }

        private bool EarlyStartComputed(IActivity a)
        {
            return (_earlyStartComputed[a] != null);
        }

        private void SetEarlyStartComputed(IActivity a)
        {
            _earlyStartComputed[a] = a;
        }

        private bool LateFinishComputed(IActivity a)
        {
            return (_lateFinishComputed[a] != null);
        }

        private void SetLateFinishComputed(IActivity a)
        {
            _lateFinishComputed[a] = a;
        }

        /// <summary>
        /// Returns the activity's own outgoing constraints followed by those of every ancestor, so
        /// a link on a summary acts on each descendant. For example, a child with one constraint
        /// under a parent with two and a grandparent with none gets a three-element array, own
        /// constraint first. Results for the activity and its ancestors are cached.
        /// </summary>
        private SchedulingConstraint[] GetFromConstraints(IActivity a)
        {
            SchedulingConstraint[] result = (SchedulingConstraint[])this._fromConstraints[a];
            // The cached array itself is returned, so callers must treat it as read-only.
            if (result != null)
                return result;
            ICollection constraints = a.FromConstraints;
            ICollection all;
            if (a.Parent == null)
                all = constraints;
            else
            {
                SchedulingConstraint[] parentConstraints = GetFromConstraints(a.Parent);
                // When no ancestor has constraints, the activity's own collection is used directly
                // without building a combined array.
                if (parentConstraints.Length != 0)
                {
                    if (constraints.Count != 0)
                    {
                        SchedulingConstraint[] combined = new SchedulingConstraint[constraints.Count + parentConstraints.Length];
                        constraints.CopyTo(combined, 0);
                        parentConstraints.CopyTo(combined, constraints.Count);
                        all = combined;
                    }
                    else
                        all = parentConstraints;
                }
                else
                    all = constraints;
            }
            // The result is always a new array, so the cache never holds the model's collection or
            // an ancestor's cached array.
            result = new SchedulingConstraint[all.Count];
            all.CopyTo(result, 0);
            this._fromConstraints[a] = result;
            return result;
        }

        /// <summary>
        /// Mirror of GetFromConstraints for incoming constraints: own first, then inherited from
        /// each ancestor, cached per activity.
        /// </summary>
        private SchedulingConstraint[] GetToConstraints(IActivity a)
        {
            SchedulingConstraint[] result = (SchedulingConstraint[])this._toConstraints[a];
            if (result != null)
                return result;
            ICollection constraints = a.ToConstraints;
            ICollection all;
            if (a.Parent == null)
                all = constraints;
            else
            {
                SchedulingConstraint[] parentConstraints = GetToConstraints(a.Parent);
                if (parentConstraints.Length != 0)
                {
                    if (constraints.Count != 0)
                    {
                        SchedulingConstraint[] combined = new SchedulingConstraint[constraints.Count + parentConstraints.Length];
                        constraints.CopyTo(combined, 0);
                        parentConstraints.CopyTo(combined, constraints.Count);
                        all = combined;
                    }
                    else
                        all = parentConstraints;
                }
                else
                    all = constraints;
            }
            result = new SchedulingConstraint[all.Count];
            all.CopyTo(result, 0);
            this._toConstraints[a] = result;
            return result;
        }

        // Returns true if a second pass for as-late-as-possible activities is needed.
        private bool ComputeEarlyStart(bool secondPass)
        {
            // Accumulates whether any as-late-as-possible activity was met anywhere in the model.
            bool res = false;
            // Both tables are cleared before and again in finally, so a thrown cycle exception
            // leaves no stale marks for the next pass.
            _computed.Clear();
            _earlyStartComputed.Clear();
            try
            {
                // The project end starts at the model start date and is raised by each activity's
                // early finish.
                this._projectEnd = this._model.StartDate;
                IActivityCollection roots = _model.Activities;
                int n = roots.Count;
                for (int i = 0; i < n; ++i)
                {
                    // The recursive call comes before "|| res" so it is never short-circuited, and
                    // each root is always computed.
                    res = ComputeEarlyStart((SchedulingActivity)roots[i], secondPass) || res;
                }
                return res;
            }
            finally
            {
                _computed.Clear();
                _earlyStartComputed.Clear();
            }
        }

        /// <summary>
        /// Marks the activity and each ancestor, because a summary's dates are derived from its
        /// children.
        /// </summary>
        private void InvalidateEarlyStartRec(SchedulingActivity a)
        {
            for (; a != null; a = (SchedulingActivity)a.Parent)
            {
                _invalidatedActivities[a] = a;
            }
        }

        /// <summary>
        /// Invalidates the activity, every cumulated successor and all their ancestors. It needs
        /// _cumulatedSuccessors built by InitLeveling, since the successor array is read without a
        /// null check. A null activity is ignored.
        /// </summary>
        private void InvalidateEarlyStart(SchedulingActivity a)
        {
            if (a == null)
            {
                return;
            }
            InvalidateEarlyStartRec(a);
            SchedulingActivity[] sucessors = (SchedulingActivity[])_cumulatedSuccessors[a];
            int n = sucessors.Length;
            for (int i = 0; i < n; ++i)
            {
                InvalidateEarlyStartRec(sucessors[i]);
            }
        }

        /// <summary>
        /// Recomputes early dates after activity a was delayed while the leveling sweep is at time
        /// t. Only non-summary activities starting at or before t are recomputed here; the rest
        /// stay invalidated until LevelResources advances the cursor.
        /// </summary>
        private void ReComputeEarlyStart(SchedulingActivity a, DateTime t)
        {
            try
            {
                this._partialEarlyStartComputation = true;
                // Clears the memo so that activities already visited in an earlier partial pass
                // can be recomputed.
                _earlyStartComputed.Clear();
                InvalidateEarlyStart(a);
                // Takes a snapshot of the keys, because each ComputeEarlyStart call removes
                // entries from _invalidatedActivities during the loop.
                ArrayList invalidated = new ArrayList(_invalidatedActivities.Keys);
                int n = invalidated.Count;
                for (int i = 0; i < n; ++i)
                {
                    SchedulingActivity s = (SchedulingActivity)invalidated[i];
                    // Recompute early start for leaves
                    if (!s.IsSummary && s.StartTime <= t)
                    {
                        // The recursion reaches invalidated predecessors and children first. Any
                        // activity that is not invalidated is just marked done and keeps its
                        // stored dates.
                        ComputeEarlyStart(s, false);
                    }
                }
            }
            finally
            {
                _earlyStartComputed.Clear();
                this._partialEarlyStartComputation = false;
            }
        }

        /// <summary>
        /// Forward-pass step for one activity. A summary spans its children. A leaf starts from a
        /// bound set by its constraint type and is pushed later by each incoming constraint.
        /// Leveling delay, actual start and the constraint clamps are then applied. Returns true if
        /// an as-late-as-possible activity appears among the predecessors or children reached.
        /// </summary>
        private bool ComputeEarlyStart(SchedulingActivity a, bool asLateAsPossible)
        {
            if (this.EarlyStartComputed(a))
            {
                return false;
            }
            // In partial mode, an activity outside the invalidated set counts as done and its
            // stored early dates are reused.
            if (_partialEarlyStartComputation && _invalidatedActivities[a] == null)
            {
                SetEarlyStartComputed(a);
                return false;
            }
            bool rescheduleAsLate = false;
            if (!this._partialEarlyStartComputation)
            {
                // Only a full pass tracks the recursion path and raises on a cycle.
                if (IsComputing(a))
                    throw new BadConstraintPathException("Cyclic constraint path detected.");
                this.SetComputing(a, true);
            }
            // Sentinels: start at MaxValue and end at MinValue, so the first Min or Max comparison
            // replaces them. A summary with no children keeps both.
            DateTime earlyStart = DateTime.MaxValue;
            DateTime earlyEnd = DateTime.MinValue;
            if (a.IsSummary)
            {
                IActivityCollection children = a.ChildActivities;
                int n = children.Count;
                for (int i = 0; i < n; ++i)
                {
                    SchedulingActivity child = (SchedulingActivity)children[i];
                    rescheduleAsLate = this.ComputeEarlyStart(child, asLateAsPossible) || rescheduleAsLate;
                    // A child that is itself as-late-as-possible also requests the second pass,
                    // not only one found deeper down.
                    rescheduleAsLate = rescheduleAsLate || child.Constraint == ActivityConstraintType.AsLateAsPossible;
                    // In the second pass, as-late-as-possible children are placed at their late
                    // dates, so the summary spans those instead of their early dates.
                    if (asLateAsPossible && child.Constraint == ActivityConstraintType.AsLateAsPossible)
                    {
                        DateTime t = child.LateStart;
                        if (t < earlyStart)
                        {
                            earlyStart = t;
                        }
                        t = child.LateFinish;
                        if (t > earlyEnd)
                        {
                            earlyEnd = t;
                        }
                    }
                    else
                    {
                        // Other children contribute their leveled early start and early finish.
                        DateTime t = child.LeveledEarlyStart;
                        if (t < earlyStart)
                        {
                            earlyStart = t;
                        }
                        t = child.EarlyFinish;
                        if (t > earlyEnd)
                        {
                            earlyEnd = t;
                        }
                    }
                }
            }
            else
            {
                // Zero-duration activities are not moved to the next working time, so they may sit
                // exactly on a predecessor's finish even outside working hours.
                bool zeroDur = a.Duration.Ticks == 0;
                SchedulingConstraint[] constraints = this.GetToConstraints(a);
                int n = constraints.Length;
                switch (a.Constraint)
                {
                    case ActivityConstraintType.AsSoonAsPossible:
                    case ActivityConstraintType.AsLateAsPossible:
                        // Without incoming constraints the activity starts at the project start,
                        // moved to working time. With incoming constraints it starts at MinValue,
                        // so the latest constraint bound decides.
                        if (n == 0)
                        {
                            earlyStart = zeroDur ? _model.StartDate : a.NextWorkingTime(_model.StartDate);
                            earlyEnd = a.AddWorkDuration(earlyStart, a.Duration);
                        }
                        else
                        {
                            earlyStart = DateTime.MinValue;
                            earlyEnd = DateTime.MinValue;
                        }
                        break;
                    // These start from MinValue; their dates come from the incoming constraints
                    // below and from ApplyConstraintStart and ApplyConstraintEnd.
                    case ActivityConstraintType.FinishNoEarlierThan:
                    case ActivityConstraintType.StartNoEarlierThan:
                    case ActivityConstraintType.FinishOn:
                    case ActivityConstraintType.StartOn:
                        earlyStart = DateTime.MinValue;
                        earlyEnd = DateTime.MinValue;
                        break;
                    // No-later-than activities always take the project start as a lower bound,
                    // even when they have predecessors.
                    case ActivityConstraintType.FinishNoLaterThan:
                    case ActivityConstraintType.StartNoLaterThan:
                        earlyStart = zeroDur ? _model.StartDate : a.NextWorkingTime(_model.StartDate);
                        earlyEnd = a.AddWorkDuration(earlyStart, a.Duration);
                        break;
                }

                // Each incoming constraint can only move earlyStart and earlyEnd later, so the
                // result is the latest bound over all predecessors.
                for (int i = 0; i < n; ++i)
                {
                    SchedulingConstraint constraint = constraints[i];
                    SchedulingActivity pred = (SchedulingActivity)constraint.FromActivity;
                    ConstraintType type = constraint.Type;
                    // The predecessor is computed first so its dates are final before they are
                    // read; in a full pass this recursion is also where cycles are detected.
                    rescheduleAsLate = ComputeEarlyStart(pred, asLateAsPossible) || rescheduleAsLate;
                    bool predAsLate = pred.Constraint == ActivityConstraintType.AsLateAsPossible;
                    rescheduleAsLate = rescheduleAsLate || predAsLate;

                    // In the second pass, an as-late-as-possible predecessor binds through its
                    // late dates, because it will actually be placed there.
                    if (asLateAsPossible)
                    {
                        if (predAsLate)
                        {
                            switch (type)
                            {
                                case ConstraintType.EndToStart:
                                    DateTime end;
                                    // AddLag is skipped when the lag is zero, and the
                                    // predecessor's late finish is used as is.
                                    if (constraint.Lag != 0)
                                    { end = constraint.AddLag(pred.LateFinish); }
                                    else
                                    { end = pred.LateFinish; }
                                    // The start is moved to the next working time of a. The end is
                                    // then found by adding a's duration as working time, so the
                                    // computed end can run past calendar breaks.
                                    end = zeroDur ? end : a.NextWorkingTime(end);
                                    if (end > earlyStart)
                                    {
                                        earlyStart = end;
                                    }
                                    end = a.AddWorkDuration(end, a.Duration);
                                    if (end > earlyEnd)
                                    {
                                        earlyEnd = end;
                                    }
                                    break;
                                case ConstraintType.StartToStart:
                                    end = constraint.AddLag(pred.LateStart);
                                    end = zeroDur ? end : a.NextWorkingTime(end);
                                    if (end > earlyStart)
                                    {
                                        earlyStart = end;
                                    }
                                    end = a.AddWorkDuration(end, a.Duration);
                                    if (end > earlyEnd)
                                    {
                                        earlyEnd = end;
                                    }
                                    break;
                                // Finish-based links bind a's end directly. The start is derived
                                // by removing a's duration as working time from that end.
                                case ConstraintType.EndToEnd:
                                    end = constraint.AddLag(pred.LateFinish);
                                    earlyEnd = TimeUtil.Max(earlyEnd, end);
                                    earlyStart = TimeUtil.Max(earlyStart, a.RemoveWorkDuration(end, a.Duration));
                                    break;
                                case ConstraintType.StartToEnd:
                                    end = constraint.AddLag(pred.LateStart);
                                    earlyEnd = TimeUtil.Max(earlyEnd, end);
                                    earlyStart = TimeUtil.Max(earlyStart, a.RemoveWorkDuration(end, a.Duration));
                                    break;
                            }
                            // Skips the early-date handling below, which is only for predecessors
                            // that are not as-late-as-possible or for the first pass.
                            continue;
                        }
                    }
                    // Predecessor bounds from early dates: finish-to-start uses early finish,
                    // start-based links use the leveled early start, so a predecessor's leveling
                    // delay carries over to a.
                    switch (type)
                    {
                        case ConstraintType.EndToStart:
                            DateTime end2;
                            if (constraint.Lag != 0)
                            { end2 = constraint.AddLag(pred.EarlyFinish); }
                            else
                            { end2 = pred.EarlyFinish; }
                            end2 = zeroDur ? end2 : a.NextWorkingTime(end2);
                            if (end2 > earlyStart)
                            {
                                earlyStart = end2;
                            }
                            end2 = a.AddWorkDuration(end2, a.Duration);
                            if (end2 > earlyEnd)
                            {
                                earlyEnd = end2;
                            }
                            break;
                        case ConstraintType.StartToStart:
                            // Start-to-start moves a's start to the predecessor's leveled start
                            // plus lag, then adds a's duration for the end bound.
                            end2 = constraint.AddLag(pred.LeveledEarlyStart);
                            end2 = zeroDur ? end2 : a.NextWorkingTime(end2);
                            earlyStart = TimeUtil.Max(earlyStart, end2);
                            earlyEnd = TimeUtil.Max(earlyEnd, a.AddWorkDuration(end2, a.Duration));
                            break;
                        case ConstraintType.EndToEnd:
                            end2 = constraint.AddLag(pred.EarlyFinish);
                            earlyEnd = TimeUtil.Max(earlyEnd, end2);
                            earlyStart = TimeUtil.Max(earlyStart, a.RemoveWorkDuration(end2, a.Duration));
                            break;
                        // Start-to-finish binds a's end to the predecessor's leveled start plus
                        // lag and derives a's start backward from it.
                        case ConstraintType.StartToEnd:
                            end2 = constraint.AddLag(pred.LeveledEarlyStart);
                            earlyEnd = TimeUtil.Max(earlyEnd, end2);
                            earlyStart = TimeUtil.Max(earlyStart, a.RemoveWorkDuration(end2, a.Duration));
                            break;
                    }
                }
                // A started activity is pinned to its actual start, replacing any constraint bound
                // computed above; its end is the actual start plus duration.
                if (a.IsStarted)
                {
                    earlyStart = a.ActualStartTime;
                    earlyEnd = a.AddWorkDuration(earlyStart, a.Duration);
                }
                // The activity's own date constraint is applied last, after all predecessor
                // bounds.
                earlyStart = a.ApplyConstraintStart(earlyStart);
                earlyEnd = a.ApplyConstraintEnd(earlyEnd);
                // In partial mode, if the start moved later by inc, that much existing leveling
                // delay is used up so the shift is not counted twice. Example: delay 2h and start
                // moved 3h gives delay 0; start moved 1h leaves delay 1h.
                if (_partialEarlyStartComputation && earlyStart > a.EarlyStart)
                {
                    if (a.LevelingDelay != TimeSpan.Zero)
                    {
                        TimeSpan inc = (earlyStart - a.EarlyStart);
                        TimeSpan diff = a.LevelingDelay - inc;
                        if (diff.Ticks < 0)
                        {
                            a.LevelingDelay = TimeSpan.Zero;
                        }
                        else
                        {
                            a.LevelingDelay = diff;
                        }
                    }
                }
                // The end is extended to cover start plus leveling delay plus duration, then
                // clamped again by the end constraint.
                earlyEnd = TimeUtil.Max(earlyEnd, a.AddWorkDuration(earlyStart + a.LevelingDelay, a.Duration));
                earlyEnd = a.ApplyConstraintEnd(earlyEnd);
            }
            // A summary gets its children's earliest start and latest finish, with the second pass
            // using late dates for as-late-as-possible children.
            a.SetEarlyStart(earlyStart);
            a.SetEarlyFinish(earlyEnd);
            
            // The leveling sweep reads StartTime, so partial recomputation writes the early dates
            // into the activity at once and clears its invalidation mark.
            if (this._partialEarlyStartComputation)
            {
                ScheduleActivity(a, true);

                this._invalidatedActivities.Remove(a);
            }

            // The project end is the latest early finish seen, in partial passes as well as full
            // ones.
            this._projectEnd = TimeUtil.Max(this._projectEnd, a.EarlyFinish);
            this.SetEarlyStartComputed(a);
            if (!this._partialEarlyStartComputation)
            {
                this.SetComputing(a, false);
            }
            return rescheduleAsLate;
        }

        // Compute late finish
        private void ComputeLateFinish()
        {
            // Clears the memo here and again in finally, so each backward pass starts fresh.
            this._lateFinishComputed.Clear();
            try
            {
                IActivityCollection roots = _model.Activities;
                int n = roots.Count;
                for (int i = 0; i < n; ++i)
                {
                    this.ComputeLateFinish((SchedulingActivity)roots[i]);
                }
            }
            finally
            {
                this._lateFinishComputed.Clear();
            }
        }

        /// <summary>
        /// Backward-pass step. A summary spans its children's late dates. A leaf starts from the
        /// project end and is pulled earlier by each outgoing constraint, taking the minimum.
        /// Actual progress and the activity's own constraint are then applied. There is no cycle
        /// check here; in ComputeCriticalPath the forward pass has already raised on cycles.
        /// </summary>
        private void ComputeLateFinish(SchedulingActivity a)
        {
            if (this.LateFinishComputed(a))
                return;
            DateTime lateFinish = DateTime.MinValue;
            DateTime lateStart = DateTime.MaxValue;
            if (a.IsSummary)
            {
                lateFinish = DateTime.MinValue;
                lateStart = DateTime.MaxValue;
                IActivityCollection children = a.ChildActivities;
                int n = children.Count;
                for (int i = 0; i < n; ++i)
                {
                    SchedulingActivity child = (SchedulingActivity)children[i];
                    this.ComputeLateFinish(child);
                    lateFinish = TimeUtil.Max(child.LateFinish, lateFinish);
                    lateStart = TimeUtil.Min(child.LateStart, lateStart);
                }

            }
            else
            {
                SchedulingConstraint[] constraints = this.GetFromConstraints(a);
                int n = constraints.Length;
                bool zeroDur = (a.Duration == TimeSpan.Zero);
                // With multiple critical paths, an activity with no successors has its own early
                // finish as its late bound, so each chain end is critical. Otherwise every such
                // activity may float to the overall project end.
                DateTime projectEnd = (this._model.MultipleCriticalPath && n == 0) ? a.EarlyFinish : this._projectEnd;
                // Late start is the project end minus the duration as working time, except for
                // zero-duration activities.
                lateStart = zeroDur ? projectEnd : a.RemoveWorkDuration(projectEnd, a.Duration);
                lateFinish = projectEnd;

                for (int i = 0; i < n; ++i)
                {
                    SchedulingConstraint c = constraints[i];
                    SchedulingActivity suc = (SchedulingActivity)(c.ToActivity);
                    ConstraintType type = c.Type;
                    this.ComputeLateFinish(suc);
                    switch (type)
                    {
                        case ConstraintType.EndToStart:
                            // Finish-to-start: the successor's pre-level late start minus lag,
                            // moved back to a's previous working time, caps a's late finish. The
                            // late start follows by removing the duration.
                            DateTime tend2 = c.RemoveLag(suc.PreLevelLateStart);
                            tend2 = zeroDur ? tend2 : a.PreviousWorkingTime(tend2);
                            lateFinish = TimeUtil.Min(lateFinish, tend2);
                            lateStart = TimeUtil.Min(lateStart, a.RemoveWorkDuration(tend2, a.Duration));
                            break;
                        case ConstraintType.StartToStart:
                            // Start-to-start caps a's late start directly; the late finish is that
                            // start plus duration.
                            DateTime tend = c.RemoveLag(suc.PreLevelLateStart);
                            tend = zeroDur ? tend : a.PreviousWorkingTime(tend);
                            lateStart = TimeUtil.Min(lateStart, tend);
                            lateFinish = TimeUtil.Min(lateFinish, a.AddWorkDuration(tend, a.Duration));
                            break;
                        case ConstraintType.EndToEnd:
                            // Finish-to-finish caps the late finish with the successor's pre-level
                            // late finish minus lag, without moving it to working time.
                            DateTime tend3 = c.RemoveLag(suc.PreLevelLateFinish);
                            lateFinish = TimeUtil.Min(lateFinish, tend3);
                            lateStart = TimeUtil.Min(lateStart, a.RemoveWorkDuration(tend3, a.Duration));
                            break;
                        case ConstraintType.StartToEnd:
                            DateTime tend4 = c.RemoveLag(suc.PreLevelLateFinish);
                            tend4 = zeroDur ? tend4 : a.PreviousWorkingTime(tend4);
                            lateStart = TimeUtil.Min(lateStart, tend4);
                            lateFinish = TimeUtil.Min(lateFinish, a.AddWorkDuration(tend4, a.Duration));
                            break;
                    }
                }
                // A started activity cannot start later than it did. An as-late-as-possible one
                // also has its late finish tied to the actual start plus duration.
                if (a.IsStarted)
                {
                    lateStart = a.ActualStartTime;
                    if (a.Constraint == ActivityConstraintType.AsLateAsPossible)
                    {
                        lateFinish = a.AddWorkDuration(lateStart, a.Duration);
                    }
                }
                // A finished activity's late finish is its actual end.
                if (a.IsFinished)
                {
                    lateFinish = a.ActualEndTime;
                }
                lateStart = a.ApplyConstraintStart(lateStart);
                lateFinish = a.ApplyConstraintEnd(lateFinish);
            }
            // A summary with no children keeps the MinValue and MaxValue sentinels as late dates.
            a.SetLateFinish(lateFinish);
            a.SetLateStart(lateStart);
            this.SetLateFinishComputed(a);
        }



        /// <summary>
        /// Schedule the model using the early start, early finish, 
        /// late start, late finish, and slack for the activities.
        /// This step occurs after critical path has been computed.
        /// </summary>
        private void Schedule()
        {
            // The model end date comes from the forward pass, before any activity is rewritten.
            _model.SetEndDate(this._projectEnd);
            IActivityCollection roots = _model.Activities;
            int n = roots.Count;
            for (int i = 0; i < n; ++i)
            {
                this.Schedule((SchedulingActivity)roots[i]);
            }
        }

        /// <summary>
        /// Children are scheduled before their parent, and each activity's slack is computed right
        /// after its own times are set.
        /// </summary>
        private void Schedule(SchedulingActivity activity)
        {
            IActivityCollection children = activity.ChildActivities;
            int n = children.Count;
            for (int i = 0; i < n; ++i)
            {
                this.Schedule((SchedulingActivity)children[i]);
            }
            // As-late-as-possible activities take their late dates; all others take their leveled
            // early start and early finish.
            ScheduleActivity(activity,
                activity.Constraint != ActivityConstraintType.AsLateAsPossible);
            this.ComputeSlack(activity);
        }

        /// <summary>
        /// Sets Adjusting while the times are written and restores the earlier value in finally,
        /// even if a setter throws.
        /// </summary>
        private static void ScheduleActivity(SchedulingActivity activity, bool asSoon)
        {
            bool save = activity.Adjusting;
            activity.Adjusting = true;
            try
            {
                if (asSoon)
                {
                    activity.StartTime = activity.LeveledEarlyStart;
                    activity.EndTime = activity.EarlyFinish;
                }
                else
                {
                    activity.StartTime = activity.LateStart;
                    activity.EndTime = activity.LateFinish;
                }
            }
            finally
            {
                activity.Adjusting = save;
            }
        }

        /// <summary>
        /// Total slack is the working time between early and late dates on the model calendar. A
        /// started activity uses only the finish gap, and an as-late-as-possible activity gets
        /// zero. Example: early finish 10:00 and late finish 14:00 on the same working day gives
        /// 4h, taking the start gap instead if that is smaller.
        /// </summary>
        private void ComputeSlack(SchedulingActivity a)
        {
            if (a.Constraint == ActivityConstraintType.AsLateAsPossible)
            {
                a.SetTotalSlack(TimeSpan.Zero);
            }
            else
            {
                TimeSpan timeEarly = Calendar.WorkBetween(a.LeveledEarlyStart, a.LateStart);
                TimeSpan timeLate = Calendar.WorkBetween(a.EarlyFinish, a.LateFinish);

                if (a.IsStarted)
                {
                    a.SetTotalSlack(timeLate);
                }
                else
                {
                    a.SetTotalSlack(TimeUtil.Min(timeEarly, timeLate));
                }
            }
            // A fully complete activity is never flagged critical. Otherwise it is critical when
            // its total slack is at most the model threshold.
            if (a.WorkComplete == 1.0f)
                a.SetCritical(false);
            else
                a.SetCritical(a.TotalSlack <= _model.CriticalSlackThreshold);
            // Free slack starts at total slack, so it never exceeds it. Each outgoing constraint
            // can lower it to the working time between a's date plus lag and the successor's date.
            TimeSpan freeSlack = a.TotalSlack;
            SchedulingConstraint[] constraints = this.GetFromConstraints(a);
            int n = constraints.Length;
            for (int j = 0; j < n; ++j)
            {
                SchedulingConstraint c = constraints[j];
                SchedulingActivity to = (SchedulingActivity)(c.ToActivity);
                ConstraintType type = c.Type;

                switch (type)
                {
                    case ConstraintType.EndToStart:
                        freeSlack = TimeUtil.Min(freeSlack, Calendar.WorkBetween(c.AddLag(a.EarlyFinish), to.LeveledEarlyStart));
                        break;
                    case ConstraintType.StartToStart:
                        freeSlack = TimeUtil.Min(freeSlack, Calendar.WorkBetween(c.AddLag(a.EarlyStart), to.LeveledEarlyStart));
                        break;
                    case ConstraintType.EndToEnd:
                        freeSlack = TimeUtil.Min(freeSlack, Calendar.WorkBetween(c.AddLag(a.EarlyFinish), to.EarlyFinish));
                        break;
                    case ConstraintType.StartToEnd:
                        freeSlack = TimeUtil.Min(freeSlack, Calendar.WorkBetween(c.AddLag(a.LeveledEarlyStart), to.EarlyFinish));
                        break;
                }
            }
            a.SetFreeSlack(freeSlack);
        }

        /// <summary>
        /// Prepares leveling. It sets the model's leveling flag, numbers activities, saves
        /// pre-leveled times and builds the transitive successor and predecessor tables, which
        /// IsPredecessor and InvalidateEarlyStart read.
        /// </summary>
        private void InitLeveling()
        {
            this._model._leveling = true;
            this._activityIds.Clear();
            this._demands.Clear();
            int newId = 0;
            IActivityCollection roots = _model.Activities;
            int n = roots.Count;
            for (int i = 0; i < n; ++i)
            {
                this.InitLeveling((SchedulingActivity)roots[i], ref newId);
            }
            this.ComputeSucessors();
            this.ComputePredecessors();
        }

        /// <summary>
        /// Assigns preorder ids, parent before children. Example: root A with children B and C
        /// gives A=0, B=1, C=2, and the next root gets 3.
        /// </summary>
        private void InitLeveling(SchedulingActivity activity, ref int id)
        {
            this._activityIds[activity] = id;
            id++;
            // Leveling delays are reset only when the model asks for it; otherwise leveling builds
            // on delays already present.
            if (_model.ClearDelaysBeforeLeveling)
            {
                activity.LevelingDelay = TimeSpan.Zero;
            }
            // Saves the times as they were before leveling.
            activity.PreleveledStart = activity.StartTime;
            activity.PreleveledEnd = activity.EndTime;
            IActivityCollection children = activity.ChildActivities;
            int n = children.Count;
            for (int i = 0; i < n; ++i)
            {
                InitLeveling((SchedulingActivity)children[i], ref id);
            }
        }

        /// <summary>
        /// Clears all leveling tables and the model flag. The constraint caches are kept until End.
        /// </summary>
        private void EndLeveling()
        {
            this._activityIds.Clear();
            this._demands.Clear();
            this._cumulatedSuccessors.Clear();
            this._cumulatedPredecessors.Clear();
            this._invalidatedActivities.Clear();
            this._model._leveling = false;
        }

        /// <summary>
        /// Resets the leveling delay of every activity in the tree. It does not recompute any
        /// dates.
        /// </summary>
        public void ClearLeveling()
        {
            IActivityCollection roots = _model.Activities;
            int n = roots.Count;
            for (int i = 0; i < n; ++i)
            {
                ClearLeveling((SchedulingActivity)roots[i]);
            }
        }

        private static void ClearLeveling(IActivity activity)
        {
            ((SchedulingActivity)activity).LevelingDelay = TimeSpan.Zero;
            IActivityCollection children = activity.ChildActivities;
            int n = children.Count;
            for (int i = 0; i < n; ++i)
            {
                ClearLeveling(children[i]);
            }
        }

        /// <summary>
        /// True when at least one reservation of the activity is on a resource of type Work.
        /// </summary>
        static bool UseWorkResource(IActivity a)
        {
            foreach (IReservation r in a.Reservations)
            {
                if (((SchedulingResource)r.Resource).Type == ResourceType.Work)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Collects leaf, non-milestone activities with a work reservation, keyed by themselves so
        /// each appears once.
        /// </summary>
        private static void GetAllLevelingActivities(IActivity a, Hashtable result)
        {
            if (!a.IsSummary && !a.Milestone && UseWorkResource(a))
                result[a] = a;
            IActivityCollection children = a.ChildActivities;
            int n = children.Count;
            for (int i = 0; i < n; ++i)
            {
                GetAllLevelingActivities(children[i], result);
            }

        }

        private Hashtable GetAllLevelingActivities()
        {
            Hashtable result = new Hashtable();
            IActivityCollection roots = _model.Activities;
            int n = roots.Count;
            for (int i = 0; i < n; ++i)
            {
                GetAllLevelingActivities(roots[i], result);
            }
            return result;
        }

        /// <summary>
        /// Total units activity a reserves on one resource, summed over all its reservations to
        /// that resource and cached per activity and resource. Example: reservations of 0.5 and 1.0
        /// give 1.5. A zero total is cached too, because the boxed value is not null.
        /// </summary>
        private float GetDemand(SchedulingActivity a, SchedulingResource resource)
        {
            HybridDictionary table = this._demands[a] as HybridDictionary;
            if (table != null)
            {
                object o = table[resource];
                if (o != null)
                {
                    return (float)o;
                }
            }
            float result = 0;
            foreach (IReservation r in a.Reservations)
            {
                if (object.ReferenceEquals(r.Resource, resource))
                {
                    result += r.Units;
                }
            }
            if (table == null)
            {
                table = new HybridDictionary();
                this._demands[a] = table;
            }
            table[resource] = result;
            return result;
        }

        static bool UseResource(IActivity a, IResource res)
        {
            foreach (IReservation r in a.Reservations)
            {
                if (object.ReferenceEquals(r.Resource, res))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True when some transitive predecessor of a is a leveling activity that starts after t.
        /// Such an activity is placed last in the leveling order and is not dropped from the sweep.
        /// </summary>
        private bool HasNonLeveledPred(SchedulingActivity a, DateTime t, Hashtable levelingActivities)
        {
            SchedulingActivity[] preds = (SchedulingActivity[])this._cumulatedPredecessors[a];
            if (preds != null)
            {
                int n = preds.Length;
                for (int i = 0; i < n; ++i)
                {
                    SchedulingActivity pred = preds[i];
                    if (pred.StartTime > t && levelingActivities[pred] != null)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Demand above the resource's MaxUnits cannot be met by delaying the activity, since it
        /// overloads the resource alone.
        /// </summary>
        public bool UseMoreThanMax(SchedulingActivity a, SchedulingResource resource)
        {
            return this.GetDemand(a, resource) > resource.MaxUnits;
        }

        /// <summary>
        /// True if the activity overloads any of the resources it reserves.
        /// </summary>
        public bool UseMoreThanMax(SchedulingActivity a)
        {
            foreach (SchedulingReservation r in a.Reservations)
            {
                if (UseMoreThanMax(a, r.Resource as SchedulingResource))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// An activity can be delayed at time t only if CanDelay allows it and no no-later-than
        /// deadline has been reached. A finish deadline becomes a latest start by removing the
        /// duration, unless the duration is zero.
        /// </summary>
        private static bool CanLevel(SchedulingActivity a, DateTime t)
        {
            if (!a.CanDelay())
            {
                return false;
            }
            switch (a.Constraint)
            {
                case ActivityConstraintType.FinishNoLaterThan:
                    DateTime consDate = a.Duration.Ticks == 0 ? a.ConstraintDate :
                        a.RemoveWorkDuration(a.ConstraintDate, a.Duration);
                    return consDate > t;
                case ActivityConstraintType.StartNoLaterThan:
                    return a.ConstraintDate > t;
            }
            return true;
        }

        /// <summary>
        /// Work resources that have reservations, gathered depth-first through the resource tree,
        /// parent before children.
        /// </summary>
        private SchedulingResource[] GetWorkResources()
        {
            List<SchedulingResource> all = new List<SchedulingResource>();
            foreach (SchedulingResource res in this._model.Resources)
            {
                GetWorkResources(res, all);
            }
            return all.ToArray();
        }

        private static void GetWorkResources(SchedulingResource resource, List<SchedulingResource> list)
        {
            if (resource.Type == ResourceType.Work && resource.Reservations.Count > 0)
                list.Add(resource);
            foreach (SchedulingResource child in resource.ChildResources)
            {
                GetWorkResources(child, list);
            }
        }

        /// <summary>
        /// Levels the ressources.
        /// </summary>
        public void LevelResources()
        {
            // Leveling sweeps a time cursor t over activity starts. At each t, for each resource,
            // it sums the demand of activities running at t. On overload it orders them by
            // priority and delays the lowest-ranked one to the earliest end among those that fit,
            // then recomputes affected early dates. This repeats until the demand fits or nothing
            // can be delayed, and t then moves to the next start.
            bool pending = false;
            this._invalidatedActivities.Clear();
            InitLeveling();
            SchedulingResource[] resources = this.GetWorkResources();
            Hashtable levelingActivitiesTable = this.GetAllLevelingActivities();
            ArrayList levelingActivities = new ArrayList(levelingActivitiesTable.Keys);
            int nbLevelingActivities = levelingActivities.Count;
            int nbResources = resources.Length;
            int total = nbLevelingActivities;
            // With no leveling activity or no work resource it ends at once, without recomputing
            // the critical path.
            if (total == 0 || nbResources == 0)
            {
                EndLeveling();
                return;
            }

            IComparer comparer = new Scheduler.StartTimeComparer();
            Scheduler.LevelingComparer comp = new Scheduler.LevelingComparer(this);
            ArrayList actOnHold = new ArrayList();
            ArrayList acsBegin = new ArrayList();
            ArrayList constrainedInvalidate = new ArrayList();
            bool hasPartiallyComputed = false;
            bool interrupt = false;
            // Time at which leveling stopped, passed to the model's OnLeveling callback.
            DateTime interruptTime = ProjectSchedulingModel.DateUnknown;
            // Constraint-aware ordering of the overloaded set is only needed when the model has
            // constraints.
            bool hasConstraints = this._model.Constraints.Count > 0;

            // The list must stay sorted by start time; the scans below stop at the first activity
            // starting after t.
            levelingActivities.Sort(comparer); // sort to start time order
            DateTime t = ((IActivity)levelingActivities[0]).StartTime;
            do
            {
                bool hasTasksToLevel = true;
                for (int r = 0; r < nbResources; ++r)
                {
                    SchedulingResource resource = resources[r];
                    comp.resource = resource;
                    float nbUnits = resource.MaxUnits;
                    hasTasksToLevel = true;
                    // The same resource is checked again at the same t after each delay, until its
                    // demand fits or leveling is interrupted.
                    while (hasTasksToLevel && !interrupt)
                    {
                        hasTasksToLevel = false;
                        actOnHold.Clear();
                        float totalDemand = 0;
                        // Collects activities running at t (start <= t < end) that use this
                        // resource, and sums their demand.
                        for (int k = 0; k < nbLevelingActivities; ++k)
                        {
                            SchedulingActivity la = (SchedulingActivity)
                                levelingActivities[k];
                            DateTime start = la.StartTime;
                            if (start > t)
                            {
                                break;
                            }
                            if (t >= start && t < la.EndTime)
                            {
                                float demand = this.GetDemand(la, resource);
                                if (demand != 0)
                                {
                                    actOnHold.Add(la);
                                    totalDemand += demand;
                                }
                            }
                        }
                        if (totalDemand > nbUnits)
                        {
                            hasTasksToLevel = true;
                            // Orders by earlier start, earlier late start, smaller total slack,
                            // shorter duration, smaller demand, higher priority, then lower
                            // preorder id.
                            actOnHold.Sort(comp);
                            acsBegin.Clear();
                            if (!hasConstraints)
                            {
                                acsBegin.AddRange(actOnHold);
                            }
                            else // insert a pred before
                            {
                                // Each activity is inserted just before the earliest-placed
                                // activity it precedes, or at the end, so predecessors come before
                                // their successors.
                                int nl = 0;
                                for (int k = 0, count = actOnHold.Count; k < count; ++k)
                                {
                                    IActivity a = (IActivity)actOnHold[k];
                                    int j = nl;
                                    for (int i = nl - 1; i >= 0; --i)
                                    {
                                        IActivity b = (IActivity)acsBegin[i];
                                        if (IsPredecessor(a, b))
                                        {
                                            j = i;
                                        }
                                    }
                                    acsBegin.Insert(j, a);
                                    ++nl;
                                }
                            }
                            // Regroups into started activities first, then ones that cannot be
                            // delayed, then delayable ones, then those still waiting on a later
                            // leveling predecessor. Within each group the earlier order is kept.
                            actOnHold.Clear();
                            int progresses = 0;
                            int no_constraints = 0;
                            int sp = 0;
                            for (int k = 0, count = acsBegin.Count; k < count; ++k)
                            {
                                SchedulingActivity a = (SchedulingActivity)
                                    acsBegin[k];
                                if (a.IsStarted)
                                {
                                    actOnHold.Insert(sp++, a);
                                    ++no_constraints; ++progresses;
                                }
                                else
                                {
                                    if (!CanLevel(a, t))
                                    {
                                        ++progresses;
                                        actOnHold.Insert(no_constraints++, a);
                                    }
                                    else
                                    {
                                        bool hasPred = this.HasNonLeveledPred(a, t, levelingActivitiesTable);
                                        if (hasPred)
                                            actOnHold.Add(a);
                                        else
                                            actOnHold.Insert(progresses++, a);
                                    }
                                }
                            }
                            // Adds demands in order until one no longer fits; index is that
                            // position. If the first activity that does not fit is unstarted and
                            // either cannot be delayed or overloads the resource alone, leveling
                            // stops and the model decides through OnLeveling whether to continue.
                            int index = 0;
                            totalDemand = 0;
                            for (int k = 0, count = actOnHold.Count; k < count; ++k)
                            {
                                SchedulingActivity a = (SchedulingActivity)actOnHold[k];
                                float demand = this.GetDemand(a, resource);
                                float mm = totalDemand + demand;
                                if (mm > nbUnits)
                                {
                                    if (!a.IsStarted)
                                    {
                                        if (!CanLevel(a, t) || this.UseMoreThanMax(a, resource))
                                        {
                                            interrupt = true;
                                            interruptTime = t;
                                            // Progress is the share of activities dropped from the
                                            // sweep. Example: 10 in total with 4 left reports 0.6.
                                            pending = this._model.OnLeveling((float)(total - nbLevelingActivities) / total, interrupt, interruptTime, resource);
                                        }
                                    }
                                    index = k;
                                    break;
                                }
                                totalDemand += demand;
                            }
                            if (!interrupt)
                            {
                                // The candidate to delay is the last-ranked activity. If even that
                                // one has started, nothing can be moved, so leveling stops but
                                // continues past this point.
                                SchedulingActivity most = (SchedulingActivity)actOnHold[actOnHold.Count - 1];
                                if (most.IsStarted)
                                {
                                    interrupt = true;
                                    pending = true;
                                }
                            }
                            if (!interrupt)
                            {
                                SchedulingActivity most = (SchedulingActivity)actOnHold[actOnHold.Count - 1];
                                DateTime m = DateTime.MaxValue;
                                IActivity mostThis = null;
                                // Among the activities before index, finds the one ending
                                // earliest. An activity is skipped when it is a delayable
                                // successor of the candidate, since delaying the candidate would
                                // move it too.
                                for (int k = 0; k < index; ++k)
                                {
                                    SchedulingActivity b = (SchedulingActivity)actOnHold[k];
                                    if (!object.ReferenceEquals(b, most))
                                    {
                                        if (!(IsPredecessor(most, b) && CanLevel(b, t)))
                                        {
                                            DateTime bEnd = b.EndTime;
                                            if (bEnd < m)
                                            { m = bEnd; mostThis = b; }
                                        }
                                    }
                                }
                                // When no activity qualifies, no end can free capacity, and the
                                // sweep stops at this point but continues.
                                if (mostThis == null)
                                {
                                    interrupt = true;
                                    pending = true;
                                }
                                if (!interrupt)
                                {
                                    // The new start is moved to working time using the resource's
                                    // calendar when set, otherwise the model's.
                                    if (resource.Calendar != null)
                                        m = resource.Calendar.NextWorkingTime(m);
                                    else
                                        m = this._model.Calendar.NextWorkingTime(m);
                                    // The delay is the gap from the candidate's current start to
                                    // the earliest qualifying end. Example: start 09:00 and end
                                    // 11:00 add 2h, if 11:00 is working time.
                                    TimeSpan delta = m - most.StartTime;
                                    most.LevelingDelay += delta;
                                    // Recomputes the candidate and its dependents starting at or
                                    // before t, then re-sorts because start times have changed.
                                    this.ReComputeEarlyStart(most, t);
                                    levelingActivities.Sort(comparer);
                                }
                            }
                        }
                    }
                }
                // Runs after every resource has been handled at t, unless leveling stopped without
                // the model asking to continue.
                if (!interrupt || pending)
                {
                    hasPartiallyComputed = false;
                    // Finds the earliest start after t among activities not waiting for
                    // recomputation; the sorted order allows stopping once a start reaches that
                    // bound.
                    DateTime first = DateTime.MaxValue;
                    for (int k = 0; k < nbLevelingActivities; ++k)
                    {
                        SchedulingActivity act = (SchedulingActivity)
                            levelingActivities[k];
                        DateTime dt = act.StartTime;
                        if (this._invalidatedActivities[act] == null)
                        {
                            if (dt >= first)
                            {
                                break;
                            }
                            if (dt > t && dt < first)
                            {
                                hasPartiallyComputed = true;
                                first = dt;
                            }
                        }
                    }
                    // Recomputes invalidated leaves starting no later than that bound. A
                    // recomputed one may now start sooner than the bound, and its start then
                    // becomes the new bound.
                    this._partialEarlyStartComputation = true;
                    _earlyStartComputed.Clear();
                    constrainedInvalidate.Clear();
                    constrainedInvalidate.AddRange(this._invalidatedActivities.Keys);
                    foreach (SchedulingActivity s in constrainedInvalidate)
                    {
                        if (!s.IsSummary && s.StartTime <= first)
                        {
                            ComputeEarlyStart(s, false);
                            if (s.StartTime > t && s.StartTime < first)
                            {
                                hasPartiallyComputed = true;
                                first = s.StartTime;
                            }
                        }
                    }
                    _earlyStartComputed.Clear();
                    this._partialEarlyStartComputation = false;
                    // Start times moved, so the list is re-sorted and the next start is searched
                    // again from scratch.
                    levelingActivities.Sort(comparer);
                    hasPartiallyComputed = false;
                    first = DateTime.MaxValue;
                    for (int k = 0; k < nbLevelingActivities; ++k)
                    {
                        SchedulingActivity act = (SchedulingActivity)
                            levelingActivities[k];
                        DateTime dt = act.StartTime;
                        if (this._invalidatedActivities[act] == null)
                        {
                            if (dt >= first)
                            {
                                break;
                            }
                            if (dt > t && dt < first)
                            {
                                hasPartiallyComputed = true;
                                first = dt;
                            }
                        }
                    }
                    // The cursor jumps to the next start. If none is found it becomes MaxValue and
                    // hasPartiallyComputed stays false, which ends the loop.
                    t = first;
                    // Activities that have ended by the new cursor and have no later leveling
                    // predecessor are dropped from the scan. The list is cloned because it is
                    // changed during enumeration.
                    if (hasPartiallyComputed)
                    {
                        foreach (SchedulingActivity act in (ArrayList)
                            levelingActivities.Clone())
                        {
                            if (act.StartTime > first)
                            {
                                break;
                            }
                            if (act.EndTime <= first)
                            {
                                if (!this.HasNonLeveledPred(act, first, levelingActivitiesTable))
                                    levelingActivities.Remove(act);
                            }
                        }
                        nbLevelingActivities = levelingActivities.Count;
                    }
                    // The model asked to continue, so the stop is cleared and the sweep goes on
                    // past this conflict.
                    if (pending)
                        interrupt = false;
                    this._model.OnLeveling(
                            (float)(total - nbLevelingActivities) / total);
                }
            } while (!interrupt && (hasPartiallyComputed &&
                nbLevelingActivities > 1));
            // The leveling flag is cleared before the final full pass, which recomputes every date
            // with the new leveling delays.
            this._model._leveling = false;
            this.ComputeCriticalPath(true);
            // Reports completion, then clears the leveling tables.
            this._model.OnLeveling(1);
            this.EndLeveling();
        }

        /// <summary>
        /// Collects a's descendants and everything reachable through outgoing constraints, own or
        /// inherited, and includes the successors of those as well, memoized per activity. There is
        /// no in-progress marker, so this ends only on an acyclic constraint graph.
        /// </summary>
        private void ComputeSucessors(IActivity a)
        {
            if (_cumulatedSuccessors[a] == null)
            {
                List<SchedulingActivity> all = new List<SchedulingActivity>();
                IActivityCollection children = a.ChildActivities;
                int n = children.Count;
                for (int i = 0; i < n; ++i)
                {
                    SchedulingActivity child = (SchedulingActivity)children[i];
                    this.ComputeSucessors(child);
                    // List.Contains keeps each activity once, at the cost of a linear scan per
                    // insertion.
                    if (!all.Contains(child))
                    {
                        all.Add(child);
                    }
                    SchedulingActivity[] sucs =
                        (SchedulingActivity[])_cumulatedSuccessors[child];
                    // The child's array is always present here, because the recursive call above
                    // stores one for every visited activity.
                    int n2 = sucs.Length;
                    for (int j = 0; j < n2; ++j)
                    {
                        SchedulingActivity suc = sucs[j];
                        if (!all.Contains(suc))
                        {
                            all.Add(suc);
                        }
                    }
                }
                SchedulingConstraint[] succconstraints = this.GetFromConstraints(a);
                int m = succconstraints.Length;
                for (int i = 0; i < m; ++i)
                {
                    SchedulingActivity s = (SchedulingActivity)succconstraints[i].ToActivity;
                    this.ComputeSucessors(s);
                    if (!all.Contains(s))
                    {
                        all.Add(s);
                    }
                    SchedulingActivity[] sucs = (SchedulingActivity[])_cumulatedSuccessors[s];
                    int n2 = sucs.Length;
                    for (int j = 0; j < n2; ++j)
                    {
                        SchedulingActivity suc = sucs[j];
                        if (!all.Contains(suc))
                        {
                            all.Add(suc);
                        }
                    }
                }
                _cumulatedSuccessors[a] = all.ToArray();
            }
        }

        private void ComputeSucessors()
        {
            _cumulatedSuccessors.Clear();
            IActivityCollection roots = _model.Activities;
            int n = roots.Count;
            for (int i = 0; i < n; ++i)
            {
                this.ComputeSucessors(roots[i]);
            }
        }

        /// <summary>
        /// Mirror of ComputeSucessors for predecessors: descendants plus everything reachable
        /// backward through incoming constraints, own or inherited.
        /// </summary>
        private void ComputePredecessors(IActivity a)
        {
            if (_cumulatedPredComputed[a] == null)
            {
                List<SchedulingActivity> all = new List<SchedulingActivity>();
                IActivityCollection children = a.ChildActivities;
                int n = children.Count;
                for (int i = 0; i < n; ++i)
                {
                    SchedulingActivity child = (SchedulingActivity)children[i];
                    ComputePredecessors(child);
                    if (!all.Contains(child))
                    {
                        all.Add(child);
                    }
                    SchedulingActivity[] preds = (SchedulingActivity[])_cumulatedPredecessors[child];
                    // The lookup can be null because activities with no predecessors store no
                    // array.
                    if(preds!=null)
                    {
                        foreach (SchedulingActivity pred in preds)
                        {
                            if (!all.Contains(pred))
                            {
                                all.Add(pred);
                            }
                        }
                    }
                }
                SchedulingConstraint[] predconstraints = this.GetToConstraints(a);
                int m = predconstraints.Length;
                for (int i = 0; i < m; ++i)
                {
                    SchedulingActivity pred = (SchedulingActivity)predconstraints[i].FromActivity;
                    ComputePredecessors(pred);
                    if (!all.Contains(pred))
                    {
                        all.Add(pred);
                    }
                    SchedulingActivity[] preds = (SchedulingActivity[])_cumulatedPredecessors[pred];
                    if(preds!=null)
                    {
                        foreach (SchedulingActivity p in preds)
                        {
                            if (!all.Contains(p))
                            {
                                all.Add(p);
                            }
                        }
                    }
                }
                // The visited mark is set even when nothing was found, so empty activities are not
                // recomputed.
                this._cumulatedPredComputed[a] = a;
                if (all.Count != 0)
                    _cumulatedPredecessors[a] = all.ToArray();
            }
        }

        private void ComputePredecessors()
        {
            _cumulatedPredecessors.Clear();
            _cumulatedPredComputed.Clear();
            foreach (IActivity a in _model.Activities)
            {
                ComputePredecessors(a);
            }
            // The marks are only needed during construction; IsPredecessor reads
            // _cumulatedPredecessors alone.
            this._cumulatedPredComputed.Clear();
        }

        /// <summary>
        /// True when a is among b's cumulated predecessors, which also includes b's descendants.
        /// Note the argument order: the predecessor comes first.
        /// </summary>
        public bool IsPredecessor(IActivity a, IActivity b)
        {
            SchedulingActivity[] preds =
                (SchedulingActivity[])_cumulatedPredecessors[b];
            if (preds == null)
            { return false; }
            int n = preds.Length;
            for (int i = 0; i < n; ++i)
            {
                if (object.ReferenceEquals(preds[i], a))
                { return true; }
            }
            return false;
        }

        #region Comparer
        /// <summary>
        /// A comparer which sorts the activities by start times.
        /// </summary>
        class StartTimeComparer : IComparer
        {
            /// <summary>
            /// Orders activities by current StartTime only; equal starts compare as equal.
            /// </summary>
            public int Compare(object a, object b)
            {
                return DateTime.Compare(((SchedulingActivity)a).StartTime,
                    ((SchedulingActivity)b).StartTime);
            }
        }


        /// <summary>
        /// A general purpose comparer for some attributes of leveling 
        /// activities: start, late start & priority.
        /// </summary>
        private class LevelingComparer : IComparer
        {
            /// <summary>
            /// Owning scheduler, used for demand lookup and preorder ids.
            /// </summary>
            private Scheduler scheduler;

            /// <summary>
            /// Resource whose demand is used as a tiebreak; LevelResources sets it before sorting
            /// for each resource.
            /// </summary>
            internal SchedulingResource resource;

            public LevelingComparer(Scheduler scheduler)
            {
                this.scheduler = scheduler;
            }

            /// <summary>
            /// Ranks activities for keeping their slot, first rank first. The preorder ids from
            /// InitLeveling must exist, since the final step casts them to int. Example: with all
            /// else equal, priority 500 sorts before priority 300.
            /// </summary>
            public int Compare(object x, object y)
            {
                SchedulingActivity a = (SchedulingActivity)x;
                SchedulingActivity b = (SchedulingActivity)y;
                if (object.ReferenceEquals(a, b))
                    return 0;
                if (a.StartTime != b.StartTime)
                {
                    return a.StartTime.CompareTo(b.StartTime);
                }
                if (a.LateStart != b.LateStart)
                {
                    return a.LateStart.CompareTo(b.LateStart);
                }
                TimeSpan aSlack = a.TotalSlack;
                TimeSpan bSlack = b.TotalSlack;
                if (aSlack != bSlack)
                {
                    return aSlack.CompareTo(bSlack);
                }
                if (a.Duration != b.Duration)
                {
                    return a.Duration.CompareTo(b.Duration);
                }
                float aDemand = this.scheduler.GetDemand(a, resource);
                float bDemand = this.scheduler.GetDemand(b, resource);
                if (aDemand != bDemand)
                {
                    return aDemand.CompareTo(bDemand);
                }
                if (a.Priority != b.Priority)
                {
                    // Negated so that a higher priority sorts first.
                    return -a.Priority.CompareTo(b.Priority);
                }
                // Preorder ids are unique, so two distinct activities never compare equal.
                return ((int)this.scheduler._activityIds[a]).CompareTo((int)this.scheduler._activityIds[b]);
            }
        }
        #endregion
    }
}
