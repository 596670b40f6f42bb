/*
 * Implements the context handed to a context-based callback by wrapping one context pointer and id
 * and forwarding each query or action to the matching Callback method on cpx._cplexi.
 * Variable-based getters turn variables into column indices with Selvato.Var2ind. They then fetch
 * the smallest inclusive column range covering those indices (GetVarRange) and pick out each
 * requested value in the caller's order (MapVarRange). Full candidate, relaxation and incumbent
 * points are fetched once, cached under a lock and cloned per request for expression evaluation.
 * Ranges given as rejections, user cuts or branch constraints become sparse rows through
 * CpxCutCallback.Cut2lin, using the shared Marker array under a lock, with one row per finite
 * side.
 */
using System;
using ILOG.Concert;

namespace ILOG.SELVATO
{
    sealed class CpxCallbackContext : Selvato.Callback.Context
    {
        /// <summary>
        /// Holds a reusable int array of length n that is passed to Cut2lin. Set with a negative n
        /// drops the array. Get allocates a new array only when none exists or its length differs
        /// from n; otherwise it returns the same array with whatever it already holds, so users
        /// must lock on the Marker while working with it.
        /// </summary>
        public sealed class Marker
        {
            private int n = -1;
            private int[] mark = null;

            internal void Set(int n)
            {
                if (n < 0)
                    mark = null;
                this.n = n;
            }

            internal int[] Get()
            {
                if (mark == null || mark.Length != n)
                    mark = new int[n];
                return mark;
            }
        } // END class Marker

        private Selvato cpx;
        private SelvatoI.ContextPointer contextPtr;
        private long contextId;
        private readonly CpxCallbackContext.Marker mark;

        /// <summary>
        /// Cached full points over columns 0 through ncols-1. Each stays null until first needed
        /// and is then kept for the life of this context.
        /// </summary>
        private double[] candidateX = null;
        private double[] relaxationX = null;
        private double[] incumbentX = null;

        /// <summary>
        /// The marker comes from the caller and may be shared with other contexts, which is why
        /// each use of it locks on it.
        /// </summary>
        public CpxCallbackContext(Selvato cpx,
                                  IntPtr contextPtr,
                                  long contextId,
                                  CpxCallbackContext.Marker mark)
        {
            this.cpx = cpx;
            this.contextPtr = new SelvatoI.ContextPointer(contextPtr);
            this.contextId = contextId;
            this.mark = mark;
        }

        internal SelvatoI.ContextPointer GetContextPointer()
        {
            return this.contextPtr;
        }

        /// <summary>
        /// On first use this fetches columns 0 through GetNcols()-1 and then returns a clone, so a
        /// caller that edits the result cannot change the cached copy. The lock stops two threads
        /// from fetching into the same field at once.
        /// </summary>
        private double[] GetCandidateX()
        {
            lock (this)
            {
                if (this.candidateX == null)
                {
                    this.candidateX =
                        this.cpx._cplexi.CallbackGetCandidatePoint(this.contextPtr,
                                                                   0,
                                                                   this.cpx._cplexi.GetNcols() - 1);
                }
                return (double[])(this.candidateX.Clone());
            }
        }

        private double[] GetIncumbentX()
        {
            lock (this)
            {
                if (this.incumbentX == null)
                {
                    this.incumbentX =
                        this.cpx._cplexi.CallbackGetIncumbent(this.contextPtr,
                                                              0,
                                                              this.cpx._cplexi.GetNcols() - 1);
                }
                return (double[])(this.incumbentX.Clone());
            }
        }

        private double[] GetRelaxationPointX()
        {
            lock (this)
            {
                if (this.relaxationX == null)
                {
                    this.relaxationX =
                        this.cpx._cplexi.CallbackGetRelaxationPoint(this.contextPtr,
                                                                    0,
                                                                    this.cpx._cplexi.GetNcols() - 1);
                }
                return (double[])(this.relaxationX.Clone());
            }
        }

        /// <summary>
        /// An EvalVisitor walks the expression and computes its value at x. The cast means expr
        /// must be a CpxNumExpr, or an InvalidCastException is thrown.
        /// </summary>
        private static double Evaluate(INumExpr expr, double[] x)
        {
            EvalVisitor ipe = new EvalVisitor(x);
            ((CpxNumExpr) expr).Accept(ipe);
            return ipe.GetValue();
        }

