// Stands in for the native SELVATO callable library: problem objects and
// their linear model (columns, rows, coefficients, objective, names).
using System;
using System.Collections;

namespace ILOG.SELVATO
{
    public partial class SelvatoStubs
    {
        internal static SelvatoProblem Prob(IntPtr lp)
        {
            return Lookup(lp) as SelvatoProblem;
        }

        // The status for a call whose problem does not exist.
        internal static int NoProblem(IntPtr env)
        {
            return Env(env) == null ? CPXERR_NO_ENVIRONMENT : CPXERR_NO_PROBLEM;
        }

        // Checks that begin..end is a range of indices of list (empty when end = begin - 1).
        internal static bool InRange(ICollection list, int begin, int end)
        {
            return begin >= 0 && end < list.Count && begin <= end + 1;
        }

        internal static bool InRange(ICollection list, int[] ind, int cnt)
        {
            for (int k = 0; k < cnt; k++)
                if (ind[k] < 0 || ind[k] >= list.Count)
                    return false;
            return true;
        }

        // ------------------------------------------------------------- problems

        internal static IntPtr CPXcreateprob(IntPtr env, int[] status_p, string probname)
        {
            if (Env(env) == null) {
                status_p[0] = CPXERR_NO_ENVIRONMENT;
                return IntPtr.Zero;
            }
            status_p[0] = 0;
            return NewHandle(new SelvatoProblem(env, probname));
        }

        internal static int CPXfreeprob(IntPtr env, IntPtr[] lp_p)
        {
            if (Prob(lp_p[0]) == null)
                return NoProblem(env);
            FreeHandle(lp_p[0]);
            lp_p[0] = IntPtr.Zero;
            return 0;
        }

        internal static int CPXchgprobname(IntPtr env, IntPtr lp, string probname)
        {
            SelvatoProblem p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            p.Name = probname;
            return 0;
        }

        internal static int CPXgetprobname_aux(IntPtr env, IntPtr lp, byte[] buf_str, int bufspace, ref int surplus_p)
        {
            SelvatoProblem p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            return GetName(p.Name, p.Name != null, buf_str, bufspace, ref surplus_p);
        }

        internal static int CPXgetprobtype(IntPtr env, IntPtr lp)
        {
            SelvatoProblem p = Prob(lp);
            return p == null ? -1 : p.ProbType;
        }

        // A continuous type drops the column types, a type without quadratic
        // objective drops the quadratic terms; a fixed type fixes the integer
        // columns at their values in the solution. The solution is dropped.
        internal static int CPXchgprobtype(IntPtr env, IntPtr lp, int type)
        {
            SelvatoProblem p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            p.Fixed = null;
            if (type == CPXPROB_FIXEDMILP || type == CPXPROB_FIXEDMIQP) {
                if (p.Soln == null || p.Soln.X == null)
                    return CPXERR_NO_SOLN;
                p.Fixed = p.Soln.X;
            }
            p.Soln = null;
            switch (type) {
            case CPXPROB_LP:
            case CPXPROB_QP:
            case CPXPROB_QCP:
                foreach (SelvatoColumn c in p.Cols)
                    c.Type = CPX_CONTINUOUS;
                break;
            case CPXPROB_MILP:
            case CPXPROB_FIXEDMILP:
            case CPXPROB_MIQP:
            case CPXPROB_FIXEDMIQP:
            case CPXPROB_MIQCP:
                break;
            default:
                return CPXERR_BAD_ARGUMENT;
            }
            if (type == CPXPROB_LP || type == CPXPROB_MILP || type == CPXPROB_FIXEDMILP)
                p.Quad.Clear();
            p.ProbType = type;
            return 0;
        }

        // ------------------------------------------------------------- columns

