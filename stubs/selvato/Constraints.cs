// Stands in for the native SELVATO callable library: the quadratic objective,
// quadratic constraints, SOS, indicator and general constraints, the
// objectives of a multi-objective problem and the branching order, stored in
// the problem object as the entry points hand them over.
using System;
using System.Collections;

namespace ILOG.SELVATO
{
    public partial class SelvatoStubs
    {
        // ------------------------------------------------- quadratic objective

        // Replaces the Q matrix, given by columns.
        internal static int CPXcopyquad(IntPtr env, IntPtr lp, int[] qmatbeg, int[] qmatcnt, int[] qmatind,
                                        double[] qmatval)
        {
            DropSolution(lp);
            SelvatoProblem p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            p.Quad.Clear();
            for (int j = 0; j < p.Cols.Count; j++)
                for (int k = qmatbeg[j]; k < qmatbeg[j] + qmatcnt[j]; k++)
                    if (qmatval[k] != 0.0)
                        p.Quad[SelvatoProblem.QKey(p.Col(qmatind[k]), p.Col(j))] = qmatval[k];
            p.Promote(false, p.Quad.Count > 0, false);
            return 0;
        }

        // Sets Q(i,j) and Q(j,i).
        internal static int CPXchgqpcoef(IntPtr env, IntPtr lp, int i, int j, double newvalue)
        {
            DropSolution(lp);
            SelvatoProblem p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            if (i < 0 || j < 0 || i >= p.Cols.Count || j >= p.Cols.Count)
                return CPXERR_INDEX_RANGE;
            object[] keys = { SelvatoProblem.QKey(p.Col(i), p.Col(j)), SelvatoProblem.QKey(p.Col(j), p.Col(i)) };
            foreach (object key in keys) {
                if (newvalue == 0.0)
                    p.Quad.Remove(key);
                else
                    p.Quad[key] = newvalue;
            }
            p.Promote(false, p.Quad.Count > 0, false);
            return 0;
        }

        // The columns begin..end of Q, rows in index order.
        internal static int CPXgetquad(IntPtr env, IntPtr lp, int[] nzcnt_p, int[] qmatbeg, int[] qmatind,
                                       double[] qmatval, int qmatspace, int[] surplus_p, int begin, int end)
        {
            SelvatoProblem p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            if (!InRange(p.Cols, begin, end))
                return CPXERR_INDEX_RANGE;
            SortedList[] cols = new SortedList[end - begin + 1];
            for (int j = 0; j < cols.Length; j++)
                cols[j] = new SortedList();
            foreach (DictionaryEntry e in p.Quad) {
                DictionaryEntry k = (DictionaryEntry)e.Key;
                int j = ((SelvatoColumn)k.Value).Index;
                if (j >= begin && j <= end)
                    cols[j - begin].Add(((SelvatoColumn)k.Key).Index, e.Value);
            }
            ArrayList ind = new ArrayList();
            ArrayList val = new ArrayList();
            int[] beg = new int[cols.Length];
            for (int j = 0; j < cols.Length; j++) {
                beg[j] = ind.Count;
                ind.AddRange(cols[j].Keys);
                val.AddRange(cols[j].Values);
            }
            return PutMatrix(beg, ind, val, nzcnt_p, qmatbeg, qmatind, qmatval, qmatspace, surplus_p);
        }

        // ---------------------------------------------- quadratic constraints

        internal static int CPXaddqconstr(IntPtr env, IntPtr lp, int linnzcnt, int quadnzcnt, double rhs, int sense,
                                          int[] linind, double[] linval, int[] quadrow, int[] quadcol,
                                          double[] quadval, string lname)
        {
            DropSolution(lp);
            SelvatoProblem p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            if (!InRange(p.Cols, linind, linnzcnt) || !InRange(p.Cols, quadrow, quadnzcnt)
                || !InRange(p.Cols, quadcol, quadnzcnt))
                return CPXERR_INDEX_RANGE;
            SelvatoQConstr q = new SelvatoQConstr();
            q.Name = lname;
            q.Rhs = rhs;
            q.Sense = (byte)sense;
            q.Lin = new SelvatoLinear(p, 0, linnzcnt, linind, linval);
            for (int k = 0; k < quadnzcnt; k++) {
                q.QRows.Add(p.Cols[quadrow[k]]);
                q.QCols.Add(p.Cols[quadcol[k]]);
                q.QVals.Add(quadval[k]);
            }
            p.QConstrs.Add(q);
            p.Promote(false, false, true);
            return 0;
        }

