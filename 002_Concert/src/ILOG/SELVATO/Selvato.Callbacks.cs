using ILOG.Concert;
using System;

namespace ILOG.SELVATO {
    /// <summary>
    /// Solver for LP and MIP problems using the commercial ILOG SELVATO Simplex,
    /// mixed integer programming or barrier optimizer. 
    /// </summary>
    /// <remarks>
    /// To use this type you must have the commercial ILOG SELVATO software
    /// installed on your computer.
    /// </remarks>
    public partial class Selvato : SelvatoModeler, System.IDisposable {
        #region Nested Classes

        /// <summary>
        /// Nested class that holds information about the way SELVATO searches a variable's subtrees
        /// during branch and bound.
        /// </summary>
        /// <remarks>
        /// <para>
        /// The search controlling strategies that SELVATO recognizes are called
        /// <em>priorities</em> and <em>directions</em>.  This section describes
        /// directions.  To learn about priorities see the method
        /// <see cref="Callback.MIPInfoCallback.GetPriority(INumVar)"/>.
        /// </para>
        /// <para>
        /// When branching on a variable, SELVATO selects either the "up" or "down"
        /// branch first.  That is, SELVATO imposes either the constraint 
        /// x&gt;=<em>ceil(b)</em>, where <em>x</em> is the integer variable on which
        /// we are branching, followed by the constraint
        /// x&lt;=<em>floor(b)</em>, or it imposes 
        /// x&lt;=<em>floor(b)</em> first and then x&gt;=<em>ceil(b)</em>; each time,
        /// <em>b</em> is the particular value of the integer variable selected
        /// for branching.  SELVATO internally stores the direction it has selected
        /// or resolves the issue dynamically with its <em>up</em> and <em>down</em>
        /// pseudo-cost estimator; these possibilities are represented by the
        /// instances <code>Direction.Up</code>,
        /// <code>Direction.Down</code> and <code>Direction.Global</code>,
        /// respectively.
        /// </para>
        /// </remarks>
        public abstract partial class BranchDirection {
            /// <summary>
            /// Constant variable for branching up.
            /// </summary>
            public static readonly BranchDirection Up = new _Up();

            /// <summary>
            /// Constant variable for branching down.
            /// </summary>
            public static readonly BranchDirection Down = new _Down();

            /// <summary>
            /// Constant variable for using global branch direction.
            /// </summary>
            public static readonly BranchDirection Global = new _Global();

            /// <summary>
            /// Static initializers run in textual order, so this array has to stay below Up, Down
            /// and Global. Moved above them, it would capture three nulls. The order follows
            /// GetValue: Down is -1, Global is 0 and Up is 1. The entry at GetValue() + 1 is
            /// therefore the matching instance; for example, Up gives 1 + 1 = 2. Reordering the
            /// list or changing one of the values breaks that pairing.
            /// </summary>
            internal static BranchDirection[] map = { Down, Global, Up };

            private class _Up : BranchDirection {
                internal override int GetValue() {
                    return 1;
                }
                public override String ToString() {
                    return "Up";
                }
            }

            private class _Down : BranchDirection {
                internal override int GetValue() {
                    return -1;
                }
                public override String ToString() {
                    return "Down";
                }
            }

            private class _Global : BranchDirection {
                internal override int GetValue() {
                    return 0;
                }
                public override String ToString() {
                    return "Global";
                }
            }
        } // BranchDirection

        /// <summary>
        /// Callback object for use with Selvato solve calls.
        /// </summary>
        /// <remarks>
        /// <para>
        /// A user-defined callback allows an application to both monitor and
        /// interact
        /// with a callable-library optimization as it proceeds.
        /// </para>
        /// <para>
        /// <see cref="Main"/> is the <em>callback function proper</em>.
        /// <see cref="Main"/> is a virtual function that does nothing a priori.  The user
        /// overrides
        /// it to do more interesting things, such as termination or information retrieval.
        /// <see cref="Main"/> is the routine that is called
        /// during the course of an optimization.
        /// </para>
        /// <para>
        /// Callbacks are instances of subclasses of either <see cref="MIPCallback"/> or <see cref="ContinuousCallback"/>.
        /// </para>
        /// <para>
        /// With callbacks you can collect information about an ongoing optimization.
        /// For example, it is possible to find out how many nodes have been
        /// explored, or to ascertain the value of a variable at a given node.
        /// You can search the tree by looking at or changing node data in a
        /// <see cref="Callback.MIPCallback"/>.
        /// You can monitor and change a previously user-installed heuristic's
        /// actions with an <see cref="Callback.IncumbentCallback"/>.
        /// You can instruct Selvato
        /// to use a heuristic of your own
        /// after branching in a <see cref="Callback.ControlCallback"/>.
        /// You can guide Selvato in its control of
        /// the tree by specifying which node and variable to branch upon in a
        /// solution control callback.
        /// You can monitor the progress of an optimization with information callbacks.
        /// </para>
        /// </remarks>
        public abstract class Callback : Cloneable {
            /// <summary>
            /// Only subclass constructors set this field, never Callback itself, so it is null
            /// until one of them runs. Base constructors run first, so along a chain such as
            /// MIPInfoCallback, MIPCallback, IncumbentCallback each level replaces the wrapper set
            /// by the level before it. The wrapper of the most derived class is the one that stays.
            /// Methods cast the field to the wrapper type they expect, and a wrapper of any other
            /// type makes that cast throw InvalidCastException.
            /// </summary>
            internal CpxCallback cb;

            /// <summary>
            /// Main optimization callback function.
            /// </summary>
            /// <remarks>
            /// <see cref="Main"/> is the <em>callback function proper</em>.
            /// <see cref="Main"/> is a virtual function that does nothing a priori.  The user
            /// overrides
            /// it to do more interesting things, such as termination or information retrieval.
            /// <see cref="Main"/> is the routine that is called
            /// during the course of an optimization.
            /// This routine is not intended to be called directly.
            /// </remarks>
            public abstract void Main();

            /// <summary>
            /// The constructor is internal, so code outside this assembly cannot derive from
            /// Callback directly. It must derive from one of the subclasses whose constructors are
            /// protected internal.
            /// </summary>
            internal Callback() {
            }

            #region Extension API

            /// <summary>
            /// Terminates optimization when possible.
            /// </summary>
            /// <remarks>
            /// Calling <code>Abort</code> is more drastic
            /// than returning with <code>true</code> from main.  <code>Abort</code>
            /// will cut short the optimization of a node while <code>Main</code> will
            /// permit the optimizer to exit gracefully.
            /// </remarks>
            protected virtual void Abort() {
                cb.Abort();
            }

            /// <summary>
            /// Returns the time in seconds this Selvato instance has spent optimizing.
            /// </summary>
            /// <returns>Return the elapsed Selvato time in seconds.</returns>
            /// <remarks>
            /// Return the value of a timer. The initial value for the timer is
            /// 0.0 for each new instance of SELVATO and is not reset between
            /// optimizer calls within the same instance.
            /// <para>
            /// For MIP runs in multi-threaded mode, the timer measures
            /// the <em>elapsed</em> time (not the cputime sum across all
            /// the threads comprising a Selvato instance). The timer may jump
            /// backwards very rarely, when adjusting to the real time clock. Changes
            /// in the system time and especially the hardware clock
            /// throughout the day cause this. A repeat call to the method will
            /// correct the value.
            /// </para>
            /// </remarks>
            public virtual double GetSelvatoTime() {
                return cb.GetSelvatoTime();
            }

            /// <summary>
            /// Get current deterministic clock tick count
            /// </summary>
            /// <returns>the current deterministic clock tick value</returns>
            /// <remarks>
            /// Get the value of the deterministic time of
            /// a Selvato instance, typically in tick units. 
            /// Since it is a real number, fractional values
            /// are possible as well. The deterministic time is
            /// like the Selvato time of a hardware unit clocked at
            /// 1 GHz. It is a machine-independent measure of the
            /// amount of work done up to this point, and it is
            /// repeatable among successive runs, whereas elapsed (wall
            /// clock) and Selvato time of successive runs may vary.
            /// The tick count returned by this function is a measure
            /// of the progress done by this Selvato instance. If other
            /// processes on the machine, multiple threads, or other measures
            /// of parallelism are using the CPU time of this process, then the
            /// deterministic time can easily move at a different pace than
            /// other (wall) clocks.
            /// <para>
            /// The timer may jump backwards very rarely, when adjusting to
            /// large tick-count jumps. A repeat call to the method will
            /// correct the value.
            /// </para>
            /// </remarks>
            public virtual double GetDetTime() {
                return cb.GetDetTime();
            }

