/*
 * Translates edits and queries on model objects into calls on a native solver layer, reached
 * through underscore-prefixed stub methods and static SelvatoStubs functions that take the integer
 * positions held in index objects. Model edits keep the managed bookkeeping in step with the
 * native model before the native call: the column, row, quadratic-constraint and SOS index
 * managers, the ordering and the filters. Queries pass one-element arrays as out parameters, or
 * size buffers from native counts, then reshape the flat results per requested item. Solution
 * values are cached lazily: the x cache is filled by FillXcache, and the slack arrays are
 * validated per solution number and dropped by Invalidate. Solve, populate, fixed solve and tuning
 * each run through a handle whose Finit is called in a finally block.
 */
namespace ILOG.SELVATO
{
    using ILOG.Concert;
    using System.Collections;
    using System;

    public partial class SelvatoI : SelvatoStubs
    {
        /// <summary>
        /// Any bound at or above Infinity is stored as exactly Infinity, so larger values all reach
        /// the native layer as the same bound; for example, were Infinity 1e20, a bound of 3e21
        /// would be sent as 1e20.
        /// </summary>
        public virtual void SetRHS(SelvatoIndex ind, double bound)
        {
            if (bound >= Infinity)
            {
                bound = Infinity;
            }
            this._setRHS(ind._index, bound);
        }

        /// <summary>
        /// Both sides are clamped independently: lb at or below -Infinity becomes -Infinity and ub
        /// at or above Infinity becomes Infinity, and only then are both sent with the row
        /// position.
        /// </summary>
        public virtual void SetLRHS(SelvatoIndex ind, double lb, double ub)
        {
            if (lb <= -Infinity)
            {
                lb = -Infinity;
            }
            if (ub >= Infinity)
            {
                ub = Infinity;
            }
            this._setLRHS(ind._index, lb, ub);
        }

        /// <summary>
        /// Row and column entries are already native positions and are not translated. The count
        /// moves to the front to match the native argument order.
        /// </summary>
        public virtual void AddNZs(int[] row, int[] col, double[] val, int num)
        {
            this._addNZs(num, row, col, val);
        }

        /// <summary>
        /// Wraps one coefficient into three one-element arrays so it can reuse the batch native
        /// call with a count of 1.
        /// </summary>
        public virtual void AddNZ(SelvatoIndex row, SelvatoIndex col, double val)
        {
            double[] vals = new double[1];
            int[] rows = new int[1];
            int[] cols = new int[1];
            rows[0] = row._index;
            cols[0] = col._index;
            vals[0] = val;
            this._addNZs(1, rows, cols, vals);
        }

        /// <summary>
        /// The order matters: names are flushed first, then the managed column indices, the
        /// ordering and the filters drop the column, and only then is the native range [i, i]
        /// deleted, so every structure shifts its later positions together.
        /// </summary>
        public virtual void DelColumn(SelvatoIndex ind)
        {
            this.FlushNames();
            this._cols.DeleteIndices(ind, ind);
            this._ord.DeleteColumn(ind);
            this.RemoveFromFilters(ind);
            this._delColumns(ind.GetValue(), ind.GetValue());
        }

        /// <summary>
        /// Builds a delete mask with one slot per current column and hands the same mask to every
        /// structure, so they all remove the same set. Null, unindexed or negative entries are
        /// skipped. Each hit is detached with SetIndex(null, null), so a duplicate, e.g. which =
        /// [x3, x3], marks slot 3 once and the second x3 is skipped because it no longer has an
        /// index.
        /// </summary>
        public virtual void DelColumns(CpxNumVar[] which, int beg, int num)
        {
            int index;
            this.FlushNames();
            int[] delstat = new int[this.GetNcols()];
            int end = beg + num;
            for (index = beg; index < end; index++)
            {
                if (((which[index] != null) && (which[index].GetVarIndex() != null)) && (which[index].GetVarIndexValue() >= 0))
                {
                    delstat[which[index].GetVarIndexValue()] = 1;
                    which[index].SetIndex(null, null);
                }
            }
            this._cols.DeleteIndices(delstat);
            this._ord.DeleteColumns(delstat);
            this.RemoveFromFilters(delstat);
            this._delColumns(delstat);
        }

        /// <summary>
        /// Deletes one row from the managed row indices and then from the native model, after
        /// flushing names.
        /// </summary>
        public virtual void DelRows(SelvatoIndex ind)
        {
            this.FlushNames();
            this._rows.DeleteIndices(ind._index, ind._index);
            this._delRows(ind._index, ind._index);
        }

        /// <summary>
        /// Every entry between start and start + num must hold a row position in [0, GetNrows()),
        /// because it is written straight into the mask. Marking the same row twice just leaves its
        /// slot at 1.
        /// </summary>
        public virtual void DelRows(SelvatoIndex[] ind, int start, int num)
        {
            int i;
            this.FlushNames();
            int end = start + num;
            int[] delstat = new int[this.GetNrows()];
            for (i = start; i < end; i++)
            {
                delstat[ind[i].GetValue()] = 1;
            }
            this._rows.DeleteIndices(delstat);
            this._delRows(delstat);
        }

        /// <summary>
        /// Same mask approach as the index overload, taking each row position from the range object
        /// instead.
        /// </summary>
        public virtual void DelRows(CpxRange[] rng, int start, int num)
        {
            int i;
            this.FlushNames();
            int end = start + num;
            int[] delstat = new int[this.GetNrows()];
            for (i = start; i < end; i++)
            {
                delstat[rng[i].GetIndexValue()] = 1;
            }
            this._rows.DeleteIndices(delstat);
            this._delRows(delstat);
        }

        /// <summary>
        /// Cached solution arrays are invalidated first, because positions shift after the
        /// deletion. Once no quadratic constraints remain, the problem type is changed to one of
        /// four codes, chosen by whether the model is a MIP and whether IsQO holds.
        /// </summary>
        public virtual void DelQC(SelvatoIndex ind)
        {
            this.Invalidate();
            this._qcs.DeleteIndices(ind._index, ind._index);
            this._delQCs(ind._index, ind._index);
            if (this.GetNQCs() <= 0)
            {
                if (this.IsMIP())
                {
                    if (this.IsQO())
                    {
                        this.CALL(SelvatoStubs.CPXchgprobtype(this._env, this._lp, 7));
                    }
                    else
                    {
                        this.CALL(SelvatoStubs.CPXchgprobtype(this._env, this._lp, 1));
                    }
                }
                else if (this.IsQO())
                {
                    this.CALL(SelvatoStubs.CPXchgprobtype(this._env, this._lp, 5));
                }
                else
                {
                    this.CALL(SelvatoStubs.CPXchgprobtype(this._env, this._lp, 0));
                }
            }
        }