        internal static int CPXnewcols(IntPtr env, IntPtr lp, int ccnt, double[] obj, double[] lb,
                                       double[] ub, byte[] xctype, string[] colname)
        {
            DropSolution(lp);
            SelvatoProblem p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            bool mip = false;
            for (int k = 0; k < ccnt; k++) {
                SelvatoColumn c = new SelvatoColumn();
                c.Index = p.Cols.Count;
                if (obj != null) c.Obj = obj[k];
                if (lb != null) c.Lb = lb[k];
                if (ub != null) c.Ub = ub[k];
                if (xctype != null) c.Type = xctype[k];
                if (colname != null) c.Name = colname[k];
                mip |= c.Type != CPX_CONTINUOUS;
                p.Cols.Add(c);
            }
            p.Promote(mip, false, false);
            return 0;
        }

        private static int DelCols(SelvatoProblem p, int[] delstat)
        {
            Hashtable deleted = new Hashtable();
            for (int j = 0, k = 0; j < p.Cols.Count; j++) {
                if (delstat[j] != 0) {
                    deleted[p.Cols[j]] = true;
                    delstat[j] = -1;
                } else {
                    delstat[j] = k++;
                }
            }
            p.DeleteCols(deleted);
            KeepBasis(p, delstat, null);            // Presolve.cs
            return 0;
        }

        internal static int CPXdelcols(IntPtr env, IntPtr lp, int begin, int end)
        {
            DropSolution(lp);
            SelvatoProblem p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            if (!InRange(p.Cols, begin, end))
                return CPXERR_INDEX_RANGE;
            int[] delstat = new int[p.Cols.Count];
            for (int j = begin; j <= end; j++)
                delstat[j] = 1;
            return DelCols(p, delstat);
        }

        internal static int CPXdelsetcols(IntPtr env, IntPtr lp, int[] delstat)
        {
            DropSolution(lp);
            SelvatoProblem p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            return DelCols(p, delstat);
        }

        // Changes a field of the columns at indices[0..cnt-1].
        private delegate void ColumnField(SelvatoColumn c, int k);

        private static int ChgCols(IntPtr env, IntPtr lp, int cnt, int[] indices, ColumnField f)
        {
            SelvatoProblem p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            if (!InRange(p.Cols, indices, cnt))
                return CPXERR_INDEX_RANGE;
            for (int k = 0; k < cnt; k++)
                f(p.Col(indices[k]), k);
            return 0;
        }

        internal static int CPXchgbds(IntPtr env, IntPtr lp, int cnt, int[] indices, byte[] lu, double[] bd)
        {
            DropSolution(lp);
            return ChgCols(env, lp, cnt, indices, delegate(SelvatoColumn c, int k) {
                if (lu[k] == (byte)'L' || lu[k] == (byte)'B') c.Lb = bd[k];
                if (lu[k] == (byte)'U' || lu[k] == (byte)'B') c.Ub = bd[k];
            });
        }

        internal static int CPXchgctype(IntPtr env, IntPtr lp, int cnt, int[] indices, byte[] xctype)
        {
            DropSolution(lp);
            int status = ChgCols(env, lp, cnt, indices, delegate(SelvatoColumn c, int k) { c.Type = xctype[k]; });
            if (status == 0)
                Prob(lp).Promote(true, false, false);
            return status;
        }

        internal static int CPXchgobj(IntPtr env, IntPtr lp, int cnt, int[] indices, double[] values)
        {
            DropSolution(lp);
            return ChgCols(env, lp, cnt, indices, delegate(SelvatoColumn c, int k) { c.Obj = values[k]; });
        }

        internal static int CPXchgcolname(IntPtr env, IntPtr lp, int cnt, int[] indices, string[] newname)
        {
            return ChgCols(env, lp, cnt, indices, delegate(SelvatoColumn c, int k) { c.Name = newname[k]; });
        }

        internal static int CPXgetnumcols(IntPtr env, IntPtr lp)
        {
            SelvatoProblem p = Prob(lp);
            return p == null ? 0 : p.Cols.Count;
        }