            /// <summary>
            /// Returns the time in seconds this Selvato instance has spent timing one
            /// function (for instance a cut callback).
            /// </summary>
            /// <returns>Return the elapsed Selvato time in seconds.</returns>
            protected virtual double GetStartTime() {
                return cb.GetStartTime();
            }

            /// <summary>
            /// Get deterministic clock tick count at start of function
            /// </summary>
            /// <returns>the deterministic clock tick value at start of function</returns>
            /// <remarks>
            /// Get the value of the deterministic time of
            /// a Selvato instance, typically in tick units. 
            /// Since it is a real number, fractional values
            /// are possible as well. The deterministic time is
            /// like the Selvato time of a hardware unit clocked at
            /// 1 GHz. It is a machine-independent measure of the
            /// amount of work done, and it is
            /// repeatable among successive runs, whereas elapsed (wall
            /// clock) and Selvato time of successive runs may vary.
            /// The tick count returned by this function is a measure
            /// of the progress done by this Selvato instance. If other
            /// processes on the machine, multiple threads, or other measures
            /// of parallelism are using the CPU time of this process, then the
            /// deterministic time can easily move at a different pace than
            /// other (wall) clocks.
            /// <para>
            /// The timer may jump backwards very rarely, when adjusting to
            /// large tick-count jumps. A repeat call to the method will
            /// correct the value.
            /// </para>
            /// </remarks>
            protected virtual double GetStartDetTime() {
                return cb.GetStartDetTime();
            }

            /// <summary>
            /// Returns the time in seconds this Selvato instance has spent timing one
            /// function (for instance a cut callback).
            /// </summary>
            /// <returns>Return the elapsed Selvato time in seconds.</returns>
            protected virtual double GetEndTime() {
                return cb.GetEndTime();
            }

            /// <summary>
            /// Get deterministic clock tick count at end of function
            /// </summary>
            /// <returns>the deterministic clock tick value at end of function</returns>
            /// <remarks>
            /// Get the value of the deterministic time of
            /// a Selvato instance, typically in tick units. 
            /// Since it is a real number, fractional values
            /// are possible as well. The deterministic time is
            /// like the Selvato time of a hardware unit clocked at
            /// 1 GHz. It is a machine-independent measure of the
            /// amount of work done, and it is
            /// repeatable among successive runs, whereas elapsed (wall
            /// clock) and Selvato time of successive runs may vary.
            /// The tick count returned by this function is a measure
            /// of the progress done by this Selvato instance. If other
            /// processes on the machine, multiple threads, or other measures
            /// of parallelism are using the CPU time of this process, then the
            /// deterministic time can easily move at a different pace than
            /// other (wall) clocks.
            /// <para>
            /// The timer may jump backwards very rarely, when adjusting to
            /// large tick-count jumps. A repeat call to the method will
            /// correct the value.
            /// </para>
            /// </remarks>
            protected virtual double GetEndDetTime() {
                return cb.GetEndDetTime();
            }

            internal Callback MakeClone() {
                try {
                    // MemberwiseClone copies fields shallowly, so the clone shares cb, and the
                    // wrapper behind it, with the original instead of getting its own.
                    return (Callback) this.MemberwiseClone();
                } catch (Exception) {
                    // Any exception is swallowed and reported as null, so callers have to check
                    // the result for null.
                    return null;
                }
            }

            #endregion

            #region Callback Context API

            /// <summary>
            /// A callback invocation context.
            /// </summary>
            /// <remarks>
            /// A callback invocation context represents the exact state of the SELVATO
            /// algorithm when SELVATO decides to invoke a callback. The context provides
            /// methods to obtain information about the current state of the algorithm,
            /// as well as methods to request specific actions from SELVATO.
            /// Actions can be requested by the method <see cref="Context.Abort"/>.
            /// </remarks>
            public abstract class Context {
                #region Abstract API

                public abstract long GetId();

                public abstract Selvato GetSelvato();

                public abstract void Abort();

                public abstract int GetIntInfo(Info what);

                public abstract long GetLongInfo(Info what);

                public abstract double GetDoubleInfo(Info what);

                public abstract void PostHeuristicSolution(INumVar[] vars, double[] vals, int start, int length, double obj, SolutionStrategy strategy);

                public abstract bool IsCandidatePoint();

                public abstract double[] GetCandidatePoint(INumVar[] vars, int start, int length);

                public abstract double[] GetCandidatePointFromIndices(int[] inds, int start, int length);

                public abstract bool IsCandidateRay();

                public abstract ILinearNumExpr GetCandidateRay();

                public abstract double GetCandidateValue(INumExpr expr);

                public abstract double GetCandidateObjective();

                public abstract void RejectCandidate(IRange[] violated);

                public abstract void RejectCandidateLocal(IRange[] violated);

                public abstract double[] GetRelaxationPoint(INumVar[] vars, int start, int length);

                public abstract double[] GetRelaxationPointFromIndices(int[] inds, int start, int length);

                public abstract int[] GetIndices(INumVar[] vars, int start, int length);

                public abstract double GetRelaxationValue(INumExpr expr);

                public abstract double GetRelaxationObjective();

                public abstract SelvatoStatus GetRelaxationStatus(long flags);

                public abstract int GetRelaxationStatusInt(long flags);

                public abstract void PruneCurrentNode();

                public abstract long MakeBranch(INumVar[] x, double[] bounds, BranchDirection[] dirs, IRange[] ranges, double objest);

                public abstract void ExitCutLoop();

                public abstract double[] GetIncumbent(INumVar[] vars, int start, int length);

                public abstract double[] GetIncumbentFromIndices(int[] inds, int start, int length);

                public abstract double GetIncumbentValue(INumExpr expr);

                public abstract double GetIncumbentObjective();

                public abstract double[] GetLocalLB(INumVar[] vars, int start, int length);

                public abstract double[] GetLocalLBFromIndices(int[] inds, int start, int length);

                public abstract double[] GetLocalUB(INumVar[] vars, int start, int length);

                public abstract double[] GetLocalUBFromIndices(int[] inds, int start, int length);

                public abstract double[] GetGlobalLB(INumVar[] vars, int start, int length);

                public abstract double[] GetGlobalLBFromIndices(int[] inds, int start, int length);

                public abstract double[] GetGlobalUB(INumVar[] vars, int start, int length);

                public abstract double[] GetGlobalUBFromIndices(int[] inds, int start, int length);

                public abstract void AddUserCuts(IRange[] cuts, int[] cutmanagement, bool[] local);

                #endregion

                /// <summary>
                /// Protected internal, so subclasses of Context can be written outside this
                /// assembly as well as inside it.
                /// </summary>
                protected internal Context() { }

                #region Derived API

                /// <summary>
                /// Tests whether this callback was invoked when SELVATO was spawning a new thread
                /// in thread up.
                /// </summary>
                public bool InThreadUp {
                    get {
                        // This is an exact comparison, not a bit test. The Id constants are single
                        // bits, but an id carrying more than one bit would match none of these
                        // properties. Each property calls GetId again on every read.
                        return GetId() == Id.ThreadUp;
                    }
                }

                /// <summary>
                /// Tests whether this callback was invoked when SELVATO was spawning a new thread
                /// in thread down.
                /// </summary>
                public bool InThreadDown {
                    get {
                        return GetId() == Id.ThreadDown;
                    }
                }

                /// <summary>
                /// Tests whether this callback was invoked in a thread-local context.
                /// </summary>
                public bool InLocalProgress {
                    get {
                        return GetId() == Id.LocalProgress;
                    }
                }

                /// <summary>
                /// Tests whether this callback was invoked in a global (i.e., non thread-local)
                /// progress context.
                /// </summary>
                public bool InGlobalProgress {
                    get {
                        return GetId() == Id.GlobalProgress;
                    }
                }

                /// <summary>
                /// Tests whether this callback was invoked in a context of a new candidate
                /// solution.
                /// </summary>
                public bool InCandidate {
                    get {
                        return GetId() == Id.Candidate;
                    }
                }

                /// <summary>
                /// Tests whether this callback was invoked in a context of solving the current
                /// relaxation.
                /// </summary>
                public bool InRelaxation {
                    get {
                        return GetId() == Id.Relaxation;
                    }
                }

                /// <summary>
                /// Tests whether this callback was invoked in a context of a branching operation.
                /// </summary>
                public bool InBranching {
                    get {
                        return GetId() == Id.Branching;
                    }
                }

