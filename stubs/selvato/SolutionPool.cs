// Stands in for the native SELVATO callable library: the solution pool,
// populate, and the pool's filters with their files. A MIP optimization
// starts the pool with its solution. Populate solves the MIP again and again
// with the package, each time cutting off the integer parts of the solutions
// found so far (no-good cuts) and keeping the objective within the pool gaps
// of the incumbent, so it collects the best distinct solutions, up to the
// populate limit. A solution enters the pool when it passes the filters
// (range: lb <= sum w x <= ub; diversity: lb <= sum w |x - ref| <= ub); a full
// pool replaces its oldest (Replace 0), worst (1) or least diverse (2) one.
using System;
using System.Collections;
using OperationsResearch;

namespace ILOG.SELVATO
{
    /// <summary>A solution of the pool: the values of the columns it was found for.</summary>
    internal class SelvatoPoolSolution
    {
        internal string Name;
        internal readonly Hashtable Values = new Hashtable();      // SelvatoColumn -> double
    }

    /// <summary>A filter of the solution pool.</summary>
    internal class SelvatoFilter
    {
        internal int Type;                  // 1 diversity, 2 range
        internal double Lb, Ub;
        internal SelvatoLinear Weights, RefVals;    // the same columns
    }

    internal partial class SelvatoProblem
    {
        internal readonly ArrayList Pool = new ArrayList();        // SelvatoPoolSolution
        internal readonly ArrayList Filters = new ArrayList();     // SelvatoFilter
        internal int PoolNames;
    }

    public partial class SelvatoStubs
    {
        internal const int CPX_PARAM_SOLNPOOLCAPACITY = 2103, CPX_PARAM_SOLNPOOLREPLACE = 2104;
        internal const int CPX_PARAM_SOLNPOOLGAP = 2105, CPX_PARAM_SOLNPOOLAGAP = 2106, CPX_PARAM_POPULATELIM = 2108;

        // The values of the pool solution for the columns of p (0 for a column it has no value for).
        private static double[] PoolX(SelvatoProblem p, SelvatoPoolSolution s)
        {
            double[] x = new double[p.Cols.Count];
            foreach (SelvatoColumn c in p.Cols)
                x[c.Index] = s.Values.ContainsKey(c) ? (double)s.Values[c] : 0.0;
            return x;
        }

        // The point of solution soln: -1 the incumbent, else a pool solution.
        internal static int PoolPoint(IntPtr env, IntPtr lp, int soln, out SelvatoProblem p, out double[] x)
        {
            x = null;
            int status = Solution(env, lp, out p);
            if (soln == -1) {
                if (status == 0)
                    x = p.Soln.X;
                return status;
            }
            if (p == null)
                return status;
            if (soln < 0 || soln >= p.Pool.Count)
                return CPXERR_INDEX_RANGE;
            x = PoolX(p, (SelvatoPoolSolution)p.Pool[soln]);
            return 0;
        }

        private static double Distance(SelvatoProblem p, double[] x, double[] y)
        {
            double d = 0.0;
            foreach (SelvatoColumn c in p.Cols)
                d += Math.Abs(x[c.Index] - y[c.Index]);
            return d;
        }

        private static bool Passes(SelvatoFilter f, double[] x)
        {
            double v = 0.0;
            for (int k = 0; k < f.Weights.Cols.Count; k++) {
                double a = x[((SelvatoColumn)f.Weights.Cols[k]).Index];
                v += (double)f.Weights.Vals[k] * (f.Type == 1 ? Math.Abs(a - (double)f.RefVals.Vals[k]) : a);
            }
            return v >= f.Lb && v <= f.Ub;
        }

        // Offers x to the pool: the filters, then the capacity and replacement.
        private static bool PoolOffer(IntPtr env, IntPtr lp, SelvatoProblem p, double[] x)
        {
            foreach (SelvatoFilter f in p.Filters)
                if (!Passes(f, x))
                    return false;
            int capacity = IntParam(env, CPX_PARAM_SOLNPOOLCAPACITY);
            if (capacity <= 0)
                return false;
            if (p.Pool.Count >= capacity) {
                int drop = 0, replace = IntParam(env, CPX_PARAM_SOLNPOOLREPLACE);
                double obj = CPXEobjfromx(lp, x);
                ArrayList points = new ArrayList();
                foreach (SelvatoPoolSolution s in p.Pool)
                    points.Add(PoolX(p, s));
                if (replace == 1) {             // the worst objective, when x is better
                    for (int k = 1; k < points.Count; k++)
                        if (p.ObjSense * (CPXEobjfromx(lp, (double[])points[k]) - CPXEobjfromx(lp, (double[])points[drop])) > 0)
                            drop = k;
                    if (p.ObjSense * (obj - CPXEobjfromx(lp, (double[])points[drop])) >= 0)
                        return false;
                }
                else if (replace == 2) {        // the worse of the two closest, x among them
                    points.Add(x);
                    double best = double.PositiveInfinity;
                    for (int a = 0; a < points.Count; a++)
                        for (int b = a + 1; b < points.Count; b++) {
                            double d = Distance(p, (double[])points[a], (double[])points[b]);
                            if (d < best) {
                                best = d;
                                drop = p.ObjSense * (CPXEobjfromx(lp, (double[])points[a]) - CPXEobjfromx(lp, (double[])points[b])) > 0 ? a : b;
                            }
                        }
                    if (drop == points.Count - 1)
                        return false;
                }
                p.Pool.RemoveAt(drop);
            }
            SelvatoPoolSolution n = new SelvatoPoolSolution();
            n.Name = "p" + ++p.PoolNames;
            foreach (SelvatoColumn c in p.Cols)
                n.Values[c] = x[c.Index];
            p.Pool.Add(n);
            return true;
        }

