using System;
using System.Text;
using ILOG.Concert;
namespace ILOG.SELVATO
{
    #region CpxLPMatrix
    /// <summary>
    /// <p>A mutable matrix of ranges (rows) and variables (columns).</p>
    ///
    /// <p>Rows and columns can be added, queried, modified and removed by
    /// their position in the matrix.  When the matrix is installed in a
    /// Selvato engine, the changes are passed on to the engine; otherwise
    /// they are applied to the expressions of the ranges.</p>
    /// </summary>
    [Serializable]
    public class CpxLPMatrix : CpxSubVar, ILPMatrix
    {
        internal int _nvars = 0;
        internal CpxNumVar[] _var = null;
        internal int _nrows = 0;
        internal CpxRange[] _row = null;
        public override ICopyable MakeClone(CloneManager copy)
        {
            if (copy.Modeler is IMPModeler)
            {
                ILPMatrix mx = ((IMPModeler)copy.Modeler).LPMatrix(GetName());
                IRange[] rngs = new IRange[_nrows];
                for (int i = 0; i < _nrows; i++)
                    rngs[i] = (IRange)copy.GetClone(_row[i]);
                mx.AddRows(rngs);
                return mx;
            }
            throw new System.NotSupportedException();
        }
        internal override void End()
        {
            if (IsInstalledExt() == true)
            {
                if (_nrows > 0)
                    CpxRange.End(_row, _nrows);
            }
            base.End();
        }
        internal override void UninstallCon()
        {
            if (IsInstalledExt() == true)
            {
                if (_nrows > 0)
                {
                    GetSelvatoI().UnUseVars(_var, 0, _nvars);
                    CpxRange.UninstallRows(_row, _nrows);
                    SetSelvatoI(null);
                }
            }
        }
        /// <summary>
        /// Creates an empty matrix and installs it in the given engine,
        /// if there is one.
        /// </summary>
        /// <param name="cpxi">
        /// 'cpxi' Reference to SelvatoI object, or null
        /// </param>
        /// <param name="name">
        /// 'name' An optional name for this object
        /// </param>
        protected internal CpxLPMatrix(SelvatoI cpxi, System.String name)
            : base(0.0, 1.0, NumVarType.Bool, name)
        {
            _var = new CpxNumVar[128];
            _row = new CpxRange[128];
            if (cpxi != null)
                InstallCon(cpxi);
        }
        internal override void InstallCon(SelvatoI cpx)
        {
            cpx.CheckSelvatoI(this);
            if (IsInstalledExt() == true)
            {
                return;
            }
            for (int i = 0; i < _nrows; i++)
                _row[i].InstallCon(cpx);
            cpx.UseVars(_var, 0, _nvars, false);
            SetSelvatoI(cpx);
        }

        internal override void InstallVar(SelvatoModeler cm)
        {
            System.Console.Out.WriteLine("not implemented");
        }
        internal override void UninstallVar(SelvatoModeler cm)
        {
            System.Console.Out.WriteLine("not implemented");
        }

        /// <summary>
        /// Expand the storage for columns, if necessary.
        /// </summary>
        /// <param name="n">
        /// The number of entries to be added at the end.
        /// </param>
        private void MakeColSpace(int n)
        {
            int l = _var.Length;
            if (_nvars + n > l)
            {
                for (; l < _nvars + n; l *= 2) ;
                CpxNumVar[] nvars = new CpxNumVar[l];
                Array.Copy(_var, 0, nvars, 0, _nvars);
                _var = nvars;
            }
        }

        /// <summary>
        /// Expand the storage for rows, if necessary.
        /// </summary>
        /// <param name="n">
        /// The number of entries to be added at the end.
        /// </param>
        private void MakeRowSpace(int n)
        {
            int l = _row.Length;
            if (_nrows + n > l)
            {
                for (; l < _nrows + n; l *= 2) ;
                CpxRange[] nrows = new CpxRange[l];
                Array.Copy(_row, 0, nrows, 0, _nrows);
                _row = nrows;
            }
        }

        /// <summary>
        /// 'removeVars' Remove all variables whose index object is 'mark'.
        /// </summary>
        /// <param name="mark">
        /// 'mark' The index object of the variables to be removed </param>
        internal override void RemoveVars(SelvatoIndex mark)
        {
            int i, n;
            for (i = n = 0; i < _nvars; i++)
            {
                if (_var[i]._varIndex != mark)
                {
                    _var[n] = _var[i];
                    n++;
                }
            }
            _nvars = n;
        }
        internal virtual void MarkVars()
        {
            for (int i = 0; i < _nvars; i++)
                _var[i].Mark(i);
        }
        internal virtual void UnmarkVars()
        {
            for (int i = 0; i < _nvars; i++)
                _var[i].Unmark();
        }

        private class NonZero
        {
            internal NonZero _prev;
            internal int _row;
            internal double _val;
            internal NonZero(NonZero prev, int row, double val)
            {
                _prev = prev;
                _row = row;
                _val = val;
            }
        }
        /// <summary>
        /// Delete all rows from the matrix whose use count equals 'usecnt'.
        /// </summary>
        /// <param name="usecnt">
        /// 'usecnt' The use count of the rows to be deleted.</param>
        public virtual void DeleteRows(int usecnt)
        {
            int n = 0;
            for (int i = 0; i < _nrows; i++)
            {
                if (_row[i]._conUseCnt != usecnt)
                    _row[n++] = _row[i];
            }
            for (int i = n; i < _nrows; i++)
                _row[i] = null;
            _nrows = n;
        }

        /// <summary>
        /// 'deleteCols'  Delete the columns at the given positions from the matrix.
        /// </summary>
        /// <param name="ind">
        /// 'ind' The positions of the columns
        /// </param>
        /// <param name="start">
        /// 'start' The offset of the first position in 'ind'
        /// </param>
        /// <param name="num">
        /// 'num' The number of columns to be deleted
        /// </param>
        public virtual void DeleteCols(int[] ind, int start, int num)
        {
            int end = start + num;
            for (int iter = start; iter < end; iter++)
                _var[ind[iter]] = null;
            int n = 0;
            for (int i = 0; i < _nvars; i++)
            {
                if (_var[i] != null)
                    _var[n++] = _var[i];
            }
            for (int i = n; i < _nvars; i++)
                _var[i] = null;
            _nvars = n;
        }