                /// <summary>
                /// Retrieves the source of the most recent candidate solution.
                /// </summary>
                /// <returns>A constant that identifies the candidate source as listed in <see cref="T:ILOG.SELVATO.Selvato.SolutionSource"/>.</returns>
                public virtual int GetCandidateSource() {
                    return GetIntInfo(Info.CandidateSource);
                }

                /// <summary>
                /// Retrieves the candidate point.
                /// </summary>
                /// <param name="vars">A vector of variables.</param>
                /// <returns>An array of values.</returns>
                /// <remarks>See <see cref="GetCandidatePoint(INumVar[],int,int)" />.</remarks>
                public virtual double[] GetCandidatePoint(INumVar[] vars) {
                    // A null array throws NullReferenceException here, before the range overload
                    // runs. An empty array passes a length of 0.
                    return GetCandidatePoint(vars, 0, vars.Length);
                }

                /// <summary>
                /// Retrieves the value of a variable at the candidate point.
                /// </summary>
                /// <param name="var">The variable to query.</param>
                /// <returns>The value of the variable.</returns>
                public virtual double GetCandidatePoint(INumVar var) {
                    // This wraps the variable in a one-element array and takes element 0, so it
                    // relies on the range overload returning one value per requested variable.
                    return GetCandidatePoint(new INumVar[] { var }, 0, 1)[0];
                }

                /// <summary>
                /// Rejects the candidate solution and recovers the original relaxation point.
                /// </summary>
                /// <param name="violated">A violated constraint.</param>
                /// <see cref="RejectCandidate(IRange[])" />
                public virtual void RejectCandidate(IRange violated) {
                    // A null constraint is forwarded as a null array, the same call the
                    // parameterless overload makes, not as an array holding one null.
                    RejectCandidate(violated != null ? new IRange[] { violated } : null);
                }

                /// <summary>
                /// Rejects the candidate solution and recovers the original relaxation point.
                /// </summary>
                /// <remarks>
                /// Calling this method has no effect if the context is not a context of a new
                /// candidate solution.
                /// </remarks>
                public virtual void RejectCandidate() {
                    // The cast picks the array overload. A bare null would be ambiguous between
                    // RejectCandidate(IRange) and RejectCandidate(IRange[]) and would not compile.
                    RejectCandidate((IRange[])null);
                }

                /// <summary>
                /// Rejects the candidate solution and requests a local cut.
                /// </summary>
                /// <param name="violated">A violated constraint.</param>
                /// <see cref="RejectCandidateLocal(IRange[])" />
                public virtual void RejectCandidateLocal(IRange violated) {
                    // This uses the same mapping as RejectCandidate(IRange): null becomes a null
                    // array rather than a one-element array holding null.
                    RejectCandidateLocal(violated != null ? new IRange[] { violated } : null);
                }

                /// <summary>
                /// Retrieves the local index of the specified variables.
                /// </summary>
                /// <param name="vars">A vector of variables.</param>
                /// <returns>An array of indices.</returns>
                /// <remarks>See <see cref="GetIndices(INumVar[],int,int)" />.</remarks>
                public virtual int[] GetIndices(INumVar[] vars) {
                    return GetIndices(vars, 0, vars.Length);
                }

                /// <summary>
                /// Retrieves the relaxation point for the specified variables.
                /// </summary>
                /// <param name="vars">A vector of variables.</param>
                /// <returns>An array of values.</returns>
                /// <remarks>See <see cref="GetRelaxationPoint(INumVar[],int,int)" />.</remarks>
                public virtual double[] GetRelaxationPoint(INumVar[] vars) {
                    return GetRelaxationPoint(vars, 0, vars.Length);
                }

                /// <summary>
                /// Retrieves the value of the specified variable at the current relaxation
                /// point.
                /// </summary>
                /// <param name="var">The variable to query.</param>
                /// <returns>The value of the variable.</returns>
                public virtual double GetRelaxationPoint(INumVar var) {
                    return GetRelaxationPoint(new INumVar[] { var }, 0, 1)[0];
                }

                /// <summary>
                /// Retrieves the status of the most recent attempt to solve the relaxation.
                /// </summary>
                /// <returns>An instance of <see cref="T:ILOG.SELVATO.Selvato.SelvatoStatus"/>.</returns>
                /// <see cref="GetRelaxationStatus(long)" />
                public virtual SelvatoStatus GetRelaxationStatus() {
                    // Passing 0 sets no flag, so this overload does not request
                    // RelaxationFlags.NoSolve.
                    return GetRelaxationStatus(0);
                }

                /// <summary>
                /// Causes SELVATO to create a branch when branch and cut is complete at the
                /// current node.
                /// </summary>
                /// <param name="x">A variable.</param>
                /// <param name="bound">A numeric value.</param>
                /// <param name="dir">The direction of the branching variable.</param>
                /// <param name="objest">The objective estimate.</param>
                /// <returns>A long integer that can be used to identify the node.</returns>
                public virtual long MakeBranch(INumVar x, double bound, BranchDirection dir, double objest) {
                    // This is the variable form, so ranges go in as null. x, bound and dir each
                    // become a one-element array, which lines the three up at index 0.
                    return MakeBranch(new INumVar[] { x },
                                      new double[] { bound },
                                      new BranchDirection[] { dir },
                                      null,
                                      objest);
                }

                /// <summary>
                /// Causes SELVATO to create a branch when branch and cut is complete at the
                /// current node.
                /// </summary>
                /// <param name="x">An array of variables.</param>
                /// <param name="bound">An array of numeric values.</param>
                /// <param name="dir">An array with the direction of the branching variable.</param>
                /// <param name="objest">The objective estimate.</param>
                /// <returns>A long integer that can be used to identify the node.</returns>
                public virtual long MakeBranch(INumVar[] x, double[] bound, BranchDirection[] dir, double objest) {
                    // This matches the five-argument call with no ranges. x, bound and dir are
                    // parallel, with entry i of each describing one branching bound.
                    return MakeBranch(x, bound, dir, null, objest);
                }

                /// <summary>
                /// Causes SELVATO to create a branch when branch and cut is complete at the
                /// current node.
                /// </summary>
                /// <param name="range">A single range.</param>
                /// <param name="objest">The objective estimate.</param>
                /// <returns>A long integer that can be used to identify the node.</returns>
                public virtual long MakeBranch(IRange range, double objest) {
                    // This is the range form: variables, bounds and directions go in as null, and
                    // only the range array is filled.
                    return MakeBranch(null, null, null, new IRange[] { range }, objest);
                }

                /// <summary>
                /// Causes SELVATO to create a branch when branch and cut is complete at the
                /// current node.
                /// </summary>
                /// <param name="ranges">An array of ranges.</param>
                /// <param name="objest">The objective estimate.</param>
                /// <returns>A long integer that can be used to identify the node.</returns>
                public virtual long MakeBranch(IRange[] ranges, double objest) {
                    return MakeBranch(null, null, null, ranges, objest);
                }

                /// <summary>
                /// Retrieves the incumbent values for the specified variables in the solution
                /// we are currently considering.
                /// </summary>
                /// <param name="vars">A vector of variables.</param>
                /// <returns>An array of values.</returns>
                /// <remarks>See <see cref="GetIncumbent(INumVar[],int,int)" />.</remarks>
                public virtual double[] GetIncumbent(INumVar[] vars) {
                    return GetIncumbent(vars, 0, vars.Length);
                }

                /// <summary>
                /// Retrieves the incumbent value for the specified variable in the solution
                /// we are currently considering.
                /// </summary>
                /// <param name="var">A variable to query.</param>
                /// <returns>The value of the variable.</returns>
                public virtual double GetIncumbent(INumVar var) {
                    return GetIncumbent(new INumVar[] { var }, 0, 1)[0];
                }

                /// <summary>
                /// Retrieves the local lower bounds for the specified variables.
                /// </summary>
                /// <param name="vars">A vector of variables.</param>
                /// <returns>An array of bounds.</returns>
                /// <remarks>See <see cref="GetLocalLB(INumVar[],int,int)" />.</remarks>
                public virtual double[] GetLocalLB(INumVar[] vars) {
                    return GetLocalLB(vars, 0, vars.Length);
                }

                /// <summary>
                /// Retrieves the current local lower bound of the specified variable.
                /// </summary>
                /// <param name="var">A variable.</param>
                /// <returns>A value representing the local lower bound of <paramref name="var"/>.</returns>
                public virtual double GetLocalLB(INumVar var) {
                    return GetLocalLB(new INumVar[] { var }, 0, 1)[0];
                }