        private static int CountType(IntPtr lp, byte type)
        {
            SelvatoProblem p = Prob(lp);
            int n = 0;
            if (p != null)
                foreach (SelvatoColumn c in p.Cols)
                    if (c.Type == type)
                        n++;
            return n;
        }

        internal static int CPXgetnumint(IntPtr env, IntPtr lp)
        {
            return CountType(lp, CPX_INTEGER);
        }

        internal static int CPXgetnumbin(IntPtr env, IntPtr lp)
        {
            return CountType(lp, CPX_BINARY);
        }

        internal static int CPXgetnumsemicont(IntPtr env, IntPtr lp)
        {
            return CountType(lp, CPX_SEMICONT);
        }

        internal static int CPXgetnumsemiint(IntPtr env, IntPtr lp)
        {
            return CountType(lp, CPX_SEMIINT);
        }

        // Copies a field of the columns begin..end.
        private static int GetCols(IntPtr env, IntPtr lp, int begin, int end, ColumnField f)
        {
            SelvatoProblem p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            if (!InRange(p.Cols, begin, end))
                return CPXERR_INDEX_RANGE;
            for (int j = begin; j <= end; j++)
                f(p.Col(j), j - begin);
            return 0;
        }

        internal static int CPXgetlb(IntPtr env, IntPtr lp, double[] lb, int begin, int end)
        {
            return GetCols(env, lp, begin, end, delegate(SelvatoColumn c, int k) { lb[k] = c.Lb; });
        }

        internal static int CPXgetub(IntPtr env, IntPtr lp, double[] ub, int begin, int end)
        {
            return GetCols(env, lp, begin, end, delegate(SelvatoColumn c, int k) { ub[k] = c.Ub; });
        }

        internal static int CPXgetobj(IntPtr env, IntPtr lp, double[] obj, int begin, int end)
        {
            return GetCols(env, lp, begin, end, delegate(SelvatoColumn c, int k) { obj[k] = c.Obj; });
        }

        internal static int CPXgetctype(IntPtr env, IntPtr lp, byte[] xctype, int begin, int end)
        {
            return GetCols(env, lp, begin, end, delegate(SelvatoColumn c, int k) { xctype[k] = c.Type; });
        }

        // The columns begin..end in column-wise form, rows in index order.
        internal static int CPXgetcols(IntPtr env, IntPtr lp, int[] nzcnt_p, int[] cmatbeg, int[] cmatind,
                                       double[] cmatval, int cmatspace, int[] surplus_p, int begin, int end)
        {
            SelvatoProblem p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            if (!InRange(p.Cols, begin, end))
                return CPXERR_INDEX_RANGE;
            ArrayList ind = new ArrayList();
            ArrayList val = new ArrayList();
            int[] beg = new int[end - begin + 1];
            for (int j = begin; j <= end; j++) {
                beg[j - begin] = ind.Count;
                foreach (SelvatoRow r in p.Rows) {
                    object v = r.Coefs[p.Cols[j]];
                    if (v != null) {
                        ind.Add(r.Index);
                        val.Add(v);
                    }
                }
            }
            return PutMatrix(beg, ind, val, nzcnt_p, cmatbeg, cmatind, cmatval, cmatspace, surplus_p);
        }

        // Hands out a sparse matrix; a short space answers the surplus only.
        internal static int PutMatrix(int[] beg, ArrayList ind, ArrayList val, int[] nzcnt_p, int[] matbeg,
                                      int[] matind, double[] matval, int space, int[] surplus_p)
        {
            surplus_p[0] = space - ind.Count;
            if (surplus_p[0] < 0)
                return CPXERR_NEGATIVE_SURPLUS;
            nzcnt_p[0] = ind.Count;
            if (matbeg != null)
                Array.Copy(beg, matbeg, Math.Min(beg.Length, matbeg.Length));
            for (int k = 0; k < ind.Count; k++) {
                if (matind != null) matind[k] = (int)ind[k];
                if (matval != null) matval[k] = (double)val[k];
            }
            return 0;
        }

