// Stands in for the native SELVATO callable library: basic presolve and
// pivoting. Basic presolve tightens the bounds of the columns by the activity
// ranges of the rows (rounded for integer columns), pass after pass while a
// bound moves, and marks redundant (-1) each row whose activity range lies
// within its sides; the problem is not changed. Pivoting works on the basis
// (Basis.cs) with the basis matrix of the columns and the row slacks (one
// column of the identity each): a slack pivoted in replaces the basic
// variable with the largest entry in its column of B^-1 [A I]; a column pivoted
// out is replaced by the nonbasic variable with the largest entry in its row.
// The basis a deletion in FixBasis mode asks for (CPXEcangetbase) is kept
// through that deletion, rows and columns deleted dropping out of it.
using System;
using System.Collections;

namespace ILOG.SELVATO
{
    public partial class SelvatoStubs
    {
        // The smallest and largest activity of row r within lb..ub, without column skip.
        private static void ActivityRange(SelvatoRow r, double[] lb, double[] ub, SelvatoColumn skip, out double min, out double max)
        {
            min = max = 0.0;
            foreach (DictionaryEntry e in r.Coefs) {
                SelvatoColumn c = (SelvatoColumn)e.Key;
                double a = (double)e.Value;
                if (c == skip || a == 0.0)
                    continue;
                min += a > 0 ? a * lb[c.Index] : a * ub[c.Index];
                max += a > 0 ? a * ub[c.Index] : a * lb[c.Index];
            }
        }

        internal static int CPXbasicpresolve(IntPtr env, IntPtr lp, double[] redlb, double[] redub, int[] rstat)
        {
            SelvatoProblem p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            int n = p.Cols.Count;
            double[] lb = new double[n], ub = new double[n];
            foreach (SelvatoColumn c in p.Cols) {
                lb[c.Index] = c.Type == CPX_BINARY ? Math.Max(c.Lb, 0.0) : Bound(c.Lb);
                ub[c.Index] = c.Type == CPX_BINARY ? Math.Min(c.Ub, 1.0) : Bound(c.Ub);
            }
            bool moved = true;
            for (int pass = 0; moved && pass < 20; pass++) {
                moved = false;
                foreach (SelvatoRow r in p.Rows) {
                    double rlo, rhi;
                    SenseBounds(r.Sense, r.Rhs, r.RngVal, out rlo, out rhi);
                    foreach (DictionaryEntry e in r.Coefs) {
                        SelvatoColumn c = (SelvatoColumn)e.Key;
                        double a = (double)e.Value, min, max;
                        if (a == 0.0)
                            continue;
                        ActivityRange(r, lb, ub, c, out min, out max);
                        double hi = (rhi - min) / a, lo = (rlo - max) / a;
                        if (a < 0) {
                            double t = hi; hi = lo; lo = t;
                        }
                        if (c.Type != CPX_CONTINUOUS) {
                            hi = Math.Floor(hi + 1e-6);
                            lo = Math.Ceiling(lo - 1e-6);
                        }
                        if (hi < ub[c.Index] - 1e-6 * Math.Max(1.0, Math.Abs(hi))) {
                            ub[c.Index] = hi;
                            moved = true;
                        }
                        if (lo > lb[c.Index] + 1e-6 * Math.Max(1.0, Math.Abs(lo))) {
                            lb[c.Index] = lo;
                            moved = true;
                        }
                    }
                }
            }
            for (int j = 0; j < n; j++)
                if (lb[j] > ub[j] + 1e-6)
                    return CPXERR_PRESLV_INForUNBD;
            for (int i = 0; rstat != null && i < p.Rows.Count; i++) {
                double rlo, rhi, min, max;
                SenseBounds(p.Row(i).Sense, p.Row(i).Rhs, p.Row(i).RngVal, out rlo, out rhi);
                ActivityRange(p.Row(i), lb, ub, null, out min, out max);
                rstat[i] = min >= rlo - 1e-9 && max <= rhi + 1e-9 ? -1 : 0;
            }
            for (int j = 0; j < n; j++) {
                if (redlb != null) redlb[j] = Math.Max(lb[j], -CPX_INFBOUND);
                if (redub != null) redub[j] = Math.Min(ub[j], CPX_INFBOUND);
            }
            return 0;
        }

        // ---- pivoting

        private static int[] Kept(int[] stat, int[] delstat)
        {
            if (stat == null || delstat == null || stat.Length != delstat.Length)
                return delstat == null ? stat : null;
            ArrayList kept = new ArrayList();
            for (int k = 0; k < stat.Length; k++)
                if (delstat[k] >= 0) kept.Add(stat[k]);
            return (int[])kept.ToArray(typeof(int));
        }

        // After a deletion (delstat: -1 deleted), the basis keeps the statuses
        // of what is left while they still form a basis.
        internal static void KeepBasis(SelvatoProblem p, int[] coldelstat, int[] rowdelstat)
        {
            int[] c = Kept(p.CStat, coldelstat), r = Kept(p.RStat, rowdelstat);
            int basic = 0;
            if (c != null && r != null && c.Length == p.Cols.Count && r.Length == p.Rows.Count) {
                foreach (int s in c) if (s == CPX_BASIC) basic++;
                foreach (int s in r) if (s == CPX_BASIC) basic++;
            }
            p.CStat = basic == p.Rows.Count && c != null ? c : null;
            p.RStat = p.CStat != null ? r : null;
        }