        public override long GetId()
        {
            return this.contextId;
        }

        public override Selvato GetSelvato()
        {
            return this.cpx;
        }

        /// <summary>
        /// Calls the library at once through CallbackAbort, unlike the flag-based Abort of
        /// CpxCallback.
        /// </summary>
        public override void Abort()
        {
            this.cpx._cplexi.CallbackAbort(this.contextPtr);
        }

        /// <summary>
        /// The enum's numeric value is passed straight through as the library's info code.
        /// </summary>
        private static int Info2int(Selvato.Callback.Context.Info info)
        {
            return (int) info;
        }

        public override int GetIntInfo(Selvato.Callback.Context.Info what)
        {
            return this.cpx._cplexi.CallbackGetIntInfo(this.contextPtr, Info2int(what));
        }

        public override long GetLongInfo(Selvato.Callback.Context.Info what)
        {
            return this.cpx._cplexi.CallbackGetLongInfo(this.contextPtr, Info2int(what));
        }

        public override double GetDoubleInfo(Selvato.Callback.Context.Info what)
        {
            return this.cpx._cplexi.CallbackGetDoubleInfo(this.contextPtr, Info2int(what));
        }

        /// <summary>
        /// When start is 0, vals is passed as it is, even if it holds more than length entries.
        /// Otherwise the slice from start is copied so the value array lines up with the Var2ind
        /// indices for vars[start..start+length); for example, start=2 and length=3 copies vals[2],
        /// vals[3] and vals[4].
        /// </summary>
        public override void PostHeuristicSolution(INumVar[] vars,
                                                   double[] vals, int start, int length,
                                                   double obj,
                                                   Selvato.Callback.Context.SolutionStrategy strategy)
        {
            int cpxstrategy = (int) strategy;

            double[] vars_val;
            if (start == 0)
                vars_val = vals;
            else
            {
                vars_val = new double[length];
                System.Array.Copy(vals, start, vars_val, 0, length);
            }
                
            this.cpx._cplexi.CallbackPostHeuristicSolution(this.contextPtr,
                                                      length,
                                                      Selvato.Var2ind(vars, start, length),
                                                      vars_val,
                                                      obj,
                                                      cpxstrategy);
        }

        public override bool IsCandidatePoint()
        {
            return this.cpx._cplexi.CallbackIsCandidatePoint(this.contextPtr);
        }

        /// <summary>
        /// Only columns min through max of the requested variables are read, not the whole point.
        /// For example, variables at columns 7, 3 and 5 fetch the range 3..7 (five values) and
        /// return the entries at offsets 4, 0 and 2, in the caller's order.
        /// </summary>
        public override double[] GetCandidatePoint(INumVar[] vars, int start, int length)
        {
            // An empty request returns an empty array without calling the library.
            if (length == 0)
                return new double[0];

            int[] inds = Selvato.Var2ind(vars, start, length);
            int[] range = GetVarRange(inds);
            double[] vals =
                this.cpx._cplexi.CallbackGetCandidatePoint(this.contextPtr,
                                                           range[0],
                                                           range[1]);
            return MapVarRange(inds, vals, range[0]);
        }

        public override double[] GetCandidatePointFromIndices(int[] inds, int start, int length)
        {
            if (length == 0)
                return new double[0];

            // SelectIndices hands back inds itself when the slice covers the whole array, so no
            // copy is made in that case.
            inds = SelectIndices(inds, start, length);
            int[] range = GetVarRange(inds);
            double[] vals =
                this.cpx._cplexi.CallbackGetCandidatePoint(this.contextPtr,
                                                           range[0],
                                                           range[1]);
            return MapVarRange(inds, vals, range[0]);
        }

        public override bool IsCandidateRay()
        {
            return this.cpx._cplexi.CallbackIsCandidateRay(this.contextPtr);
        }

        /// <summary>
        /// The ray is read over every column 0 through ncols-1 and turned into a linear expression
        /// by MakeRay.
        /// </summary>
        public override ILinearNumExpr GetCandidateRay()
        {
            int n = this.cpx._cplexi.GetNcols();
            return this.cpx._cplexi.MakeRay(this.cpx._cplexi.CallbackGetCandidateRay(this.contextPtr, 0, n - 1));
        }

