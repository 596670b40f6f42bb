/*
 * Wraps the native solver calls behind the managed solver object: solution-pool queries,
 * solution-pool filters, the aborter, generic and modeling-assistance callbacks, multi-objective
 * setup and parameter sets. Most methods pass a one-element array as an out slot to a native
 * function, check the status through CALL and return the slot's value. Filters live in two places:
 * a managed list (_filter, with indices in _filters) and the native problem. New filters are only
 * added to the managed list and reach the native problem through FlushFilters when they are
 * written out. Generic callbacks are stored under a lock, registered by InitGeneric, run through
 * InvokeGenericCallback, and any exception they raise is kept per thread until
 * CheckGenericException rethrows it.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using ILOG.Concert;

namespace ILOG.SELVATO
{
    public partial class SelvatoI : SelvatoStubs
    {
        /// <summary>
        /// Holds the parts of one quadratic constraint. Each array field is a one-element box, so
        /// the inner arrays and bounds can be filled in after construction even though the fields
        /// are readonly.
        /// </summary>
        public class CpxQC
        {
            /// <summary>
            /// Only the outer one-element boxes are allocated here; the inner variable and value
            /// arrays stay null until filled, which the length accessors treat as zero.
            /// </summary>
            public CpxQC()
            {
                var1 = new CpxNumVar[1][];
                var2 = new CpxNumVar[1][];
                lvar = new CpxNumVar[1][];
                lval = new double[1][];
                qval = new double[1][];
                lb = new double[1];
                ub = new double[1];
            }
            // accessors for QC size
            public virtual int GetLinLength()
            {
                // A null inner linear-variable array counts as an empty linear part, so a
                // constraint with only quadratic terms reports 0 here.
                if (lvar[0] == null)
                    return 0;
                else
                    return lvar[0].Length;
            }
            /// <summary>
            /// The quadratic length comes from the first-variable array alone; var2 and qval are
            /// expected to line up with it term by term.
            /// </summary>
            public virtual int GetQLength()
            {
                if (var1[0] == null)
                    return 0;
                else
                    return var1[0].Length;
            }

            // data structures for QCs
            public readonly CpxNumVar[][] var1;
            /// <summary>
            /// Second variable of each quadratic term, paired by position with var1 and with the
            /// coefficient in qval.
            /// </summary>
            public readonly CpxNumVar[][] var2;
            public readonly CpxNumVar[][] lvar;
            public readonly double[][] lval;
            public readonly double[][] qval;
            public readonly double[] lb;
            public readonly double[] ub;
        }

        public static readonly double Infinity = 1E+20;

        /// <summary>
        /// Writes both values into the native environment parameters, and CALL turns a nonzero
        /// status into an exception.
        /// </summary>
        internal void FinitGoals(int insubtree, int advind)
        {
            CALL(CPXsetintparam(_env, CPX_PARAM_INSUBTREE, insubtree));
            CALL(CPXsetintparam(_env, 1001, advind));
        }

        /// <summary>
        /// As a synchronized static method it locks on the type, so only one thread at a time runs
        /// Finit through here; it always returns 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        internal static int LockILM(SelvatoI cpx)
        {
            cpx.Finit();
            return 0;
        }

        /// <summary>
        /// Reads the mean objective over the solutions in the pool through a one-element out array.
        /// </summary>
        public virtual double GetSolnPoolMeanObjValue()
        {
            double[] d = new double[1];
            CALL(CPXgetsolnpoolmeanobjval(_env, _lp, d));
            return d[0];
        }

        public virtual Int32 GetSolnPoolNsolns()
        {
            return CPXgetsolnpoolnumsolns(_env, _lp);
        }

        public virtual Int32 GetSolnPoolNreplaced()
        {
            return CPXgetsolnpoolnumreplaced(_env, _lp);
        }

        /// <summary>
        /// The native range is inclusive, so start 2 with num 3 deletes solutions 2, 3 and 4. The
        /// cached pool values, slacks and quadratic slacks are invalidated afterwards so later
        /// reads do not return data for deleted solutions. Zero or negative num does nothing.
        /// </summary>
        public virtual void DelSolnPoolSolns(Int32 start, Int32 num)
        {
            if (num > 0)
            {
                CALL(CPXdelsolnpoolsolns(_env, _lp, start, start + num - 1));
                _solnpoolX.Invalidate();
                _solnpoolSlack.Invalidate();
                _solnpoolQCSlack.Invalidate();
            }
        }

        public virtual double GetObjValue(Int32 soln)
        {
            double[] d = new double[1];
            CALL(CPXgetsolnpoolobjval(_env, _lp, soln, d));
            return d[0];
        }

        /// <summary>
        /// The caller's array must hold at least GetNcols() entries, because columns 0 through
        /// ncols-1 of the pool solution are written into it.
        /// </summary>
        public virtual void GetValuesForExpr(double[] x, Int32 soln)
        {
            Int32 num = GetNcols();
            CALL(CPXgetsolnpoolx(_env, _lp, soln, x, 0, num - 1));
        }

        /// <summary>
        /// Reads the whole pool solution vector once, then picks out entries by each variable's
        /// column index. For example, start 1 with num 2 reads var[1] and var[2] into r[0] and
        /// r[1].
        /// </summary>
        public virtual double[] GetValues(ILOG.Concert.INumVar[] var,
                                          Int32 start, Int32 num, System.Int32 soln)
        {
            double[] v = GetSolnPoolXArray(soln);
            double[] r = new double[num];
            for (int i = start + num, k = start; k < i; k++)
            {
                CpxNumVar j = (CpxNumVar)var[k];
                // A variable that has no column index, or a negative one, is not part of this
                // model and raises UnknownObjectException.
                if (j.GetVarIndex() == null ||
                    j.GetVarIndexValue() < 0)
                    throw new Selvato.UnknownObjectException(j);
                r[k-start] = v[j.GetVarIndexValue()];
            }
            return r;
        }
        /// <summary>
        /// A soln of -1 selects the slacks of the current solution; any other value selects that
        /// pool solution.
        /// </summary>
        public virtual double GetQCSlack(Int32 qc, System.Int32 soln)
        {
            double[] c = new double[1];
            if (soln == -1)
            {
                double[] ss = GetQCSlackArray();
                c[0] = ss[qc];
            }
            else
            {
                double[] ss = GetSolnPoolQCSlackArray(soln);
                c[0] = ss[qc];
            }
            return c[0];
        }

        /// <summary>
        /// The end index is inclusive, so start 0 with end 4 copies 5 slacks. As in GetQCSlack, a
        /// soln of -1 uses the current solution instead of the pool.
        /// </summary>
        public virtual double[] GetSlacks(Int32 start, Int32 end, System.Int32 soln)
        {
            Int32 size = (end - start) + 1;
            double[] slacks = new double[size];
            if (soln == -1)
                Array.Copy(GetSlackArray(), start, slacks, 0, size);
            else
                Array.Copy(GetSolnPoolSlackArray(soln), start, slacks, 0, size);
            return slacks;
        } // GetSlacks

        /// <summary>
        /// Drops one column from every managed filter by rebuilding the filter's arrays one element
        /// shorter. The weight and reference-value arrays, when present, are cut at the same
        /// position so they stay parallel to _var.
        /// </summary>
        private void RemoveFromFilters(SelvatoIndex col)
        {
            for (int i = _filter.Count, j = 0; j < i; ++j)
            {
                SelvatoI.Filter f = (SelvatoI.Filter)_filter[j];
                for (int k = 0; k < f._var.Length; ++k)
                {
                    if (f._var[k] == col)
                    {
                        SelvatoIndex[] v = new SelvatoIndex[f._var.Length-1];
                        Array.Copy(f._var, 0, v, 0, k);
                        Array.Copy(f._var, k+1, v, k, v.Length-k);
                        f._var = v;
                        if (f._weight != null)
                        {
                            double[] w = new double[f._weight.Length-1];
                            Array.Copy(f._weight, 0, w, 0, k);
                            Array.Copy(f._weight, k+1, w, k, w.Length-k);
                            f._weight = w;
                        }
                        if (f._refval != null)
                        {
                            double[] r = new double[f._refval.Length-1];
                            Array.Copy(f._refval, 0, r, 0, k);
                            Array.Copy(f._refval, k+1, r, k, r.Length-k);
                            f._refval = r;
                        }
                        // Only the first occurrence of the column in a filter is removed before
                        // moving on to the next filter.
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Removes, in bulk, every filter variable whose column index is marked nonzero in mark, so
        /// mark needs one entry per column index in use.
        /// </summary>
        internal virtual void RemoveFromFilters(Int32[] mark)
        {
            for (int i = _filter.Count, j = 0; j < i; ++j)
            {
                SelvatoI.Filter f = (SelvatoI.Filter)_filter[j];
                Int32 k = f._var.Length;
                // Walks from the end and overwrites each marked entry with the last unremoved one.
                // Removal is therefore O(1) per entry, but the order of the remaining variables
                // changes. For example, vars [a,b,c] with b marked become [a,c].
                for (int l = k-1; l >= 0; --l)
                {
                    if (mark[f._var[l].GetIndex()] != 0)
                    {
                        --k;
                        f._var[l] = f._var[k];
                        if (f._weight != null)
                            f._weight[l] = f._weight[k];
                        if (f._refval != null)
                            f._refval[l] = f._refval[k];
                    }
                }
                // The arrays are only reallocated when something was removed; the first k entries
                // are the survivors.
                if (k != f._var.Length)
                {
                    SelvatoIndex[] a = new SelvatoIndex[k];
                    Array.Copy(f._var, 0, a, 0, k);
                    f._var = a;
                    if (f._weight != null)
                    {
                        double[] w = new double[k];
                        Array.Copy(f._weight, 0, w, 0, k);
                        f._weight = w;
                    }
                    if (f._refval != null)
                    {
                        double[] r = new double[k];
                        Array.Copy(f._refval, 0, r, 0, k);
                        f._refval = r;
                    }
                }
            }
        }

        /// <summary>
        /// Removes the filter from both managed lists, then clears every filter from the native
        /// problem. FlushFilters sees the native count as zero afterwards and pushes the whole
        /// managed list again.
        /// </summary>
        public virtual void DelFilter(Selvato.FilterIndex f)
        {
            _filter.Remove(_filter[f.GetIndex()]);
            _filters.DeleteIndices(f, f);
            DelFiltersFromLP();
        }

        public virtual void DelFilters()
        {
            _filter.Clear();
            _filters.Clear();
            DelFiltersFromLP();
        }

        /// <summary>
        /// The native filter indices are inclusive, so all filters 0 through num-1 are deleted;
        /// with none present no call is made.
        /// </summary>
        private void DelFiltersFromLP()
        {
            Int32 num = SelvatoStubs.CPXgetsolnpoolnumfilters(_env, _lp);
            if (num != 0)
                CALL(SelvatoStubs.CPXdelsolnpoolfilters(_env, _lp, 0, num - 1));
        }

        /// <summary>
        /// Replaces all filters with those read from the file. The native copy is loaded first,
        /// then each filter is read back into a managed Filter, so the two lists agree one to one
        /// and by index.
        /// </summary>
        public virtual Selvato.FilterIndex[] ReadFilters(String filename)
        {
            DelFiltersFromLP();
            _filter.Clear();
            _filters.Clear();
            CALL(CPXreadcopysolnpoolfilters(_env, _lp, GetBytes(filename)));
            Int32 num = CPXgetsolnpoolnumfilters(_env, _lp);
            Selvato.FilterIndex[] r = new Selvato.FilterIndex[num];
            for (Int32 i = 0; i < num; ++i)
            {
                Int32[] nzcnt = new Int32[1];
                // First pass with null arrays and zero space is a size query for the filter's
                // nonzero count.
                Int32 status = SelvatoStubs.CPXEgetsolnpoolfilter(_env, _lp,
                                                                null,
                                                                null,
                                                                null,
                                                                null, null, null, null,
                                                                0, nzcnt, i);
                // Status 1207 is accepted alongside 0, and any other status goes to CALL to be
                // raised. The error message left by the size query is cleared afterwards.
                switch (status)
                {
                    case 0:
                        break;
                    case 1207:
                        break;
                    default:
                        CALL(status);
                        break;
                }
                ClearErrorMessage();
                // The size query leaves the count negative in nzcnt[0], so the sign is flipped
                // before it is used as the array length and as the space argument of the second
                // call.
                nzcnt[0] = -nzcnt[0];
                Int32[] type = new Int32[1];
                double[] lb = new double[1];
                double[] ub = new double[1];
                Int32[] ind = new Int32[nzcnt[0]];
                double[] val = new double[nzcnt[0]];
                double[] refval = new double[nzcnt[0]];
                Int32[] surplus = new Int32[1];
                CALL(SelvatoStubs.CPXEgetsolnpoolfilter(_env, _lp,
                                                      type,
                                                      lb, ub, null,
                                                      ind, val,
                                                      refval, nzcnt[0],
                                                      surplus,
                                                      i));
                Int32[] storeSurplus = new Int32[1];
                _filter.Add(new SelvatoI.Filter(this,
                                               type[0],
                                               lb[0], ub[0],
                                               ind, val, refval,
                                               SelvatoStubs.CPXgetsolnpoolfiltername(_env, _lp,
                                                                                   i,
                                                                                   storeSurplus)));
                // The filter index is its position i in the native list, matching the position of
                // the Filter just appended to _filter.
                r[i] = (Selvato.FilterIndex)_filters.AddIndex(new Selvato.FilterIndex(i), null);
            }
            return r;
        }

        /// <summary>
        /// Pushes to the native problem only the filters that are in the managed list but beyond
        /// the native count. The first psize managed filters are assumed to already match the
        /// native ones in order. For example, 5 managed and 3 native filters sends filters 3 and 4.
        /// </summary>
        private void FlushFilters()
        {
            Int32 csize = _filter.Count;
            Int32 psize = SelvatoStubs.CPXgetsolnpoolnumfilters(_env, _lp);
            if (csize > psize)
            {
                int cols = GetNcols();
                // The index buffer is sized by the column count and reused for each filter, and
                // only the first f._var.Length entries are passed on.
                Int32[] index = new Int32[cols];
                for (Int32 i = psize; i < csize; ++i)
                {
                    SelvatoI.Filter f = (SelvatoI.Filter)_filter[i];
                    for (Int32 j = 0; j < f._var.Length; ++j)
                        index[j] = f._var[j].GetIndex();
                    // Type 1 is the code used by AddDiversityFilter and goes to the diversity call
                    // with reference values; any other type goes to the range call, which takes no
                    // reference values.
                    if (f._type == 1)
                    {
                        CALL(CPXaddsolnpooldivfilter(_env, _lp, f._lb, f._ub,
                                                     f._var.Length, index,
                                                     f._weight, f._refval, f._name));
                    }
                    else
                    {
                        CALL(CPXaddsolnpoolrngfilter(_env, _lp, f._lb, f._ub,
                                                     f._var.Length, index,
                                                     f._weight, f._name));
                    }
                }
            }
        }

        /// <summary>
        /// Names and pending filters are flushed first, so the written file contains filters added
        /// since the last synchronization.
        /// </summary>
        public virtual void WriteFilters(String filename)
        {
            FlushNames();
            FlushFilters();
            CALL(CPXfltwrite(_env, _lp, GetBytes(filename)));
        }

        /// <summary>
        /// The filter is recorded as type 1 in the managed list only and reaches the native problem
        /// when FlushFilters runs. Its index is the number of filters held before this call.
        /// </summary>
        public virtual Selvato.FilterIndex AddDiversityFilter(Double lower_cutoff,
                                                    Double upper_cutoff,
                                                    ILOG.Concert.INumVar[] vars,
                                                    Double[] weights,
                                                    Double[] refval,
                                                    String fname)
        {
            _filter.Add(new SelvatoI.Filter(this,
                                           1,
                                           lower_cutoff, upper_cutoff,
                                           vars, weights, refval, fname));
            return (Selvato.FilterIndex)_filters.AddIndex(new Selvato.FilterIndex(_filters.GetNum()), null);
        }

        /// <summary>
        /// Linear search by name that returns the first match. An unknown name raises CpxException
        /// with code -1 rather than returning null.
        /// </summary>
        public virtual Selvato.FilterIndex GetFilterIndex(String lname_str)
        {
            for (int i = 0; i < _filter.Count; ++i)
            {
                if (lname_str.Equals(((SelvatoI.Filter)_filter[i])._name))
                    return (Selvato.FilterIndex)_filters.GetIndex(i);
            }
            throw new CpxException(-1, "unknown filter name");
        }

        public virtual Int32 GetNfilters()
        {
            return _filter.Count;
        }

        public virtual double GetFilterLowerBound(Selvato.FilterIndex f)
        {
            return ((SelvatoI.Filter)_filter[f.GetIndex()])._lb;
        }

        public virtual double GetFilterUpperBound(Selvato.FilterIndex f)
        {
            return ((SelvatoI.Filter)_filter[f.GetIndex()])._ub;
        }

        public virtual Int32 GetFilterType(Selvato.FilterIndex f)
        {
            return ((SelvatoI.Filter)_filter[f.GetIndex()])._type;
        }

        /// <summary>
        /// Maps each stored column index back to its modeling variable through the column table.
        /// </summary>
        public virtual ILOG.Concert.INumVar[] GetFilterVars(Selvato.FilterIndex f)
        {
            SelvatoIndex[] vrs = ((SelvatoI.Filter)_filter[f.GetIndex()])._var;
            Int32 vlen = (Int32)vrs.Length;
            ILOG.Concert.INumVar[] vars = new ILOG.Concert.INumVar[vlen];
            for (Int32 i = 0; i < vlen; ++i)
                vars[i] = (ILOG.Concert.INumVar)_cols.GetObject(vrs[i]);
            return vars;
        }

        /// <summary>
        /// Returns a copy, so callers cannot change the stored weights in place.
        /// </summary>
        public virtual double[] GetFilterWeights(Selvato.FilterIndex f)
        {
                 return (double[])((SelvatoI.Filter)_filter[f.GetIndex()])._weight.Clone();
        }

        public virtual double[] GetFilterRefVals(Selvato.FilterIndex f)
        {
                 return (double[])((SelvatoI.Filter)_filter[f.GetIndex()])._refval.Clone();
        }

        /// <summary>
        /// Stored as type 2 with no reference values, so FlushFilters sends it through the
        /// range-filter call.
        /// </summary>
        public virtual Selvato.FilterIndex AddRangeFilter(Double lb,
            Double ub,
            ILOG.Concert.INumVar[] ind,
            Double[] val,
            String fname)
        {
            _filter.Add(new SelvatoI.Filter(this,
                                           2,
                                           lb, ub, ind, val, null, fname));
            return (Selvato.FilterIndex)_filters.AddIndex(new Selvato.FilterIndex(_filters.GetNum()), null);
        }


        public virtual double GetSelvatoTime()
        {
            double[] t = new double[1];
            CALL(CPXgettime(_env, t));
            return t[0];
        }

        public virtual double GetDetTime()
        {
            double[] t = new double[1];
            CALL(CPXgetdettime(_env, t));
            return t[0];
        }

        public virtual int GetNumCores()
        {
            int[] n = new int[1];
            CALL(CPXgetnumcores(_env, n));
            return n[0];
        }

        /// <summary>
        /// Only one aborter is attached at a time. A previous one is detached first, and the new
        /// one's native pointer is installed as the environment's terminate hook before it is
        /// registered.
        /// </summary>
        public virtual void Use(SelvatoI.AborterI abort)
        {
            if (_abort != null)
                Remove(_abort);
            CALL(CPXsetterminate(_env, abort._p));
            abort.RegisterSelvatoI(this);
            _abort = abort;
        }

        /// <summary>
        /// The native hook is cleared only when this aborter is the one currently attached and the
        /// environment still exists. The aborter is unregistered from this object whenever it is
        /// non-null, even if it was not the active one.
        /// </summary>
        public virtual void Remove(SelvatoI.AborterI abort)
        {
            if (_abort == abort)
            {
                if (_env != IntPtr.Zero)
                {
                    CALL(CPXsetterminate(_env, IntPtr.Zero));
                }
                _abort = null;
            }
            if (abort != null)
                abort.UnregisterSelvatoI(this);
        }

        public virtual SelvatoI.AborterI GetAborter()
        {
            return _abort;
        }

        /// <summary>
        /// All three fields are set under the object lock, and the synchronized getters read them
        /// under the same lock, so a callback thread never sees a half-updated set.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        internal virtual void SetGenericCallback(Selvato cpx, Selvato.Callback.Function callback,
                                                 Int64 mask)
        {
            genericSelvato = cpx;
            genericCallback = callback;
            genericContextMask = mask;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        private Selvato GetGenericSelvato()
        {
            return genericSelvato;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        private Selvato.Callback.Function GetGenericCallback()
        {
            return genericCallback;
        }

        /// <summary>
        /// Entry point from native code for each generic callback event. It wraps the native
        /// context, works out the thread id and runs the user function. The return value tells the
        /// native side whether to continue (0) or stop (-1).
        /// </summary>
        internal Int32 InvokeGenericCallback(IntPtr contextPtr, Int64 contextId)
        {
            CpxCallbackContext context = new CpxCallbackContext(GetGenericSelvato(),
                                                                contextPtr, contextId,
                                                                genericMark);
            // Stays -1 if the thread id cannot be read; the exception slot for that case is index
            // 0, because slots are offset by one.
            Int32 thread = -1;
            try
            {
                thread = context.GetIntInfo(Selvato.Callback.Context.Info.ThreadId);
            }
            catch (ILOG.Concert.Exception)
            {
            }

            try
            {
                (GetGenericCallback()).Invoke(context);
            }
            catch (System.Exception e)
            {
                // An exception raised during the ThreadDown context is not recorded, though -1 is
                // still returned.
                if (contextId != Selvato.Callback.Context.Id.ThreadDown)
                    SetGenericException(thread, e);
                return -1;
            }
            return 0;
        }

        internal CpxLinearExpr.Marker GetExprMarker()
        {
            return _exprMarker;
        }

        /// <summary>
        /// Registers the native generic callback only when both a function and a nonzero context
        /// mask are set. It allocates one exception slot per thread plus one for the unknown-thread
        /// case. The marker is reset to the current column count in every case.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void InitGeneric(int threads)
        {
            if (genericCallback != null && genericContextMask != 0L)
            {
                CALL(setGenericCallback(_env, _lp, this, genericContextMask));
                genericException = new System.Exception[threads + 1];
            }
            genericMark.Set(GetNcols());
        }

        /// <summary>
        /// Slot thread+1 lets the unknown thread id -1 use slot 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void SetGenericException(Int32 thread, System.Exception e)
        {
            genericException[thread+1] = e;
        }

        /// <summary>
        /// Rethrows the first stored exception in slot order and clears the slot array first, so
        /// each recorded failure is raised at most once and later calls return quietly.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void CheckGenericException()
        {
            if (genericException == null)
                return;

            System.Exception e = null;
            foreach (System.Exception t in genericException)
            {
                if (t != null)
                {
                    e = t;
                    break;
                }
            }
            genericException = null;

            if (e != null)
                throw e;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        internal virtual void CallbackAbort(ContextPointer contextPtr)
        {
            CPXcallbackabort(contextPtr.ptr);
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        internal virtual int CallbackGetIntInfo(ContextPointer contextPtr, int what)
        {
            int[] result = new int[1];
            CALL(CPXcallbackgetinfoint(contextPtr.ptr, what, result));
            return result[0];
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        internal virtual long CallbackGetLongInfo(ContextPointer contextPtr, int what)
        {
            long[] result = new long[1];
            CALL(CPXcallbackgetinfolong(contextPtr.ptr, what, result));
            return result[0];
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        internal virtual double CallbackGetDoubleInfo(ContextPointer contextPtr, int what)
        {
            double[] result = new double[1];
            CALL(CPXcallbackgetinfodbl(contextPtr.ptr, what, result));
            return result[0];
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        internal virtual void CallbackPostHeuristicSolution(ContextPointer contextPtr,
                                                            int cnt, int[] ind, double[] val,
                                                            double obj, int strategy)
        {
            CALL(CPXcallbackpostheursoln(contextPtr.ptr, cnt, ind, val, obj, strategy));
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        internal virtual bool CallbackIsCandidatePoint(ContextPointer contextPtr)
        {
            int[] result = new int[1];
            CALL(CPXcallbackcandidateispoint(contextPtr.ptr, result));
            return result[0] != 0;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        internal virtual double[] CallbackGetCandidatePoint(ContextPointer contextPtr,
                                                            int begin, int end)
        {
            // The range is inclusive, so begin 3 with end 5 gives 3 values; end below begin gives
            // an empty array.
            double[] x = new double[Math.Max(0, 1+end-begin)];
            CALL(CPXcallbackgetcandidatepoint(contextPtr.ptr, x, begin, end, null));
            return x;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        internal virtual double CallbackGetCandidateObjective(ContextPointer contextPtr)
        {
            double[] obj = new double[1];
            // An empty column range (0 to -1) with a null point array makes the native call fill
            // only the objective slot.
            CALL(CPXcallbackgetcandidatepoint(contextPtr.ptr, null, 0, -1, obj));
            return obj[0];
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        internal virtual bool CallbackIsCandidateRay(ContextPointer contextPtr)
        {
            int[] result = new int[1];
            CALL(CPXcallbackcandidateisray(contextPtr.ptr, result));
            return result[0] != 0;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        internal virtual double[] CallbackGetCandidateRay(ContextPointer contextPtr,
                                                          int begin, int end)
        {
            double[] x = new double[Math.Max(0, 1+end-begin)];
            CALL(CPXcallbackgetcandidateray(contextPtr.ptr, x, begin, end));
            return x;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        internal virtual void CallbackRejectCandidate(ContextPointer contextPtr,
                                                      int rcnt, int nzcnt, double[] rhs, byte[] sense,
                                                      int[] rmatbeg, int[] rmatind, double[] rmatval)
        {
            // With no constraints to add, null arrays are passed, so the candidate is rejected
            // without a cut.
            if (rcnt == 0)
            {
                CALL(CPXcallbackrejectcandidate(contextPtr.ptr, 0, 0, null, null, null, null, null));
                return;
            }
            CALL(CPXcallbackrejectcandidate(contextPtr.ptr, rcnt, nzcnt, rhs, sense,
                                            rmatbeg, rmatind, rmatval));
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        internal virtual void CallbackRejectCandidateLocal(ContextPointer contextPtr,
                                                           int rcnt, int nzcnt,
                                                           double[] rhs, byte[] sense,
                                                           int[] rmatbeg, int[] rmatind, double[] rmatval)
        {
            // Same as CallbackRejectCandidate, but through the local native variant; zero rows
            // again rejects without any constraint.
            if (rcnt == 0)
            {
                CALL(CPXcallbackrejectcandidatelocal(contextPtr.ptr, 0, 0, null, null, null, null, null));
                return;
            }
            CALL(CPXcallbackrejectcandidatelocal(contextPtr.ptr, rcnt, nzcnt,
                                                 rhs, sense, rmatbeg, rmatind, rmatval));
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        internal virtual double[] CallbackGetRelaxationPoint(ContextPointer contextPtr,
                                                             int begin, int end)
        {
            double[] x = new double[Math.Max(0, 1+end-begin)];
            CALL(CPXcallbackgetrelaxationpoint(contextPtr.ptr, x, begin, end, null));
            return x;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        internal virtual double CallbackGetRelaxationObjective(ContextPointer contextPtr)
        {
            double[] obj = new double[1];
            // As with the candidate objective, the empty range 0 to -1 asks only for the objective
            // value.
            CALL(CPXcallbackgetrelaxationpoint(contextPtr.ptr, null, 0, -1, obj));
            return obj[0];
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        internal virtual int CallbackGetRelaxationStatus(ContextPointer contextPtr,
                                                         long flags)
        {
            int[] result = new int[1];
            CALL(CPXcallbackgetrelaxationstatus(contextPtr.ptr, result, flags));
            return result[0];
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        internal virtual void CallbackPruneNode(ContextPointer contextPtr)
        {
            CALL(CPXcallbackprunenode(contextPtr.ptr));
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        internal virtual void CallbackExitCutLoop(ContextPointer contextPtr)
        {
            CALL(CPXcallbackexitcutloop(contextPtr.ptr));
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        internal virtual double[] CallbackGetIncumbent(ContextPointer contextPtr, int begin, int end)
        {
            double[] x = new double[Math.Max(0, 1+end-begin)];
            CALL(CPXcallbackgetincumbent(contextPtr.ptr, x, begin, end, null));
            return x;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        internal virtual double CallbackGetIncumbentObjective(ContextPointer contextPtr)
        {
            double[] obj = new double[1];
            // Empty range 0 to -1 with a null vector fetches only the incumbent's objective.
            CALL(CPXcallbackgetincumbent(contextPtr.ptr, null, 0, -1, obj));
            return obj[0];
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        internal virtual double[] CallbackGetLocalLB(ContextPointer contextPtr, int begin, int end)
        {
            double[] lb = new double[Math.Max(0, 1+end-begin)];
            CALL(CPXcallbackgetlocallb(contextPtr.ptr, lb, begin, end));
            return lb;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        internal virtual double[] CallbackGetLocalUB(ContextPointer contextPtr, int begin, int end)
        {
            double[] ub = new double[Math.Max(0, 1+end-begin)];
            CALL(CPXcallbackgetlocalub(contextPtr.ptr, ub, begin, end));
            return ub;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        internal virtual double[] CallbackGetGlobalLB(ContextPointer contextPtr, int begin, int end)
        {
            double[] lb = new double[Math.Max(0, 1+end-begin)];
            CALL(CPXcallbackgetgloballb(contextPtr.ptr, lb, begin, end));
            return lb;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        internal virtual double[] CallbackGetGlobalUB(ContextPointer contextPtr, int begin, int end)
        {
            double[] ub = new double[Math.Max(0, 1+end-begin)];
            CALL(CPXcallbackgetglobalub(contextPtr.ptr, ub, begin, end));
            return ub;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        internal virtual void CallbackAddUserCuts(ContextPointer contextPtr,
                                                  int rcnt, int nzcnt, double[] rhs, byte[] sense,
                                                  int[] rmatbeg, int[] rmatind, double[] rmatval, int[] purgeable, int[] local)
        {
            CALL(CPXcallbackaddusercuts(contextPtr.ptr, rcnt, nzcnt, rhs, sense,
                                        rmatbeg, rmatind, rmatval, purgeable, local));
        }

        /// <summary>
        /// Creates a child node from variable bound changes plus optional constraints and returns
        /// the sequence number the native call writes for the new node.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        internal virtual long CallbackMakeBranch(ContextPointer contextPtr,
                                                 int varcnt, int[] varind, byte[] varlu, double[] varbd,
                                                 int rcnt, int nzcnt, double[] rhs, byte[] sense,
                                                 int[] rmatbeg, int[] rmatind, double[] rmatval,
                                                 double nodeest)
        {
            long[] seqnum = new long[1];
            CALL(CPXScallbackmakebranch(contextPtr.ptr, varcnt, varind, varlu, varbd,
                                        rcnt, nzcnt, rhs, sense, rmatbeg, rmatind, rmatval,
                                        nodeest, seqnum));
            return seqnum[0];
        }

        /// <summary>
        /// Only the function is kept; the cpx argument is not stored.
        /// </summary>
        internal virtual void SetModelAsstCallback(Selvato cpx,
                                                   ModelingAssistance.Callback callback)
        {
            modelAsstCallback = callback;
        }

        /// <summary>
        /// Called from native code for each modeling issue; always reports 0 after the user
        /// function returns.
        /// </summary>
        internal virtual int InvokeModelAsstCallback(int issueid, string message)
        {
            modelAsstCallback.Invoke(issueid, message);
            return 0;
        }

        /// <summary>
        /// Registers the native modeling-assistance hook only when a user function has been set.
        /// </summary>
        private void InitModelAsst()
        {
            if (modelAsstCallback != null)
                CALL(SelvatoStubs.setModelAsstCallback(_env, _lp, this));
        }

        /// <summary>
        /// Resets the problem to a single objective with all-zero coefficients, offset 0, weight 1
        /// and priority 0. If the problem still reports itself as multi-objective afterwards,
        /// CpxRuntimeException is raised.
        /// </summary>
        internal virtual void ClearMultiObj()
        {
            OrigProbType();

            Invalidate();

            SetNumObjs(1);
            Int32 cols = GetNcols();
            // A new double array is all zeros, which is the coefficient vector used for every
            // column.
            double[] zero = new double[cols]; // zeroes
            Int32[] indices = new Int32[cols];
            for (int j = 0; j < cols; ++j)
                indices[j] = j;
            CALL(CPXmultiobjsetobj(_env, _lp, 0, cols, indices, zero,
                                   0.0, 1.0, 0,
                                   0.0, 0.0, null));
            if (IsMultiObj())
                throw new CpxRuntimeException();
        }

        internal virtual void SetNumObjs(int n)
        {
            CALL(CPXsetnumobjs(_env, _lp, n));
        }

        /// <summary>
        /// Turns the sparse (var, val) pairs into a dense coefficient vector over all columns and
        /// sets it as objective num. Repeated variables are summed, so indices [2,2] with values
        /// [1,3] give coefficient 4 for column 2.
        /// </summary>
        internal virtual void SetMultiObj(int num, SelvatoIndex[] var, double[] val,
                                          double offset, double weight,
                                          Int32 priority,
                                          double absTol, double relTol)
        {
            OrigProbType();

            Invalidate();

            Int32 cols = GetNcols();
            double[] dense = new Double[cols]; // zeroes
            for (Int32 i = 0; i < var.Length; ++i)
                dense[var[i].GetIndex()] += val[i];

            Int32[] indices = new Int32[cols];
            for (int j = 0; j < cols; ++j)
                indices[j] = j;

            CALL(CPXmultiobjsetobj(_env, _lp, num, cols, indices, dense,
                                   offset, weight, priority,
                                   absTol, relTol, null));
        }

        /// <summary>
        /// Reads an integer fact about the objective with the given priority; what chooses the fact
        /// and is passed to the native call after the out slot.
        /// </summary>
        internal virtual Int32 GetMultiObjIntInfo(Int32 what, Int32 prio)
        {
            Int32[] result = new Int32[1];
            CALL(CPXmultiobjgetintinfo(_env, _lp, prio, result, what));
            return result[0];
        }

        internal virtual Int64 GetMultiObjLongInfo(Int32 what, Int32 prio)
        {
            Int64[] result = new Int64[1];
            CALL(CPXmultiobjgetlonginfo(_env, _lp, prio, result, what));
            return result[0];
        }

        internal virtual double GetMultiObjNumInfo(Int32 what, Int32 prio)
        {
            Double[] result = new Double[1];
            CALL(CPXmultiobjgetdblinfo(_env, _lp, prio, result, what));
            return result[0];
        }

        internal virtual Int32 GetMultiObjNsolves()
        {
            return CPXmultiobjgetnumsolves(_env, _lp);
        }

        internal virtual bool IsMultiObj()
        {
            return CPXEismultiobj(_env, _lp) != 0;
        }

        internal virtual Int32 GetNumPrios()
        {
            return CPXEgetnumprios(_env, _lp);
        }

        internal static readonly string IBM_COPYRIGHT ="\n\nLicensed Materials - Property of IBM\n5725-A06 5725-A29 5724-Y48 5724-Y49 5724-Y54 5724-Y55 5655-Y21\nCopyright IBM Corp. 2001, 2026 All Rights Reserved.\nUS Government Users Restricted Rights - Use, duplication or\ndisclosure restricted by GSA ADP Schedule Contract with IBM Corp.\n\n";
        private static SelvatoInitializer _cpxinit = null;
        /// <summary>
        /// Shared writer that discards everything, wrapped so that concurrent writes from several
        /// threads are serialized.
        /// </summary>
        private static TextWriter _null =
            System.IO.TextWriter.Synchronized(System.IO.StreamWriter.Null);

        private static readonly Boolean[] mayChangeNodeData =
            {
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                true,
                true,
                true,
                true,
                true,
                true,
                true,
                false,
                false,
                false,
                false,
                false,
                false
            };

        private partial class ParamSet
        {
            /// <summary>
            /// The native parameter set is created at once, so a ParamSet owns a native handle from
            /// construction until End.
            /// </summary>
            public ParamSet(SelvatoI cpx)
            {
                _cpx = cpx;
                _ps = NewParamSet();
            }

            /// <summary>
            /// Safe to call more than once: _disposed makes sure the native set is freed only on
            /// the first call. The handle is passed in a one-element array because the native free
            /// call takes a pointer to it.
            /// </summary>
            public virtual void End()
            {
                if (!_disposed)
                {
                    _disposed = true;
                    IntPtr[] ptr = { _ps };
                    _cpx.CALL(CPXparamsetfree(_cpx.GetEnv(), ptr));
                }
            }

            /// <summary>
            /// The native create call reports its status through an out slot, and CALL raises on
            /// failure before the handle is returned.
            /// </summary>
            private IntPtr NewParamSet()
            {
                Int32[] status = new Int32[1];
                IntPtr ic = CPXparamsetcreate(_cpx.GetEnv(), status);
                _cpx.CALL(status[0]);
                return ic;
            }

            public virtual int GetInt(int which)
            {
                int[] result = new int[1];
                _cpx.CALL(CPXparamsetgetint(_cpx.GetEnv(), _ps, which, result));
                return result[0];
            }

            internal virtual long GetLong(Int32 which)
            {
                long[] result = new long[1];
                _cpx.CALL(CPXparamsetgetlong(_cpx.GetEnv(), _ps, which, result));
                return result[0];
            }

            /// <summary>
            /// Reads the parameter as an integer and converts it with IntToBool.
            /// </summary>
            internal virtual bool GetBoolean(Int32 which)
            {
                return IntToBool(GetInt(which));
            }

            private readonly SelvatoI   _cpx;
            private readonly IntPtr   _ps;
            private bool     _disposed;
        }
    }
}