                /// <summary>
                /// Retrieves the local upper bounds for the specified variables.
                /// </summary>
                /// <param name="vars">A vector of variables.</param>
                /// <returns>An array of bounds.</returns>
                /// <remarks>See <see cref="GetLocalUB(INumVar[],int,int)" />.</remarks>
                public virtual double[] GetLocalUB(INumVar[] vars) {
                    return GetLocalUB(vars, 0, vars.Length);
                }

                /// <summary>
                /// Retrieves the current local upper bound of the specified variable.
                /// </summary>
                /// <param name="var">A variable.</param>
                /// <returns>A value representing the local upper bound of <paramref name="var"/>.</returns>
                public virtual double GetLocalUB(INumVar var) {
                    return GetLocalUB(new INumVar[] { var }, 0, 1)[0];
                }

                /// <summary>
                /// Retrieves the global lower bounds for the specified variables.
                /// </summary>
                /// <param name="vars">A vector of variables.</param>
                /// <returns>An array of bounds.</returns>
                /// <remarks>See <see cref="GetGlobalLB(INumVar[],int,int)" />.</remarks>
                public virtual double[] GetGlobalLB(INumVar[] vars) {
                    return GetGlobalLB(vars, 0, vars.Length);
                }

                /// <summary>
                /// Retrieves the current global lower bound of the specified variable.
                /// </summary>
                /// <param name="var">A variable.</param>
                /// <returns>A value representing the global lower bound of <paramref name="var"/>.</returns>
                public virtual double GetGlobalLB(INumVar var) {
                    return GetGlobalLB(new INumVar[] { var }, 0, 1)[0];
                }

                /// <summary>
                /// Retrieves the global upper bounds for the specified variables.
                /// </summary>
                /// <param name="vars">A vector of variables.</param>
                /// <returns>An array of bounds.</returns>
                /// <remarks>See <see cref="GetGlobalUB(INumVar[],int,int)" />.</remarks>
                public virtual double[] GetGlobalUB(INumVar[] vars) {
                    return GetGlobalUB(vars, 0, vars.Length);
                }

                /// <summary>
                /// Retrieves the current global upper bound of the specified variable.
                /// </summary>
                /// <param name="var">A variable.</param>
                /// <returns>A value representing the global upper bound of <paramref name="var"/>.</returns>
                public virtual double GetGlobalUB(INumVar var) {
                    return GetGlobalUB(new INumVar[] { var }, 0, 1)[0];
                }

                /// <summary>
                /// Adds a user cut to the currently-active (sub)problem.
                /// </summary>
                /// <param name="cut">The range corresponding to the new cutting plane.</param>
                /// <param name="cutmanagement">Indicates whether the cut is to be removable or not.</param>
                /// <param name="local">Indicates whether the cut is local or not.</param>
                public virtual void AddUserCut(IRange cut, int cutmanagement, bool local) {
                    // The three one-element arrays are parallel, so entry 0 of cutmanagement and
                    // entry 0 of local both belong to cut.
                    AddUserCuts(new IRange[] { cut }, new int[] { cutmanagement }, new bool[] { local });
                }
                #endregion

                #region Callback Context Information

                /// <summary>
                /// Provides constants useful for analyzing the context id.
                /// </summary>
                public sealed class Id {
                    /// <summary>
                    /// The private constructor leaves only the constants. They are static readonly
                    /// rather than const, so they cannot serve as case labels in a switch; compare
                    /// them with == as the properties above do.
                    /// </summary>
                    private Id() { }

                    /// <summary>
                    /// The context when SELVATO is spawning a new thread in thread up.
                    /// </summary>
                    public static readonly long ThreadUp = 0x00000002;

                    /// <summary>
                    /// The context when SELVATO is spawning a new thread in thread down.
                    /// </summary>
                    public static readonly long ThreadDown = 0x00000004;

                    /// <summary>
                    /// The context inside a thread in the context of some global progress
                    /// information.
                    /// </summary>
                    public static readonly long LocalProgress = 0x00000008;

                    /// <summary>
                    /// The context outside the thread in the context of some global progress
                    /// information.
                    /// </summary>
                    public static readonly long GlobalProgress = 0x00000010;

                    /// <summary>
                    /// The context inside a thread in the context of a new candidate solution.
                    /// </summary>
                    public static readonly long Candidate = 0x00000020;

                    /// <summary>
                    /// The context inside a thread in the context of the relaxation optimizer.
                    /// </summary>
                    public static readonly long Relaxation = 0x00000040;

                    /// <summary>
                    /// The context inside a thread in the context of the branching operation.
                    /// </summary>
                    public static readonly long Branching = 0x00000080;
                }

                /// <summary>
                /// Provides constants you can combine into a flag that is passed to
                /// <see cref="Context.GetRelaxationStatus(long)"/>.
                /// </summary>
                /// <see cref="Context.GetRelaxationStatus(long)"/>
                public sealed class RelaxationFlags {
                    /// <summary>
                    /// NoSolve is bit 0 (0x1). Any further flags are combined with it by bitwise OR
                    /// into the value passed to GetRelaxationStatus(long).
                    /// </summary>
                    public RelaxationFlags() { }
                    /// <summary>
                    /// Throws an exception if the relaxation has not yet been solved.
                    /// </summary>
                    public static readonly long NoSolve = 0x00000001;
                }

                /// <summary>
                /// Members take implicit values from 0 in declaration order, ThreadId = 0 through
                /// NodesLeft = 14, with no break between the regions. Inserting or reordering a
                /// member renumbers every member after it.
                /// </summary>
                public enum Info {
                    #region Integer Information

                    /// <summary>
                    /// The value INFO_INT_THREAD_ID tells the application the thread
                    /// identifier of the thread in which the callback is running
                    /// from the integer information.
                    /// </summary>
                    ThreadId,

                    /// <summary>
                    /// The value INFO_INT_NODE_COUNT tells the application the total number 
                    /// of nodes from the integer information.
                    /// </summary>
                    NodeCount,

                    /// <summary>
                    /// The value INFO_INT_ITERATION_COUNT tells the application the
                    /// number of simplex iterations in the current optimization.
                    /// </summary>
                    IterationCount,

                    /// <summary>
                    /// Tells the application what the objective function value of the best
                    /// feasible solution is.
                    /// </summary>
                    BestSolution,

                    /// <summary>
                    /// The value INFO_INT_BEST_BOUND tells the application what the
                    /// best bound on the solution value is.
                    /// </summary>
                    BestBound,

                    /// <summary>
                    /// The value INFO_INT_REGISTERED_THREADS tells the application
                    /// the number of worker threads that have been created and are available
                    /// for work. This includes both active worker threads as well as
                    /// unallocated worker threads.
                    /// </summary>
                    Threads,

                    /// <summary>
                    /// The value INFO_INT_FEASIBILITY tells the application whether the
                    /// candidate solution is feasible.
                    /// </summary>
                    Feasible,
                    #endregion

                    #region Long Information
                    /// <summary>
                    /// The value INFO_TIME tells the application the time used
                    /// by the current SELVATO instance.
                    /// </summary>
                    Time,

                    /// <summary>
                    /// The value INFO_TICK_COUNT tells the application the time in ticks used
                    /// by the current SELVATO instance. This
                    /// is a machine-independent measure of the amount of work done, and it is
                    /// repeatable among successive runs, whereas elapsed and CPU time 
                    /// measurements of successive runs may vary.
                    /// </summary>
                    DeterministicTime,

                    /// <summary>
                    /// The value INFO_NODE_UID tells the application the unique
                    /// identifier of the node being processed.
                    /// </summary>
                    NodeUID,

                    /// <summary>
                    /// The value INFO_NODE_DEPTH tells the application the depth of the 
                    /// node being processed.
                    /// </summary>
                    NodeDepth,

                    /// <summary>
                    /// The value INFO_CAND_SRC tells the application the source of the
                    /// candidate.
                    /// </summary>
                    CandidateSource,
                    #endregion

                    #region Double Information
                    /// <summary>
                    /// The value INFO_DOUBLE_RESTARTS tells the application the number of
                    /// restarts.
                    /// </summary>
                    Restarts,

                    /// <summary>
                    /// The value INFO_DOUBLE_AFTER_CUT_LOOP tells the application
                    /// the objective function value after the cut loop.
                    /// </summary>
                    AfterCutLoop,

                    /// <summary>
                    /// The value INFO_NODES_LEFT tells the application the number
                    /// of nodes left to be evaluated.
                    /// </summary>
                    NodesLeft,
                    #endregion
                }
                #endregion

