/*
 * Stores a linear expression as parallel coefficient and variable arrays plus a constant, and
 * supports appending, updating, removing and merging terms. Terms are appended without merging, so
 * one variable can occupy several entries until RemoveDuplicates or RemoveDuplicatesStatic folds
 * the repeats into one. Several operations borrow per-variable marks (Mark, IsMarked,
 * GetVarIndexValue, Unmark) to find a variable's slot in a single pass, and they clear those marks
 * afterwards. LinEnumerator walks the terms with a cursor into the owning expression's arrays.
 * Marker supplies a reusable scratch array, indexed by model index, for merging duplicates.
 */
namespace ILOG.SELVATO
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Text;
    using System.Threading;

    [Serializable]
    public abstract class CpxLinearExpr : CpxNumExpr, ILOG.Concert.INumExpr, ILOG.Concert.ICopyable, ILOG.Concert.IIntExpr, CpxCopyable
    {
        /// <summary>
        /// Coefficients, kept parallel to _vars: entry i of both arrays is one term, and only the
        /// first _num entries are live, since the arrays are usually longer.
        /// </summary>
        internal double[] _vals = null;
        internal CpxNumVar[] _vars = null;
        internal int _num = 0;
        internal double _const = 0;
        /// <summary>
        /// Smallest array capacity; the constructor doubles it until it holds the initial terms.
        /// </summary>
        internal static int minSize = 4;

        public abstract ILOG.Concert.ICopyable MakeClone(ILOG.Concert.CloneManager copy);
        public abstract CpxLinearExpr MakeClone();

        public void VisitChildren(ILOG.Concert.ICopyableVisitor visitor)
        {

        }

        public virtual object Accept(CpxExprVisitor v)
        {
            // Double dispatch: the visitor's linear-expression handler receives this object.
            return v.VisitLinearExpr(this);
        }

        /// <summary>
        /// Drops every term whose variable's _varIndex equals mark, compacting in place with k as
        /// the write position, so surviving terms keep their order. CpxSubVar terms first get the
        /// same removal applied inside themselves.
        /// </summary>
        internal virtual void RemoveVars(SelvatoIndex mark)
        {
            int i, k;
            for (i = 0, k = 0; i < _num; i++)
            {
                if (_vars[i] is CpxSubVar)
                    _vars[i].RemoveVars(mark);

                if (_vars[i]._varIndex != mark)
                {
                    if (k < i)
                    {
                        _vars[k] = _vars[i];
                        _vals[k] = _vals[i];
                    }
                    k++;
                }
            }
            _num = k;
        }

        /// <summary>
        /// Appends without checking for an existing entry for var, so adding x twice leaves two x
        /// terms until duplicates are merged.
        /// </summary>
        public virtual void AddTerm(double coef, ILOG.Concert.INumVar var)
        {
            MakeSpace(1);
            _vars[_num] = (CpxNumVar)var;
            _vals[_num] = coef;
            _num++;
        }

        public virtual void AddTerm(ILOG.Concert.INumVar var, double coef)
        {
            AddTerm(coef, var);
        }

        /// <summary>
        /// Copies num coefficients from coef[start] onward in one block, then appends the matching
        /// variables one at a time while advancing _num. A num of zero or less changes nothing.
        /// </summary>
        public virtual void AddTerms(double[] coef, ILOG.Concert.INumVar[] var, int start, int num)
        {
            if (1 > num)
                return;

            MakeSpace(num);
            Array.Copy(coef, start, _vals, _num, num);
            int end = start + num;
            for (int i = start; i < end; ++i)
            {
                _vars[_num] = (CpxNumVar)var[i];
                _num++;
            }
        }

        public virtual void AddTerms(int[] coef, ILOG.Concert.INumVar[] var, int start, int num)
        {
            if (1 > num)
                return;

            MakeSpace(num);
            int end = start + num;
            for (int i = start; i < end; ++i)
            {
                _vals[_num] = (double)coef[i];
                _vars[_num] = (CpxNumVar)var[i];
                _num++;
            }
        }

        public virtual void AddTerms(ILOG.Concert.INumVar[] var, double[] coef, int start, int num)
        {
            AddTerms(coef, var, start, num);
        }

        public virtual void AddTerms(double[] coef, ILOG.Concert.INumVar[] var)
        {
            AddTerms(coef, var, 0, coef.Length);
        }

        public virtual void AddTerms(ILOG.Concert.INumVar[] var, double[] coef)
        {
            AddTerms(coef, var, 0, coef.Length);
        }

        /// <summary>
        /// Adds the other expression's constant and appends each of its terms; terms are not
        /// combined with existing entries for the same variable.
        /// </summary>
        public virtual void Add(ILOG.Concert.ILinearNumExpr sc)
        {
            _const += sc.Constant;
            ILOG.Concert.ILinearNumExprEnumerator enu = sc.GetLinearEnumerator();
            while (enu.MoveNext())
            {
                ILOG.Concert.INumVar var = enu.NumVar;
                AddTerm(var, enu.Value);
            }
        }

        public virtual void Remove(ILOG.Concert.INumVar var)
        {
            Remove((CpxNumVar)var);
        }

        public virtual void Remove(ILOG.Concert.INumVar[] var)
        {
            Remove(var, 0, var.Length);
        }

        /// <summary>
        /// Stable in-place compaction that keeps only unmarked variables, then nulls the vacated
        /// tail slots so they no longer hold variable references.
        /// </summary>
        internal void RemoveMarked()
        {
            int j = 0;
            for (int i = 0; i < _num; i++)
            {
                if (!_vars[i].IsMarked())
                {
                    _vars[j] = _vars[i];
                    _vals[j] = _vals[i];
                    j++;
                }
            }
            for (int i = j; i < _num; i++)
                _vars[i] = null;

            _num = j;
        }

        /// <summary>
        /// Marks each listed variable so RemoveMarked drops every entry for it, then unmarks them.
        /// All occurrences go, and the remaining terms keep their order.
        /// </summary>
        public virtual void Remove(ILOG.Concert.INumVar[] var, int start, int num)
        {
            int end = start + num;
            for (int i = start; i < end; i++)
                ((CpxNumVar)var[i]).Mark(-1);

            RemoveMarked();

            for (int i = start; i < end; i++)
                ((CpxNumVar)var[i]).Unmark();
        }

        /// <summary>
        /// Resets the term count and the constant but keeps the allocated capacity, nulling
        /// references so cleared variables are not held.
        /// </summary>
        public virtual void Clear()
        {
            for (int i = 0; i < _num; i++)
                _vars[i] = null;

            _num = 0;
            _const = 0;
        }

        public virtual double GetCpxConstant()
        {
            return _const;
        }

        public virtual void AddTerm(int coef, ILOG.Concert.IIntVar var)
        {
            AddTerm((double)coef, (ILOG.Concert.INumVar)var);
        }

        public virtual void AddTerm(ILOG.Concert.IIntVar var, int coef)
        {
            AddTerm((double)coef, (ILOG.Concert.INumVar)var);
        }

        public virtual void AddTerms(int[] coef, ILOG.Concert.IIntVar[] var, int start, int num)
        {
            if (1 > num)
                return;

            MakeSpace(num);
            int end = start + num;
            for (int i = start; i < end; ++i)
            {
                _vals[_num] = (double)coef[i];
                _vars[_num] = (CpxNumVar)var[i];
                _num++;
            }
        }

        public virtual void AddTerms(ILOG.Concert.IIntVar[] var, int[] coef, int start, int num)
        {
            AddTerms(coef, var, start, num);
        }

        public virtual void AddTerms(int[] coef, ILOG.Concert.IIntVar[] var)
        {
            AddTerms(coef, var, 0, coef.Length);
        }

        public virtual void AddTerms(ILOG.Concert.IIntVar[] var, int[] coef)
        {
            AddTerms(coef, var, 0, coef.Length);
        }

        public virtual void Remove(ILOG.Concert.IIntVar var)
        {
            Remove((ILOG.Concert.INumVar)var);
        }

        public virtual void Remove(ILOG.Concert.IIntVar[] var)
        {
            Remove((ILOG.Concert.INumVar[])var);
        }

        public virtual void Remove(ILOG.Concert.IIntVar[] var, int start, int num)
        {
            Remove((ILOG.Concert.INumVar[])var, start, num);
        }

        /// <summary>
        /// Cursor over the owning expression's live terms. _i starts at -1, so MoveNext or
        /// NextCpxVar must run before the current term is read or written.
        /// </summary>
        public class LinEnumerator
        {
            internal CpxLinearExpr _sp = null;
            internal int _i;

            public LinEnumerator(CpxLinearExpr sp)
            {
                _sp = sp;
                _i = -1;
            }

            public virtual double GetCpxValue()
            {
                if (0 <= _i && _i < _sp._num)
                    return _sp._vals[_i];
                throw new System.IndexOutOfRangeException();
            }

            public virtual void SetCpxValue(double coef)
            {
                if (0 <= _i && _i < _sp._num)
                    _sp._vals[_i] = coef;
                else
                    throw new System.IndexOutOfRangeException();
            }

            /// <summary>
            /// Advances and returns in one step, throwing instead of returning false once the
            /// cursor passes the last term.
            /// </summary>
            public virtual CpxNumVar NextCpxVar()
            {
                _i++;
                if (_i < _sp._num)
                    return _sp._vars[_i];
                throw new System.IndexOutOfRangeException();
            }

            public virtual bool HasNext()
            {
                return _i + 1 < _sp._num;
            }

            /// <summary>
            /// Uses the expression's swap-with-last Remove, then steps _i back so the next MoveNext
            /// visits the term moved into the vacated slot. Example: terms a,b,c with the cursor on
            /// b (i=1) become a,c with _i=0, and MoveNext lands on c.
            /// </summary>
            public virtual void Remove()
            {
                if (_i >= 0 && _i < _sp._num)
                    _sp.Remove(_i--);
                else
                    throw new System.InvalidOperationException();
            }

            public virtual bool MoveNext()
            {
                _i++;
                return _i < _sp._num;
            }

            /// <summary>
            /// Returns null once the cursor is past the last term.
            /// </summary>
            public virtual object Current
            {
                get
                {
                    if (_i < _sp._num)
                        return _sp._vars[_i];
                    else
                        return null;
                }
            }

            public virtual void Reset()
            {
                _i = -1;
            }

            public virtual void SetNumVar(ILOG.Concert.INumVar var)
            {
                if (_i >= 0 && _i < _sp._num)
                {
                    CpxNumVar v = (CpxNumVar)var;
                    _sp._vars[_i] = v;
                }
                else
                {
                    throw new System.InvalidOperationException();
                }
            }
        }

        /// <summary>
        /// Capacity is minSize doubled until it is at least num: num 5 gives 4, then 8. Fresh
        /// arrays are always allocated, so the source arrays are not shared; with num 0 the null
        /// arrays are never read.
        /// </summary>
        protected internal CpxLinearExpr(double[] vals, CpxNumVar[] vars, int start, int num, double val)
        {
            _const = val;
            int _size = minSize;
            while (_size < num)
                _size <<= 1;

            _num = num;
            _vals = new double[_size];
            _vars = new CpxNumVar[_size];

            if (num > 0)
            {
                Array.Copy(vals, start, _vals, 0, num);
                Array.Copy(vars, start, _vars, 0, num);
            }
        }

        internal CpxLinearExpr()
            : this(null, null, 0, 0, 0)
        {

        }

        /// <summary>
        /// Grows until _num + n is strictly below the capacity, so at least one slot stays free.
        /// Example: capacity 4 with _num 3 and n 1 gives 4 &gt;= 4, so the capacity doubles to 8.
        /// Array.Resize keeps the existing entries.
        /// </summary>
        internal virtual void MakeSpace(int n)
        {
            int size = _vals.Length;
            if (_num + n >= size)
            {
                while (_num + n >= size) size <<= 1;
                Array.Resize<double>(ref _vals, size);
                Array.Resize<CpxNumVar>(ref _vars, size);
            }
        }

        /// <summary>
        /// Scales coefficients only; the constant is left unchanged.
        /// </summary>
        internal virtual void ScaleBy(double x)
        {
            for (int i = 0; i < _num; i++)
                _vals[i] *= x;
        }

        internal int Find(CpxNumVar var)
        {
            for (int i = 0; i < _num; i++)
                if (_vars[i] == var)
                    return i; // var found, return index

            return -1; // var not found, return sentinel
        }

        /// <summary>
        /// Writes by position with no bounds check against _num.
        /// </summary>
        public void SetCoef(int i, double coef)
        {
            _vals[i] = coef;
        }

        internal void AddCoef(CpxNumVar var, double val)
        {
            MakeSpace(1);
            _vars[_num] = var;
            _vals[_num] = val;
            _num++;
        }

        /// <summary>
        /// Bulk append that keeps the source order; AddCoefs(CpxLinearExpr) uses it to copy another
        /// expression's live terms but not its constant.
        /// </summary>
        internal void AddCoefs(CpxNumVar[] var, double[] val, int start, int num)
        {
            MakeSpace(num);
            Array.Copy(var, start, _vars, _num, num);
            Array.Copy(val, start, _vals, _num, num);
            _num += num;
        }

        internal virtual void AddCoefs(CpxLinearExpr sc)
        {
            AddCoefs(sc._vars, sc._vals, 0, sc._num);
        }

        /// <summary>
        /// Updates the first entry for var if one exists, otherwise appends a new term; later
        /// duplicate entries are left untouched.
        /// </summary>
        public virtual void SetCoef(CpxNumVar var, double val)
        {
            int i;
            for (i = 0; i < _num; i++)
                if (_vars[i] == var)
                    break;

            if (i == _num) // not found
                AddCoef(var, val);
            else
                _vals[i] = val;
        }

        /// <summary>
        /// Marks each variable with its own position, so GetVarIndexValue then gives the slot of
        /// its term.
        /// </summary>
        internal virtual void MarkVars()
        {
            for (int i = 0; i < _num; i++)
                _vars[i].Mark(i);
        }

        internal virtual void UnmarkVars()
        {
            for (int i = 0; i < _num; i++)
                _vars[i].Unmark();
        }

        /// <summary>
        /// After MarkVars, an incoming variable that is already present is updated in place through
        /// its marked slot. A new one is appended and marked with its new slot, so a repeat later
        /// in the input updates it instead of appending again. MakeSpace reserves room for every
        /// remaining input. The finally block unmarks all current terms, including appended ones,
        /// even when an exception is thrown.
        /// </summary>
        public virtual void SetCoefs(CpxNumVar[] var, double[] val, int start, int num)
        {
            MarkVars();
            try
            {
                int end = start + num;
                for (int i = start; i < end; ++i)
                {
                    if (var[i].IsMarked())
                        this._vals[var[i].GetVarIndexValue()] = val[i];
                    else
                    {
                        MakeSpace(num - (i - start));
                        _vars[_num] = var[i];
                        _vals[_num] = val[i];
                        _vars[_num].Mark(_num);
                        _num++;
                    }
                }
            }
            finally
            {
                UnmarkVars();
            }
        }

        /// <summary>
        /// O(1) removal by position: the last term is moved into slot i and its old slot is nulled,
        /// so term order is not preserved. Example: a,b,c with i=0 becomes c,b.
        /// </summary>
        public virtual void Remove(int i)
        {
            _num--;
            int s = _num;
            _vals[i] = _vals[s];
            _vars[i] = _vars[s];
            _vars[s] = null;
        }

        /// <summary>
        /// Removes every entry whose variable is var by reference, keeping the remaining order, and
        /// nulls the freed tail.
        /// </summary>
        public virtual void Remove(CpxNumVar var)
        {
            int j = 0;
            int i;
            for (i = 0; i < _num; i++)
            {
                if (_vars[i] != var)
                {
                    _vals[j] = _vals[i];
                    _vars[j] = _vars[i];
                    j++;
                }
            }

            for (i = j; i < _num; i++)
                _vars[i] = null;

            _num = j;
        }

        /// <summary>
        /// Returns the backing array itself, whose length can exceed the live count; callers should
        /// read only the first GetNum() entries.
        /// </summary>
        internal CpxNumVar[] GetNumVars()
        {
            return _vars;
        }

        internal double[] GetValues()
        {
            return _vals;
        }

        internal int GetNum()
        {
            return _num;
        }

        internal double GetConst()
        {
            return _const;
        }

        /// <summary>
        /// Synchronized locks this instance. The backward pass leaves, for each model index, the
        /// lowest position holding that variable. Stale entries in mark from earlier use do no
        /// harm, because every present variable's entry is overwritten before CollectDuplicates
        /// reads it.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        internal virtual void RemoveDuplicatesSafe(int[] mark)
        {
            for (int i = _num - 1; 0 <= i; --i)
                mark[_vars[i].GetModelIndex()] = i;

            CollectDuplicates(mark);
        }

        /// <summary>
        /// Any term whose position differs from its variable's recorded first position is a repeat:
        /// its coefficient is added into the first entry and its slot is nulled. A second pass
        /// compacts the non-null entries. Example: x:2, y:3, x:5 gives mark[x]=0 and mark[y]=1; at
        /// i=2 vals[0] becomes 7, and the result is x:7, y:3 with _num 2.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void CollectDuplicates(int[] mark)
        {
            bool dupFound = false;
            for (int i = 0; i < _num; i++)
            {
                int j = _vars[i].GetModelIndex();
                if (mark[j] != i)
                {
                    _vals[mark[j]] += _vals[i];
                    _vars[i] = null;
                    dupFound = true;
                }
            }

            if (dupFound)
            {
                int j = 0;
                for (int i = 0; i < _num; i++)
                {
                    if (_vars[i] != null)
                    {
                        _vars[j] = _vars[i];
                        _vals[j] = _vals[i];
                        j++;
                    }
                }
                _num = j;
            }
        }

        /// <summary>
        /// Fast path: if every variable belongs to the same model as the first one, duplicates are
        /// merged through the model's shared Marker array while holding a lock on it. A variable
        /// from another model, a null model, an empty expression, or an ILOG.Concert.Exception
        /// during indexing falls through to the mark-based RemoveDuplicatesStatic.
        /// </summary>
        internal virtual void RemoveDuplicates()
        {
            if (0 < _num)
            {
                SelvatoI selvatoI = _vars[0].GetSelvatoI();
                if (null != selvatoI)
                {
                    Marker marker = selvatoI.GetExprMarker();
                    Monitor.Enter(marker);
                    try
                    {
                        int i;
                        // Sized from the model's column count so every model index of its
                        // variables fits.
                        int[] mark = marker.GetMark(selvatoI.GetNcols());
                        try
                        {
                            for (i = _num - 1; 0 <= i; --i)
                            {
                                if (_vars[i].GetSelvatoI() != selvatoI)
                                    break;
                                mark[_vars[i].GetModelIndex()] = i;
                            }
                            if (i < 0)
                            {
                                CollectDuplicates(mark);
                                return;
                            }
                        }
                        catch (ILOG.Concert.Exception)
                        {
                        }
                    }
                    finally
                    {
                        Monitor.Exit(marker);
                    }
                }
            }
            RemoveDuplicatesStatic(this);
        }

        /// <summary>
        /// Being static, Synchronized locks on the type, not on expr. The first occurrence of each
        /// variable is moved to compacted position j and marked with j; later occurrences add their
        /// coefficient into that slot. The finally block unmarks the surviving terms even if an
        /// exception interrupts the loop.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        internal static void RemoveDuplicatesStatic(CpxLinearExpr expr)
        {
            int j = 0;
            try
            {
                for (int i = 0; i < expr._num; i++)
                {
                    if (expr._vars[i].IsMarked())
                        expr._vals[expr._vars[i].GetVarIndexValue()] += expr._vals[i];
                    else
                    {
                        expr._vars[i].Mark(j);
                        if (j != i)
                        {
                            expr._vars[j] = expr._vars[i];
                            expr._vals[j] = expr._vals[i];
                        }
                        j++;
                    }
                }
                for (int i = j; i < expr._num; ++i)
                    expr._vars[i] = null;

                expr._num = j;
            }
            finally
            {
                expr.UnmarkVars();
            }
        }

        /// <summary>
        /// Renders terms as coefficient*variable joined by + or -, with the constant last and
        /// omitted when zero. Example: 2, -3 on x, y with constant 1 gives (2*x - 3*y + 1). With no
        /// terms, only the constant is printed, without parentheses.
        /// </summary>
        public override string ToString()
        {
            if (_num == 0)
                return _const.ToString();

            StringBuilder buf = new StringBuilder();
            buf.Append("(");
            for (int i = 0; i < _num; i++)
            {
                double coef = _vals[i];
                if (i == 0) buf.Append(coef);
                else if (coef < 0)
                {
                    buf.Append(" - ");
                    buf.Append(-coef);
                }
                else
                {
                    buf.Append(" + ");
                    buf.Append(coef);
                }
                buf.Append("*");
                buf.Append(_vars[i]);
            }
            if (_const > 0)
            {
                buf.Append(" + ");
                buf.Append(_const);
            }
            else if (_const < 0)
            {
                buf.Append(" - ");
                buf.Append(-_const);
            }
            buf.Append(")");
            return buf.ToString();
        }

        /// <summary>
        /// Reusable scratch array handed out by the model for duplicate merging; RemoveDuplicates
        /// holds the Monitor lock on it while the array is in use.
        /// </summary>
        internal sealed class Marker
        {
            private const int M = 1 << 11;
            private int[] mark;
            private static readonly int maxbit = 1 << 30;

            /// <summary>
            /// Doubles from 2048 until the size covers len, then doubles once more, so len 3000
            /// gives 4096 and then 8192. Above 2^29 the size is len rounded up to a multiple of
            /// 2048. The array is reused when its length already matches; otherwise a new
            /// zero-filled one replaces it.
            /// </summary>
            internal int[] GetMark(int len)
            {
                int size = M;
                while (size < len && size != maxbit) size *= 2;
                if (size == maxbit)
                    size = M * ((len - 1 + M) / M);
                else
                    size *= 2;

                if ((mark == null) || (mark.Length != size))
                    mark = new int[size];

                return mark;
            }
        }
    }
}