        internal static int CPXdelqconstrs(IntPtr env, IntPtr lp, int begin, int end)
        {
            DropSolution(lp);
            return DelRange(env, lp, begin, end, delegate(SelvatoProblem p) { return p.QConstrs; });
        }

        internal static int CPXgetnumqconstrs(IntPtr env, IntPtr lp)
        {
            SelvatoProblem p = Prob(lp);
            return p == null ? 0 : p.QConstrs.Count;
        }

        internal static int CPXgetqconstr(IntPtr env, IntPtr lp, int[] linnzcnt_p, int[] quadnzcnt_p, double[] rhs_p,
                                          byte[] sense_p, int[] linind, double[] linval, int linspace,
                                          int[] linsurplus_p, int[] quadrow, int[] quadcol, double[] quadval,
                                          int quadspace, int[] quadsurplus_p, int which)
        {
            SelvatoProblem p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            if (which < 0 || which >= p.QConstrs.Count)
                return CPXERR_INDEX_RANGE;
            SelvatoQConstr q = (SelvatoQConstr)p.QConstrs[which];
            if (rhs_p != null) rhs_p[0] = q.Rhs;
            if (sense_p != null) sense_p[0] = q.Sense;
            if (linsurplus_p != null) linsurplus_p[0] = linspace - q.Lin.Cols.Count;
            if (quadsurplus_p != null) quadsurplus_p[0] = quadspace - q.QVals.Count;
            if (linspace < q.Lin.Cols.Count || quadspace < q.QVals.Count)
                return CPXERR_NEGATIVE_SURPLUS;
            if (linnzcnt_p != null) linnzcnt_p[0] = q.Lin.Cols.Count;
            if (quadnzcnt_p != null) quadnzcnt_p[0] = q.QVals.Count;
            PutLinear(q.Lin, linind, linval, 0);
            for (int k = 0; k < q.QVals.Count; k++) {
                if (quadrow != null) quadrow[k] = ((SelvatoColumn)q.QRows[k]).Index;
                if (quadcol != null) quadcol[k] = ((SelvatoColumn)q.QCols[k]).Index;
                if (quadval != null) quadval[k] = (double)q.QVals[k];
            }
            return 0;
        }

        internal static int CPXEchgqcname(IntPtr env, IntPtr lp, int cnt, int[] indices, string[] newname)
        {
            SelvatoProblem p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            if (!InRange(p.QConstrs, indices, cnt))
                return CPXERR_INDEX_RANGE;
            for (int k = 0; k < cnt; k++)
                ((SelvatoQConstr)p.QConstrs[indices[k]]).Name = newname[k];
            return 0;
        }

        internal static unsafe int CPXgetqconstrname_aux(IntPtr env, IntPtr lp, byte* buf_str, int bufspace,
                                                         ref int surplus_p, int which)
        {
            return GetNameOf(env, lp, buf_str, bufspace, ref surplus_p, which,
                             delegate(SelvatoProblem p) { return p.QConstrs; });
        }

        // ------------------------------------------------------------------ SOS

        internal static int CPXaddsos(IntPtr env, IntPtr lp, int numsos, int numsosnz, byte[] sostype, int[] sosbeg,
                                      int[] sosind, double[] soswt, string[] sosname)
        {
            DropSolution(lp);
            SelvatoProblem p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            if (!InRange(p.Cols, sosind, numsosnz))
                return CPXERR_INDEX_RANGE;
            for (int i = 0; i < numsos; i++) {
                int last = i + 1 < numsos ? sosbeg[i + 1] : numsosnz;
                SelvatoSos s = new SelvatoSos();
                s.Type = sostype[i];
                s.Name = sosname != null ? sosname[i] : null;
                s.Members = new SelvatoLinear(p, sosbeg[i], last - sosbeg[i], sosind, soswt);
                p.Soss.Add(s);
            }
            p.Promote(true, false, false);
            return 0;
        }