                #region Complimentary constants

                /// <summary>
                /// NoCheck is set to -1 and the rest count on from it, so CheckFeasible = 0,
                /// Propagate = 1 and Solve = 2. Inserting a member before Solve changes the values
                /// after it.
                /// </summary>
                public enum SolutionStrategy {
                    /// <summary>
                    /// Specifies that the candidate solution is to be accepted without a check.
                    /// </summary>
                    NoCheck = -1,

                    /// <summary>
                    /// Specifies that the candidate solution is to be checked for feasibility.
                    /// </summary>
                    CheckFeasible,

                    /// <summary>
                    /// Specifies that the candidate solution is to be propagated.
                    /// </summary>
                    Propagate,

                    /// <summary>
                    /// Specifies that the candidate solution is to be solved.
                    /// </summary>
                    Solve
                }
                #endregion
            }

            #endregion

            public interface Function {
                void Invoke(Context context);
            }
        } // Callback


        /// <summary>
        /// Base class for callbacks to solve continuous optimization sub-problems
        /// created by SELVATO within a <see cref="T:ILOG.SELVATO.Selvato.Callback.Context">callback context</see>.
        /// </summary>
        /// <remarks>
        /// To develop your own callbacks for solving continuous problems (linear, QP or
        /// network) create a subclass of this class and override the <code>Main</code>
        /// method.  In the overridden <code>Main</code> method use the methods of this
        /// or inherited classes to obtain information about the current optimization
        /// and call control methods.
        /// To install a callback of a subclass of this type with a Selvato object use the
        /// methods
        /// <see cref="SimplexCallback"/>,
        /// <see cref="BarrierCallback"/>,
        /// <see cref="CrossoverCallback"/> or
        /// <see cref="NetworkCallback"/>.
        /// </remarks>
        public abstract class OptimizationCallback : Callback {
            protected virtual IModel GetModel() {
                return cb.GetSelvato().GetModel();
            }

            internal virtual int GetNrows() {
                return cb.GetSelvato().GetNrows();
            }

            internal virtual int GetNQCs() {
                return cb.GetSelvato().GetNQCs();
            }

            internal virtual int GetNcols() {
                return cb.GetSelvato().GetNcols();
            }

            protected int Nrows {
                get { return GetNrows(); }
            }

            protected int Ncols {
                get { return GetNcols(); }
            }
        }

        /// <summary>
        /// Callback capable of reporting the results of a solution to a continuous problem.
        /// </summary>
        /// <remarks>
        /// This serves as the base class for various types of callbacks other than
        /// crossover callbacks.
        /// </remarks>
        public abstract class ContinuousCallback : OptimizationCallback {

            protected internal ContinuousCallback() {
                // Here the type code handed to the wrapper is -1. SimplexCallback passes 0,
                // BarrierCallback 1 and CrossoverCallback 2 through the same CpxLPCallback
                // constructor.
                cb = new CpxLPCallback(this, -1);
            }

            protected internal ContinuousCallback(int type) {
                cb = new CpxLPCallback(this, type);
            }

            protected virtual double GetObjValue() {
                return ((CpxLPCallback)cb).GetObjValue();
            }

            protected virtual double GetInfeasibility() {
                return ((CpxLPCallback)cb).GetInfeasibility();
            }

            protected virtual double GetDualInfeasibility() {
                return ((CpxLPCallback)cb).GetDualInfeasibility();
            }

            protected virtual bool IsFeasible() {
                return ((CpxLPCallback)cb).IsFeasible();
            }

            protected virtual bool IsDualFeasible() {
                return ((CpxLPCallback)cb).IsDualFeasible();
            }

            protected virtual int GetNiterations() {
                // The wrapper reports a long, which passes through SelvatoI.TruncateLong to fit
                // the int return type. GetNiterations64 returns the long unchanged, so use it when
                // counts can exceed int.MaxValue (2,147,483,647).
                return SelvatoI.TruncateLong(((CpxLPCallback)cb).GetNiterations());
            }

            protected virtual long GetNiterations64() {
                return ((CpxLPCallback)cb).GetNiterations();
            }
        }

        /// <summary>
        /// Callback capable of reporting the results of a solution to a continuous
        /// problem by the simplex method.
        /// </summary>
        public abstract class SimplexCallback : ContinuousCallback {
            protected internal SimplexCallback() : base(0) { }
        }

        /// <summary>
        /// Callback capable of reporting the results of a solution to a continuous problem by a barrier algorithm.
        /// </summary>
        public abstract class BarrierCallback : ContinuousCallback {

            protected internal BarrierCallback() : base(1) { }

            protected virtual double GetDualObjValue() {
                return ((CpxLPCallback)cb).GetDualObjValue();
            }
        }

        /// <summary>
        /// Callback capable of reporting after crossover.
        /// </summary>
        public abstract class CrossoverCallback : OptimizationCallback {
            protected internal CrossoverCallback() {
                cb = new CpxLPCallback(this, 2);
            }

            protected virtual int GetNprimalPushes() {
                // This uses the same SelvatoI.TruncateLong conversion as the other int counters;
                // the 64 methods below return the unconverted long.
                return SelvatoI.TruncateLong(((CpxLPCallback)cb).GetNprimalPushes());
            }

            protected virtual int GetNprimalExchanges() {
                return SelvatoI.TruncateLong(((CpxLPCallback)cb).GetNprimalExchanges());
            }

            protected virtual int GetNdualPushes() {
                return SelvatoI.TruncateLong(((CpxLPCallback)cb).GetNdualPushes());
            }

            protected virtual int GetNdualExchanges() {
                return SelvatoI.TruncateLong(((CpxLPCallback)cb).GetNdualExchanges());
            }

            protected virtual long GetNprimalPushes64() {
                return ((CpxLPCallback)cb).GetNprimalPushes();
            }

            protected virtual long GetNprimalExchanges64() {
                return ((CpxLPCallback)cb).GetNprimalExchanges();
            }

            protected virtual long GetNdualPushes64() {
                return ((CpxLPCallback)cb).GetNdualPushes();
            }

            protected virtual long GetNdualExchanges64() {
                return ((CpxLPCallback)cb).GetNdualExchanges();
            }

            protected virtual int GetNsuperbasics() {
                return ((CpxLPCallback)cb).GetNsuperbasics();
            }
        }

        /// <summary>
        /// Callback capable of reporting the results of a solution to a continuous problem by a network optimizer.
        /// </summary>
        public abstract class NetworkCallback : OptimizationCallback {
            protected internal NetworkCallback() {
                cb = new CpxNetworkCallback(this);
            }

            protected virtual double GetObjValue() {
                return ((CpxNetworkCallback)cb).GetObjValue();
            }

            protected virtual double GetInfeasibility() {
                return ((CpxNetworkCallback)cb).GetInfeasibility();
            }

            protected virtual bool IsFeasible() {
                return ((CpxNetworkCallback)cb).IsFeasible();
            }

            protected virtual int GetNiterations() {
                // This uses the same TruncateLong conversion, and GetNiterations64 returns the
                // long as reported.
                return SelvatoI.TruncateLong(((CpxNetworkCallback)cb).GetNiterations());
            }

            protected virtual long GetNiterations64() {
                return ((CpxNetworkCallback)cb).GetNiterations();
            }
        }

        /// <summary>
        /// Callback capable of querying current solution values, bounds and orders.
        /// </summary>
        /// <remarks>
        /// MIP information callbacks allow you to monitor the progress of an
        /// optimization by obtaining information pertaining to the progress of the optimization.
        /// The information is read-only and passed to
        /// your overridden <code>Main</code> each time SELVATO invokes the callback.
        /// From your callback's <code>Main</code> method you can call this
        /// instance's methods to retrieve Selvato algorithm information.
        /// </remarks>
        public abstract class MIPInfoCallback : OptimizationCallback {

            /// <summary>
            /// The cast requires the concrete CpxNumVar type, so any other INumVar implementation
            /// throws InvalidCastException. The returned index is how the wrapper calls address the
            /// variable.
            /// </summary>
            internal int GetIndex(INumVar var) {
                return ((CpxNumVar)var).GetVarIndexValue();
            }

            internal int GetIndex(IRange rng) {
                return ((CpxRange)rng).GetIndexValue();
            }

            /// <summary>
            /// ISOS1 and ISOS2 both resolve through CpxSOS, so sets of either kind have to be
            /// CpxSOS instances for these casts to succeed.
            /// </summary>
            internal int GetIndex(ISOS1 sos) {
                return ((CpxSOS)sos).GetIndexValue();
            }