        /// <summary>
        /// 'deleteCols'  Delete columns from the matrix.
        /// </summary>
        /// <param name="var">
        /// 'var' The array of variables
        /// </param>
        /// <param name="start">
        /// 'start' The index of the first variable to be deleted
        /// </param>
        /// <param name="num">
        /// 'num' The number of variables to be deleted
        /// </param>
        public virtual void DeleteCols(CpxNumVar[] var, int start, int num)
        {
            int end = start + num;
            for (int iter = start; iter < end; iter++)
                var[iter].Mark(iter);
            int n = 0;
            for (int i = 0; i < _nvars; i++)
            {
                if (!_var[i].IsMarked())
                    _var[n++] = _var[i];
            }
            for (int i = n; i < _nvars; i++)
                _var[i] = null;
            _nvars = n;
            for (int iter = start; iter < end; iter++)
                var[iter].Unmark();
        }

        /// <summary>
        /// Remove a variable from the columns of the matrix.
        /// </summary>
        /// <param name="var">
        /// 'var' The variable to be removed </param>
        internal virtual void DeleteColumn(CpxNumVar var)
        {
            for (int i = 0; i < _nvars; i++)
            {
                if (_var[i] == var)
                {
                    DeleteColumn(i);
                    return;
                }
            }
        }

        /// <summary>
        /// Remove a variable from the columns of the matrix.
        /// </summary>
        /// <param name="ind">
        /// 'ind' The index of the variable to be removed
        /// </param>
        internal virtual void DeleteColumn(int ind)
        {
            --_nvars;
            for (int i = ind; i < _nvars; i++)
                _var[i] = _var[i + 1];
            _var[_nvars] = null;
        }

        /// <summary>
        /// 'addRows' Append an array of ranges to the rows of the matrix.
        /// </summary>
        /// <param name="row">
        /// 'row' An array of ranges
        /// </param>
        /// <param name="num">
        /// 'num' The number of ranges to append
        /// </param>
        internal virtual void AddRows(CpxRange[] row, int num)
        {
            this.MakeRowSpace(num);
            Array.Copy(row, 0, _row, this._nrows, num);
            this._nrows += num;
        }

        /// <summary>
        /// 'addVars' Append an array of variables to the columns of the matrix.
        /// </summary>
        /// <param name="var">
        /// 'var' A reference to an array of numeric variables </param>
        /// <param name="nvars">
        /// 'nvars' The number of variables to append </param>
        internal virtual void AddVars(CpxNumVar[] var, int nvars)
        {
            this.MakeColSpace(nvars);
            Array.Copy(var, 0, _var, _nvars, nvars);
            _nvars += nvars;
        }

        /// <summary>
        /// Return the number of columns in a matrix
        /// </summary>
        /// <returns>
        /// 'getNcols' The number of columns in the matrix
        /// </returns>
        public virtual int GetNcols()
        {
            return _nvars;
        }

        /// <summary>
        /// Return the number of rows in a matrix
        /// </summary>
        /// <returns>
        /// 'getNrows' The number of rows in the matrix
        /// </returns>
        public virtual int GetNrows()
        {
            return _nrows;
        }
        public virtual int GetNNZs()
        {
            // If Selvato engine knows about this matrix,
            // just answer the question efficiently that way.
            int nnzs = 0;
            if (IsInstalledExt() == true)
            {
                // Fill out array big enough for all rows in the engine.
                int[] which = new int[GetSelvatoI()._getNrows()];
                for (int i = 0; i < _nrows; i++)
                    which[_row[i].GetIndex().GetIndex()] = 1;
                nnzs = GetSelvatoI().GetNNZs(which);
            }
            else
            {
                for (int i = 0; i < _nrows; i++)
                    nnzs += ((CpxQLExpr)_row[i].GetCpxExpr()).GetLinearNum();
            }
            return nnzs;
        }

        public int Nrows { get { return GetNrows(); } }
        public int Ncols { get { return GetNcols(); } }
        public int NNZs { get { return GetNNZs(); } }

        /// <summary>
        /// Get(Gather) a subset of columns from the matrix.  All nonzeros
        /// are returned in ind[0] and val[0]; the entries of the k-th
        /// requested column lie between beg[k] and end[k].  The row indices
        /// are positions of the rows in this matrix.
        /// </summary>
        /// <param name="which">
        /// 'which' Array of column indices to get
        /// </param>
        /// <param name="start">
        /// 'start' Index of start of 'which' to get.
        /// </param>
        /// <param name="num">
        /// 'num' Number of columns to get.
        /// </param>
        internal virtual void GetCols(int[] which, int start, int num,
                                      int[] beg, int[] end, int[][] ind, double[][] val)
        {
            if (IsInstalledExt() == true)
            {
                int finish = start + num;
                int mincol = GetSelvatoI().GetNcols();
                int maxcol = 0;
                int[] indx = new int[which.Length];
                for (int i = start; i < finish; i++)
                {
                    int varix = _var[which[i]].GetVarIndexValue();
                    indx[i] = varix;
                    if (mincol > varix) mincol = varix;
                    if (maxcol < varix) maxcol = varix;
                }
                if (mincol > maxcol) mincol = maxcol;
                int[] bx = new int[maxcol - mincol + 1 + 1];
                GetSelvatoI().GetColumns(mincol, maxcol, bx, ind, val);
                int nr = GetSelvatoI().GetNrows();
                int[] xrow = new int[nr];
                for (int i = 0; i < nr; i++)
                    xrow[i] = -1;
                for (int i = 0; i < _nrows; i++)
                    xrow[_row[i].GetIndexValue()] = i;
                for (int k = start; k < finish; k++)
                {
                    int n = 0;
                    int xcol = indx[k];
                    int bxc = bx[xcol - mincol];
                    int bxcr = bx[xcol - mincol + 1];
                    for (int j = bxc; j < bxcr; j++)
                    {
                        int rowix = xrow[ind[0][j]];
                        if (rowix >= 0)
                        {
                            ind[0][bxc + n] = rowix;
                            val[0][bxc + n] = val[0][j];
                            ++n;
                        }
                    }
                    beg[k - start] = bxc;
                    end[k - start] = bxc + n;
                }
            }
            else
            {
                GetColumnsExt(which, start, num, beg, end, ind, val);
            }
        }