        /// <summary>
        /// num is reused as the exclusive end, so beg = 2 and num = 3 visit entries 2, 3 and 4.
        /// Entries with a negative index are skipped; the mask is sized to the current SOS count.
        /// </summary>
        public virtual void DelSOSs(SelvatoIndex[] which, int beg, int num)
        {
            int i;
            int[] delstat = new int[this.GetNSOSs()];
            num += beg;
            for (i = beg; i < num; i++)
            {
                if (which[i]._index >= 0)
                {
                    delstat[which[i]._index] = 1;
                }
            }
            this._soss.DeleteIndices(delstat);
            this._delSOSs(delstat);
        }

        /// <summary>
        /// Every variable's _varIndex is nulled before the containers are cleared, so no variable
        /// keeps a position into the removed columns. After the native clear, every managed
        /// container is emptied and _status returns to 0.
        /// </summary>
        internal virtual void ClearModel()
        {
            int count = this._cols.GetNum();
            for (int i = 0; i < count; i++)
            {
                ((CpxNumVar) this._cols.GetObject(i))._varIndex = null;
            }
            this._clearModel();
            this._soss.Clear();
            this._rows.Clear();
            this._qcs.Clear();
            this._cols.Clear();
            this._filter.Clear();
            this._filters.Clear();
            this._ord.Clear();
            this._status = 0;
        }

        /// <summary>
        /// Creates ten fresh index managers; rows, quadratic constraints and SOSs then alias slots
        /// 3, 4 and 5 of _gcs, so those slots and the fields stay the same objects. Columns,
        /// filters and the ordering get separate new objects. Unlike ClearModel, variables'
        /// _varIndex fields are not touched here.
        /// </summary>
        internal virtual void EndModel()
        {
            this._clearModel();
            for (int i = 0; i < 10; i++)
            {
                this._gcs[i] = new IndexManager();
            }
            this._rows = this._gcs[3];
            this._qcs = this._gcs[4];
            this._soss = this._gcs[5];
            this._cols = new IndexManager();
            this._filter = new ArrayList();
            this._filters = new IndexManager();
            this._ord = new CpxOrder();
        }

        /// <summary>
        /// Changes one coefficient by row and column position.
        /// </summary>
        public virtual void SetNZ(SelvatoIndex row, SelvatoIndex col, double val)
        {
            this._setNZ(row._index, col._index, val);
        }

        /// <summary>
        /// Raw-position variant; the arrays go to the native call as given, with the count first.
        /// </summary>
        internal virtual void SetNZs(int[] row, int[] col, double[] val, int num)
        {
            this._setNZs(num, row, col, val);
        }

        /// <summary>
        /// Translates index objects into positions. When start is 0, val goes through as it is and
        /// the native call reads the first num entries. Otherwise val[start..start+num-1] is copied
        /// into a fresh array, because the native call reads from position 0; for example, start =
        /// 2 and num = 3 copies val[2], val[3] and val[4].
        /// </summary>
        public virtual void SetNZs(SelvatoIndex[] row, SelvatoIndex[] col, double[] val, int start, int num)
        {
            int[] rowIndices = new int[num];
            int[] colIndices = new int[num];
            int index = 0;
            while (index < num)
            {
                rowIndices[index] = row[index+start]._index;
                colIndices[index] = col[index+start]._index;
                index++;
            }
            if (start == 0)
            {
                this._setNZs(num, rowIndices, colIndices, val);
            }
            else
            {
                double[] vals = new double[num];
                Array.Copy(val, start, vals, 0, num);
                this._setNZs(num, rowIndices, colIndices, vals);
            }
        }

        /// <summary>
        /// Sets one linear objective coefficient by column position.
        /// </summary>
        public virtual void SetObjCoef(SelvatoIndex col, double val)
        {
            this._setObjCoef(col._index, val);
        }

        /// <summary>
        /// Sets one quadratic objective coefficient by its two positions.
        /// </summary>
        public virtual void SetObjQCoef(SelvatoIndex row, SelvatoIndex col, double val)
        {
            this._setObjQCoef(row._index, col._index, val);
        }

        /// <summary>
        /// Same slicing rule as SetNZs: a positive start copies the value window into a new array,
        /// and start = 0 passes val directly. Positions come from GetIndex().
        /// </summary>
        public virtual void SetObjCoefs(SelvatoIndex[] col, double[] val, int start, int num)
        {
            int[] colIndices = new int[num];
            for (int i = 0; i < num; i++)
            {
                colIndices[i] = col[i+start].GetIndex();
            }
            if (start > 0)
            {
                double[] vals = new double[num];
                Array.Copy(val, start, vals, 0, num);
                this._setObjCoefs(num, colIndices, vals);
            }
            else
            {
                this._setObjCoefs(num, colIndices, val);
            }
        }

        /// <summary>
        /// Maps column positions to their variable objects through _cols; for example, ind = [4, 7,
        /// 9] with start 1 and num 2 returns the variables at columns 7 and 9.
        /// </summary>
        internal virtual CpxNumVar[] GetVars(int[] ind, int start, int num)
        {
            CpxNumVar[] varArray = new CpxNumVar[num];
            for (int i = 0; i < num; i++)
            {
                varArray[i] = (CpxNumVar) this._cols.GetObject(ind[i + start]);
            }
            return varArray;
        }

        /// <summary>
        /// Resolves the range to its constraint position and delegates.
        /// </summary>
        public virtual void GetQC(CpxRange which, double[] lb, double[] ub, int[][] ind, double[][] lval, int[][] ind1, int[][] ind2, double[][] qval)
        {
            this.GetQC(which.GetIndexValue(), lb, ub, ind, lval, ind1, ind2, qval);
        }

