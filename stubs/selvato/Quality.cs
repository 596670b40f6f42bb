// Stands in for the native SELVATO callable library: infeasibilities, slacks
// and solution qualities, computed from the stored problem and a point (the
// stored solution, or the point handed over). Qualities the package gives no
// data for (condition numbers, complementary slackness) are not provided.
using System;
using System.Collections;

namespace ILOG.SELVATO
{
    public partial class SelvatoStubs
    {
        internal const int CPX_PARAM_EPRHS = 1016;
        internal const int CPX_PARAM_EPINT = 2010;

        // By how much v lies outside lb..ub: above positive, below negative.
        private static double Outside(double v, double lb, double ub)
        {
            return v > ub ? v - ub : v < lb ? v - lb : 0.0;
        }

        private static double Activity(SelvatoLinear l, double[] x)
        {
            double a = 0.0;
            for (int k = 0; k < l.Cols.Count; k++)
                a += (double)l.Vals[k] * x[((SelvatoColumn)l.Cols[k]).Index];
            return a;
        }

        // A semi-continuous column may also take 0: the nearer of the two counts.
        private static double ColInfeas(SelvatoColumn c, double v)
        {
            double o = Outside(v, c.Type == CPX_BINARY ? Math.Max(c.Lb, 0.0) : Bound(c.Lb),
                               c.Type == CPX_BINARY ? Math.Min(c.Ub, 1.0) : Bound(c.Ub));
            return (c.Type == CPX_SEMICONT || c.Type == CPX_SEMIINT) && Math.Abs(v) < Math.Abs(o) ? v : o;
        }

        private static double RowInfeas(SelvatoRow r, double[] x)
        {
            double lb, ub;
            SenseBounds(r.Sense, r.Rhs, r.RngVal, out lb, out ub);
            return Outside(Activity(r, x), lb, ub);
        }

        private static double QcActivity(SelvatoQConstr q, double[] x)
        {
            double a = Activity(q.Lin, x);
            for (int k = 0; k < q.QVals.Count; k++)
                a += (double)q.QVals[k] * x[((SelvatoColumn)q.QRows[k]).Index] * x[((SelvatoColumn)q.QCols[k]).Index];
            return a;
        }

        private static double QcInfeas(SelvatoQConstr q, double[] x)
        {
            double lb, ub;
            SenseBounds(q.Sense, q.Rhs, 0.0, out lb, out ub);
            return Outside(QcActivity(q, x), lb, ub);
        }

        // The violation of the constraint of an indicator whose variable takes the active value.
        private static double IndInfeas(SelvatoIndicator ic, double[] x)
        {
            double lb, ub;
            SenseBounds(ic.Sense, ic.Rhs, 0.0, out lb, out ub);
            bool on = Math.Abs(x[ic.IndVar.Index] - (ic.Complemented == 0 ? 1.0 : 0.0)) < 0.5;
            return on ? Outside(Activity(ic.Lin, x), lb, ub) : 0.0;
        }

        // Beyond the one (SOS1) or two adjacent (SOS2) members allowed: the sum of the others.
        private static double SosInfeas(SelvatoSos s, double[] x)
        {
            int n = s.Members.Cols.Count;
            double sum = 0.0, keep = 0.0;
            for (int k = 0; k < n; k++) {
                double v = Math.Abs(x[((SelvatoColumn)s.Members.Cols[k]).Index]);
                double w = s.Type == (byte)'2' && k + 1 < n ? v + Math.Abs(x[((SelvatoColumn)s.Members.Cols[k + 1]).Index]) : v;
                sum += v;
                keep = Math.Max(keep, w);
            }
            return sum - keep;
        }

        private static double GcInfeas(SelvatoGConstr g, double[] x)
        {
            double f = g.Const;
            if (g.GcType == SelvatoGConstr.Abs)
                f = Math.Abs(x[g.X.Index]);
            else
                foreach (SelvatoLinear l in g.Exprs)
                    f = g.GcType == SelvatoGConstr.Min ? Math.Min(f, Activity(l, x)) : Math.Max(f, Activity(l, x));
            return g.IsPwl ? PwlInfeas(g, x) : x[g.Result.Index] - f;
        }