        // A MIP optimization starts a new pool with its solution.
        internal static void NewPool(IntPtr env, IntPtr lp, SelvatoProblem p)
        {
            p.Pool.Clear();
            if (p.Soln != null && p.Soln.X != null)
                PoolOffer(env, lp, p, p.Soln.X);
        }

        // Cuts off the values x gives the integer columns: at least one binary
        // flips, or an integer column moves by 1 (through two new binaries and
        // indicator constraints).
        private static void NoGood(MPModelProto m, SelvatoProblem p, double[] x)
        {
            MPConstraintProto cut = new MPConstraintProto();
            double lb = 1.0;
            foreach (SelvatoColumn c in p.Cols) {
                MPVariableProto v = m.Variable[c.Index];
                if (!v.IsInteger || v.LowerBound == v.UpperBound)
                    continue;
                double a = Math.Round(x[c.Index]);
                if (v.LowerBound >= 0.0 && v.UpperBound <= 1.0) {
                    cut.VarIndex.Add(c.Index);
                    cut.Coefficient.Add(a > 0.5 ? -1.0 : 1.0);
                    lb -= a > 0.5 ? 1.0 : 0.0;
                    continue;
                }
                foreach (bool up in new bool[] { true, false }) {
                    int b = AddVar(m, 0, 1, true, "_nogood");
                    MPConstraintProto r = Term(c.Index, 1.0, up ? a + 1.0 : double.NegativeInfinity, up ? double.PositiveInfinity : a - 1.0);
                    m.GeneralConstraint.Add(Indicator(b, true, r, null));
                    cut.VarIndex.Add(b);
                    cut.Coefficient.Add(1.0);
                }
            }
            cut.LowerBound = lb;
            cut.UpperBound = double.PositiveInfinity;
            m.Constraint.Add(cut);
        }

        // Generates up to the populate limit of further solutions (see the header).
        internal static int CPXpopulate(IntPtr env, IntPtr lp)
        {
            SelvatoProblem p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            if (!p.IsMip() || p.ProbType == CPXPROB_FIXEDMILP || p.ProbType == CPXPROB_FIXEDMIQP)
                return CPXERR_NOT_MIP;
            if (p.Soln == null) {
                int status = Optimize(env, lp);
                if (status != 0)
                    return status;
            }
            if (p.Soln.X == null)
                return 0;
            string unsupported;
            MPModelProto m = Proto(p, null, out unsupported);
            if (unsupported != null)
                return PackageError("Google.OrTools cannot take " + unsupported + ".");
            bool integers = false;
            foreach (SelvatoColumn c in p.Cols)
                integers |= m.Variable[c.Index].IsInteger && m.Variable[c.Index].LowerBound < m.Variable[c.Index].UpperBound;
            double z = p.Soln.Obj;
            double gap = DblParam(env, CPX_PARAM_SOLNPOOLAGAP), rel = DblParam(env, CPX_PARAM_SOLNPOOLGAP);
            if (rel < 1e75)
                gap = Math.Min(gap, rel * Math.Abs(z));
            if (gap < 1e75 && m.QuadraticObjective == null) {
                MPConstraintProto within = new MPConstraintProto();
                for (int j = 0; j < p.Cols.Count; j++) {
                    within.VarIndex.Add(j);
                    within.Coefficient.Add(m.Variable[j].ObjectiveCoefficient);
                }
                within.LowerBound = p.ObjSense == CPX_MIN ? double.NegativeInfinity : z - gap - m.ObjectiveOffset;
                within.UpperBound = p.ObjSense == CPX_MIN ? z + gap - m.ObjectiveOffset : double.PositiveInfinity;
                m.Constraint.Add(within);
            }
            NoGood(m, p, p.Soln.X);
            foreach (SelvatoPoolSolution s in p.Pool)
                NoGood(m, p, PoolX(p, s));
            for (int found = 0, limit = IntParam(env, CPX_PARAM_POPULATELIM); integers && found < limit; found++) {
                if (Terminated(env))
                    break;
                SelvatoTrial t = Trial(env, m, true);
                if (t.X == null || p.ObjSense * (t.Obj - z) > gap)
                    break;
                double[] x = new double[p.Cols.Count];
                Array.Copy(t.X, x, x.Length);
                PoolOffer(env, lp, p, x);
                NoGood(m, p, x);
            }
            return 0;
        }