        /// <summary>
        /// Queries in two passes. The first call passes null buffers and zero space only to learn
        /// the counts. Besides 0, one other status from it is let through; any other status goes to
        /// CALL. The error message is then cleared. The second call runs only if some coefficient
        /// output was requested.
        /// </summary>
        public virtual void GetQC(int qc, double[] lb, double[] ub, int[][] ind, double[][] lval, int[][] ind1, int[][] ind2, double[][] qval)
        {
            int[] linsurplus = new int[1];
            int[] quadsurplus = new int[1];
            int[] linnzcnt = new int[1];
            int[] quadnzcnt = new int[1];
            double[] rhs = new double[1];
            byte[] sense = new byte[1];
            // Both surplus cells are freshly allocated, so these start at 0 and are only
            // meaningful after they are recomputed below.
            int linspace = linsurplus[0];
            int quadspace = quadsurplus[0];
            int status = SelvatoStubs.CPXgetqconstr(this._env, this._lp, linnzcnt, quadnzcnt, rhs, sense, null, null, 0, linsurplus, null, null, null, 0, quadsurplus, qc);
            if ((status != 0) && (status != 0x4b7))
            {
                this.CALL(status);
            }
            this.ClearErrorMessage();
            if (((ind != null) || (lval != null)) || ((((ind1 != null) || (ind2 != null)) || (qval != null))))
            {
                int[] linind = null;
                int[] quadrow = null;
                int[] quadcol = null;
                double[] linval = null;
                double[] quadval = null;
                // The first call reports space shortfalls as non-positive surplus values, so
                // negating gives the needed length; a surplus of -4 means 4 entries.
                linspace = -linsurplus[0];
                quadspace = -quadsurplus[0];
                // Linear buffers are allocated only when both ind and lval are given and there is
                // something to read. They are stored in element 0 of the jagged outputs, so the
                // caller sees the same arrays the native call fills.
                if (((linspace > 0) && (ind != null)) && (lval != null))
                {
                    linind = ind[0] = new int[linspace];
                    linval = lval[0] = new double[linspace];
                }
                // All three quadratic outputs must be present; the row, column and value arrays
                // share one length.
                if ((((quadspace > 0) && (ind1 != null)) && (ind2 != null)) && (qval != null))
                {
                    quadrow = ind1[0] = new int[quadspace];
                    quadcol = ind2[0] = new int[quadspace];
                    quadval = qval[0] = new double[quadspace];
                }
                this.CALL(SelvatoStubs.CPXgetqconstr(this._env, this._lp, linnzcnt, quadnzcnt, rhs, sense, linind, linval, linspace, linsurplus, quadrow, quadcol, quadval, quadspace, quadsurplus, qc));
            }
            // One sense value makes the constraint an upper bound: lb = double.MinValue and ub =
            // rhs, so rhs 10 gives (MinValue, 10).
            if (sense[0] == 0x4c)
            {
                if (lb != null)
                {
                    lb[0] = double.MinValue;
                }
                if (ub != null)
                {
                    ub[0] = rhs[0];
                }
            }
            else if (sense[0] == 0x47)
            {
                if (lb != null)
                {
                    lb[0] = rhs[0];
                }
                if (ub != null)
                {
                    ub[0] = double.MaxValue;
                }
            }
            else
            {
                if (lb != null)
                {
                    lb[0] = rhs[0];
                }
                if (ub != null)
                {
                    ub[0] = rhs[0];
                }
            }
        }

        /// <summary>
        /// Creates jagged holders for positions only when the matching output fields of the new
        /// CpxQC are non-null. After GetQC fills them, each position array is turned into variable
        /// objects with GetVars and stored in slot 0 of lvar, var1 and var2.
        /// </summary>
        public virtual CpxQC GetCpxQC(CpxRange which)
        {
            CpxQC cqc = new CpxQC();
            int[][] linind = null;
            int[][] quadrow = null;
            int[][] quadcol = null;
            if ((cqc.lvar != null) && (cqc.lval != null))
            {
                linind = new int[1][];
            }
            if (((cqc.var1 != null) && (cqc.var2 != null)) && (cqc.lval != null))
            {
                quadrow = new int[1][];
                quadcol = new int[1][];
            }
            this.GetQC(which, cqc.lb, cqc.ub, linind, cqc.lval, quadrow, quadcol, cqc.qval);
            if ((linind != null) && (linind[0] != null))
            {
                cqc.lvar[0] = this.GetVars(linind[0], 0, linind[0].Length);
            }
            if ((quadrow != null) && (quadrow[0] != null))
            {
                cqc.var1[0] = this.GetVars(quadrow[0], 0, quadrow[0].Length);
            }
            if ((quadcol != null) && (quadcol[0] != null))
            {
                cqc.var2[0] = this.GetVars(quadcol[0], 0, quadcol[0].Length);
            }
            return cqc;
        }