        // ----------------------------------------------------------------- rows

        internal static int CPXaddrows(IntPtr env, IntPtr lp, int ccnt, int rcnt, int nzcnt, double[] rhs,
                                       byte[] sense, int[] rmatbeg, int[] rmatind, double[] rmatval,
                                       string[] colname, string[] rowname)
        {
            DropSolution(lp);
            SelvatoProblem p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            for (int k = 0; k < nzcnt; k++)
                if (rmatind[k] < 0 || rmatind[k] >= p.Cols.Count + ccnt)
                    return CPXERR_INDEX_RANGE;
            CPXnewcols(env, lp, ccnt, null, null, null, null, colname);
            for (int i = 0; i < rcnt; i++) {
                SelvatoRow r = new SelvatoRow();
                r.Index = p.Rows.Count;
                if (rhs != null) r.Rhs = rhs[i];
                if (sense != null) r.Sense = sense[i];
                if (rowname != null) r.Name = rowname[i];
                int last = i + 1 < rcnt ? rmatbeg[i + 1] : nzcnt;
                for (int k = rmatbeg[i]; k < last; k++)
                    AddCoef(r, p.Col(rmatind[k]), rmatval[k]);
                p.Rows.Add(r);
            }
            return 0;
        }

        private static void AddCoef(SelvatoRow r, SelvatoColumn c, double v)
        {
            object old = r.Coefs[c];
            SetCoef(r, c, old == null ? v : (double)old + v);
        }

        private static void SetCoef(SelvatoRow r, SelvatoColumn c, double v)
        {
            if (v == 0.0)
                r.Coefs.Remove(c);
            else
                r.Coefs[c] = v;
        }

        private static int DelRows(SelvatoProblem p, int[] delstat)
        {
            DelSet(p.Rows, delstat);                // Constraints.cs
            SelvatoProblem.Renumber(p.Rows);
            KeepBasis(p, null, delstat);            // Presolve.cs
            return 0;
        }

        internal static int CPXdelrows(IntPtr env, IntPtr lp, int begin, int end)
        {
            DropSolution(lp);
            SelvatoProblem p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            if (!InRange(p.Rows, begin, end))
                return CPXERR_INDEX_RANGE;
            int[] delstat = new int[p.Rows.Count];
            for (int i = begin; i <= end; i++)
                delstat[i] = 1;
            return DelRows(p, delstat);
        }

        internal static int CPXdelsetrows(IntPtr env, IntPtr lp, int[] delstat)
        {
            DropSolution(lp);
            SelvatoProblem p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            return DelRows(p, delstat);
        }

        private delegate void RowField(SelvatoRow r, int k);

        private static int ChgRows(IntPtr env, IntPtr lp, int cnt, int[] indices, RowField f)
        {
            SelvatoProblem p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            if (!InRange(p.Rows, indices, cnt))
                return CPXERR_INDEX_RANGE;
            for (int k = 0; k < cnt; k++)
                f(p.Row(indices[k]), k);
            return 0;
        }

        internal static int CPXchgrhs(IntPtr env, IntPtr lp, int cnt, int[] indices, double[] values)
        {
            DropSolution(lp);
            return ChgRows(env, lp, cnt, indices, delegate(SelvatoRow r, int k) { r.Rhs = values[k]; });
        }

        internal static int CPXchgsense(IntPtr env, IntPtr lp, int cnt, int[] indices, byte[] sense)
        {
            DropSolution(lp);
            return ChgRows(env, lp, cnt, indices, delegate(SelvatoRow r, int k) { r.Sense = sense[k]; });
        }

        internal static int CPXchgrngval(IntPtr env, IntPtr lp, int cnt, int[] indices, double[] values)
        {
            DropSolution(lp);
            return ChgRows(env, lp, cnt, indices, delegate(SelvatoRow r, int k) { r.RngVal = values[k]; });
        }