        // Whether the problem has a basis; it is kept through the changes that follow.
        internal static int CPXEcangetbase(IntPtr env, IntPtr lp)
        {
            int[] c, r;
            if (Prob(lp) == null || Basis(env, lp, out c, out r) != 0)
                return 0;
            Prob(lp).CStat = (int[])c.Clone();
            Prob(lp).RStat = (int[])r.Clone();
            return 1;
        }

        // Column k of [A I]: a column of the problem, or the slack of row k - n.
        private static double[] PivotColumn(SelvatoProblem p, int k)
        {
            double[] a = new double[p.Rows.Count];
            if (k >= p.Cols.Count)
                a[k - p.Cols.Count] = 1.0;
            else
                foreach (SelvatoRow r in p.Rows)
                    if (r.Coefs.ContainsKey(p.Cols[k]))
                        a[r.Index] = (double)r.Coefs[p.Cols[k]];
            return a;
        }

        // The basic variables (k of PivotColumn) in order, and the inverse of
        // the basis matrix (null: singular).
        private static int BasisMatrix(IntPtr env, IntPtr lp, out SelvatoProblem p, out ArrayList basic, out double[][] binv)
        {
            basic = null;
            binv = null;
            p = Prob(lp);
            int[] cstat, rstat;
            int status = Basis(env, lp, out cstat, out rstat);
            if (status != 0)
                return status;
            p.CStat = (int[])cstat.Clone();
            p.RStat = (int[])rstat.Clone();
            basic = new ArrayList();
            for (int j = 0; j < cstat.Length; j++)
                if (cstat[j] == CPX_BASIC) basic.Add(j);
            for (int i = 0; i < rstat.Length; i++)
                if (rstat[i] == CPX_BASIC) basic.Add(p.Cols.Count + i);
            if (basic.Count != p.Rows.Count)
                return CPXERR_NO_BASIS;
            double[][] b = new double[p.Rows.Count][];
            for (int i = 0; i < b.Length; i++)
                b[i] = new double[b.Length];
            for (int k = 0; k < basic.Count; k++) {
                double[] a = PivotColumn(p, (int)basic[k]);
                for (int i = 0; i < a.Length; i++)
                    b[i][k] = a[i];
            }
            binv = Inverse(b);
            return 0;
        }

        // Sets the status of variable k (of PivotColumn).
        private static void SetStat(SelvatoProblem p, int k, int stat)
        {
            if (k < p.Cols.Count) {
                SelvatoColumn c = p.Col(k);
                p.CStat[k] = stat != CPX_BASIC && Bound(c.Lb) == double.NegativeInfinity && Bound(c.Ub) != double.PositiveInfinity
                           ? CPX_AT_UPPER : stat;
            }
            else
                p.RStat[k - p.Cols.Count] = stat;
        }

        // One pivot: enter comes in, leave goes out at its lower bound.
        private static void Pivot(SelvatoProblem p, int enter, int leave)
        {
            SetStat(p, enter, CPX_BASIC);
            SetStat(p, leave, CPX_AT_LOWER);
        }

        internal static int CPXpivotin(IntPtr env, IntPtr lp, int[] rlist, int rlen)
        {
            if (Prob(lp) == null)
                return NoProblem(env);
            if (!InRange(Prob(lp).Rows, rlist, rlen))
                return CPXERR_INDEX_RANGE;
            for (int k = 0; k < rlen; k++) {
                SelvatoProblem p;
                ArrayList basic;
                double[][] binv;
                int status = BasisMatrix(env, lp, out p, out basic, out binv);
                if (status != 0)
                    return status;
                int enter = p.Cols.Count + rlist[k];
                if (basic.Contains(enter))
                    continue;
                if (binv == null)
                    return CPXERR_NO_BASIS;
                double[] a = PivotColumn(p, enter);
                int leave = 0;
                for (int r = 1; r < binv.Length; r++)
                    if (Math.Abs(Dot(binv[r], a)) > Math.Abs(Dot(binv[leave], a))) leave = r;
                Pivot(p, enter, (int)basic[leave]);
            }
            return 0;
        }

        internal static int CPXpivotout(IntPtr env, IntPtr lp, int[] clist, int clen)
        {
            if (Prob(lp) == null)
                return NoProblem(env);
            if (!InRange(Prob(lp).Cols, clist, clen))
                return CPXERR_INDEX_RANGE;
            for (int k = 0; k < clen; k++) {
                SelvatoProblem p;
                ArrayList basic;
                double[][] binv;
                int status = BasisMatrix(env, lp, out p, out basic, out binv);
                if (status != 0)
                    return status;
                int at = basic.IndexOf(clist[k]);
                if (at < 0)
                    continue;
                if (binv == null)
                    return CPXERR_NO_BASIS;
                double[] u = binv[at];                        // row at of B^-1
                int enter = -1;
                double best = 1e-9;
                for (int q = 0; q < p.Cols.Count + p.Rows.Count; q++) {
                    if (basic.Contains(q) || Array.IndexOf(clist, q, 0, clen) >= 0)
                        continue;
                    double v = Dot(u, PivotColumn(p, q));
                    if (Math.Abs(v) > best) {
                        best = Math.Abs(v);
                        enter = q;
                    }
                }
                if (enter < 0)
                    return CPXERR_NO_BASIS;
                Pivot(p, enter, clist[k]);
            }
            return 0;
        }
    }
}