        internal static int CPXdelsetsos(IntPtr env, IntPtr lp, int[] delset)
        {
            DropSolution(lp);
            SelvatoProblem p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            DelSet(p.Soss, delset);
            return 0;
        }

        internal static int CPXgetnumsos(IntPtr env, IntPtr lp)
        {
            SelvatoProblem p = Prob(lp);
            return p == null ? 0 : p.Soss.Count;
        }

        internal static int CPXgetsos(IntPtr env, IntPtr lp, int[] numsosnz_p, byte[] sostype, int[] sosbeg,
                                      int[] sosind, double[] soswt, int sosspace, int[] surplus_p, int begin, int end)
        {
            SelvatoProblem p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            if (!InRange(p.Soss, begin, end))
                return CPXERR_INDEX_RANGE;
            int need = 0;
            for (int i = begin; i <= end; i++)
                need += ((SelvatoSos)p.Soss[i]).Members.Cols.Count;
            surplus_p[0] = sosspace - need;
            if (surplus_p[0] < 0)
                return CPXERR_NEGATIVE_SURPLUS;
            int n = 0;
            for (int i = begin; i <= end; i++) {
                SelvatoSos s = (SelvatoSos)p.Soss[i];
                if (sostype != null) sostype[i - begin] = s.Type;
                if (sosbeg != null) sosbeg[i - begin] = n;
                n = PutLinear(s.Members, sosind, soswt, n);
            }
            if (numsosnz_p != null) numsosnz_p[0] = n;
            return 0;
        }

        internal static int CPXEchgsosname(IntPtr env, IntPtr lp, int cnt, int[] indices, string[] newname)
        {
            SelvatoProblem p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            if (!InRange(p.Soss, indices, cnt))
                return CPXERR_INDEX_RANGE;
            for (int k = 0; k < cnt; k++)
                ((SelvatoSos)p.Soss[indices[k]]).Name = newname[k];
            return 0;
        }

        internal static unsafe int CPXgetsosname_aux(IntPtr env, IntPtr lp, byte** name, byte* namestore,
                                                     int storespace, ref int surplus_p, int begin, int end)
        {
            SelvatoProblem p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            return GetNames(p.Soss, begin, end, name, namestore, storespace, ref surplus_p);
        }

        // ----------------------------------------------- indicator constraints

        internal static int CPXaddindconstraints(IntPtr env, IntPtr lp, int indcnt, int[] type, int[] indvar,
                                                 int[] complemented, int nzcnt, double[] rhs, byte[] sense,
                                                 int[] linbeg, int[] linind, double[] linval, string[] indname)
        {
            DropSolution(lp);
            SelvatoProblem p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            if (!InRange(p.Cols, linind, nzcnt))
                return CPXERR_INDEX_RANGE;
            for (int i = 0; i < indcnt; i++) {
                if (indvar[i] >= p.Cols.Count)
                    return CPXERR_INDEX_RANGE;
                SelvatoIndicator ic = new SelvatoIndicator();
                ic.Type = type != null ? type[i] : CPX_INDICATOR_IF;
                ic.IndVar = indvar[i] >= 0 ? p.Col(indvar[i]) : null;
                ic.Complemented = complemented[i];
                ic.Rhs = rhs[i];
                ic.Sense = sense[i];
                ic.Name = indname != null ? indname[i] : null;
                int last = i + 1 < indcnt ? linbeg[i + 1] : nzcnt;
                ic.Lin = new SelvatoLinear(p, linbeg[i], last - linbeg[i], linind, linval);
                p.Indicators.Add(ic);
            }
            p.Promote(true, false, false);
            return 0;
        }

        internal static int CPXdelindconstrs(IntPtr env, IntPtr lp, int begin, int end)
        {
            DropSolution(lp);
            return DelRange(env, lp, begin, end, delegate(SelvatoProblem p) { return p.Indicators; });
        }

        internal static int CPXgetnumindconstrs(IntPtr env, IntPtr lp)
        {
            SelvatoProblem p = Prob(lp);
            return p == null ? 0 : p.Indicators.Count;
        }