        // The distance of the result of a piecewise linear function from f(x):
        // the first and last slopes past the ends, any value of a step at its point.
        private static double PwlInfeas(SelvatoGConstr g, double[] x)
        {
            double[] px = g.Points, py = PwlValues(g);          // Constraints.cs
            int n = px.Length;
            double v = x[g.X.Index], lo = double.PositiveInfinity, hi = double.NegativeInfinity;
            if (v < px[0]) lo = hi = py[0] - g.Slopes[0] * (px[0] - v);
            else if (v > px[n - 1]) lo = hi = py[n - 1] + g.Slopes[n] * (v - px[n - 1]);
            else
                for (int k = 0; k < n; k++)
                    if (v == px[k] || k + 1 < n && v > px[k] && v < px[k + 1]) {
                        double f = v == px[k] ? py[k] : py[k] + (py[k + 1] - py[k]) * (v - px[k]) / (px[k + 1] - px[k]);
                        lo = Math.Min(lo, f);
                        hi = Math.Max(hi, f);
                    }
            return Outside(x[g.Result.Index], lo, hi);
        }

        // Whether x satisfies the model and its lazy constraints within the tolerances.
        internal static bool Feasible(IntPtr env, SelvatoProblem p, double[] x)
        {
            double tol = DblParam(env, CPX_PARAM_EPRHS);
            if (Measure(p, x, 1, null) > tol || Measure(p, x, 45, null) > tol || Measure(p, x, 49, null) > tol
                || Measure(p, x, 9, null) > DblParam(env, CPX_PARAM_EPINT))
                return false;
            foreach (SelvatoSos s in p.Soss)
                if (SosInfeas(s, x) > tol) return false;
            foreach (SelvatoGConstr g in p.GConstrs)
                if (Math.Abs(GcInfeas(g, x)) > tol) return false;
            foreach (SelvatoCut c in p.LazyCons) {
                double lb, ub;
                SenseBounds(c.Sense, c.Rhs, 0.0, out lb, out ub);
                if (Math.Abs(Outside(Activity(c.Lin, x), lb, ub)) > tol) return false;
            }
            return true;
        }

        private static bool DualQuality(int which)
        {
            return which >= 5 && which <= 8 || which >= 15 && which <= 18 || which >= 25 && which <= 38
                   && which != 27 && which != 28 && which != 31 && which != 32 && which != 35 && which != 36;
        }

        private static readonly int[] _maxQualities = { 1, 2, 5, 6, 9, 11, 12, 15, 16, 23, 24, 25, 26, 27, 28, 29, 30,
                                                        43, 45, 47, 49, 58 };