        internal static int CPXchgrowname(IntPtr env, IntPtr lp, int cnt, int[] indices, string[] newname)
        {
            return ChgRows(env, lp, cnt, indices, delegate(SelvatoRow r, int k) { r.Name = newname[k]; });
        }

        private static int GetRows(IntPtr env, IntPtr lp, int begin, int end, RowField f)
        {
            SelvatoProblem p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            if (!InRange(p.Rows, begin, end))
                return CPXERR_INDEX_RANGE;
            for (int i = begin; i <= end; i++)
                f(p.Row(i), i - begin);
            return 0;
        }

        internal static int CPXgetrhs(IntPtr env, IntPtr lp, double[] rhs, int begin, int end)
        {
            return GetRows(env, lp, begin, end, delegate(SelvatoRow r, int k) { rhs[k] = r.Rhs; });
        }

        internal static int CPXgetsense(IntPtr env, IntPtr lp, byte[] sense, int begin, int end)
        {
            return GetRows(env, lp, begin, end, delegate(SelvatoRow r, int k) { sense[k] = r.Sense; });
        }

        // The range value of a row that is not ranged is 0.
        internal static int CPXgetrngval(IntPtr env, IntPtr lp, double[] rngval, int begin, int end)
        {
            return GetRows(env, lp, begin, end,
                           delegate(SelvatoRow r, int k) { rngval[k] = r.Sense == (byte)'R' ? r.RngVal : 0.0; });
        }

        internal static int CPXgetnumrows(IntPtr env, IntPtr lp)
        {
            SelvatoProblem p = Prob(lp);
            return p == null ? 0 : p.Rows.Count;
        }

        // The rows begin..end in row-wise form, columns in index order.
        internal static int CPXgetrows(IntPtr env, IntPtr lp, int[] nzcnt_p, int[] rmatbeg, int[] rmatind,
                                       double[] rmatval, int rmatspace, int[] surplus_p, int begin, int end)
        {
            SelvatoProblem p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            if (!InRange(p.Rows, begin, end))
                return CPXERR_INDEX_RANGE;
            ArrayList ind = new ArrayList();
            ArrayList val = new ArrayList();
            int[] beg = new int[end - begin + 1];
            for (int i = begin; i <= end; i++) {
                beg[i - begin] = ind.Count;
                SortedList row = new SortedList();
                foreach (DictionaryEntry e in p.Row(i).Coefs)
                    row.Add(((SelvatoColumn)e.Key).Index, e.Value);
                ind.AddRange(row.Keys);
                val.AddRange(row.Values);
            }
            return PutMatrix(beg, ind, val, nzcnt_p, rmatbeg, rmatind, rmatval, rmatspace, surplus_p);
        }

        // --------------------------------------------------------- coefficients

        // Row -1 is the objective, column -1 the right-hand side.
        internal static int CPXchgcoef(IntPtr env, IntPtr lp, int i, int j, double newvalue)
        {
            DropSolution(lp);
            SelvatoProblem p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            if (i < -1 || i >= p.Rows.Count || j < -1 || j >= p.Cols.Count || (i == -1 && j == -1))
                return CPXERR_INDEX_RANGE;
            if (i == -1)
                p.Col(j).Obj = newvalue;
            else if (j == -1)
                p.Row(i).Rhs = newvalue;
            else
                SetCoef(p.Row(i), p.Col(j), newvalue);
            return 0;
        }

        internal static int CPXchgcoeflist(IntPtr env, IntPtr lp, int numcoefs, int[] rowlist, int[] collist,
                                           double[] vallist)
        {
            DropSolution(lp);
            SelvatoProblem p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            if (!InRange(p.Rows, rowlist, numcoefs) || !InRange(p.Cols, collist, numcoefs))
                return CPXERR_INDEX_RANGE;
            for (int k = 0; k < numcoefs; k++)
                SetCoef(p.Row(rowlist[k]), p.Col(collist[k]), vallist[k]);
            return 0;
        }