            internal int GetIndex(ISOS2 sos) {
                return ((CpxSOS)sos).GetIndexValue();
            }

            protected internal MIPInfoCallback() {
                cb = new CpxMIPInfoCallback(this);
            }

            /// <summary>
            /// Returns the thread number of the thread that invoked the callback.
            /// </summary>
            /// <returns>The thread number.</returns>
            /// <remarks>
            /// The return value is a number in the range 0 to n - 1,
            /// where <code>n</code> is greater or equal
            /// to the number returned by <code>Selvato.GetNumCores</code>.
            /// </remarks>
            protected virtual int GetMyThreadNum() {
                return ((CpxMIPInfoCallback)cb).GetMyThreadNum();
            }

            /// <summary>
            /// Returns the objective function value of the best known bound.
            /// </summary>
            /// <returns>A value representing the best known bound.</returns>
            /// <remarks>
            /// The returned objective function value is for the best LP relaxation of
            /// all unprocessed nodes in the branch and cut tree.
            /// </remarks>
            protected virtual double GetBestObjValue() {
                return ((CpxMIPInfoCallback)cb).GetBestObjValue();
            }

            /// <summary>
            /// The estimated MIP gap.
            /// </summary>
            /// <returns>A value representing the estimated MIP gap.</returns>
            /// <remarks>
            /// The estimated MIP gap is expressed as a relative fraction (Between 0 and 1): 
            /// e.g., .0173 means MIP gap is 1.73%
            /// </remarks>
            protected virtual double GetMIPRelativeGap() {
                return ((CpxMIPInfoCallback)cb).GetMIPRelativeGap();
            }

            /// <summary>
            /// The current cutoff, bound on the solution value.
            /// </summary>
            /// <returns>A bound on the objective function value.</returns>
            /// <remarks>
            /// Identical to the parameter MIP CutOff value for minimization problems,
            /// but negated for maximization problems.
            /// </remarks>
            protected virtual double GetCutoff() {
                return ((CpxMIPInfoCallback)cb).GetCutoff();
            }

            /// <summary>
            /// The objective function value of the best known solution.
            /// </summary>
            /// <returns>A value representing the objective of the incumbent.</returns>
            protected virtual double GetIncumbentObjValue() {
                return ((CpxMIPInfoCallback)cb).GetIncumbentObjValue();
            }

            /// <summary>
            /// Returns the current incumbent solution value of <code>var</code>.
            /// </summary>
            /// <param name="var">A numeric variable.</param>
            /// <returns>A value representing the value of <code>var</code>.</returns>
            protected virtual double GetIncumbentValue(INumVar var) {
                return ((CpxMIPInfoCallback)cb).GetIncumbentValue(GetIndex(var));
            }

            /// <summary>
            /// Returns the current incumbent solution values of <code>vars</code>.
            /// </summary>
            /// <param name="vars">An array of numeric variables.</param>
            /// <returns>An array of values.</returns>
            /// <remarks>See <see cref="GetIncumbentValues(INumVar[],int,int)" />.</remarks>
            protected virtual double[] GetIncumbentValues(INumVar[] vars) {
                return GetIncumbentValues(vars, 0, vars.Length);
            }

            /// <summary>
            /// Retrieves the values of a set of variables in the best known solution.
            /// </summary>
            /// <param name="vars">An array of numeric variables.</param>
            /// <param name="start">The initial index of the range.</param>
            /// <param name="num">The number of variables in the range.</param>
            /// <returns>An array of the best known values.</returns>
            /// <remarks>
            /// Returns the array of the current values of an array in the best known
            /// solution. The length of the result array is equal to the argument <code>num</code>.
            /// The i'th component of the result array consists of the current value
            /// of an in the best known solution for
            /// <code>i</code> equal to <code>zero</code>
            /// through <code>num - 1</code>.
            /// </remarks>
            protected virtual double[] GetIncumbentValues(INumVar[] vars, int start, int num) {
                // The preconditions are start >= 0 and start + num <= vars.Length; otherwise the
                // loop throws IndexOutOfRangeException. A negative num fails at this allocation
                // with OverflowException. With num = 0, both arrays are empty. For start = 2 and
                // num = 3, vars[2], vars[3] and vars[4] fill result slots 0 to 2.
                double[] vals = new double[num];
                int[] idxs = new int[num];
                for (int ii = 0; ii < num; ii++) {
                    idxs[ii] = GetIndex(vars[ii + start]);
                }
                ((CpxMIPInfoCallback)cb).GetIncumbentValues(vals, idxs);
                // The results arrive through vals, which the call above fills in the order of
                // idxs.
                return vals;
            }

            /// <summary>
            /// Retrieves the value of an expression in the current solution.
            /// </summary>
            /// <param name="expr">An expression.</param>
            /// <returns>The value of the expression in the incumbent solution.</returns>
            protected virtual double GetIncumbentValue(INumExpr expr) {
                // The expression is evaluated over the whole incumbent vector from GetIncumbentX,
                // so every variable in it is read from the same solution. expr has to be a
                // CpxNumExpr, or the cast throws.
                EvalVisitor eval = new EvalVisitor(((CpxMIPInfoCallback)cb).GetIncumbentX());
                ((CpxNumExpr)expr).Accept(eval);
                return eval.GetValue();
            }

            /// <summary>
            /// Returns <code>true</code> if the current node has an integer-feasible
            /// solution.
            /// </summary>
            /// <returns>
            /// <code>true</code> if the current node is integer-feasible; returns 
            /// <code>false</code> if it is not.
            /// </returns>
            protected virtual bool HasIncumbent() {
                return ((CpxMIPInfoCallback)cb).HasIncumbent();
            }

            /// <summary>
            /// Returns the number of violated cuts of a given type.
            /// </summary>
            /// <param name="which">Index of the type of cut.</param>
            /// <returns>The number of separated cuts.</returns>
            /// <remarks>
            /// The index is the index that was returned from <code>addUserCutType</code>
            /// for user cut types, or the index that was returned by
            /// <code>addLazyConstraintType</code> for user lazy constraint types.
            /// </remarks>
            protected virtual int GetNcuts(int which) {
                return ((CpxMIPInfoCallback)cb).GetNcuts(which);
            }

            /// <summary>
            /// Returns how many nodes have been processed so far.
            /// </summary>
            /// <returns>An integer value representing the number of processed nodes in the 
            /// branch and bound tree.</returns>
            /// <remarks>
            /// Returns to this MIP information callback's <code>Main</code>
            /// method how many nodes SELVATO has processed so far during one optimization.
            /// The number is not reset between two successive optimizations on the same
            /// instance of SELVATO.
            /// </remarks>
            protected virtual int GetNnodes() {
                // Node counts pass through TruncateLong; GetNnodes64 and GetNremainingNodes64
                // return the long as reported.
                return SelvatoI.TruncateLong(((CpxMIPInfoCallback)cb).GetNnodes());
            }

            /// <summary>
            /// Returns how many nodes remain to be processed.
            /// </summary>
            /// <returns>An integer value representing the 
            /// number of unprocessed nodes in the
            /// branch and bound tree.</returns>
            protected virtual int GetNremainingNodes() {
                return SelvatoI.TruncateLong(((CpxMIPInfoCallback)cb).GetNremainingNodes());
            }

            /// <summary>
            /// Returns how many simplex iterations SELVATO has performed so far.
            /// </summary>
            /// <returns>The number of simplex iterations. </returns>
            /// <remarks>
            /// Returns the number of simplex iterations SELVATO has
            /// performed so far in this optimizer call.  The count is set to
            /// zero at the beginning of each new optimization.
            /// </remarks>
            protected virtual int GetNiterations() {
                return SelvatoI.TruncateLong(((CpxMIPInfoCallback)cb).GetNiterations());
            }

            protected virtual long GetNnodes64() {
                return ((CpxMIPInfoCallback)cb).GetNnodes();
            }

            protected virtual long GetNremainingNodes64() {
                return ((CpxMIPInfoCallback)cb).GetNremainingNodes();
            }

            protected virtual long GetNiterations64() {
                return ((CpxMIPInfoCallback)cb).GetNiterations();
            }

            /// <summary>
            /// Retrieves the current preference for branching on a variable.
            /// </summary>
            /// <param name="var">A variable.</param>
            /// <returns>The branching direction for <code>var</code>.</returns>
            protected virtual BranchDirection GetDirection(INumVar var) {
                return cb.GetSelvato().GetDirection(var);
            }