        // A quality of the point x (and of the duals of the stored solution):
        // the largest value (its index in index[0]: a column j, or -i-1 for a
        // row; the index of a quadratic constraint or indicator) or the sum,
        // as the code asks; NaN for a quality the stand-in does not provide.
        internal static double Measure(SelvatoProblem p, double[] x, int which, int[] index)
        {
            SelvatoSolution s = p.Soln;
            double[] pi = s != null ? s.Pi : null, dj = s != null ? s.Dj : null;
            if (which < 1 || which > 59 || which >= 19 && which <= 22 || which >= 39 && which <= 40
                || which >= 51 && which <= 57 || DualQuality(which) && pi == null)
                return double.NaN;
            ArrayList vals = new ArrayList(), ids = new ArrayList();
            int sense = p.ObjSense;
            for (int j = 0; j < p.Cols.Count; j++) {
                SelvatoColumn c = p.Col(j);
                double v = double.NaN;
                if (which <= 4) v = ColInfeas(c, x[j]);
                else if (which <= 8)
                    v = Math.Abs(x[j] - Bound(c.Lb)) < 1e-9 ? Math.Max(0.0, -sense * dj[j])
                      : Math.Abs(x[j] - Bound(c.Ub)) < 1e-9 ? Math.Max(0.0, sense * dj[j]) : Math.Abs(dj[j]);
                else if (which == 9 || which == 10) v = c.Type != CPX_CONTINUOUS ? Math.Abs(x[j] - Math.Round(x[j])) : 0.0;
                else if (which >= 15 && which <= 18) {
                    v = c.Obj - dj[j];
                    foreach (SelvatoRow r in p.Rows) {
                        object a = r.Coefs[c];
                        if (a != null) v -= (double)a * pi[r.Index];
                    }
                }
                else if (which == 23 || which == 24 || which == 31 || which == 32) v = x[j];
                else if (which == 29 || which == 30 || which == 37 || which == 38) v = dj[j];
                if (!double.IsNaN(v)) { vals.Add(v); ids.Add(j); }
            }
            for (int i = 0; i < p.Rows.Count; i++) {
                SelvatoRow r = p.Row(i);
                double v = double.NaN;
                if (which <= 4) v = RowInfeas(r, x);
                else if (which <= 8)
                    v = r.Sense == (byte)'L' ? Math.Max(0.0, sense * pi[i]) : r.Sense == (byte)'G' ? Math.Max(0.0, -sense * pi[i]) : 0.0;
                else if (which >= 11 && which <= 14) v = 0.0;         // slacks are taken from the activity
                else if (which == 25 || which == 26 || which == 33 || which == 34) v = pi[i];
                else if (which == 27 || which == 28 || which == 35 || which == 36) v = Slack(r, Activity(r, x));
                if (!double.IsNaN(v)) { vals.Add(v); ids.Add(which == 27 || which == 28 ? i : -i - 1); }
            }
            for (int q = 0; q < p.QConstrs.Count; q++) {
                SelvatoQConstr qc = (SelvatoQConstr)p.QConstrs[q];
                if (which == 43 || which == 44) { vals.Add(0.0); ids.Add(q); }
                if (which == 45 || which == 46) { vals.Add(QcInfeas(qc, x)); ids.Add(q); }
                if (which == 47 || which == 48) { vals.Add(qc.Rhs - QcActivity(qc, x)); ids.Add(q); }
            }
            for (int k = 0; (which == 49 || which == 50) && k < p.Indicators.Count; k++) {
                vals.Add(IndInfeas((SelvatoIndicator)p.Indicators[k], x));
                ids.Add(k);
            }
            if (which == 41 || which == 42)
                return s != null && s.X != null ? s.Obj : double.NaN;
            bool max = Array.IndexOf(_maxQualities, which) >= 0;
            double result = 0.0;
            if (index != null) index[0] = -1;
            for (int k = 0; k < vals.Count; k++) {
                double v = Math.Abs((double)vals[k]);
                if (!max)
                    result += v;
                else if (v > result || index != null && index[0] == -1 && k == 0) {
                    result = v;
                    if (index != null) index[0] = (int)ids[k];
                }
            }
            return result;
        }

        private static int SolutionQuality(IntPtr env, IntPtr lp, int soln, int which, out double value, int[] index)
        {
            SelvatoProblem p;
            double[] x;
            value = 0.0;
            int status = PoolPoint(env, lp, soln, out p, out x);
            if (status != 0)
                return status;
            value = Measure(p, x, which, index);
            if (double.IsNaN(value) && DualQuality(which) && (p.Soln == null || p.Soln.Pi == null))
                return p.Soln == null || p.Soln.Method == CPX_ALG_MIP ? CPXERR_NOT_FOR_MIP : CPXERR_NO_DUAL_SOLN;
            return double.IsNaN(value) ? NotInStandIn("quality " + which) : 0;
        }