        // New nonzeros, by row and column: added to what the rows hold.
        internal static int CPXEcacheNewNZsByNZ(IntPtr env, IntPtr lp, int nzcnt, int[] rowind, int[] colind,
                                                double[] val)
        {
            DropSolution(lp);
            SelvatoProblem p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            if (!InRange(p.Rows, rowind, nzcnt) || !InRange(p.Cols, colind, nzcnt))
                return CPXERR_INDEX_RANGE;
            for (int k = 0; k < nzcnt; k++)
                AddCoef(p.Row(rowind[k]), p.Col(colind[k]), val[k]);
            return 0;
        }

        internal static int CPXgetnumnz(IntPtr env, IntPtr lp)
        {
            SelvatoProblem p = Prob(lp);
            int n = 0;
            if (p != null)
                foreach (SelvatoRow r in p.Rows)
                    n += r.Coefs.Count;
            return n;
        }

        // The nonzeros of the rows marked in rowmark.
        internal static int CPXEgetnumrownz(IntPtr env, IntPtr lp, int[] rowmark)
        {
            SelvatoProblem p = Prob(lp);
            int n = 0;
            if (p != null)
                for (int i = 0; i < p.Rows.Count && i < rowmark.Length; i++)
                    if (rowmark[i] != 0)
                        n += p.Row(i).Coefs.Count;
            return n;
        }

        // ------------------------------------------------------------ objective

        internal static int CPXchgobjsen(IntPtr env, IntPtr lp, int maxormin)
        {
            DropSolution(lp);
            SelvatoProblem p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            if (maxormin != CPX_MIN && maxormin != CPX_MAX)
                return CPXERR_BAD_ARGUMENT;
            p.ObjSense = maxormin;
            return 0;
        }

        internal static int CPXgetobjsen(IntPtr env, IntPtr lp)
        {
            SelvatoProblem p = Prob(lp);
            return p == null ? 0 : p.ObjSense;
        }

        internal static int CPXchgobjoffset(IntPtr env, IntPtr lp, double offset)
        {
            DropSolution(lp);
            SelvatoProblem p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            p.ObjOffset = offset;
            return 0;
        }

        internal static int CPXgetobjoffset(IntPtr env, IntPtr lp, double[] objoffset_p)
        {
            SelvatoProblem p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            objoffset_p[0] = p.ObjOffset;
            return 0;
        }

        internal static int CPXcopyobjname(IntPtr env, IntPtr lp, string objname)
        {
            SelvatoProblem p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            p.ObjName = objname;
            return 0;
        }

        internal static int CPXgetobjname_aux(IntPtr env, IntPtr lp, byte[] buf_str, int bufspace, ref int surplus_p)
        {
            SelvatoProblem p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            return GetName(p.ObjName, p.ObjName != null, buf_str, bufspace, ref surplus_p);
        }

        // The objective value of x: offset, linear and quadratic terms.
        internal static double CPXEobjfromx(IntPtr lp, double[] x)
        {
            SelvatoProblem p = Prob(lp);
            double v = p.ObjOffset;
            foreach (SelvatoColumn c in p.Cols)
                v += c.Obj * x[c.Index];
            foreach (DictionaryEntry e in p.Quad) {
                DictionaryEntry k = (DictionaryEntry)e.Key;
                v += 0.5 * (double)e.Value * x[((SelvatoColumn)k.Key).Index] * x[((SelvatoColumn)k.Value).Index];
            }
            return v;
        }

        // ---------------------------------------------------------------- names

        internal static unsafe int CPXgetcolname_aux(IntPtr env, IntPtr lp, byte** name, byte* namestore,
                                              int storespace, ref int surplus_p, int begin, int end)
        {
            SelvatoProblem p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            return GetNames(p.Cols, begin, end, name, namestore, storespace, ref surplus_p);
        }