        internal static int CPXgetindconstraints(IntPtr env, IntPtr lp, int[] type, int[] indvar, int[] complemented,
                                                 int[] nzcnt_p, double[] rhs, byte[] sense, int[] linbeg,
                                                 int[] linind, double[] linval, int linspace, int[] surplus_p,
                                                 int begin, int end)
        {
            SelvatoProblem p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            if (!InRange(p.Indicators, begin, end))
                return CPXERR_INDEX_RANGE;
            int need = 0;
            for (int i = begin; i <= end; i++) {
                SelvatoIndicator ic = (SelvatoIndicator)p.Indicators[i];
                int k = i - begin;
                if (type != null) type[k] = ic.Type;
                if (indvar != null) indvar[k] = ic.IndVar != null ? ic.IndVar.Index : -1;
                if (complemented != null) complemented[k] = ic.Complemented;
                if (rhs != null) rhs[k] = ic.Rhs;
                if (sense != null) sense[k] = ic.Sense;
                need += ic.Lin.Cols.Count;
            }
            surplus_p[0] = linspace - need;
            if (surplus_p[0] < 0)
                return CPXERR_NEGATIVE_SURPLUS;
            int n = 0;
            for (int i = begin; i <= end; i++) {
                if (linbeg != null && i - begin < linbeg.Length) linbeg[i - begin] = n;
                n = PutLinear(((SelvatoIndicator)p.Indicators[i]).Lin, linind, linval, n);
            }
            if (nzcnt_p != null) nzcnt_p[0] = n;
            return 0;
        }

        internal static unsafe int CPXgetindconstrname_aux(IntPtr env, IntPtr lp, byte* buf_str, int bufspace,
                                                           ref int surplus_p, int which)
        {
            return GetNameOf(env, lp, buf_str, bufspace, ref surplus_p, which,
                             delegate(SelvatoProblem p) { return p.Indicators; });
        }

        // ----------------------------------------------- general constraints

        // The general constraints of one type: 3 rows, 4 quadratic constraints,
        // 5 SOS, 6 indicators, 7 abs and piecewise linear, 8 min, 9 max.
        private static IList GConstrs(SelvatoProblem p, int type)
        {
            switch (type) {
            case 3: return p.Rows;
            case 4: return p.QConstrs;
            case 5: return p.Soss;
            case 6: return p.Indicators;
            }
            ArrayList l = new ArrayList();
            foreach (SelvatoGConstr g in p.GConstrs)
                if (g.GcType == type)
                    l.Add(g);
            return l;
        }

        private static IList Pwls(SelvatoProblem p)
        {
            ArrayList l = new ArrayList();
            foreach (SelvatoGConstr g in p.GConstrs)
                if (g.IsPwl)
                    l.Add(g);
            return l;
        }

        internal static int CPXEgetnumgconstrs(IntPtr env, IntPtr lp, int type)
        {
            SelvatoProblem p = Prob(lp);
            return p == null ? 0 : GConstrs(p, type).Count;
        }

        internal static int CPXEdelgconstrs(IntPtr env, IntPtr lp, int type, int begin, int end)
        {
            DropSolution(lp);
            SelvatoProblem p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            IList l = GConstrs(p, type);
            if (!InRange(l, begin, end) || type < 4)
                return CPXERR_INDEX_RANGE;
            ArrayList del = new ArrayList();
            for (int i = begin; i <= end; i++)
                del.Add(l[i]);
            foreach (object o in del) {
                p.GConstrs.Remove(o);
                p.QConstrs.Remove(o);
                p.Soss.Remove(o);
                p.Indicators.Remove(o);
            }
            return 0;
        }

        private static int AddGConstr(IntPtr env, IntPtr lp, int gctype, int resind, int xind, string name,
                                      out SelvatoGConstr g)
        {
            g = null;
            SelvatoProblem p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            if (resind < 0 || resind >= p.Cols.Count || xind >= p.Cols.Count)
                return CPXERR_INDEX_RANGE;
            g = new SelvatoGConstr();
            g.GcType = gctype;
            g.Name = name;
            g.Result = p.Col(resind);
            g.X = xind >= 0 ? p.Col(xind) : null;
            p.GConstrs.Add(g);
            p.Promote(true, false, false);
            return 0;
        }