        internal static int CPXgetsolnpooldblquality(IntPtr env, IntPtr lp, int soln, double[] quality_p, int what)
        {
            double v;
            int status = SolutionQuality(env, lp, soln, what, out v, null);
            if (status == 0)
                quality_p[0] = v;
            return status;
        }

        internal static int CPXgetsolnpoolintquality(IntPtr env, IntPtr lp, int soln, int[] quality_p, int what)
        {
            double v;
            return SolutionQuality(env, lp, soln, what, out v, quality_p);
        }

        // ---- infeasibilities and slacks of a point (null: the solution)

        private delegate double Infeas(SelvatoProblem p, int i, double[] x);

        private static int Infeasibilities(IntPtr env, IntPtr lp, double[] x, double[] infeasout, int begin, int end,
                                           ListOf list, Infeas f)
        {
            SelvatoProblem p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            if (x == null) {
                int status = Solution(env, lp, out p);
                if (status != 0)
                    return status;
                x = p.Soln.X;
            }
            if (!InRange(list(p), begin, end))
                return CPXERR_INDEX_RANGE;
            for (int i = begin; i <= end; i++)
                infeasout[i - begin] = f(p, i, x);
            return 0;
        }

        internal static int CPXgetcolinfeas(IntPtr env, IntPtr lp, double[] x, double[] infeasout, int begin, int end)
        {
            return Infeasibilities(env, lp, x, infeasout, begin, end, delegate(SelvatoProblem p) { return p.Cols; },
                                   delegate(SelvatoProblem p, int j, double[] v) { return ColInfeas(p.Col(j), v[j]); });
        }

        internal static int CPXgetrowinfeas(IntPtr env, IntPtr lp, double[] x, double[] infeasout, int begin, int end)
        {
            return Infeasibilities(env, lp, x, infeasout, begin, end, delegate(SelvatoProblem p) { return p.Rows; },
                                   delegate(SelvatoProblem p, int i, double[] v) { return RowInfeas(p.Row(i), v); });
        }

        internal static int CPXgetqconstrinfeas(IntPtr env, IntPtr lp, double[] x, double[] infeasout, int begin, int end)
        {
            return Infeasibilities(env, lp, x, infeasout, begin, end, delegate(SelvatoProblem p) { return p.QConstrs; },
                                   delegate(SelvatoProblem p, int q, double[] v) { return QcInfeas((SelvatoQConstr)p.QConstrs[q], v); });
        }

        internal static int CPXgetindconstrinfeas(IntPtr env, IntPtr lp, double[] x, double[] infeasout, int begin, int end)
        {
            return Infeasibilities(env, lp, x, infeasout, begin, end, delegate(SelvatoProblem p) { return p.Indicators; },
                                   delegate(SelvatoProblem p, int k, double[] v) { return IndInfeas((SelvatoIndicator)p.Indicators[k], v); });
        }

        internal static int CPXgetsosinfeas(IntPtr env, IntPtr lp, double[] x, double[] infeasout, int begin, int end)
        {
            return Infeasibilities(env, lp, x, infeasout, begin, end, delegate(SelvatoProblem p) { return p.Soss; },
                                   delegate(SelvatoProblem p, int k, double[] v) { return SosInfeas((SelvatoSos)p.Soss[k], v); });
        }

        internal static int CPXslackfromx(IntPtr env, IntPtr lp, double[] x, double[] slack)
        {
            SelvatoProblem p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            for (int i = 0; i < p.Rows.Count; i++)
                slack[i] = Slack(p.Row(i), Activity(p.Row(i), x));
            return 0;
        }

        internal static int CPXqconstrslackfromx(IntPtr env, IntPtr lp, double[] x, double[] qcslack)
        {
            SelvatoProblem p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            for (int q = 0; q < p.QConstrs.Count; q++)
                qcslack[q] = ((SelvatoQConstr)p.QConstrs[q]).Rhs - QcActivity((SelvatoQConstr)p.QConstrs[q], x);
            return 0;
        }
    }
}