        /// <summary>
        /// Finds the smallest and largest non-negative row positions among the requests, fetches
        /// that contiguous block once, and then picks each request out by offset. For example, rows
        /// 5, 2 and 7 give min 2 and max 7, a block of 6 rows, and row 5 at offset 3. Requests with
        /// a negative position leave their output slots untouched.
        /// </summary>
        public virtual void GetRows(CpxRange[] which, int start, int num, double[] lb, double[] ub, int[][] ind, CpxNumVar[][] var, double[][] val)
        {
            int index;
            int i;
            int j;
            double[] rowVal;
            int[] rowBeg;
            int[] rowInd;
            double[] rowLb;
            double[] rowUb;
            bool wantIndices = (ind != null) || (var != null);
            int min = this.GetNrows();
            int max = -1;
            int end = start + num;
            for (index = start; index < end; index++)
            {
                int indexValue = which[index].GetIndexValue();
                if (indexValue >= 0)
                {
                    if (indexValue < min)
                    {
                        min = indexValue;
                    }
                    if (indexValue > max)
                    {
                        max = indexValue;
                    }
                }
            }
            rowVal = null;
            rowBeg = null;
            rowInd = null;
            rowLb = null;
            rowUb = null;
            // Both bound buffers are allocated when either bound output is wanted, because the
            // native call fills them as a pair.
            if ((lb != null) || (ub != null))
            {
                rowLb = new double[(max - min) + 1];
                rowUb = new double[(max - min) + 1];
            }
            // Coefficient buffers are built only when val is given and ind or var is also given;
            // asking for ind or var without val returns no coefficients.
            if (wantIndices && (val != null))
            {
                int nzcnt = this._getRowNZnum(min, max);
                // rowBeg holds one start per row plus a final end marker, so the length of row k
                // is always rowBeg[k+1] - rowBeg[k], including the last row.
                rowBeg = new int[(max - min) + 2];
                rowInd = new int[nzcnt];
                rowVal = new double[nzcnt];
            }
            this._getRows(min, max, rowLb, rowUb, rowBeg, rowInd, rowVal);
            if (lb != null)
            {
                for (i = start; i < end; i++)
                {
                    int rowIndex = which[i].GetIndexValue();
                    if (rowIndex >= 0)
                    {
                        lb[i - start] = rowLb[rowIndex - min];
                    }
                }
            }
            if (ub != null)
            {
                for (i = start; i < end; i++)
                {
                    int rowIndex = which[i].GetIndexValue();
                    if (rowIndex >= 0)
                    {
                        ub[i - start] = rowUb[rowIndex - min];
                    }
                }
            }
            if (wantIndices && (val != null))
            {
                for (int k = start; k < end; k++)
                {
                    // A negative position yields a negative offset, because min is never negative,
                    // and that request is skipped.
                    int offset = which[k].GetIndexValue() - min;
                    if (offset >= 0)
                    {
                        int begin = rowBeg[offset];
                        int length = rowBeg[offset + 1] - begin;
                        val[k - start] = new double[length];
                        Array.Copy(rowVal, begin, val[k - start], 0, length);
                        if (ind != null)
                        {
                            ind[k - start] = new int[length];
                            for (j = 0; j < length; j++)
                            {
                                ind[k - start][j] = rowInd[j + begin];
                            }
                        }
                        if (var != null)
                        {
                            var[k - start] = new CpxNumVar[length];
                            for (j = 0; j < length; j++)
                            {
                                // Column positions from the native row data are mapped back to
                                // variable objects through _cols.
                                var[k - start][j] = (CpxNumVar) this._cols.GetObject(rowInd[j + begin]);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sizes the position and value arrays from the native nonzero count for columns min..max
        /// and stores them in ind[0] and val[0]. The caller supplies beg.
        /// </summary>
        internal virtual void GetColumns(int min, int max, int[] beg, int[][] ind, double[][] val)
        {
            int nzcnt = this._getColumnNZnum(min, max);
            ind[0] = new int[nzcnt];
            val[0] = new double[nzcnt];
            this._getColumns(min, max, beg, ind[0], val[0]);
        }

        /// <summary>
        /// Same sizing pattern for SOS members; the types and the per-set starts go into caller
        /// arrays.
        /// </summary>
        internal virtual void GetSOSs(int min, int max, byte[] type, int[] beg, int[][] ind, double[][] val)
        {
            int nzcnt = this._getSOSNZnum(min, max);
            ind[0] = new int[nzcnt];
            val[0] = new double[nzcnt];
            this._getSOSs(min, max, type, beg, ind[0], val[0]);
        }

        /// <summary>
        /// beg gets one entry per set plus an end marker, so set i spans beg[i] up to beg[i+1]. For
        /// example, beg = [0, 3, 5] gives set 0 three members and set 1 two. val and var are each
        /// filled only when they are non-null.
        /// </summary>
        internal virtual void GetCpxSOSs(int min, int max, byte[] type, CpxNumVar[][] var, double[][] val)
        {
            int size;
            int count = (max - min) + 1;
            int[] beg = new int[count + 1];
            int[][] ind = new int[1][];
            double[][] vals = new double[1][];
            this.GetSOSs(min, max, type, beg, ind, vals);
            for (int i = 0; i < count; i++)
            {
                size = beg[i + 1] - beg[i];
                if (val != null)
                {
                    val[i] = new double[size];
                    Array.Copy(vals[0], beg[i], val[i], 0, size);
                }
                if (var != null)
                {
                    var[i] = new CpxNumVar[size];
                    for (int j = 0; j < size; j++)
                    {
                        var[i][j] = (CpxNumVar) this._cols.GetObject(ind[0][beg[i] + j]);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the native type code for a parameter id through a one-element out array.
        /// </summary>
        public virtual int GetParamType(int param)
        {
            int[] numArray = new int[1];
            this._getParamType(param, numArray);
            return numArray[0];
        }

        /// <summary>
        /// One parameter id fans out to three native parameters. The value 5 writes (5, 0, 5), the
        /// value 6 writes (6, 0, 0), and any other value is copied to all three, so 2 sets each of
        /// them to 2. Every other id is set directly.
        /// </summary>
        internal virtual void SetIntParam(int param, int val)
        {
            if (param == 0x426)
            {
                if (val == 5)
                {
                    this._setIntParam(0x426, 5);
                    this._setIntParam(0x427, 0);
                    this._setIntParam(0x7e9, 5);
                }
                else if (val == 6)
                {
                    this._setIntParam(0x426, 6);
                    this._setIntParam(0x427, 0);
                    this._setIntParam(0x7e9, 0);
                }
                else
                {
                    this._setIntParam(0x426, val);
                    this._setIntParam(0x427, val);
                    this._setIntParam(0x7e9, val);
                }
            }
            else
            {
                this._setIntParam(param, val);
            }
        }

        /// <summary>
        /// The int, long, double and string getters, and their min, max and default variants below,
        /// all pass a one-element array as the native out parameter and return its single element.
        /// </summary>
        internal virtual int GetIntParam(int param)
        {
            int[] numArray = new int[1];
            this._getIntParam(param, numArray);
            return numArray[0];
        }

        internal virtual int MinIntParam(int param)
        {
            int[] numArray = new int[1];
            this._minIntParam(param, numArray);
            return numArray[0];
        }

        internal virtual int MaxIntParam(int param)
        {
            int[] numArray = new int[1];
            this._maxIntParam(param, numArray);
            return numArray[0];
        }

        internal virtual int DefIntParam(int param)
        {
            int[] numArray = new int[1];
            this._defIntParam(param, numArray);
            return numArray[0];
        }

        internal virtual void SetLongParam(int param, long val)
        {
            this._setLongParam(param, val);
        }

        internal virtual long GetLongParam(int param)
        {
            long[] numArray = new long[1];
            this._getLongParam(param, numArray);
            return numArray[0];
        }

        internal virtual long MinLongParam(int param)
        {
            long[] numArray = new long[1];
            this._minLongParam(param, numArray);
            return numArray[0];
        }

        internal virtual long MaxLongParam(int param)
        {
            long[] numArray = new long[1];
            this._maxLongParam(param, numArray);
            return numArray[0];
        }

        internal virtual long DefLongParam(int param)
        {
            long[] numArray = new long[1];
            this._defLongParam(param, numArray);
            return numArray[0];
        }

        /// <summary>
        /// Maps true to 1 and false to 0.
        /// </summary>
        internal static int BoolToInt(bool val)
        {
            if (!val)
            {
                return 0;
            }
            return 1;
        }

        /// <summary>
        /// Any nonzero value counts as true, so -1 and 2 both map to true.
        /// </summary>
        internal static bool IntToBool(int val)
        {
            return (val != 0);
        }

        /// <summary>
        /// Looks the id up in the Param registry. An unknown id returns false rather than throwing,
        /// and only ids registered as BooleanParam return true.
        /// </summary>
        internal virtual bool IsBoolParam(int param)
        {
            Selvato.Param param2 = Selvato.Param.FindParam(param);
            if (param2 == null)
            {
                return false;
            }
            return (param2 is Selvato.BooleanParam);
        }

        /// <summary>
        /// Goes through SetIntParam, so the three-way fan-out there also applies if this id matches
        /// it.
        /// </summary>
        internal virtual void SetBoolParam(int param, bool val)
        {
            this.SetIntParam(param, BoolToInt(val));
        }

        internal virtual bool GetBoolParam(int param)
        {
            return IntToBool(this.GetIntParam(param));
        }

        internal virtual void SetDoubleParam(int param, double val)
        {
            this._setDoubleParam(param, val);
        }

        internal virtual double GetDoubleParam(int param)
        {
            double[] numArray = new double[1];
            this._getDoubleParam(param, numArray);
            return numArray[0];
        }

        internal virtual double MinDoubleParam(int param)
        {
            double[] numArray = new double[1];
            this._minDoubleParam(param, numArray);
            return numArray[0];
        }

        internal virtual double MaxDoubleParam(int param)
        {
            double[] numArray = new double[1];
            this._maxDoubleParam(param, numArray);
            return numArray[0];
        }

        internal virtual double DefDoubleParam(int param)
        {
            double[] numArray = new double[1];
            this._defDoubleParam(param, numArray);
            return numArray[0];
        }

        internal virtual void SetStringParam(int param, string val)
        {
            this._setStringParam(param, val);
        }

        internal virtual string GetStringParam(int param)
        {
            string[] strArray = new string[1];
            this._getStringParam(param, strArray);
            return strArray[0];
        }

        internal virtual string DefStringParam(int param)
        {
            string[] strArray = new string[1];
            this._defStringParam(param, strArray);
            return strArray[0];
        }

        /// <summary>
        /// Builds a new set and lets it pull its values from this instance.
        /// </summary>
        internal virtual Selvato.ParameterSet GetParameterSet()
        {
            Selvato.ParameterSet set = new Selvato.ParameterSet();
            set.ExtractFrom(this);
            return set;
        }

        internal virtual void SetParameterSet(Selvato.ParameterSet set)
        {
            set.ApplyTo(this);
        }

        /// <summary>
        /// The native ParamSet is ended in finally, so it is released even if Apply or Write
        /// throws.
        /// </summary>
        internal virtual void WriteParameterSet(Selvato.ParameterSet set, string filename)
        {
            ParamSet nativeSet = new ParamSet(this);
            try
            {
                nativeSet.Apply(set);
                nativeSet.Write(filename);
            }
            finally
            {
                nativeSet.End();
            }
        }

        /// <summary>
        /// The native parameter type code picks the typed getter for each id. Code 1 is split into
        /// bool or int with IsBoolParam. Each known case uses continue to skip the throw, so an
        /// unrecognized code throws CpxRuntimeException, and finally still ends the native set.
        /// </summary>
        internal virtual Selvato.ParameterSet ReadParameterSet(string filename)
        {
            Selvato.ParameterSet set = new Selvato.ParameterSet();
            ParamSet nativeSet = new ParamSet(this);
            try
            {
                nativeSet.Read(filename);
                foreach (int id in nativeSet.GetIDs())
                {
                    switch (this.GetParamType(id))
                    {
                        case 1:
                            if (this.IsBoolParam(id))
                            {
                                set._setParam(id, nativeSet.GetBoolean(id));
                            }
                            else
                            {
                                set._setParam(id, nativeSet.GetInt(id));
                            }
                            continue;

                        case 4:
                            set._setParam(id, nativeSet.GetLong(id));
                            continue;

                        case 2:
                            set._setParam(id, nativeSet.GetDouble(id));
                            continue;

                        case 3:
                            set._setParam(id, nativeSet.GetString(id));
                            continue;
                    }
                    throw new CpxRuntimeException();
                }
            }
            finally
            {
                nativeSet.End();
            }
            return set;
        }

        /// <summary>
        /// x is fetched only when the objective-value query returns status 0. That query bypasses
        /// CALL, so having no solution does not raise. _error is saved and restored so this probe
        /// leaves the error text unchanged. The cache is reallocated only when it is missing or
        /// shorter than ncols, so it can stay longer than the current column count.
        /// </summary>
        internal virtual void FillXcache()
        {
            double[] objval = new double[1];
            string savedError = this._error;
            if (SelvatoStubs.CPXgetobjval(this._env, this._lp, objval) == 0)
            {
                int ncols = this.GetNcols();
                if ((this._xCache == null) || (this._xCache.Length < ncols))
                {
                    this._xCache = new double[ncols];
                }
                this.CALL(SelvatoStubs.CPXgetx(this._env, this._lp, this._xCache, 0, ncols - 1));
            }
            this._error = savedError;
        }

        /// <summary>
        /// Unlike FillXcache, this routes the objective query through CALL, so having no solution
        /// raises here. The cached array itself is returned, not refilled or copied; GetX makes the
        /// copy.
        /// </summary>
        internal virtual double[] GetXcache()
        {
            double[] objval = new double[1];
            this.CALL(SelvatoStubs.CPXgetobjval(this._env, this._lp, objval));
            return this._xCache;
        }

        /// <summary>
        /// Marks all five cached solution arrays as stale, so the next accessor fetches them again
        /// from the native layer.
        /// </summary>
        private void Invalidate()
        {
            this._slack.Invalidate();
            this._qcslack.Invalidate();
            this._solnpoolX.Invalidate();
            this._solnpoolSlack.Invalidate();
            this._solnpoolQCSlack.Invalidate();
        }

        /// <summary>
        /// The non-pool slack cache uses -1 as its validity key. The buffer holds nrows + 1 entries
        /// while the native call fills positions 0 to nrows - 1. The cached array itself is
        /// returned.
        /// </summary>
        private double[] GetSlackArray()
        {
            if (!this._slack.IsValid(-1))
            {
                int nrows = this.GetNrows();
                this._slack.Resize(nrows + 1);
                this.CALL(SelvatoStubs.CPXgetslack(this._env, this._lp, this._slack.GetArray(), 0, nrows - 1));
                this._slack.Validate(-1);
            }
            return this._slack.GetArray();
        }

        /// <summary>
        /// Same lazy pattern for quadratic-constraint slacks, keyed by -1.
        /// </summary>
        private double[] GetQCSlackArray()
        {
            if (!this._qcslack.IsValid(-1))
            {
                int nQCs = this.GetNQCs();
                this._qcslack.Resize(nQCs + 1);
                this.CALL(SelvatoStubs.CPXgetqconstrslack(this._env, this._lp, this._qcslack.GetArray(), 0, nQCs - 1));
                this._qcslack.Validate(-1);
            }
            return this._qcslack.GetArray();
        }

        /// <summary>
        /// The pool x cache has one buffer keyed by the solution number, so asking for solution 2
        /// after solution 1 refetches and overwrites it. The returned array is shared, so a later
        /// call for another solution changes what an earlier caller holds.
        /// </summary>
        private double[] GetSolnPoolXArray(int soln)
        {
            if (!this._solnpoolX.IsValid(soln))
            {
                int ncols = this.GetNcols();
                this._solnpoolX.Resize(ncols + 1);
                this.CALL(SelvatoStubs.CPXgetsolnpoolx(this._env, this._lp, soln, this._solnpoolX.GetArray(), 0, ncols - 1));
                this._solnpoolX.Validate(soln);
            }
            return this._solnpoolX.GetArray();
        }

        /// <summary>
        /// Pool row slacks are cached per solution number in the same single shared buffer.
        /// </summary>
        private double[] GetSolnPoolSlackArray(int soln)
        {
            if (!this._solnpoolSlack.IsValid(soln))
            {
                int nrows = this.GetNrows();
                this._solnpoolSlack.Resize(nrows + 1);
                this.CALL(SelvatoStubs.CPXgetsolnpoolslack(this._env, this._lp, soln, this._solnpoolSlack.GetArray(), 0, nrows - 1));
                this._solnpoolSlack.Validate(soln);
            }
            return this._solnpoolSlack.GetArray();
        }

        /// <summary>
        /// Pool quadratic-constraint slacks are cached in the same way.
        /// </summary>
        private double[] GetSolnPoolQCSlackArray(int soln)
        {
            if (!this._solnpoolQCSlack.IsValid(soln))
            {
                int nQCs = this.GetNQCs();
                this._solnpoolQCSlack.Resize(nQCs + 1);
                this.CALL(SelvatoStubs.CPXgetsolnpoolqconstrslack(this._env, this._lp, soln, this._solnpoolQCSlack.GetArray(), 0, nQCs - 1));
                this._solnpoolQCSlack.Validate(soln);
            }
            return this._solnpoolQCSlack.GetArray();
        }

        /// <summary>
        /// Reports primal feasibility after a solve.
        /// </summary>
        private bool GetStatusAfterSolve()
        {
            return this.IsPfeas();
        }

        internal virtual bool Solve()
        {
            return this.Solve(null);
        }

        /// <summary>
        /// The handle's parameter sets are set before Start, and Stop ends the run. Finit runs in
        /// finally even if any step throws. The return value is primal feasibility, not a success
        /// flag from the handle.
        /// </summary>
        internal virtual bool Solve(Selvato.ParameterSet[] paramsets)
        {
            SolveHandle handle = new SolveHandle(this);
            try
            {
                handle.SetParams(paramsets);
                handle.Start();
                handle.Stop();
            }
            finally
            {
                handle.Finit();
            }
            return this.IsPfeas();
        }

        /// <summary>
        /// Gives -1 for a null array, so the check below can tell "absent" from "empty" (length 0).
        /// </summary>
        private static int GetArrayLength<T>(T[] array)
        {
            if (array == null)
            {
                return -1;
            }
            return array.Length;
        }

        /// <summary>
        /// Skips the check when either array is absent. Otherwise the output must be at least as
        /// long as the input: var of length 5 with redlb of length 3 throws, and with length 6 it
        /// passes.
        /// </summary>
        private static void CheckInputOutputArrayPair(int inputArrayLength, int outputArrayLength, string inputArrayName, string outputArrayName)
        {
            if (((inputArrayLength >= 0) && (outputArrayLength >= 0)) && (inputArrayLength > outputArrayLength))
            {
                throw new ILOG.Concert.Exception(string.Format("the length of the '{0}' output array ({1}) must be greater than or equal to the length of the '{2}' input array ({3})", outputArrayName, outputArrayLength, inputArrayName, inputArrayLength));
            }
        }

        /// <summary>
        /// The native call fills reduced bounds for every column and a status for every row; the
        /// caller's slots are then filled by each item's position. Items must be CpxNumVar and
        /// CpxRange, because they are cast directly. A nonzero row status becomes true.
        /// </summary>
        internal virtual void BasicPresolve(INumVar[] var, double[] redlb, double[] redub, IRange[] rng, bool[] rstat)
        {
            int index;
            CheckInputOutputArrayPair(GetArrayLength<INumVar>(var), GetArrayLength<double>(redlb), "var", "redlb");
            CheckInputOutputArrayPair(GetArrayLength<INumVar>(var), GetArrayLength<double>(redub), "var", "redub");
            CheckInputOutputArrayPair(GetArrayLength<IRange>(rng), GetArrayLength<bool>(rstat), "rng", "rstat");
            int ncols = this.GetNcols();
            int nrows = this.GetNrows();
            double[] allRedlb = new double[ncols];
            double[] allRedub = new double[ncols];
            int[] allRstat = new int[nrows];
            this.CALL(SelvatoStubs.CPXbasicpresolve(this._env, this._lp, allRedlb, allRedub, allRstat));
            if ((var != null) && (redlb != null))
            {
                for (index = 0; index < var.Length; index++)
                {
                    int varIndexValue = ((CpxNumVar) var[index]).GetVarIndexValue();
                    redlb[index] = allRedlb[varIndexValue];
                }
            }
            if ((var != null) && (redub != null))
            {
                for (index = 0; index < var.Length; index++)
                {
                    int varIndexValue = ((CpxNumVar) var[index]).GetVarIndexValue();
                    redub[index] = allRedub[varIndexValue];
                }
            }
            if ((rng != null) && (rstat != null))
            {
                for (index = 0; index < rng.Length; index++)
                {
                    int rowIndex = ((CpxRange) rng[index]).GetIndexValue();
                    rstat[index] = allRstat[rowIndex] != 0;
                }
            }
        }

        /// <summary>
        /// Same handle lifecycle as Solve, without parameter sets and without a return value.
        /// </summary>
        internal virtual void Populate()
        {
            PopulateHandle handle = new PopulateHandle(this);
            try
            {
                handle.Start();
                handle.Stop();
            }
            finally
            {
                handle.Finit();
            }
        }

        /// <summary>
        /// The solution number goes to Start; Finit always runs.
        /// </summary>
        internal virtual void SolveFixed(int soln)
        {
            SolveFixedHandle handle = new SolveFixedHandle(this);
            try
            {
                handle.Start(soln);
                handle.Stop();
            }
            finally
            {
                handle.Finit();
            }
        }

        /// <summary>
        /// Clamps to the int range: 5000000000 becomes 2147483647, and -3000000000 becomes
        /// -2147483648.
        /// </summary>
        internal static int TruncateLong(long l)
        {
            if (l > 0x7fffffffL)
            {
                return 0x7fffffff;
            }
            if (l < -2147483648L)
            {
                return -2147483648;
            }
            return (int) l;
        }

        /// <summary>
        /// Runs two passes over the fixed set. The first counts the parameters per group to size
        /// CpxTuneArg, and the second fills it. Code 1 goes to the double arrays; codes 0, 4 and 2
        /// share the int arrays, with longs clamped by TruncateLong and booleans sent as 0 or 1;
        /// code 3 goes to the string arrays as bytes. For example, one double, one long and one
        /// bool give counts (1, 2, 0). Codes outside these are ignored in both passes.
        /// </summary>
        internal virtual CpxTuneArg GetCpxTuneArg(Selvato.ParameterSet fixedset)
        {
            int icnt;
            int scnt;
            int dcnt = icnt = scnt = 0;
            if (fixedset != null)
            {
                foreach (Selvato.Parameter parameter in fixedset)
                {
                    // These codes come from Parameter.GetType() and use a different numbering from
                    // the GetParamType codes in ReadParameterSet, where 2 means double and 4 means
                    // long.
                    switch (parameter.GetType())
                    {
                        case 1:
                            dcnt++;
                            break;

                        case 0:
                            icnt++;
                            break;

                        case 4:
                            icnt++;
                            break;

                        case 2:
                            icnt++;
                            break;

                        case 3:
                            scnt++;
                            break;
                    }
                }
            }
            CpxTuneArg arg = new CpxTuneArg(dcnt, icnt, scnt);
            dcnt = icnt = scnt = 0;
            if (fixedset != null)
            {
                foreach (Selvato.Parameter parameter in fixedset)
                {
                    switch (parameter.GetType())
                    {
                        case 1:
                            arg.dnum[dcnt] = ((Selvato.DoubleParameter) parameter).GetKey().GetValue();
                            arg.dval[dcnt] = ((Selvato.DoubleParameter) parameter).GetValue();
                            dcnt++;
                            break;

                        case 0:
                            arg.inum[icnt] = ((Selvato.IntParameter) parameter).GetKey().GetValue();
                            arg.ival[icnt] = ((Selvato.IntParameter) parameter).GetValue();
                            icnt++;
                            break;

                        case 4:
                            arg.inum[icnt] = ((Selvato.LongParameter) parameter).GetKey().GetValue();
                            arg.ival[icnt] = TruncateLong(((Selvato.LongParameter) parameter).GetValue());
                            icnt++;
                            break;

                        case 2:
                            arg.inum[icnt] = ((Selvato.BooleanParameter) parameter).GetKey().GetValue();
                            arg.ival[icnt] = BoolToInt(((Selvato.BooleanParameter) parameter).GetValue());
                            icnt++;
                            break;

                        case 3:
                            arg.snum[scnt] = ((Selvato.StringParameter) parameter).GetKey().GetValue();
                            arg.sval[scnt] = GetBytes(((Selvato.StringParameter) parameter).GetValue());
                            scnt++;
                            break;
                    }
                }
            }
            // Both passes must reach the counts the constructor was given; otherwise
            // CpxRuntimeException is thrown.
            if (((arg.dcnt != dcnt) || (arg.icnt != icnt)) || (arg.scnt != scnt))
            {
                throw new CpxRuntimeException();
            }
            return arg;
        }

        /// <summary>
        /// The tuning result is the value returned by Stop, and Finit still runs afterwards in
        /// finally.
        /// </summary>
        public virtual int TuneParam(Selvato.ParameterSet fixedSet)
        {
            TuneParamHandle handle = new TuneParamHandle(this);
            try
            {
                handle.Start(fixedSet);
                return handle.Stop();
            }
            finally
            {
                handle.Finit();
            }
        }

        /// <summary>
        /// Each file name is converted to bytes for the native call, and the argument right after
        /// the names is passed as null. The call's termination status is returned, while failures
        /// of the call itself go through CALL.
        /// </summary>
        internal virtual int TuneParam(string[] filenames, Selvato.ParameterSet fixedset)
        {
            CpxTuneArg arg = this.GetCpxTuneArg(fixedset);
            int length = filenames.Length;
            byte[][] filename = new byte[length][];
            for (int i = 0; i < length; i++)
            {
                filename[i] = GetBytes(filenames[i]);
            }
            int[] termstat = new int[1];
            this.CALL(SelvatoStubs.CPXtuneparamprobset(this._env, length, filename, null, arg.icnt, arg.inum, arg.ival, arg.dcnt, arg.dnum, arg.dval, arg.scnt, arg.snum, arg.sval, termstat));
            return termstat[0];
        }

        /// <summary>
        /// These objective getters each read one native value through a one-element array.
        /// </summary>
        public virtual double GetObjValue()
        {
            double[] numArray = new double[1];
            this._getObjValue(numArray);
            return numArray[0];
        }

        public virtual double GetBestObjValue()
        {
            double[] numArray = new double[1];
            this._getBestObjValue(numArray);
            return numArray[0];
        }

        public virtual double GetMIPRelativeGap()
        {
            double[] numArray = new double[1];
            this._getMIPRelativeGap(numArray);
            return numArray[0];
        }

        public virtual double GetCutoff()
        {
            double[] numArray = new double[1];
            this._getCutoff(numArray);
            return numArray[0];
        }

        /// <summary>
        /// The range is inclusive: start 2 and end 4 return three values, x[2] to x[4]. The cache
        /// must hold at least end + 1 entries, so FillXcache must have run for the current
        /// solution.
        /// </summary>
        public virtual double[] GetX(int start, int end)
        {
            double[] xCache = this.GetXcache();
            double[] destinationArray = new double[(end - start) + 1];
            Array.Copy(xCache, start, destinationArray, 0, (end - start) + 1);
            return destinationArray;
        }

        /// <summary>
        /// The inclusive start..end range is filled straight from the native layer, without
        /// caching; the per-kind infeasibility, reduced-cost and AX getters below follow the same
        /// pattern.
        /// </summary>
        public virtual double[] GetPi(int start, int end)
        {
            double[] destinationArray = new double[(end - start) + 1];
            this._getPi(start, end, destinationArray);
            return destinationArray;
        }

        public virtual double[] GetRowInfeasibilities(int start, int end)
        {
            double[] destinationArray = new double[(end-start)+1];
            this._getRowInfeasibilities(start, end, destinationArray);
            return destinationArray;
        }

        public virtual double[] GetQCInfeasibilities(int start, int end)
        {
            double[] destinationArray = new double[(end-start)+1];
            this._getQCInfeasibilities(start, end, destinationArray);
            return destinationArray;
        }

        public virtual double[] GetIndInfeasibilities(int start, int end)
        {
            double[] destinationArray = new double[(end-start)+1];
            this._getIndInfeasibilities(start, end, destinationArray);
            return destinationArray;
        }

        public virtual double[] GetSOSInfeasibilities(int start, int end)
        {
            double[] destinationArray = new double[(end-start)+1];
            this._getSOSInfeasibilities(start, end, destinationArray);
            return destinationArray;
        }

        public virtual double[] GetColInfeasibilities(int start, int end)
        {
            double[] destinationArray = new double[(end-start)+1];
            this._getColInfeasibilities(start, end, destinationArray);
            return destinationArray;
        }

        /// <summary>
        /// Row infeasibilities are fetched once for all rows. Each constraint is then expanded by
        /// FillGroup into members, given as positions with kind codes: codes 1 and 2 read a column,
        /// 3 the prefetched row array, 4 a quadratic constraint, 5 an SOS and 6 an indicator. A
        /// single-member constraint keeps its signed value. With several members the result is the
        /// largest absolute value, starting from 0, so members -0.3 and 0.1 give 0.3.
        /// </summary>
        public virtual double[] GetInfeasibilities(IConstraint[] con, int start, int num)
        {
            int index;
            int j = 0;
            int size = 0;
            int i = 0;
            double[] infeas = new double[num];
            int nrows = this.GetNrows();
            double[] rowInfeas = this.GetRowInfeasibilities(0, nrows - 1);
            for (i = 0; i < num; i++)
            {
                index = i + start;
                IntArray indexArray = new IntArray();
                ByteArray typeArray = new ByteArray();
                this.FillGroup(con[index], indexArray, typeArray);
                size = indexArray.GetSize();
                infeas[i] = 0.0;
                double[] memberInfeas = new double[1];
                for (j = 0; j < size; j++)
                {
                    if ((typeArray.GetArray()[j] == 1) || (typeArray.GetArray()[j] == 2))
                    {
                        memberInfeas = this.GetColInfeasibilities(indexArray.GetArray()[j], indexArray.GetArray()[j]);
                    }
                    else if (typeArray.GetArray()[j] == 3)
                    {
                        memberInfeas[0] = rowInfeas[indexArray.GetArray()[j]];
                    }
                    else if (typeArray.GetArray()[j] == 4)
                    {
                        memberInfeas = this.GetQCInfeasibilities(indexArray.GetArray()[j], indexArray.GetArray()[j]);
                    }
                    else if (typeArray.GetArray()[j] == 5)
                    {
                        memberInfeas = this.GetSOSInfeasibilities(indexArray.GetArray()[j], indexArray.GetArray()[j]);
                    }
                    else if (typeArray.GetArray()[j] == 6)
                    {
                        memberInfeas = this.GetIndInfeasibilities(indexArray.GetArray()[j], indexArray.GetArray()[j]);
                    }
                    if (size > 1)
                    {
                        infeas[i] = Math.Max(Math.Abs(memberInfeas[0]), infeas[i]);
                    }
                    else
                    {
                        infeas[i] = memberInfeas[0];
                    }
                }
            }
            return infeas;
        }

        public virtual double[] GetReducedCosts(int start, int end)
        {
            double[] destinationArray = new double[(end-start)+1];
            this._getReducedCosts(start, end, destinationArray);
            return destinationArray;
        }

        public virtual double[] GetAX(int start, int end)
        {
            double[] destinationArray = new double[(end-start)+1];
            this._getAX(start, end, destinationArray);
            return destinationArray;
        }

        /// <summary>
        /// The whole column status array is fetched on each call to read one entry. Codes 0 to 3
        /// map to lower, basic, upper and free or superbasic, and any other code gives
        /// NotABasicStatus.
        /// </summary>
        public virtual Selvato.BasisStatus GetColumnBasis(SelvatoIndex ind)
        {
            int[] cstat = new int[this.GetNcols()];
            this._getBase(cstat, null);
            switch (cstat[ind.GetIndex()])
            {
                case 0:
                    return Selvato.BasisStatus.AtLower;

                case 1:
                    return Selvato.BasisStatus.Basic;

                case 2:
                    return Selvato.BasisStatus.AtUpper;

                case 3:
                    return Selvato.BasisStatus.FreeOrSuperbasic;
            }
            return Selvato.BasisStatus.NotABasicStatus;
        }
    }
}