        // ---- the solutions of the pool

        internal static int CPXgetsolnpoolnumsolns(IntPtr env, IntPtr lp)
        {
            SelvatoProblem p = Prob(lp);
            return p == null ? 0 : p.Pool.Count;
        }

        internal static int CPXgetsolnpoolobjval(IntPtr env, IntPtr lp, int soln, double[] objval_p)
        {
            SelvatoProblem p;
            double[] x;
            int status = PoolPoint(env, lp, soln, out p, out x);
            if (status == 0)
                objval_p[0] = soln == -1 ? p.Soln.Obj : CPXEobjfromx(lp, x);
            return status;
        }

        internal static int CPXgetsolnpoolx(IntPtr env, IntPtr lp, int soln, double[] x, int begin, int end)
        {
            SelvatoProblem p;
            double[] v;
            int status = PoolPoint(env, lp, soln, out p, out v);
            return status != 0 ? status : GetValues(v, p.Cols, x, begin, end);
        }

        internal static int CPXgetsolnpoolslack(IntPtr env, IntPtr lp, int soln, double[] slack, int begin, int end)
        {
            SelvatoProblem p;
            double[] x;
            int status = PoolPoint(env, lp, soln, out p, out x);
            return status != 0 ? status
                 : Infeasibilities(env, lp, x, slack, begin, end, delegate(SelvatoProblem r) { return r.Rows; },
                                   delegate(SelvatoProblem r, int i, double[] v) { return Slack(r.Row(i), Activity(r.Row(i), v)); });
        }

        internal static int CPXgetsolnpoolqconstrslack(IntPtr env, IntPtr lp, int soln, double[] qcslack, int begin, int end)
        {
            SelvatoProblem p;
            double[] x;
            int status = PoolPoint(env, lp, soln, out p, out x);
            return status != 0 ? status
                 : Infeasibilities(env, lp, x, qcslack, begin, end, delegate(SelvatoProblem r) { return r.QConstrs; },
                                   delegate(SelvatoProblem r, int q, double[] v) { return ((SelvatoQConstr)r.QConstrs[q]).Rhs - QcActivity((SelvatoQConstr)r.QConstrs[q], v); });
        }

        // All solutions of the pool into one file of the XML solution form.
        internal static int CPXsolwritesolnpoolall(IntPtr env, IntPtr lp, byte[] filename_str)
        {
            SelvatoProblem p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            if (p.Pool.Count == 0)
                return CPXERR_NO_SOLN;
            return WriteSolutions(env, lp, p, 0, p.Pool.Count - 1, true, filename_str);
        }

        // ---- filters

        private static int AddFilter(IntPtr env, IntPtr lp, int type, double lb, double ub, int nzcnt, int[] ind,
                                     double[] val, double[] refval)
        {
            SelvatoProblem p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            if (!InRange(p.Cols, ind, nzcnt))
                return CPXERR_INDEX_RANGE;
            SelvatoFilter f = new SelvatoFilter();
            f.Type = type;
            f.Lb = lb;
            f.Ub = ub;
            f.Weights = new SelvatoLinear(p, 0, nzcnt, ind, val);
            f.RefVals = new SelvatoLinear(p, 0, nzcnt, ind, refval ?? new double[nzcnt]);
            p.Filters.Add(f);
            return 0;
        }

        internal static int CPXaddsolnpooldivfilter(IntPtr env, IntPtr lp, double lower_cutoff, double upper_cutoff, int nzcnt,
                                                    int[] ind, double[] weight, double[] refval, string lname_str)
        {
            return AddFilter(env, lp, 1, lower_cutoff, upper_cutoff, nzcnt, ind, weight, refval);
        }

        internal static int CPXaddsolnpoolrngfilter(IntPtr env, IntPtr lp, double lb, double ub, int nzcnt, int[] ind,
                                                    double[] val, string lname_str)
        {
            return AddFilter(env, lp, 2, lb, ub, nzcnt, ind, val, null);
        }

        internal static int CPXdelsolnpoolfilters(IntPtr env, IntPtr lp, int begin, int end)
        {
            return DelRange(env, lp, begin, end, delegate(SelvatoProblem p) { return p.Filters; });
        }

        internal static int CPXgetsolnpoolnumfilters(IntPtr env, IntPtr lp)
        {
            SelvatoProblem p = Prob(lp);
            return p == null ? 0 : p.Filters.Count;
        }
    }
}