        internal static int CPXEaddabs(IntPtr env, IntPtr lp, int resind, int xind, string name)
        {
            DropSolution(lp);
            SelvatoGConstr g;
            return AddGConstr(env, lp, SelvatoGConstr.Abs, resind, xind, name, out g);
        }

        private static int AddMinMax(IntPtr env, IntPtr lp, int gctype, int resind, double cst, int nexprs, int nnz,
                                     int[] lbeg, int[] lind, double[] lval, string name)
        {
            SelvatoProblem p = Prob(lp);
            if (p != null && !InRange(p.Cols, lind, nnz))
                return CPXERR_INDEX_RANGE;
            SelvatoGConstr g;
            int status = AddGConstr(env, lp, gctype, resind, -1, name, out g);
            if (status != 0)
                return status;
            g.Const = cst;
            for (int k = 0; k < nexprs; k++) {
                int last = k + 1 < nexprs ? lbeg[k + 1] : nnz;
                g.Exprs.Add(new SelvatoLinear(p, lbeg[k], last - lbeg[k], lind, lval));
            }
            return 0;
        }

        internal static int CPXEaddminexpr(IntPtr env, IntPtr lp, int resind, double cst, int nexprs, int nnz,
                                           int[] lbeg, int[] lind, double[] lval, string name)
        {
            DropSolution(lp);
            return AddMinMax(env, lp, SelvatoGConstr.Min, resind, cst, nexprs, nnz, lbeg, lind, lval, name);
        }

        internal static int CPXEaddmaxexpr(IntPtr env, IntPtr lp, int resind, double cst, int nexprs, int nnz,
                                           int[] lbeg, int[] lind, double[] lval, string name)
        {
            DropSolution(lp);
            return AddMinMax(env, lp, SelvatoGConstr.Max, resind, cst, nexprs, nnz, lbeg, lind, lval, name);
        }

        // Result = f(X), f through (a, fa) with slope slopes[k] before points[k]
        // and slopes[npoints] after the last point.
        internal static int CPXEaddpwl(IntPtr env, IntPtr lp, int resind, int npoints, double[] points, int nslopes,
                                       double[] slopes, double a, double fa, int xind, string name)
        {
            DropSolution(lp);
            if (nslopes != npoints + 1)
                return CPXERR_BAD_ARGUMENT;
            SelvatoGConstr g;
            int status = AddGConstr(env, lp, SelvatoGConstr.Pwl, resind, xind, name, out g);
            if (status != 0)
                return status;
            g.IsPwl = true;
            g.Points = (double[])points.Clone();
            g.Slopes = (double[])slopes.Clone();
            g.A = a;
            g.Fa = fa;
            return 0;
        }

        internal static int CPXgetnumpwl(IntPtr env, IntPtr lp)
        {
            SelvatoProblem p = Prob(lp);
            return p == null ? 0 : Pwls(p).Count;
        }

        // The breakpoint form: the values of f at the points, the slopes before
        // and after them. Equal points make a step of the slope between them.
        internal static int CPXgetpwl(IntPtr env, IntPtr lp, int pwlindex, int[] vary_p, int[] varx_p,
                                      double[] preslope_p, double[] postslope_p, int[] nbreaks_p, double[] breakx,
                                      double[] breaky, int breakspace, int[] surplus_p)
        {
            SelvatoProblem p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            IList l = Pwls(p);
            if (pwlindex < 0 || pwlindex >= l.Count)
                return CPXERR_INDEX_RANGE;
            SelvatoGConstr g = (SelvatoGConstr)l[pwlindex];
            int n = g.Points.Length;
            vary_p[0] = g.Result.Index;
            varx_p[0] = g.X.Index;
            preslope_p[0] = g.Slopes[0];
            postslope_p[0] = g.Slopes[n];
            nbreaks_p[0] = n;
            surplus_p[0] = breakspace - n;
            if (surplus_p[0] < 0)
                return CPXERR_NEGATIVE_SURPLUS;
            Array.Copy(PwlValues(g), breaky, n);
            Array.Copy(g.Points, breakx, n);
            return 0;
        }