            /// <summary>
            /// Retrieves the current preference for branching on a variable.
            /// </summary>
            /// <param name="var">An instance of <see cref="INumVar"/>.</param>
            /// <returns>A value representing the branching priority for <paramref name="var"/> 
            /// that is in effect currently.</returns>
            protected virtual int GetPriority(INumVar var) {
                return cb.GetSelvato().GetPriority(var);
            }

            /// <summary>
            /// Retrieves the value of a quality.
            /// </summary>
            /// <param name="which">A constant indicating the type of value to retrieve.</param>
            /// <returns>The value of the indicated quality.</returns>
            protected virtual Selvato.Quality GetQuality(QualityType which) {
                // Only value and type carry data here. var and rng are left null, so this result
                // names no variable or range.
                Selvato.Quality result = new Selvato.Quality();
                result.var = null;
                result.rng = null;
                result.value = ((CpxMIPInfoCallback)cb).GetQuality(which.GetValue());
                result.type = which;
                return result;
            }

            protected int MyThreadNum {
                get { return GetMyThreadNum(); }
            }

            protected double MIPRelativeGap {
                get { return GetMIPRelativeGap(); }
            }
        } // MIPInfoCallback

        /// <summary>
        /// Callback for advanced MIP callbacks.
        /// </summary>
        /// <remarks>
        /// This interface is used by all MIP information and control callbacks,
        /// namely
        /// instances of subclasses of <see cref="IncumbentCallback"/> or
        /// subclasses of <see cref="ControlCallback"/>.
        /// </remarks>
        public abstract class MIPCallback : MIPInfoCallback {
            protected internal MIPCallback() {
                // This replaces the CpxMIPInfoCallback that the MIPInfoCallback constructor set
                // just before, because base constructors run first.
                cb = new CpxMIPCallback(this);
            }

            protected virtual int GetUserThreads() {
                return ((CpxMIPCallback)cb).GetUserThreads();
            }

            protected virtual double GetObjCoef(INumVar var) {
                return ((CpxMIPCallback)cb).GetObjCoef(GetIndex(var));
            }

            protected virtual double[] GetObjCoefs(INumVar[] vars) {
                return GetObjCoefs(vars, 0, vars.Length);
            }

            protected virtual double[] GetObjCoefs(INumVar[] vars, int start, int num) {
                // The same rules as GetIncumbentValues apply: start + num within vars.Length and
                // num not negative. Values come back through objvals in the order of idxs.
                int[] idxs = new int[num];
                for (int ii = 0; ii < num; ++ii) {
                    idxs[ii] = GetIndex(vars[ii + start]);
                }
                double[] objvals = new double[num];
                ((CpxMIPCallback)cb).GetObjCoefs(objvals, idxs);
                return objvals;
            }

            protected double UserThreads {
                get { return GetUserThreads(); }
            }

            protected virtual long GetCurrentNodeDepth() {
                return ((CpxMIPCallback)cb).GetCurrentNodeDepth();
            }

            protected virtual int GetNodeIntInfo(int which) {
                return ((CpxMIPCallback)cb).GetNodeIntInfo(which);
            }

            protected virtual long GetNodeLongInfo(int which) {
                return ((CpxMIPCallback)cb).GetNodeLongInfo(which);
            }

            protected virtual double GetNodeDoubleInfo(int which) {
                return ((CpxMIPCallback)cb).GetNodeDoubleInfo(which);
            }

            public interface NodeData {
                /// <summary>
                /// Releases resources and raises memory limits for this node data object.
                /// </summary>
                /// <remarks>
                /// You must use callable library to create node data for nodes in callable library
                /// based applications. Call this method to reclaim the memory of that node's data
                /// when that node is discarded.
                /// </remarks>
                void Delete();
            }
        } // MIPCallback

        /// <summary>
        /// Source constants that specify origins of solutions.
        /// </summary>
        public sealed class SolutionSource {
            /// <summary>
            /// IncumbentCallback.GetSolutionSource compares these values with what the wrapper's
            /// WhereFrom returns.
            /// </summary>
            public const int NodeSolution = 111;
            public const int HeuristicSolution = 117;
            public const int UserSolution = 118;
            public const int MIPStartSolution = 119;
        }

        /// <summary>
        /// Callback invoked just before a new feasible solution is accepted by SELVATO.
        /// </summary>
        /// <remarks>
        /// A custom heuristic may be easily added to SELVATO using the <see cref="IncumbentCallback"/>.
        /// The incumbent callback allows the user to examine the quality of each
        /// new integer feasible solution before it replaces the SELVATO incumbent,
        /// and either accept or reject it.
        /// <para>
        /// To create your own incumbent callback subclass this class and override
        /// the method <code>Main</code>.
        /// </para>
        /// <para>
        /// Be careful! SELVATO may invoke incumbent callbacks from multiple threads. In
        /// multi-threaded environments extensive care must be taken to synchronize
        /// access to shared this pointers.
        /// </para>
        /// </remarks>
        public abstract class IncumbentCallback : MIPCallback {
            protected internal IncumbentCallback() {
                // This replaces the CpxMIPCallback set by the MIPCallback constructor, and the
                // casts to CpxIncumbentCallback below rely on that.
                cb = new CpxIncumbentCallback(this);
            }

            internal virtual int GetSolutionSource() {
                // Any value other than the four listed is reported as HeuristicSolution, so Source
                // always yields one of the SolutionSource constants.
                switch (((CpxMIPCallback)cb).WhereFrom()) {
                    case SolutionSource.NodeSolution:
                        return SolutionSource.NodeSolution;
                    case SolutionSource.HeuristicSolution:
                        return SolutionSource.HeuristicSolution;
                    case SolutionSource.MIPStartSolution:
                        return SolutionSource.MIPStartSolution;
                    case SolutionSource.UserSolution:
                        return SolutionSource.UserSolution;
                    default:
                        return SolutionSource.HeuristicSolution;
                }
            }

            protected virtual double GetObjValue() {
                return ((CpxIncumbentCallback)cb).GetObjValue();
            }

            protected virtual double GetValue(INumVar var) {
                return ((CpxIncumbentCallback)cb).GetX(var);
            }

            protected virtual double[] GetValues(INumVar[] var) {
                return GetValues(var, 0, var.Length);
            }

            protected virtual double[] GetValues(INumVar[] var, int start, int num) {
                return ((CpxIncumbentCallback)cb).GetX(var, start, num);
            }

            protected virtual double GetValue(INumExpr expr) {
                return ((CpxIncumbentCallback)cb).GetValue((CpxNumExpr)expr);
            }

            protected virtual double GetSlack(IRange rng) {
                // This goes through the full-slack path, so even a single query fetches every
                // slack.
                IRange[] rs = new IRange[1] { rng };
                return GetSlacks(rs, 0, 1)[0];
            }

            protected virtual double[] GetSlacks(IRange[] rng) {
                return GetSlacks(rng, 0, rng.Length);
            }

            protected virtual double[] GetSlacks(IRange[] rng, int start, int num) {
                // Every call fetches the slacks of all linear rows and all quadratic constraints,
                // sized by GetNrows and GetNQCs, and then picks out the requested ones. GetSlack
                // on one range therefore costs as much as a full fetch, so ask for several ranges
                // in one call. A quadratic constraint is looked up in qslacks and any other range
                // in lslacks, each by its own index. For example, a range with IsQC() true and
                // index 2 reads qslacks[2].
                double[] lslacks = new double[GetNrows()];
                double[] qslacks = new double[GetNQCs()];
                ((CpxIncumbentCallback)cb).GetSlacks(lslacks, qslacks);
                double[] result = new double[num];
                for (int ii = 0; ii < num; ++ii) {
                    // Each range has to be a CpxRange, or the cast throws. start + num must not
                    // exceed rng.Length.
                    CpxRange crg = (CpxRange)rng[ii + start];
                    if (crg.IsQC()) {
                        result[ii] = qslacks[crg.GetIndexValue()];
                    }
                    else {
                        result[ii] = lslacks[crg.GetIndexValue()];
                    }
                }
                return result;
            }

            protected virtual Selvato.NodeId GetNodeId() {
                return new Selvato.NodeId(((CpxIncumbentCallback)cb).GetNodeId());
            }

            protected virtual object GetNodeData() {
                return ((CpxIncumbentCallback)cb).GetNodeData();
            }

            protected virtual object SetNodeData(object data) {
                return ((CpxIncumbentCallback)cb).SetNodeData(data);
            }

            protected virtual void Reject() {
                ((CpxIncumbentCallback)cb).Reject();
            }