        private void GetColumnsExt(int[] which, int start, int num,
                                   int[] beg, int[] end, int[][] ind, double[][] val)
        {
            int finish = start + num;
            // First, get all the column data.
            NonZero[] indx = new NonZero[finish];
            for (int i = start; i < finish; i++)
                _var[which[i]].Mark(i);
            try
            {
                int tmpnz = 0;
                int tmpvar = 0;
                for (int i = 0; i < _nrows; i++)
                {
                    CpxLinearExpr.LinEnumerator iter =
                        new CpxLinearExpr.LinEnumerator(((CpxQLExpr)_row[i].GetCpxExpr())._lin);
                    while (iter.HasNext())
                    {
                        CpxNumVar var = iter.NextCpxVar();
                        if (var.IsMarked())
                        {
                            tmpvar = var.GetVarIndexValue();
                            if (indx[tmpvar] == null || indx[tmpvar]._row != i)
                            {
                                indx[tmpvar] = new NonZero(indx[tmpvar], i,
                                                           iter.GetCpxValue());
                                tmpnz++;
                            }
                            else
                                indx[tmpvar]._val += iter.GetCpxValue();
                        }
                    }
                }


                ind[0] = new int[tmpnz];
                val[0] = new double[tmpnz];
                tmpvar = 0;
                for (int i = start; i < finish; i++)
                {
                    beg[i - start] = tmpvar;
                    for (NonZero iter = indx[i]; iter != null; iter = iter._prev)
                    {
                        ind[0][tmpvar] = iter._row;
                        val[0][tmpvar] = iter._val;
                        tmpvar++;
                    }
                    end[i - start] = tmpvar;
                }
            }
            finally
            {
                for (int i = start; i < finish; i++)
                    _var[which[i]].Unmark();
            }

        }

        /// <summary>
        /// Get(Gather) a subset of columns from the matrix, one array of
        /// row indices and one array of values per requested column.
        /// </summary>
        /// <param name="which">
        /// 'which' Array of column indices to get
        /// </param>
        /// <param name="start">
        /// 'start' Index of start of 'which' to get.
        /// </param>
        /// <param name="num">
        /// 'num' Number of columns to get.
        /// </param>
        /// <param name="ind">
        /// 'ind' Receives the row indices of each column.  The indices
        /// should not be assumed to be increasing.
        /// </param>
        /// <param name="val">
        /// 'val' Receives the values of each column.
        /// </param>
        internal virtual void GetCols(int[] which, int start, int num, int[][] ind,
                                      double[][] val)
        {
            int finish = start + num;
            int[] beg = new int[num];
            int[] end = new int[num];
            int[][] xititmp = new int[1][];
            double[][] xvaltmp = new double[1][];
            this.GetCols(which, start, num, beg, end, xititmp, xvaltmp);
            for (int i = start; i < finish; i++)
            {
                int bx = beg[i - start];
                int ex = end[i - start];
                ind[i - start] = new int[ex - bx];
                val[i - start] = new double[ex - bx];

                Array.Copy(xititmp[0], bx, ind[i - start], 0, ex - bx);
                Array.Copy(xvaltmp[0], bx, val[i - start], 0, ex - bx);

            }
        }

        /// <summary>
        /// Variant which returns the consecutive columns from 'start'
        /// to 'start' + 'num' - 1.
        /// </summary>
        /// <param name="start">
        /// 'start' Index of the first column to get.
        /// </param>
        /// <param name="num">
        /// 'num' Number of columns to get.
        /// </param>
        /// <param name="ind">
        /// 'ind' Receives the row indices of each column.  The indices
        /// should not be assumed to be increasing.
        /// </param>
        /// <param name="val">
        /// 'val' Receives the values of each column.
        /// </param>
        public virtual void GetCols(int start, int num, int[][] ind, double[][] val)
        {
            int finish = start + num;
            if (start < 0)
            {
                throw new System.IndexOutOfRangeException(System.Convert.ToString(start));
            }
            else if (finish > _nvars)
            {
                throw new System.IndexOutOfRangeException(System.Convert.ToString(finish));
            }
            int[] which = new int[finish];
            for (int i = start; i < finish; i++)
                which[i - start] = i;
            GetCols(which, 0, num, ind, val);
        }

        /// <summary>
        /// Get a subset of the rows in a matrix.  The arrays 'lb', 'ub',
        /// 'ind' and 'val' must have room for 'num' entries.
        /// </summary>
        /// <param name="start">
        /// 'start' Index of first range.
        /// </param>
        /// <param name="num">
        /// 'num' The number of rows to get
        /// </param>
        /// <param name="lb">
        /// 'lb' Receives the lower bounds
        /// </param>
        /// <param name="ub">
        /// 'ub' Receives the upper bounds
        /// </param>
        /// <param name="ind">
        /// 'ind' Receives the column indices of the nonzeros of each row.
        /// </param>
        /// <param name="val">
        /// 'val' Receives the values of the nonzeros of each row.
        /// </param>
        public virtual void GetRows(int start, int num, double[] lb, double[] ub,
                                    int[][] ind, double[][] val)
        {
            int finish = start + num;
            if (start < 0)
            {
                throw new System.IndexOutOfRangeException(System.Convert.ToString(start));
            }
            else if (finish > _nrows)
            {
                throw new System.IndexOutOfRangeException(System.Convert.ToString(finish));
            }

            if (IsInstalledExt() == true)
            {
                GetSelvatoI().GetRows(_row, start, num, lb, ub, ind, null, val);
                int nc = GetSelvatoI().GetNcols();
                int[] xcol = new int[nc];
                for (int i = 0; i < nc; i++)
                    xcol[i] = -1;
                for (int i = 0; i < _nvars; i++)
                    xcol[_var[i].GetVarIndexValue()] = i;
                if (ind != null)
                {
                    for (int j = 0; j < num; j++)
                    {
                        int rj = ind[j].Length;
                        for (int i = 0; i < rj; i++)
                        {
                            ind[j][i] = xcol[ind[j][i]];
                        }
                    }
                }
            }
            else
            {
                MarkVars();
                try
                {
                    for (int i = start; i < finish; i++)
                    {
                        lb[i - start] = _row[i].GetLB();
                        ub[i - start] = _row[i].GetUB();

                        CpxQLExpr expr = (CpxQLExpr)_row[i].GetCpxExpr();
                        CpxNumVar[] vars = expr.GetLinearVars();
                        double[] vals = expr.GetLinearVals();
                        int nelements = expr.GetLinearNum();

                        ind[i - start] = new int[nelements];
                        val[i - start] = new double[nelements];
                        for (int j = 0; j < nelements; j++)
                        {
                            ind[i - start][j] = vars[j].GetVarIndexValue();
                            val[i - start][j] = vals[j];
                        }
                    }
                }
                finally
                {
                    UnmarkVars();
                }
            }
        }