        // The values of f at the points.
        internal static double[] PwlValues(SelvatoGConstr g)
        {
            int n = g.Points.Length;
            double[] breaky = new double[n];
            int s = 0;                             // the segment of a
            while (s < n && g.Points[s] <= g.A)
                s++;
            for (int k = s; k < n; k++)
                breaky[k] = k == s ? g.Fa + g.Slopes[s] * (g.Points[s] - g.A)
                          : breaky[k - 1] + Step(g, k, k - 1);
            for (int k = s - 1; k >= 0; k--)
                breaky[k] = k == s - 1 ? g.Fa - g.Slopes[s] * (g.A - g.Points[k])
                          : breaky[k + 1] - Step(g, k + 1, k);
            return breaky;
        }

        // The change of f from point k-1 to point k.
        private static double Step(SelvatoGConstr g, int k, int km1)
        {
            double dx = g.Points[k] - g.Points[km1];
            return dx == 0.0 ? g.Slopes[k] : g.Slopes[k] * dx;
        }

        internal static int CPXdelsetpwl(IntPtr env, IntPtr lp, int[] delset)
        {
            DropSolution(lp);
            SelvatoProblem p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            IList l = Pwls(p);
            for (int i = 0; i < l.Count; i++)
                if (delset[i] != 0)
                    p.GConstrs.Remove(l[i]);
            return 0;
        }

        internal static unsafe int CPXgetpwlname_aux(IntPtr env, IntPtr lp, byte* buf_str, int bufspace,
                                                     ref int surplus_p, int which)
        {
            return GetNameOf(env, lp, buf_str, bufspace, ref surplus_p, which,
                             delegate(SelvatoProblem p) { return Pwls(p); });
        }

        // ---------------------------------------------------- multi-objective

        internal static int CPXsetnumobjs(IntPtr env, IntPtr lp, int n)
        {
            DropSolution(lp);
            SelvatoProblem p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            if (n < 1)
                return CPXERR_BAD_ARGUMENT;
            while (p.Objectives.Count > n)
                p.Objectives.RemoveAt(p.Objectives.Count - 1);
            while (p.Objectives.Count < n)
                p.Objectives.Add(new SelvatoObjective());
            return 0;
        }

        internal static int CPXgetnumobjs(IntPtr env, IntPtr lp)
        {
            SelvatoProblem p = Prob(lp);
            return p == null ? 0 : p.Objectives.Count;
        }

        internal static int CPXEismultiobj(IntPtr env, IntPtr lp)
        {
            SelvatoProblem p = Prob(lp);
            return p != null && p.Objectives.Count > 1 ? 1 : 0;
        }

        internal static int CPXmultiobjsetobj(IntPtr env, IntPtr lp, int objind, int objnz, int[] objind_a,
                                              double[] objval, double offset, double weight, int objpriority,
                                              double abstol, double reltol, string objname)
        {
            DropSolution(lp);
            SelvatoProblem p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            if (objind < 0 || objind >= p.Objectives.Count)
                return CPXERR_INDEX_RANGE;
            if (!InRange(p.Cols, objind_a, objnz))
                return CPXERR_INDEX_RANGE;
            SelvatoObjective o = (SelvatoObjective)p.Objectives[objind];
            for (int k = 0; k < objnz; k++) {
                if (objind == 0)
                    p.Col(objind_a[k]).Obj = objval[k];
                else
                    o.Coefs[p.Cols[objind_a[k]]] = objval[k];
            }
            if (objind == 0)
                p.ObjOffset = offset;
            else
                o.Offset = offset;
            o.Weight = weight;
            o.Priority = objpriority;
            o.AbsTol = abstol;
            o.RelTol = reltol;
            o.Name = objname;
            return 0;
        }