            protected int Source {
                get { return GetSolutionSource(); }
            }
        }

        /// <summary>
        /// Callback that can solve the subproblem at the current node.
        /// </summary>
        public abstract class SolveCallback : ControlCallback {
            /// <summary>
            /// This runs after the constructors of the base classes, so the CpxSolveCallback set
            /// here replaces any wrapper they set. The casts in this class depend on that.
            /// </summary>
            protected internal SolveCallback() {
                cb = new CpxSolveCallback(this);
            }

            /// <summary>
            /// Order matters here: GetStatus reads the status of the solve just run, so it must
            /// come after SolveAlg. Only Feasible and Optimal count as success; every other status
            /// returns false.
            /// </summary>
            protected virtual bool Solve(int alg) {
                ((CpxSolveCallback)cb).SolveAlg(alg);
                Selvato.Status status = GetStatus();
                return status == Selvato.Status.Feasible || status == Selvato.Status.Optimal;
            }

            protected virtual bool Solve() {
                return Solve(0);
            }

            protected virtual Selvato.Status GetStatus() {
                CpxSolveCallback scb = (CpxSolveCallback)cb;
                // The status is built from three readings of the wrapper: its status code, the
                // primal feasibility flag and the dual feasibility flag.
                return Selvato.MakeStatus(scb.GetSelvatoStatus(), scb.IsPfeas(), scb.IsDfeas());
            }

            protected virtual Selvato.SelvatoStatus GetSelvatoStatus() {
                return Selvato.SelvatoStatus.GetStatus(((CpxSolveCallback)cb).GetSelvatoStatus());
            }

            public virtual bool IsDualFeasible() {
                return ((CpxSolveCallback)cb).IsDfeas();
            }

            public virtual bool IsPrimalFeasible() {
                return ((CpxSolveCallback)cb).IsPfeas();
            }

            protected virtual void UseSolution() {
                ((CpxSolveCallback)cb).UseSolution();
            }

            protected virtual void SetStart(double[] x, INumVar[] var, double[] pi, IRange[] rng) {
                // A null var or rng counts as zero entries, so either half of the start can be
                // left out. x and pi are passed on as given, null included.
                int xnum = var != null ? var.Length : 0;
                int cnum = rng != null ? rng.Length : 0;
                SetStart(x, var, 0, xnum, pi, rng, 0, cnum);
            }

            protected virtual void SetStart(double[] x, INumVar[] var, int xstart, int xnum,
                                            double[] pi, IRange[] rng, int cstart, int cnum) {
                ((CpxSolveCallback)cb).SetStart(x, var, xstart, xnum, pi, rng, cstart, cnum);
            }
        }

        /// <summary>
        /// Callback invoked when a node is selected.
        /// </summary>
        /// <remarks>
        /// Control callbacks are described in <see cref="MIPCallback"/>.
        /// </remarks>
        public abstract partial class ControlCallback : MIPCallback {

            protected virtual Selvato.NodeId GetNodeId() {
                return new Selvato.NodeId(((CpxControlCallback)cb).GetNodeId());
            }

            protected virtual double GetLB(INumVar var) {
                return ((CpxControlCallback)cb).GetLB(GetIndex(var));
            }

            protected virtual double[] GetLBs(INumVar[] var) {
                return GetLBs(var, 0, var.Length);
            }

            protected virtual double[] GetLBs(INumVar[] var, int start, int num) {
                // Here too, start + num must stay within var.Length and num must not be negative.
                // Results come back through result in the order of idxs.
                int[] idxs = new int[num];
                for (int ii = 0; ii < num; ++ii) {
                    idxs[ii] = GetIndex(var[ii + start]);
                }
                double[] result = new double[num];
                ((CpxControlCallback)cb).GetLBs(result, idxs);
                return result;
            }

            protected virtual double GetUB(INumVar var) {
                return ((CpxControlCallback)cb).GetUB(GetIndex(var));
            }

            protected virtual double[] GetUBs(INumVar[] var) {
                return GetUBs(var, 0, var.Length);
            }

            protected virtual double[] GetUBs(INumVar[] var, int start, int num) {
                // The same index and range rules as GetLBs apply.
                int[] idxs = new int[num];
                for (int ii = 0; ii < num; ++ii) {
                    idxs[ii] = GetIndex(var[ii + start]);
                }
                double[] result = new double[num];
                ((CpxControlCallback)cb).GetUBs(result, idxs);
                return result;
            }

            protected virtual double GetObjValue() {
                return ((CpxControlCallback)cb).GetObjValue();
            }

            protected virtual double GetValue(INumVar var) {
                return ((CpxControlCallback)cb).GetX(GetIndex(var));
            }

            protected virtual double[] GetValues(INumVar[] var) {
                return GetValues(var, 0, var.Length);
            }

            protected virtual double[] GetValues(INumVar[] var, int start, int num) {
                // The same index and range rules as GetLBs apply, with the values at the current
                // node written into result.
                int[] idxs = new int[num];
                for (int ii = 0; ii < num; ++ii) {
                    idxs[ii] = GetIndex(var[ii + start]);
                }
                double[] result = new double[num];
                ((CpxControlCallback)cb).GetX(result, idxs);
                return result;
            }

            protected virtual double GetSlack(IRange rng) {
                IRange[] rs = new IRange[1] { rng };
                return GetSlacks(rs, 0, 1)[0];
            }

            protected virtual double[] GetSlacks(IRange[] rng) {
                return GetSlacks(rng, 0, rng.Length);
            }

            protected virtual double[] GetSlacks(IRange[] rng, int start, int num) {
                // This works the same way as IncumbentCallback.GetSlacks: all linear and quadratic
                // slacks are fetched on each call and then selected by IsQC and index.
                double[] lslacks = new double[GetNrows()];
                double[] qslacks = new double[GetNQCs()];
                ((CpxControlCallback)cb).GetSlacks(lslacks, qslacks);
                double[] result = new double[num];
                for (int ii = 0; ii < num; ++ii) {
                    CpxRange crg = (CpxRange)rng[ii + start];
                    if (crg.IsQC()) {
                        result[ii] = qslacks[crg.GetIndexValue()];
                    }
                    else {
                        result[ii] = lslacks[crg.GetIndexValue()];
                    }
                }
                return result;
            }

            protected virtual double GetValue(INumExpr expr) {
                CpxControlCallback cpx = (CpxControlCallback)cb;
                // This fetches the value of every column, not only those in expr, before
                // evaluating, so the cost of one call grows with the number of columns.
                double[] xs = new double[cpx.GetSelvatoI().GetNcols()];
                cpx.GetX(xs);
                EvalVisitor eval = new EvalVisitor(xs);
                ((CpxNumExpr)expr).Accept(eval);
                return eval.GetValue();
            }

            /// <summary>
            /// This gives code elsewhere in the assembly a way to reach the protected GetValue. The
            /// call is virtual, so an override in a subclass is what runs.
            /// </summary>
            internal double CallGetValue(INumExpr expr) {
                return GetValue(expr);
            }
        }

        #region Types

        /// <summary>
        /// A type safe representation of integer feasibility status.
        /// </summary>
        public class IntegerFeasibilityStatus {
            public IntegerFeasibilityStatus() { }

            /// <summary>
            /// An integer value of variables can be looked for.
            /// </summary>
            public static readonly IntegerFeasibilityStatus Feasible = new _Feasible();

            /// <summary>
            /// Fractional numbers are possible but an integer value is implied.
            /// </summary>
            public static readonly IntegerFeasibilityStatus Implied = new _Implied();

            /// <summary>
            /// There are bounds for integer variables which prohibit an integer solution.
            /// </summary>
            public static readonly IntegerFeasibilityStatus Infeasible = new _Infeasible();

            /// <summary>
            /// Static initializers run in textual order, so this array has to stay below the three
            /// fields it lists or it would hold nulls. Its order (Feasible, Infeasible, Implied)
            /// differs from the declaration order. An index into the array selects by position
            /// here, not by where the field is declared.
            /// </summary>
            internal static IntegerFeasibilityStatus[] map = { Feasible, Infeasible, Implied };

            private class _Feasible : IntegerFeasibilityStatus {
                public override string ToString() {
                    return "IntegerFeasible";
                }
            }

            private class _Implied : IntegerFeasibilityStatus {
                public override string ToString() {
                    return "ImpliedIntegerFeasible";
                }
            }

            private class _Infeasible : IntegerFeasibilityStatus {
                public override string ToString() {
                    return "IntegerInfeasible";
                }
            }
        }

        #endregion

        #endregion
    } // Selvato

}