        /// <summary>
        /// This method returns the coefficient of the specified
        /// variable indexed 'col' in the specified range indexed 'row'.
        /// </summary>
        /// <param name="row">
        /// 'row' The index of the row of interest.
        /// </param>
        /// <param name="col">
        /// 'col' The index of the column of interest.
        /// </param>
        /// <returns>
        /// 'val' The double-precision value of the coefficient.
        /// </returns>
        public virtual double GetNZ(int row, int col)
        {
            MarkVars();
            try
            {
                CpxQLExpr expr = (CpxQLExpr)_row[row].GetCpxExpr();
                CpxNumVar[] vars = expr.GetLinearVars();
                int n = expr.GetLinearNum();
                for (int i = 0; i < n; i++)
                {
                    if (vars[i].GetVarIndexValue() == col)
                        return expr.GetLinearVals()[i];
                }
            }
            finally
            {
                UnmarkVars();
            }

            return 0.0;
        }

        /// <summary>
        /// Get the index of a given range.
        /// </summary>
        /// <param name="row">
        /// 'row' The range of interest.
        /// </param>
        /// <returns>
        /// The position of the range in the matrix, or -1
        /// </returns>
        public virtual int GetIndex(IRange row)
        {
            for (int i = 0; i < _nrows; i++)
            {
                if (_row[i] == row)
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Get the index of a given variable.
        /// </summary>
        /// <param name="var">
        /// 'var' The variable of interest.
        /// </param>
        /// <returns>
        /// The position of the variable in the matrix, or -1
        /// </returns>
        public virtual int GetIndex(INumVar var)
        {
            for (int i = 0; i < _nvars; i++)
            {
                if (_var[i] == var)
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Get a range from a matrix.
        /// </summary>
        /// <param name="i">
        /// 'i' The index of the range in the matrix.
        /// </param>
        /// <returns>
        /// 'rng' A reference to the range requested.
        /// </returns>
        public virtual IRange GetRange(int i)
        {
            return _row[i];
        }

        /// <summary>
        /// Get all ranges from a matrix.
        /// </summary>
        /// <returns>
        /// 'rngs' An array of ranges in the matrix.
        /// </returns>
        public virtual IRange[] GetRanges()
        {
            IRange[] rngs = new IRange[_nrows];
            Array.Copy(_row, 0, rngs, 0, _nrows);
            return rngs;
        }

        public IRange[] Ranges { get { return GetRanges(); } }

        /// <summary>
        /// Get a variable from a matrix.
        /// </summary>
        /// <param name="i">
        /// 'i' The index of the variable in the matrix.
        /// </param>
        /// <returns>
        /// 'var' A reference to the variable requested.
        /// </returns>
        public virtual INumVar GetNumVar(int i)
        {
            return _var[i];
        }

        /// <summary>
        /// Get all variables from a matrix.
        /// </summary>
        /// <returns>
        /// 'vars' An array of variables in the matrix.
        /// </returns>
        public virtual INumVar[] GetNumVars()
        {
            INumVar[] vars = new INumVar[_nvars];
            Array.Copy(_var, 0, vars, 0, _nvars);
            return vars;
        }

        public INumVar[] NumVars { get { return GetNumVars(); } }

        /// <summary>
        ///
        /// <p> 'addRow' Add a range to the matrix.</p>
        ///
        /// <p> A range is represented as a LB/UB range of indices and values.
        /// The indices are positions of columns already in the matrix.</p>
        /// </summary>
        /// <param name="lb">
        /// 'lb' A double indicating the lower boundary on the range
        /// </param>
        /// <param name="ub">
        /// 'ub' A double indicating the upper boundary on the range
        /// </param>
        /// <param name="indices">
        /// 'indices' An array of column indices
        /// </param>
        /// <param name="values">
        /// 'values' An array of double values
        /// </param>
        /// <returns>
        /// 'index' The index of the new row within the matrix
        /// </returns>
        public virtual int AddRow(double lb, double ub, int[] indices, double[] values)
        {
            int row = GetNrows();

            if (indices == null)
                indices = new int[0];
            if (values == null)
                values = new double[0];

            MakeRowSpace(1);
            if (IsInstalledExt() == true)
            {
                if (lb <= System.Double.MinValue)
                {
                    lb = -SelvatoI.Infinity;
                }
                if (ub >= System.Double.MaxValue)
                {
                    ub = SelvatoI.Infinity;
                }
                if (ub < lb)
                    throw new CpxException(-1, "IloLPMatrix row has incompatible bounds");
                CpxRange range = new CpxRange((SelvatoIndex)null, null);
                // Need to convert to indexing by Selvato.
                int[] cind = new int[indices.Length];
                for (int i = 0; i < indices.Length; i++)
                    cind[i] = _var[indices[i]].GetVarIndexValue();
                range.SetIndex(GetSelvatoI().AddRow(range, lb, ub, cind.Length, cind,
                                                  values, null));
                _row[_nrows++] = range;
                range.SetSelvatoI(GetSelvatoI());
            }
            else
            {
                CpxLinearNumExpr expr = new CpxLinearNumExpr();
                for (int i = 0; i < indices.Length; i++)
                    expr.AddTerm(values[i], (INumVar)_var[indices[i]]);
                _row[_nrows++] = new CpxRange((SelvatoI)null, lb, expr, ub, null);
            }
            return row;
        }

        /// <summary>
        /// Add a range as a new row.  Variables of the range that are not
        /// yet in the matrix are added as columns.
        /// </summary>
        public virtual int AddRow(IRange rng)
        {
            CpxRange r = (CpxRange)rng;
            CpxQLExpr qle = (CpxQLExpr)r.GetCpxExpr();
            CpxNumVar[] vars = qle.GetLinearVars();
            int nvars = qle.GetLinearNum();
            int newVars = 0;
            CpxNumVar[] nvar = null;
            MarkVars();
            try
            {
                for (int j = 0; j < nvars; j++)
                {
                    if (!vars[j].IsMarked())
                    {
                        vars[j].Mark(_nvars + newVars);
                        if (newVars == 0)
                        {
                            nvar = new CpxNumVar[nvars - j];
                        }
                        nvar[newVars++] = vars[j];
                    }
                }
            }
            finally
            {
                for (int j = 0; j < newVars; j++)
                    nvar[j].Unmark();
                UnmarkVars();
            }
            if (newVars > 0)
            {
                AddCols(nvar, 0, newVars);
            }

            MakeRowSpace(1);
            _row[_nrows++] = r;
            if (IsInstalledExt() == true)
            {
                r.InstallCon(GetSelvatoI());
            }
            return (_nrows - 1);
        }

        /// <summary>
        ///
        /// <p> 'addRows' Add an array of ranges to the matrix.</p>
        ///
        /// <p> Variables not already in the matrix are added as well.
        /// The order of the ranges in the array determines the ordering
        /// of the rows in the matrix.</p>
        /// </summary>
        /// <param name="rng">
        /// 'rng' An array of ranges
        /// </param>
        /// <returns>
        /// 'index' The index of the first new row within the matrix
        /// </returns>
        public virtual int AddRows(IRange[] rng)
        {
            return AddRows(rng, 0, rng.Length);
        }
        /// <summary>
        /// 'addRows' Add an array of ranges to the matrix.
        /// </summary>
        /// <param name="rng">
        /// 'rng' An array of ranges
        /// </param>
        /// <param name="start">
        /// 'start' The first element of the range to add
        /// </param>
        /// <param name="num">
        /// 'num' The number of elements to add
        /// </param>
        /// <returns>
        /// 'index' The initial index value used to identify rows within the matrix
        /// </returns>
        /// <see cref="AddRows(IRange[])"/>
        public virtual int AddRows(IRange[] rng, int start, int num)
        {
            int end = start + num;
            int newVars = 0;
            CpxNumVar[] nvar = null;
            MarkVars();
            try
            {
                for (int i = start; i < end; i++)
                {
                    CpxQLExpr qle = (CpxQLExpr)((CpxRange)rng[i]).GetCpxExpr();
                    CpxNumVar[] vars = qle.GetLinearVars();
                    int nvars = qle.GetLinearNum();
                    for (int j = 0; j < nvars; j++)
                    {
                        if (!vars[j].IsMarked())
                        {
                            vars[j].Mark(_nvars);
                            if (newVars == 0)
                            {
                                nvar = new CpxNumVar[nvars];
                            }
                            if (newVars == nvar.Length)
                            {
                                CpxNumVar[] old = nvar;
                                nvar = new CpxNumVar[newVars + nvars];
                                Array.Copy(old, 0, nvar, 0, newVars);
                            }
                            nvar[newVars++] = vars[j];
                        }
                    }
                }
            }
            finally
            {
                for (int k = 0; k < newVars; k++)
                    nvar[k].Unmark();
                UnmarkVars();
            }
            if (newVars > 0)
            {
                AddCols(nvar, 0, newVars);
            }
            MakeRowSpace(num);
            for (int i = start; i < end; i++)
            {
                CpxRange r = (CpxRange)rng[i];
                _row[_nrows++] = r;
                if (IsInstalledExt() == true)
                {
                    r.InstallCon(GetSelvatoI());
                }
            }
            return (_nrows - num);
        }

        /// <summary>
        /// 'addRows' Add rows given by bounds and sparse coefficients to the matrix.
        /// </summary>
        /// <param name="lb">
        /// 'lb' An array of doubles indicating the lower boundaries
        /// </param>
        /// <param name="ub">
        /// 'ub' An array of doubles indicating the upper boundaries
        /// </param>
        /// <param name="indices">
        /// 'indices' An array of arrays with the indices for each row
        /// </param>
        /// <param name="values">
        /// 'values' An array of arrays with the values for each row
        /// </param>
        /// <returns>
        /// 'index' The index of the first new row within the matrix
        /// </returns>
        public virtual int AddRows(double[] lb, double[] ub, int[][] indices,
                                  double[][] values)
        {
            int row = GetNrows();

            int len = lb.Length;
            int[] rows = new int[len + 1];
            int nz = 0;

            SelvatoIndex[] ind = null;
            double[] val = null;

            // If there are any indices at all in the input
            if (indices != null)
            {
                // Figure out how many nonzero elements are in the data.
                for (int i = 0; i < len; i++)
                    nz += rows[i] = indices[i].Length;

                ind = new SelvatoIndex[nz];
                val = new double[nz];

                // Convert the matrix column indices to SELVATO indices.
                int count = 0;
                for (int j = 0; j < len; j++)
                {
                    for (int i = 0; i < rows[j]; i++)
                        ind[count + i] = _var[indices[j][i]].GetVarIndex();
                    Array.Copy(values[j], 0, val, count, rows[j]);
                    rows[j] = count;
                    count += indices[j].Length;
                }
                rows[len] = count;
            }

            MakeRowSpace(len);
            if (IsInstalledExt() == true)
            {
                CpxRange[] cpr = new CpxRange[len];
                for (int i = 0; i < len; i++)
                {
                    if (lb[i] <= System.Double.MinValue)
                    {
                        lb[i] = -SelvatoI.Infinity;
                    }
                    if (ub[i] >= System.Double.MaxValue)
                    {
                        ub[i] = SelvatoI.Infinity;
                    }
                    if (ub[i] < lb[i])
                        throw new CpxException(-1,
                                               "IloLPMatrix row has incompatible bounds");
                    cpr[i] = new CpxRange((SelvatoIndex)null, null);
                }
                SelvatoIndex[] index = GetSelvatoI().AddRows(len, cpr, lb, ub, rows, ind,
                                                         val, null);
                for (int i = 0; i < len; i++)
                {
                    cpr[i].SetIndex(index[i]);
                    _row[row + i] = cpr[i];
                    cpr[i].SetSelvatoI(GetSelvatoI());
                }
                _nrows += len;
            }
            else
            {
                for (int i = 0; i < len; i++)
                {
                    if (indices != null && indices[i].Length > 0)
                    {
                        int num = indices[i].Length;
                        CpxNumVar[] ivar = new CpxNumVar[num];
                        for (int j = 0; j < num; j++)
                            ivar[j] = _var[indices[i][j]];
                        CpxLinearNumExpr expr
                            = new CpxLinearNumExpr(null, null, 0, 0, 0.0);
                        expr.AddTerms(values[i], ivar);
                        _row[row + i] = new CpxRange((SelvatoI)null, lb[i], expr, ub[i],
                                                     null);
                    }
                    else
                        _row[row + i] = new CpxRange((SelvatoI)null, lb[i], ub[i], null);
                }
                _nrows += len;
            }
            return row;
        }

        /// <summary>
        /// 'addColumn' Add a column (variable) to the matrix.
        /// </summary>
        /// <param name="ilovar">
        /// 'ilovar' A Concert variable to be added.
        /// </param>
        /// <param name="indices">
        /// 'indices' An array of row indices
        /// </param>
        /// <param name="values">
        /// 'values' An array of values
        /// </param>
        /// <returns>
        /// 'index' An index value used to identify columns within the matrix
        /// </returns>
        public virtual int AddColumn(INumVar ilovar, int[] indices, double[] values)
        {
            return AddColumn(ilovar, indices, values, 0, indices.Length);
        }
        internal virtual int AddNewColumn(INumVar ilovar, int[] indices, double[] values)
        {
            return AddNewColumn(ilovar, indices, values, 0, indices.Length);
        }
        /// <summary>
        /// 'addColumn' Add a column (variable) to the matrix.
        /// </summary>
        /// <param name="ilovar">
        /// 'ilovar' A Concert variable to be added.
        /// </param>
        /// <param name="indices">
        /// 'indices' An array of row indices
        /// </param>
        /// <param name="values">
        /// 'values' An array of values
        /// </param>
        /// <param name="start">
        /// 'start' The index of the indices and values arrays to start with.
        /// </param>
        /// <param name="num">
        /// 'num' The number of entries to use.
        /// </param>
        /// <returns>
        /// 'index' An index value used to identify columns within the matrix
        /// </returns>
        public virtual int AddColumn(INumVar ilovar, int[] indices, double[] values,
                                     int start, int num)
        {
            AddColumn(ilovar);
            return DoAddColumn(ilovar, indices, values, start, num);
        }
        internal virtual int AddNewColumn(INumVar ilovar, int[] indices, double[] values,
                                          int start, int num)
        {
            AddNewColumn(ilovar);
            return DoAddColumn(ilovar, indices, values, start, num);
        }
        internal virtual int DoAddColumn(INumVar ilovar, int[] indices, double[] values,
                                         int start, int num)
        {
            if (num > 0)
            {
                int end = start + num;
                if (IsInstalledExt() == true)
                {
                    // Convert from indices to indexing by Selvato: from (start,end] of input to 0..<end-start.
                    int[] cind = new int[num];
                    int[] ori = new int[num];
                    int tmpvar = _var[_nvars - 1].GetVarIndexValue();
                    for (int i = start; i < end; i++)
                    {
                        cind[i - start] = _row[indices[i]].GetIndexValue();
                        ori[i - start] = tmpvar;
                    }
                    // The values need to be copied only if they do not start at zero.
                    if (start == 0)
                    {
                        GetSelvatoI().AddNZs(cind, ori, values, num);
                    }
                    else
                    {
                        double[] acval = new double[num];
                        Array.Copy(values, start, acval, 0, num);
                        GetSelvatoI().AddNZs(cind, ori, acval, num);
                    }
                }
                else
                {
                    for (int i = start; i < end; i++)
                        _row[indices[i]].SetLinearCoef((INumVar)ilovar, values[i]);
                }
            }
            return _nvars - 1;
        }

        public virtual int AddColumn(INumVar ilovar)
        {
            CpxNumVar addat = (CpxNumVar)ilovar;
            for (int i = 0; i < _nvars; i++)
            {
                if (this._var[i] == addat)
                {
                    throw new NumVarAlreadyInLPMatrixException(ilovar);
                }
            }
            return AddNewColumn(ilovar);
        }
        internal virtual int AddNewColumn(INumVar ilovar)
        {
            this.MakeColSpace(1);
            _var[_nvars++] = (CpxNumVar)ilovar;
            if (IsInstalledExt() == true)
            {
                GetSelvatoI().UseVar(_var[_nvars - 1], false);
            }
            return _nvars - 1;
        }

        public virtual int AddCols(INumVar[] var, int[][] indices, double[][] values)
        {
            int before = AddCols(var);

            return DoAddCols(before, var, indices, values);
        }
        internal virtual int AddNewCols(INumVar[] var, int[][] indices, double[][] values)
        {
            int before = AddNewCols(var);

            return DoAddCols(before, var, indices, values);
        }
        internal virtual int DoAddCols(int before, INumVar[] var, int[][] indices,
                                       double[][] values)
        {
            if (IsInstalledExt() == true)
            {
                if (indices != null && values != null)
                {
                    int nrows = var.Length;
                    int size = 0;
                    int i;
                    for (i = 0; i < nrows; i++)
                        size += indices[i].Length;
                    int[] cind = new int[size];
                    int[] ori = new int[size];
                    double[] aval = new double[size];
                    // Convert from indices to indexing by Selvato.
                    size = 0;
                    for (i = 0; i < nrows; i++)
                    {
                        int tmpvar = _var[before + i].GetVarIndexValue();
                        int ii = indices[i].Length;
                        for (int j = 0; j < ii; j++)
                        {
                            ori[size] = tmpvar;
                            cind[size] = _row[indices[i][j]].GetIndexValue();
                            aval[size] = values[i][j];
                            size++;
                        }
                    }
                    GetSelvatoI().AddNZs(cind, ori, aval, size);
                }
            }
            else
            {
                if (indices != null && values != null)
                {
                    for (int j = 0; j < var.Length; j++)
                    {
                        for (int i = 0; i < indices[j].Length; i++)
                            _row[indices[j][i]].SetLinearCoef(var[j], values[j][i]);
                    }
                }
            }
            return before;
        }

        public virtual int AddCols(INumVar[] ilovar)
        {
            return AddCols(ilovar, 0, ilovar.Length);
        }
        internal virtual int AddNewCols(INumVar[] ilovar)
        {
            return AddNewCols(ilovar, 0, ilovar.Length);
        }
        public virtual int AddCols(INumVar[] ilovar, int start, int num)
        {
            MarkVars();
            try
            {
                for (int j = 0; j < num; j++)
                    if (((CpxNumVar)ilovar[start + j]).IsMarked())
                        throw new NumVarAlreadyInLPMatrixException(ilovar[start + j]);
            }
            finally
            {
                UnmarkVars();
            }
            return AddNewCols(ilovar, start, num);
        }
        internal virtual int AddNewCols(INumVar[] ilovar, int start, int num)
        {
            this.MakeColSpace(num);
            int col = _nvars;
            for (int j = 0; j < num; j++)
                _var[col + j] = (CpxNumVar)ilovar[start + j];
            if (IsInstalledExt() == true)
            {
                GetSelvatoI().UseVars(_var, col, num, false);
            }
            _nvars += num;
            return col;
        }
        public virtual int AddCols(CpxNumVar[] var, int start, int num)
        {
            this.MakeColSpace(num);
            int col = _nvars;
            Array.Copy(var, start, _var, col, num);
            if (IsInstalledExt() == true)
            {
                GetSelvatoI().UseVars(_var, col, num, false);
            }
            _nvars += num;
            return col;
        }

        /// <summary>
        /// Remove a column (variable) from the matrix.  The variable
        /// is not destroyed; only its coefficients in the rows of the
        /// matrix are removed and it is no longer a column of the matrix.
        /// </summary>
        /// <param name="ind">
        /// 'ind' The index of the variable to be removed
        /// </param>
        public virtual void RemoveColumn(int ind)
        {
            RemoveCols(ind, 1);
        }

        /// <summary>
        /// 'removeCols' Remove a subset of columns (variables) from the matrix.
        /// </summary>
        /// <param name="start">
        /// 'start' The index of the first variable to be removed
        /// </param>
        /// <param name="num">
        /// 'num' The number of variables to be removed
        /// </param>
        public virtual void RemoveCols(int start, int num)
        {
            if (num <= 0)
                return;

            if (start < 0 || start + num > _nvars)
            {
                throw new System.IndexOutOfRangeException(System.Convert.ToString(start));
            }
            else
            {
                int[] ind = new int[num];
                for (int i = 0; i < num; i++)
                    ind[i] = start + i;
                RemoveCols(ind, 0, num);
            }
        }
        /// <summary>
        /// 'removeCols' Remove a subset of columns (variables) from the matrix.
        /// </summary>
        /// <param name="ind">
        /// 'ind' The indices of the variables to be removed
        /// </param>
        public virtual void RemoveCols(int[] ind)
        {
            RemoveCols(ind, 0, ind.Length);
        }
        /// <summary>
        /// 'removeCols' Remove a subset of columns (variables) from the matrix.
        /// </summary>
        /// <param name="ind">
        /// 'ind' The indices of the variables to be removed
        /// </param>
        /// <param name="start">
        /// 'start' The offset of the first variable to be removed
        /// </param>
        /// <param name="num">
        /// 'num' The number of variables to be removed
        /// </param>
        public virtual void RemoveCols(int[] ind, int start, int num)
        {
            int end = start + num;
            if (start < 0)
            {
                throw new System.IndexOutOfRangeException(System.Convert.ToString(start));
            }
            else if (IsInstalledExt() == true)
            {
                int[] beg = new int[num];
                int[] ebg = new int[num];
                int[][] ixtmp = new int[1][];
                double[][] xvtmp = new double[1][];
                GetCols(ind, start, num, beg, ebg, ixtmp, xvtmp);
                int nz = 0;
                for (int i = start; i < end; i++)
                    nz += ebg[i - start] - beg[i - start];
                int[] ix = new int[nz];
                int[] iy = new int[nz];
                double[] val = xvtmp[0];
                nz = 0;
                for (int i = start; i < end; i++)
                {
                    int st = beg[i - start];
                    int hd = ebg[i - start];
                    for (int j = st; j < hd; j++)
                    {
                        iy[nz] = _var[ind[i]].GetVarIndexValue();
                        ix[nz] = _row[ixtmp[0][j]].GetIndexValue();
                        val[nz] = 0.0;
                        nz++;
                    }
                }
                GetSelvatoI().SetNZs(ix, iy, val, nz);
            }
            else
            {
                int finish = start + num;
                for (int i = start; i < finish; i++)
                    _var[ind[i]].Mark(i);
                try
                {
                    for (int i = 0; i < _nrows; i++)
                    {
                        if (_row[i].IsInstalledCon() == false)
                        {
                            _row[i].RemoveMarked();
                        }
                    }
                }
                finally
                {
                    for (int i = start; i < finish; i++)
                    {
                        _var[ind[i]].Unmark();
                    }
                }
            }
            DeleteCols(ind, start, num);
        }

        /// <summary>
        /// 'removeRow' Remove a range from the matrix.  The range
        /// is not destroyed; it is only no longer a row of the matrix.
        /// </summary>
        /// <param name="ind">
        /// 'ind' The index of the range to be removed
        /// </param>
        public virtual void RemoveRow(int ind)
        {
            if (ind < 0 || ind >= _nrows)
            {
                throw new System.IndexOutOfRangeException(System.Convert.ToString(ind));
            }
            if (IsInstalledExt() == true)
            {
                _row[ind].UninstallCon();
            }
            for (int i = ind, n = _nrows - 1; i < n; i++)
                _row[i] = _row[i + 1];
            --_nrows;
        }

        /// <summary>
        /// 'removeRows' Remove a subset of rows (ranges) from the matrix.
        /// </summary>
        /// <param name="start">
        /// 'start' The index of the first range to be removed
        /// </param>
        /// <param name="num">
        /// 'num' The number of ranges to be removed
        /// </param>
        public virtual void RemoveRows(int start, int num)
        {
            if (num <= 0)
                return;
            if (num == 1)
            {
                RemoveRow(start);
                return;
            }
            if (start < 0 || start >= _nrows)
            {
                throw new System.IndexOutOfRangeException(System.Convert.ToString(start));
            }
            int end = start + num;
            if (end < 0 || end > _nrows)
            {
                throw new System.IndexOutOfRangeException(System.Convert.ToString(end));
            }
            if (IsInstalledExt() == true)
            {
                for (int i = start; i < end; i++)
                    _row[i].UninstallCon();
            }
            while (end < _nrows)
            {
                _row[start] = _row[end];
                start++;
                end++;
            }
            _nrows = start;
            while (start < end)
            {
                _row[start] = null;
                start++;
            }
        }
        /// <summary>
        /// 'removeRows' Remove a subset of rows (ranges) from the matrix.
        /// </summary>
        /// <param name="ind">
        /// 'ind' The indices of the ranges to be removed
        /// </param>
        public virtual void RemoveRows(int[] ind)
        {
            RemoveRows(ind, 0, ind.Length);
        }
        /// <summary>
        /// 'removeRows' Remove a subset of rows (ranges) from the matrix.
        /// </summary>
        /// <param name="ind">
        /// 'ind' The indices of the ranges to be removed
        /// </param>
        /// <param name="beg">
        /// 'beg' The offset of the first range to be removed
        /// </param>
        /// <param name="num">
        /// 'num' The number of ranges to be removed
        /// </param>
        public virtual void RemoveRows(int[] ind, int beg, int num)
        {
            int i, k;
            int end = num + beg;
            if (end > _nrows)
            {
                throw new System.IndexOutOfRangeException(System.Convert.ToString(end));
            }
            if (IsInstalledExt() == true)
            {
                for (i = beg; i < end; i++)
                {
                    _row[ind[i]].UninstallCon();
                }
            }
            for (i = beg; i < end; i++)
            {
                _row[ind[i]] = null;
            }
            for (i = k = 0; i < _nrows; i++)
            {
                if (_row[i] != null)
                    _row[k++] = _row[i];
            }
            for (i = k; i < _nrows; i++)
            {
                _row[i] = null;
            }
            _nrows = k;
        }

        /// <summary>
        /// 'clear' Remove all ranges and variables from the matrix.  The
        /// range and variable objects are not destroyed; they are just no
        /// longer part of the matrix.
        /// </summary>
        public virtual void Clear()
        {
            RemoveCols(0, GetNcols());
            RemoveRows(0, GetNrows());
        }

        /// <summary>
        /// 'setNZ' method.  This method allows you to modify the cells
        /// in the matrix.  You specify the coordinates and the value, and if
        /// a new cell appears as a result of this call, then it is created.
        /// </summary>
        /// <param name="rowind">
        /// 'rowind' The index of the range (row) on which to modify the cell
        /// </param>
        /// <param name="colind">
        /// 'colind' The index of the variable (column) on which to modify the cell
        /// </param>
        /// <param name="val">
        /// 'val' The value to be assigned to this cell
        /// </param>
        public virtual void SetNZ(int rowind, int colind, double val)
        {
            if (colind < 0 || colind >= _nvars)
            {
                throw new System.IndexOutOfRangeException(System.Convert.ToString(colind));
            }
            if (IsInstalledExt() == true)
            {
                GetSelvatoI().SetNZ(_row[rowind].GetIndex(), _var[colind].GetVarIndex(),
                                  val);
            }
            else
                _row[rowind].SetLinearCoef(_var[colind], val);
        }
        /// <summary>
        /// 'setNZs' method.  This method allows you to modify the cells
        /// in the matrix.  You specify the coordinates and the value, and if
        /// a new cell appears as a result of this call, then it is created.
        /// </summary>
        /// <param name="rowind">
        /// 'rowind' The indices of the ranges (rows) on which to modify the cells
        /// </param>
        /// <param name="colind">
        /// 'colind' The indices of the variables (columns) on which to modify the cells
        /// </param>
        /// <param name="val">
        /// 'val' The values to be assigned to these cells
        /// </param>
        public virtual void SetNZs(int[] rowind, int[] colind, double[] val)
        {
            int cnt = rowind.Length;
            if (IsInstalledExt() == true)
            {
                SelvatoIndex[] rows = new SelvatoIndex[cnt];
                SelvatoIndex[] cols = new SelvatoIndex[cnt];
                for (int i = 0; i < cnt; i++)
                {
                    if (colind[i] < 0 || colind[i] >= _nvars)
                    {
                        throw new System.IndexOutOfRangeException(System.Convert.ToString(colind[i]));
                    }
                    if (rowind[i] < 0 || rowind[i] >= _nrows)
                    {
                        throw new System.IndexOutOfRangeException(System.Convert.ToString(rowind[i]));
                    }
                    rows[i] = _row[rowind[i]].GetIndex();
                    cols[i] = _var[colind[i]].GetVarIndex();
                }
                GetSelvatoI().SetNZs(rows, cols, val, 0, cnt);
            }
            else
            {
                for (int i = 0; i < rowind.Length; i++)
                    _row[rowind[i]].SetLinearCoef(_var[colind[i]], val[i]);
            }
        }

        /// <summary>
        /// Create a column object
        /// </summary>
        /// <param name="ind">
        /// 'ind' Integer list of indices
        /// </param>
        /// <param name="val">
        /// 'val' Double list of values
        /// </param>
        /// <param name="start">
        /// 'start' The start index in the list
        /// </param>
        /// <param name="num">
        /// 'num' The number of entries in the list
        /// </param>
        /// <returns>
        /// 'coldata' An object that represents a Column data object
        /// </returns>
        public virtual Column MakeColumn(int[] ind, double[] val, int start, int num)
        {
            if (ind == null || val == null)
                return new LPColumn(this, null, null, 0, 0);
            return new LPColumn(this, (int[])ind.Clone(), (double[])val.Clone(), start,
                                num);
        }
        /// <summary>
        /// Create an empty column object
        /// </summary>
        /// <returns>
        /// 'coldata' An object that represents a Column data object
        /// </returns>
        public virtual Column MakeColumn()
        {
            return this.MakeColumn(null, null, 0, 0);
        }

        /// <summary>
        /// Create a ColumnArray object.
        /// </summary>
        /// <param name="num">
        /// 'num' Number of columns in this array
        /// </param>
        /// <param name="ind">
        /// 'ind' Reference to integer index array
        /// </param>
        /// <param name="val">
        /// 'val' Reference to double value array
        /// </param>
        /// <returns>
        /// 'colarray' An object that represents a ColumnArray object
        /// </returns>
        public virtual ColumnArray MakeColumnArray(int num, int[][] ind, double[][] val)
        {
            return new LPColumnArray(this, num, ind, val);
        }

        private class LPColumn : Column
        {
            internal CpxLPMatrix _matrix;
            internal int[] _ind;
            internal double[] _val;
            internal int _start;
            internal int _num;
            internal LPColumn(CpxLPMatrix matrix, int[] ind, double[] val, int start,
                              int num)
            {
                _matrix = matrix;
                _ind = ind;
                _val = val;
                _start = start;
                _num = num;
            }
            public override void Install(INumVar Var)
            {
                _matrix.AddNewColumn(Var, _ind, _val, _start, _num);
            }
        }

        private class LPColumnArray : ColumnArray
        {
            internal CpxLPMatrix _matrix;
            internal int[][] _ind;
            internal double[][] _val;
            internal int _num;
            internal LPColumnArray(CpxLPMatrix matrix, int num, int[][] ind, double[][] val)
            {
                _matrix = matrix;
                _ind = ind;
                _val = val;
                _num = num;
            }
            public override void Install(INumVar[] Var)
            {
                _matrix.AddNewCols(Var, _ind, _val);
            }
            internal override int GetSize()
            {
                return _num;
            }
        }

        public override System.String ToString()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append("IloLPMatrix ");
            if (GetName() != null)
            {
                sb.Append(GetName());
            }
            sb.Append(" {\n");
            for (int i = 0; i < _nrows; i++)
            {
                sb.Append("  ");
                sb.Append(((IRange)GetRange(i)).ToString());
                sb.Append('\n');
            }
            sb.Append("}");
            return sb.ToString();
        }
    }
    #endregion
}