        /// <summary>
        /// Uses the cached candidate point, so repeated evaluations on one context fetch the point
        /// only once.
        /// </summary>
        public override double GetCandidateValue(INumExpr expr)
        {
            return Evaluate(expr, this.GetCandidateX());
        }

        public override double GetCandidateObjective()
        {
            return this.cpx._cplexi.CallbackGetCandidateObjective(this.contextPtr);
        }

        /// <summary>
        /// One-byte sense arrays used for single-row calls: E goes with rhs lb when lb == ub, L
        /// with rhs ub, and G with rhs lb. rmatbeg holds a single zero because every row starts at
        /// offset 0 of its own index array.
        /// </summary>
        private static readonly byte[] E = new byte[]{ (byte) 'E' };
        private static readonly byte[] L = new byte[]{ (byte) 'L' };
        private static readonly byte[] G = new byte[]{ (byte) 'G' };
        private static readonly int[] rmatbeg = new int[1];

        public override void RejectCandidate(IRange[] violated)
        {
            RejectCandidate(violated, false);
        }

        public override void RejectCandidateLocal(IRange[] violated)
        {
            RejectCandidate(violated, true);
        }

        /// <summary>
        /// A null or empty array still calls the reject function, with zero rows, zero nonzeros and
        /// null arrays.
        /// </summary>
        private void RejectCandidate(IRange[] violated, bool local)
        {
            if (violated == null || violated.Length == 0)
            {
                if (local)
                {
                    this.cpx._cplexi.CallbackRejectCandidateLocal(this.contextPtr,
                                                                  0,
                                                                  0,
                                                                  null,
                                                                  null,
                                                                  null,
                                                                  null,
                                                                  null);
                }
                else
                {
                    this.cpx._cplexi.CallbackRejectCandidate(this.contextPtr,
                                                             0,
                                                             0,
                                                             null,
                                                             null,
                                                             null,
                                                             null,
                                                             null);
                }
                return;
            }

            int[][] ind = new int[1][];
            double[][] val = new double[1][];

            foreach (IRange range in violated)
            {
                double lb = range.LB;
                double ub = range.UB;
                int nzcnt;
                // Cut2lin leaves the row's indices and values in ind[0] and val[0] and returns its
                // nonzero count, using the shared marker array. The lock keeps concurrent users of
                // the same marker from mixing their scratch data.
                lock (this.mark)
                {
                    nzcnt = CpxCutCallback.Cut2lin((CpxRange) range, this.mark.Get(),
                                                   ind, val);
                }
                // A range with lb == ub becomes one equality row. Otherwise each finite side
                // becomes its own row, so lb=1, ub=5 sends an L row with rhs 5 and a G row with
                // rhs 1. A side at or beyond CPX_INFBOUND is skipped, so a range infinite on both
                // sides sends nothing.
                if (lb == ub)
                {
                    if (local)
                    {
                        this.cpx._cplexi.CallbackRejectCandidateLocal(this.contextPtr,
                                                                      1, nzcnt,
                                                                      new double[]{ lb },
                                                                      E, rmatbeg,
                                                                      ind[0], val[0]);
                    }
                    else
                    {
                        this.cpx._cplexi.CallbackRejectCandidate(this.contextPtr,
                                                                 1, nzcnt,
                                                                 new double[]{ lb },
                                                                 E, rmatbeg,
                                                                 ind[0], val[0]);
                    }
                }
                else
                {
                    if (ub < SelvatoStubs.CPX_INFBOUND)
                    {
                        if (local)
                        {
                            this.cpx._cplexi.CallbackRejectCandidateLocal(this.contextPtr,
                                                                          1, nzcnt,
                                                                          new double[]{ ub },
                                                                          L, rmatbeg,
                                                                          ind[0], val[0]);
                        }
                        else
                        {
                            this.cpx._cplexi.CallbackRejectCandidate(this.contextPtr,
                                                                     1, nzcnt,
                                                                     new double[]{ ub },
                                                                     L, rmatbeg,
                                                                     ind[0], val[0]);
                        }
                    }
                    if (lb > -SelvatoStubs.CPX_INFBOUND)
                    {
                        if (local)
                        {
                            this.cpx._cplexi.CallbackRejectCandidateLocal(this.contextPtr,
                                                                          1, nzcnt,
                                                                          new double[]{ lb },
                                                                          G, rmatbeg,
                                                                          ind[0], val[0]);
                        }
                        else
                        {
                            this.cpx._cplexi.CallbackRejectCandidate(this.contextPtr,
                                                                     1, nzcnt,
                                                                     new double[]{ lb },
                                                                     G, rmatbeg,
                                                                     ind[0], val[0]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same fetch-range-and-map steps as GetCandidatePointFromIndices, applied to the
        /// relaxation point.
        /// </summary>
        public override double[] GetRelaxationPointFromIndices(int[] inds, int start, int length)
        {
            if (length == 0)
                return new double[0];

            inds = SelectIndices(inds, start, length);
            int[] range = GetVarRange(inds);
            double[] vals =
                this.cpx._cplexi.CallbackGetRelaxationPoint(this.contextPtr,
                                                            range[0],
                                                            range[1]);
            return MapVarRange(inds, vals, range[0]);
        }

        public override int[] GetIndices(INumVar[] vars,
                                         int start, int length)
        {
            return Selvato.Var2ind(vars, start, length);
        }

        public override double[] GetRelaxationPoint(INumVar[] vars, int start, int length)
        {
            if (length == 0)
                return new double[0];

            int[] inds = Selvato.Var2ind(vars, start, length);
            int[] range = GetVarRange(inds);
            double[] vals =
                this.cpx._cplexi.CallbackGetRelaxationPoint(this.contextPtr,
                                                            range[0],
                                                            range[1]);
            return MapVarRange(inds, vals, range[0]);
        }

        public override double GetRelaxationValue(INumExpr expr)
        {
            return Evaluate(expr, this.GetRelaxationPointX());
        }

        public override double GetRelaxationObjective()
        {
            return this.cpx._cplexi.CallbackGetRelaxationObjective(this.contextPtr);
        }

        /// <summary>
        /// Gets the integer status with flags passed through unchanged and maps it to a
        /// SelvatoStatus.
        /// </summary>
        public override Selvato.SelvatoStatus GetRelaxationStatus(long flags)
        {
            return Selvato.SelvatoStatus.GetStatus(GetRelaxationStatusInt(flags));
        }

        public override int GetRelaxationStatusInt(long flags)
        {
            return this.cpx._cplexi.CallbackGetRelaxationStatus(this.contextPtr, flags);
        }

        public override void PruneCurrentNode()
        {
            this.cpx._cplexi.CallbackPruneNode(this.contextPtr);
        }

        /// <summary>
        /// Builds one branch from variable bound changes plus added constraints and returns the
        /// long id the library gives back. bounds and dirs are read by position, so each must have
        /// at least as many entries as x.
        /// </summary>
        public override long MakeBranch(INumVar[] x, double[] bounds,
                                       Selvato.BranchDirection[] dirs,
                                       IRange[] ranges, double objest)
        {
            int nvars = (x != null ? x.Length : 0);
            int[] varInds = null;
            byte[] varDirs = null;
            double[] varBnds = null;
            if (nvars > 0)
            {
                // For example, if x has 3 entries and bounds has 2, the exception message is "2",
                // the last index that was needed.
                if (nvars > bounds.Length)
                {
                    throw new IndexOutOfRangeException((nvars - 1).ToString());
                }
                if (nvars > dirs.Length)
                {
                    throw new IndexOutOfRangeException((nvars - 1).ToString());
                }
                varInds = Selvato.Var2ind(x, 0, x.Length);
                varBnds = bounds;
                varDirs = new byte[nvars];
                for (int i = 0; i < nvars; ++i)
                {
                    // Any direction whose value differs from Up is treated as a down branch.
                    varDirs[i] = (dirs[i].GetValue() == Selvato.BranchDirection.Up.GetValue())
                        ? (byte) 'L' // CPX_BRANCH_UP
                        : (byte) 'U'; // CPX_BRANCH_DOWN
                }
            }


            int ncons = (ranges != null ? ranges.Length : 0);
            int nzcnt = 0;
            int[] conBegs = null;
            int[] conInds = null;
            double[] conVals = null;
            byte[] conSenses = null;
            double[] conRhs = null;
            // Rows are first collected in lists, because one range can yield zero, one or two rows
            // and the final count is known only after the loop.
            if (ncons > 0)
            {
                System.Collections.Generic.List<int[]> indl
                    = new System.Collections.Generic.List<int[]>();
                System.Collections.Generic.List<double[]> vall
                    = new System.Collections.Generic.List<double[]>();
                System.Collections.Generic.List<double> lbsl
                    = new System.Collections.Generic.List<double>();
                System.Collections.Generic.List<byte> sensel
                    = new System.Collections.Generic.List<byte>();
                System.Collections.Generic.List<int> lenl
                    = new System.Collections.Generic.List<int>();
                int[][] ind = new int[1][];
                double[][] val = new double[1][];

                long cnzcnt = 0;
                // ncons is reset and recounted as rows, so it can exceed ranges.Length when ranges
                // have two finite sides, or fall below it when a range has none.
                ncons = 0;
                for (int i = 0; i < ranges.Length; ++i)
                {
                    IRange range = ranges[i];
                    double lb = range.LB;
                    double ub = range.UB;
                    int rnzcnt;
                    lock (this.mark)
                    {
                        rnzcnt = CpxCutCallback.Cut2lin((CpxRange) range, this.mark.Get(),
                                                        ind, val);
                    }
                    if (lb == ub)
                    {
                        ncons++;
                        cnzcnt += rnzcnt;
                        // Each row is copied at exactly rnzcnt entries before the next Cut2lin
                        // call can change what ind[0] and val[0] hold.
                        indl.Add(IntArray.CopyOf(ind[0], rnzcnt));
                        vall.Add(DoubleArray.CopyOf(val[0], rnzcnt));
                        sensel.Add((byte) 'E');
                        lbsl.Add(lb);
                        lenl.Add(rnzcnt);
                    }
                    else
                    {
                        if (ub < SelvatoStubs.CPX_INFBOUND)
                        {
                            ncons++;
                            cnzcnt += rnzcnt;
                            indl.Add(IntArray.CopyOf(ind[0], rnzcnt));
                            vall.Add(DoubleArray.CopyOf(val[0], rnzcnt));
                            sensel.Add((byte) 'L');
                            lbsl.Add(ub);
                            lenl.Add(rnzcnt);
                        }
                        if (lb > -SelvatoStubs.CPX_INFBOUND)
                        {
                            ncons++;
                            cnzcnt += rnzcnt;
                            indl.Add(IntArray.CopyOf(ind[0], rnzcnt));
                            vall.Add(DoubleArray.CopyOf(val[0], rnzcnt));
                            sensel.Add((byte) 'G');
                            lbsl.Add(lb);
                            lenl.Add(rnzcnt);
                        }
                    }
                }

                // Nonzeros are summed in a long, so a total too large for the int-indexed arrays
                // is caught here instead of wrapping.
                if (cnzcnt > Int32.MaxValue)
                    throw new OutOfMemoryException();
                conBegs = new int[ncons];
                conInds = new int[(int) cnzcnt];
                conVals = new double[(int) cnzcnt];
                conSenses = new byte[ncons];
                conRhs = new double[ncons];

                // Flattens the rows into compressed form, where conBegs[i] is where row i starts
                // in conInds and conVals. For example, row lengths 2 and 3 give conBegs {0, 2} and
                // nzcnt 5.
                for (int i = 0; i < ncons; ++i)
                {
                    int l = lenl[i];
                    conBegs[i] = nzcnt;
                    conSenses[i] = sensel[i];
                    conRhs[i] = lbsl[i];

                    Array.Copy(indl[i], 0, conInds, nzcnt, l);
                    Array.Copy(vall[i], 0, conVals, nzcnt, l);
                    nzcnt += l;
                }
            }

            // When there are no variables or no constraints, the matching arrays stay null and
            // their counts are 0.
            return this.cpx._cplexi.CallbackMakeBranch(this.contextPtr,
                                                       nvars,
                                                       varInds,
                                                       varDirs,
                                                       varBnds,
                                                       ncons,
                                                       nzcnt,
                                                       conRhs,
                                                       conSenses,
                                                       conBegs,
                                                       conInds,
                                                       conVals,
                                                       objest);
        }

        public override void ExitCutLoop()
        {
            this.cpx._cplexi.CallbackExitCutLoop(this.contextPtr);
        }

        /// <summary>
        /// Incumbent values use the same fetch-range-and-map steps as the candidate getters.
        /// </summary>
        public override double[] GetIncumbent(INumVar[] vars, int start, int length)
        {
            if (length == 0)
                return new double[0];

            int[] inds = Selvato.Var2ind(vars, start, length);
            int[] range = GetVarRange(inds);
            double[] vals =
                this.cpx._cplexi.CallbackGetIncumbent(this.contextPtr,
                                                      range[0],
                                                      range[1]);
            return MapVarRange(inds, vals, range[0]);
        }

        public override double[] GetIncumbentFromIndices(int[] inds, int start, int length)
        {
            if (length == 0)
                return new double[0];

            inds = SelectIndices(inds, start, length);
            int[] range = GetVarRange(inds);
            double[] vals =
                this.cpx._cplexi.CallbackGetIncumbent(this.contextPtr,
                                                      range[0],
                                                      range[1]);
            return MapVarRange(inds, vals, range[0]);
        }

        /// <summary>
        /// Uses the cached incumbent point, fetched on first use over all columns.
        /// </summary>
        public override double GetIncumbentValue(INumExpr expr)
        {
            return Evaluate(expr, this.GetIncumbentX());
        }

        public override double GetIncumbentObjective()
        {
            return this.cpx._cplexi.CallbackGetIncumbentObjective(this.contextPtr);
        }

        /// <summary>
        /// Local and global bound getters below all follow the same steps: build indices, fetch the
        /// covering column range, then map the values back in request order.
        /// </summary>
        public override double[] GetLocalLB(INumVar[] vars, int start, int length)
        {
            if (length == 0)
                return new double[0];

            int[] inds = Selvato.Var2ind(vars, start, length);
            int[] range = GetVarRange(inds);
            double[] vals =
                this.cpx._cplexi.CallbackGetLocalLB(this.contextPtr,
                                                    range[0],
                                                    range[1]);
            return MapVarRange(inds, vals, range[0]);
        }

        public override double[] GetLocalLBFromIndices(int[] inds, int start, int length)
        {
            if (length == 0)
                return new double[0];

            inds = SelectIndices(inds, start, length);
            int[] range = GetVarRange(inds);
            double[] vals =
                this.cpx._cplexi.CallbackGetLocalLB(this.contextPtr,
                                                    range[0],
                                                    range[1]);
            return MapVarRange(inds, vals, range[0]);
        }
        public override double[] GetLocalUB(INumVar[] vars, int start, int length)
        {
            if (length == 0)
                return new double[0];

            int[] inds = Selvato.Var2ind(vars, start, length);
            int[] range = GetVarRange(inds);
            double[] vals =
                this.cpx._cplexi.CallbackGetLocalUB(this.contextPtr,
                                                    range[0],
                                                    range[1]);
            return MapVarRange(inds, vals, range[0]);
        }

        public override double[] GetLocalUBFromIndices(int[] inds, int start, int length)
        {
            if (length == 0)
                return new double[0];

            inds = SelectIndices(inds, start, length);
            int[] range = GetVarRange(inds);
            double[] vals =
                this.cpx._cplexi.CallbackGetLocalUB(this.contextPtr,
                                                    range[0],
                                                    range[1]);
            return MapVarRange(inds, vals, range[0]);
        }

        public override double[] GetGlobalLB(INumVar[] vars, int start, int length)
        {
            if (length == 0)
                return new double[0];

            int[] inds = Selvato.Var2ind(vars, start, length);
            int[] range = GetVarRange(inds);
            double[] vals =
                this.cpx._cplexi.CallbackGetGlobalLB(this.contextPtr,
                                                     range[0],
                                                     range[1]);
            return MapVarRange(inds, vals, range[0]);
        }

        public override double[] GetGlobalLBFromIndices(int[] inds, int start, int length)
        {
            if (length == 0)
                return new double[0];

            inds = SelectIndices(inds, start, length);
            int[] range = GetVarRange(inds);
            double[] vals =
                this.cpx._cplexi.CallbackGetGlobalLB(this.contextPtr,
                                                     range[0],
                                                     range[1]);
            return MapVarRange(inds, vals, range[0]);
        }

        public override double[] GetGlobalUB(INumVar[] vars, int start, int length)
        {
            if (length == 0)
                return new double[0];

            int[] inds = Selvato.Var2ind(vars, start, length);
            int[] range = GetVarRange(inds);
            double[] vals =
                this.cpx._cplexi.CallbackGetGlobalUB(this.contextPtr,
                                                     range[0],
                                                     range[1]);
            return MapVarRange(inds, vals, range[0]);
        }

        public override double[] GetGlobalUBFromIndices(int[] inds, int start, int length)
        {
            if (length == 0)
                return new double[0];

            inds = SelectIndices(inds, start, length);
            int[] range = GetVarRange(inds);
            double[] vals =
                this.cpx._cplexi.CallbackGetGlobalUB(this.contextPtr,
                                                    range[0],
                                                    range[1]);
            return MapVarRange(inds, vals, range[0]);
        }


        /// <summary>
        /// A null cuts array does nothing. Each resulting row is sent in its own call, and the
        /// one-element mgmt and lcl arrays are refilled for every cut.
        /// </summary>
        public override void AddUserCuts(IRange[] cuts,
                                         int[] cutmanagement,
                                         bool[] local)
        {
            if (cuts == null)
                return;

            int[] mgmt = new int[1];
            int[] lcl = new int[1];
            int[][] ind = new int[1][];
            double[][] val = new double[1][];

            for (int i = 0; i < cuts.Length; ++i)
            {
                IRange range = cuts[i];
                double lb = range.LB;
                double ub = range.UB;
                // A null cutmanagement gives 0 and a null local gives false for every cut. When
                // either is given, it must have at least as many entries as cuts.
                mgmt[0] = (cutmanagement != null) ? cutmanagement[i] : 0;
                lcl[0] = (local != null) ? ((local[i]) ? 1 : 0) : 0;
                int nzcnt;
                lock (this.mark)
                {
                    nzcnt = CpxCutCallback.Cut2lin((CpxRange) range, this.mark.Get(),
                                                   ind, val);
                }
                if (lb == ub)
                {
                    this.cpx._cplexi.CallbackAddUserCuts(this.contextPtr,
                                                         1, nzcnt,
                                                         new double[]{ lb }, E, rmatbeg,
                                                         ind[0], val[0], mgmt, lcl);
                }
                else
                {
                    if (ub < SelvatoStubs.CPX_INFBOUND)
                    {
                        this.cpx._cplexi.CallbackAddUserCuts(this.contextPtr,
                                                             1, nzcnt,
                                                             new double[]{ ub },
                                                             L, rmatbeg,
                                                             ind[0], val[0], mgmt, lcl);
                    }
                    if (lb > -SelvatoStubs.CPX_INFBOUND)
                    {
                        this.cpx._cplexi.CallbackAddUserCuts(this.contextPtr,
                                                             1, nzcnt,
                                                             new double[]{ lb },
                                                             G, rmatbeg,
                                                             ind[0], val[0], mgmt, lcl);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the slice inds[start..start+length), or inds itself when the slice is the whole
        /// array.
        /// </summary>
        private static int[] SelectIndices(int[] inds, int start, int length)
        {
            if (start == 0 && length == inds.Length)
                return inds;
            int[] sel = new int[length];
            Array.Copy(inds, start, sel, 0, length);
            return sel;
        }

        /// <summary>
        /// Returns {min, max} of the indices, or {0, -1} for an empty array; for example, {7, 3, 5}
        /// gives {3, 7}. The range is inclusive, matching the 0 and ncols-1 ends used for full
        /// points.
        /// </summary>
        private int[] GetVarRange(int[] inds)
        {
            if (inds.Length == 0)
                return new int[]{ 0, -1 };

            int min = int.MaxValue;
            int max = int.MinValue;
            foreach (int ind in inds)
            {
                if (ind < min)
                    min = ind;
                if (ind > max)
                    max = ind;
            }
            return new int[] { min, max };
        }

        /// <summary>
        /// vals holds columns offset, offset+1 and so on, so column c is read from vals[c -
        /// offset]. A duplicate index simply reads the same entry twice.
        /// </summary>
        private double[] MapVarRange(int[] inds,
                                     double[] vals,
                                     int offset)
        {
            double[] ret = new double[inds.Length];
            for (int i = 0; i < ret.Length; ++i)
                ret[i] = vals[inds[i] - offset];
            return ret;
        }
    } // END class CpxCallbackContext
} // END namespace ILOG.SELVATO