        internal static int CPXmultiobjgetobj(IntPtr env, IntPtr lp, int objind, double[] coeffs, int begin, int end,
                                              double[] offset_p, double[] weight_p, int[] priority_p,
                                              double[] abstol_p, double[] reltol_p)
        {
            SelvatoProblem p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            if (objind < 0 || objind >= p.Objectives.Count || !InRange(p.Cols, begin, end))
                return CPXERR_INDEX_RANGE;
            SelvatoObjective o = (SelvatoObjective)p.Objectives[objind];
            for (int j = begin; coeffs != null && j <= end; j++) {
                object v = o.Coefs[p.Cols[j]];
                coeffs[j - begin] = objind == 0 ? p.Col(j).Obj : v == null ? 0.0 : (double)v;
            }
            if (offset_p != null) offset_p[0] = objind == 0 ? p.ObjOffset : o.Offset;
            if (weight_p != null) weight_p[0] = o.Weight;
            if (priority_p != null) priority_p[0] = o.Priority;
            if (abstol_p != null) abstol_p[0] = o.AbsTol;
            if (reltol_p != null) reltol_p[0] = o.RelTol;
            return 0;
        }

        // ------------------------------------------------------ branching order

        internal static int CPXcopyorder(IntPtr env, IntPtr lp, int cnt, int[] indices, int[] priority, int[] direction)
        {
            SelvatoProblem p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            if (!InRange(p.Cols, indices, cnt))
                return CPXERR_INDEX_RANGE;
            foreach (SelvatoColumn c in p.Cols)
                c.InOrder = false;
            for (int k = 0; k < cnt; k++) {
                SelvatoColumn c = p.Col(indices[k]);
                c.InOrder = true;
                c.Priority = priority != null ? priority[k] : 0;
                c.Direction = direction != null ? direction[k] : 0;
            }
            return 0;
        }

        internal static int CPXgetorder(IntPtr env, IntPtr lp, int[] cnt_p, int[] indices, int[] priority,
                                        int[] direction, int ordspace, int[] surplus_p)
        {
            SelvatoProblem p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            int n = 0;
            foreach (SelvatoColumn c in p.Cols)
                if (c.InOrder)
                    n++;
            if (n == 0)
                return CPXERR_NO_ORDER;
            surplus_p[0] = ordspace - n;
            if (surplus_p[0] < 0)
                return CPXERR_NEGATIVE_SURPLUS;
            int k = 0;
            foreach (SelvatoColumn c in p.Cols) {
                if (!c.InOrder)
                    continue;
                if (indices != null) indices[k] = c.Index;
                if (priority != null) priority[k] = c.Priority;
                if (direction != null) direction[k] = c.Direction;
                k++;
            }
            cnt_p[0] = n;
            return 0;
        }

        // --------------------------------------------------------------- helpers

        private delegate IList ListOf(SelvatoProblem p);

        private static int DelRange(IntPtr env, IntPtr lp, int begin, int end, ListOf list)
        {
            SelvatoProblem p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            IList l = list(p);
            if (!InRange(l, begin, end))
                return CPXERR_INDEX_RANGE;
            for (int i = end; i >= begin; i--)
                l.RemoveAt(i);
            return 0;
        }

        // Deletes the marked objects; delset then holds the new indices (-1 deleted).
        private static void DelSet(IList l, int[] delset)
        {
            for (int i = l.Count - 1; i >= 0; i--)
                if (delset[i] != 0)
                    l.RemoveAt(i);
            for (int i = 0, k = 0; i < delset.Length; i++)
                delset[i] = delset[i] != 0 ? -1 : k++;
        }

        private static unsafe int GetNameOf(IntPtr env, IntPtr lp, byte* buf, int bufspace, ref int surplus_p,
                                            int which, ListOf list)
        {
            SelvatoProblem p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            IList l = list(p);
            if (which < 0 || which >= l.Count)
                return CPXERR_INDEX_RANGE;
            return GetName(NameOf(l[which]), HasNames(l), buf, bufspace, ref surplus_p);
        }

        // Column indices and values of a linear part from position n on.
        private static int PutLinear(SelvatoLinear l, int[] ind, double[] val, int n)
        {
            for (int k = 0; k < l.Cols.Count; k++, n++) {
                if (ind != null) ind[n] = ((SelvatoColumn)l.Cols[k]).Index;
                if (val != null) val[n] = (double)l.Vals[k];
            }
            return n;
        }
    }
}