        internal static unsafe int CPXgetrowname_aux(IntPtr env, IntPtr lp, byte** name, byte* namestore,
                                              int storespace, ref int surplus_p, int begin, int end)
        {
            SelvatoProblem p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            return GetNames(p.Rows, begin, end, name, namestore, storespace, ref surplus_p);
        }

        internal static int CPXdelnames(IntPtr env, IntPtr lp)
        {
            SelvatoProblem p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            foreach (SelvatoColumn c in p.Cols) c.Name = null;
            foreach (SelvatoRow r in p.Rows) r.Name = null;
            foreach (SelvatoQConstr q in p.QConstrs) q.Name = null;
            foreach (SelvatoSos s in p.Soss) s.Name = null;
            foreach (SelvatoIndicator ic in p.Indicators) ic.Name = null;
            foreach (SelvatoGConstr g in p.GConstrs) g.Name = null;
            return 0;
        }

        internal static string NameOf(object o)
        {
            if (o is SelvatoColumn) return ((SelvatoColumn)o).Name;
            if (o is SelvatoRow) return ((SelvatoRow)o).Name;
            if (o is SelvatoQConstr) return ((SelvatoQConstr)o).Name;
            if (o is SelvatoSos) return ((SelvatoSos)o).Name;
            if (o is SelvatoIndicator) return ((SelvatoIndicator)o).Name;
            if (o is SelvatoMipStart) return ((SelvatoMipStart)o).Name;
            return ((SelvatoGConstr)o).Name;
        }

        internal static bool HasNames(IList list)
        {
            foreach (object o in list)
                if (NameOf(o) != null)
                    return true;
            return false;
        }

        // Names of the objects begin..end as zero-terminated UTF-16 strings in
        // namestore, their addresses in name; no name is an empty string.
        internal static unsafe int GetNames(IList list, int begin, int end, byte** name, byte* store,
                                            int storespace, ref int surplus_p)
        {
            if (!InRange(list, begin, end))
                return CPXERR_INDEX_RANGE;
            if (!HasNames(list)) {
                surplus_p = 0;
                return CPXERR_NO_NAMES;
            }
            int need = 0;
            for (int i = begin; i <= end; i++)
                need += 2 * ((NameOf(list[i]) ?? "").Length + 1);
            surplus_p = storespace - need;
            if (surplus_p < 0)
                return CPXERR_NEGATIVE_SURPLUS;
            int off = 0;
            for (int i = begin; i <= end; i++) {
                if (name != null)
                    name[i - begin] = store + off;
                off = PutString16(NameOf(list[i]), store, off);
            }
            return 0;
        }

        private static unsafe int PutString16(string s, byte* store, int off)
        {
            foreach (char ch in s ?? "") {
                store[off++] = (byte)ch;
                store[off++] = (byte)(ch >> 8);
            }
            store[off++] = 0;
            store[off++] = 0;
            return off;
        }

        // One name into a byte buffer; no name at all answers CPXERR_NO_NAMES.
        internal static unsafe int GetName(string s, bool any, byte[] buf, int bufspace, ref int surplus_p)
        {
            fixed (byte* b = buf) {
                return GetName(s, any, b, bufspace, ref surplus_p);
            }
        }

        // One name into a buffer; a missing name answers CPXERR_NO_NAMES when
        // no object of its kind has one, CPXERR_NAME_NOT_FOUND otherwise.
        internal static unsafe int GetName(string s, bool any, byte* buf, int bufspace, ref int surplus_p)
        {
            surplus_p = 0;
            if (s == null)
                return any ? CPXERR_NAME_NOT_FOUND : CPXERR_NO_NAMES;
            surplus_p = bufspace - 2 * (s.Length + 1);
            if (surplus_p < 0)
                return CPXERR_NEGATIVE_SURPLUS;
            PutString16(s, buf, 0);
            return 0;
        }
    }
}
