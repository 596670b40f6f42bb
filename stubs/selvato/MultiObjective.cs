// Stands in for the native SELVATO callable library: multi-objective solves.
// The objectives are solved by priority, highest first: the package optimizes,
// in the problem's sense, the sum of the objectives of a priority times their
// weights (a NaN weight, as Selvato.StaticLex leaves it by default, is 1),
// under the parameter set given for that priority; the later priorities keep
// that sum within its tolerance of its optimum: the larger of the least
// absolute tolerance and the least relative tolerance times the optimum (NaN
// tolerances count as 0). The last solution is the problem's, its objective
// value that of objective 0. Each solve keeps its status, priority, method,
// objective, bound and time for the CPXmultiobjget...info queries; the package
// reports no iteration or node counts, they answer 0.
using System;
using System.Collections;
using System.Diagnostics;
using Google.OrTools.ModelBuilder;
using OperationsResearch;

namespace ILOG.SELVATO
{
    /// <summary>One solve of a multi-objective optimization.</summary>
    internal class SelvatoSubSolve
    {
        internal int Stat, Priority, Method;
        internal double Obj, Best, Time;
    }

    internal partial class SelvatoSolution
    {
        internal ArrayList Solves;          // SelvatoSubSolve, after a multi-objective solve
    }

    public partial class SelvatoStubs
    {
        internal const int CPX_PARAM_MULTIOBJDISPLAY = 1600;
        internal const int CPX_STAT_MULTIOBJ_OPTIMAL = 301;
        internal const int CPX_STAT_MULTIOBJ_INFEASIBLE = 302;
        internal const int CPX_STAT_MULTIOBJ_INForUNBD = 303;
        internal const int CPX_STAT_MULTIOBJ_UNBOUNDED = 304;
        internal const int CPX_STAT_MULTIOBJ_NON_OPTIMAL = 305;
        internal const int CPX_STAT_MULTIOBJ_STOPPED = 306;

        // The distinct priorities of the objectives, highest first.
        private static ArrayList Priorities(SelvatoProblem p)
        {
            ArrayList l = new ArrayList();
            foreach (SelvatoObjective o in p.Objectives)
                if (!l.Contains(o.Priority))
                    l.Add(o.Priority);
            l.Sort();
            l.Reverse();
            return l;
        }

        // The number of priorities of the objectives.
        internal static int CPXEgetnumprios(IntPtr env, IntPtr lp)
        {
            SelvatoProblem p = Prob(lp);
            return p == null ? 0 : Priorities(p).Count;
        }

        private static double Tol(double t)
        {
            return double.IsNaN(t) ? 0.0 : t;
        }

        // The weighted sum of the objectives of priority pri: coefficients in
        // c, the offset returned; their least tolerances.
        private static double Blend(SelvatoProblem p, int pri, double[] c, out double abstol, out double reltol)
        {
            double off = 0.0;
            abstol = reltol = double.PositiveInfinity;
            for (int k = 0; k < p.Objectives.Count; k++) {
                SelvatoObjective o = (SelvatoObjective)p.Objectives[k];
                if (o.Priority != pri)
                    continue;
                double w = double.IsNaN(o.Weight) ? 1.0 : o.Weight;
                for (int j = 0; j < c.Length; j++) {
                    object v = o.Coefs[p.Cols[j]];
                    c[j] += w * (k == 0 ? p.Col(j).Obj : v == null ? 0.0 : (double)v);
                }
                off += w * (k == 0 ? p.ObjOffset : o.Offset);
                abstol = Math.Min(abstol, Tol(o.AbsTol));
                reltol = Math.Min(reltol, Tol(o.RelTol));
            }
            return off;
        }

        internal static int CPXmultiobjopt(IntPtr env, IntPtr lp, IntPtr[] paramsets)
        {
            SelvatoProblem p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            p.Soln = null;
            string unsupported;
            MPModelProto m = NoObjective(Proto(p, null, out unsupported));
            if (unsupported != null)
                return PackageError("Google.OrTools cannot take " + unsupported + ".");
            m.Maximize = p.ObjSense == CPX_MAX;
            bool mip = p.IsMip();
            int n = p.Cols.Count;
            SelvatoSolution s = new SelvatoSolution();
            s.Method = mip ? CPX_ALG_MIP : CPX_ALG_DUAL;
            s.Stat = CPX_STAT_MULTIOBJ_OPTIMAL;
            s.Solves = new ArrayList();
            SelvatoEnv e = Env(env);
            ArrayList prios = Priorities(p);
            for (int k = 0; k < prios.Count; k++) {
                double[] c = new double[n];
                double abstol, reltol;
                m.ObjectiveOffset = Blend(p, (int)prios[k], c, out abstol, out reltol);
                for (int j = 0; j < n; j++)
                    m.Variable[j].ObjectiveCoefficient = c[j];
                Hashtable saved = (Hashtable)e.Params.Clone();
                SortedList set = paramsets != null && k < paramsets.Length ? Lookup(paramsets[k]) as SortedList : null;
                if (set != null)
                    SetParams(e, set);
                Stopwatch clock = Stopwatch.StartNew();
                SelvatoTrial t;
                try {
                    t = Trial(env, m, mip);
                }
                finally {
                    e.Params.Clear();
                    SetParams(e, saved);
                }
                SelvatoSubSolve sub = new SelvatoSubSolve();
                sub.Stat = TrialStat(env, m, t);
                sub.Priority = (int)prios[k];
                sub.Method = s.Method;
                sub.Obj = t.Obj;
                sub.Best = t.Best;
                sub.Time = clock.Elapsed.TotalSeconds;
                s.Solves.Add(sub);
                Message(env, CPX_PARAM_MULTIOBJDISPLAY, "priority " + sub.Priority + ": status " + sub.Stat
                        + (t.X == null ? ", no solution." : ", objective " + t.Obj + "."));
                if (t.X == null) {
                    s.Stat = sub.Stat == CPX_STAT_INFEASIBLE || sub.Stat == CPXMIP_INFEASIBLE ? CPX_STAT_MULTIOBJ_INFEASIBLE
                           : sub.Stat == CPX_STAT_UNBOUNDED || sub.Stat == CPXMIP_UNBOUNDED ? CPX_STAT_MULTIOBJ_UNBOUNDED
                           : sub.Stat == CPX_STAT_INForUNBD || sub.Stat == CPXMIP_INForUNBD ? CPX_STAT_MULTIOBJ_INForUNBD
                           : CPX_STAT_MULTIOBJ_STOPPED;
                    break;
                }
                if (t.Status != SolveStatus.OPTIMAL)
                    s.Stat = CPX_STAT_MULTIOBJ_NON_OPTIMAL;
                s.X = new double[n];
                Array.Copy(t.X, s.X, n);
                double tol = Math.Max(abstol, reltol * Math.Abs(t.Obj));
                MPConstraintProto r = new MPConstraintProto();
                for (int j = 0; j < n; j++) {
                    if (c[j] != 0.0) {
                        r.VarIndex.Add(j);
                        r.Coefficient.Add(c[j]);
                    }
                }
                r.LowerBound = m.Maximize ? t.Obj - m.ObjectiveOffset - tol : double.NegativeInfinity;
                r.UpperBound = m.Maximize ? double.PositiveInfinity : t.Obj - m.ObjectiveOffset + tol;
                m.Constraint.Add(r);
            }
            if (s.X != null)
                s.Obj = s.Best = CPXEobjfromx(lp, s.X);     // Model.cs
            p.Soln = s;
            return 0;
        }

        internal static int CPXmultiobjgetnumsolves(IntPtr env, IntPtr lp)
        {
            SelvatoProblem p = Prob(lp);
            return p == null || p.Soln == null || p.Soln.Solves == null ? 0 : p.Soln.Solves.Count;
        }

        private static int SubSolve(IntPtr env, IntPtr lp, int subprob, out SelvatoSubSolve sub)
        {
            sub = null;
            SelvatoProblem p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            if (subprob < 0 || subprob >= CPXmultiobjgetnumsolves(env, lp))
                return CPXERR_INDEX_RANGE;
            sub = (SelvatoSubSolve)p.Soln.Solves[subprob];
            return 0;
        }

        // 0 error, 1 status, 17 priority, 18 method.
        internal static int CPXmultiobjgetintinfo(IntPtr env, IntPtr lp, int subprob, int[] info_p, int what)
        {
            SelvatoSubSolve sub;
            int status = SubSolve(env, lp, subprob, out sub);
            if (status != 0)
                return status;
            if (what != 0 && what != 1 && what != 17 && what != 18)
                return CPXERR_BAD_ARGUMENT;
            info_p[0] = what == 1 ? sub.Stat : what == 17 ? sub.Priority : what == 18 ? sub.Method : 0;
            return 0;
        }

        // Iteration, exchange, push and node counts (4..13, 16, 19).
        internal static int CPXmultiobjgetlonginfo(IntPtr env, IntPtr lp, int subprob, long[] info_p, int what)
        {
            SelvatoSubSolve sub;
            int status = SubSolve(env, lp, subprob, out sub);
            if (status != 0)
                return status;
            if ((what < 4 || what > 13) && what != 16 && what != 19)
                return CPXERR_BAD_ARGUMENT;
            info_p[0] = 0L;
            return 0;
        }

        // 2 time, 3 deterministic time, 14 objective, 15 best bound.
        internal static int CPXmultiobjgetdblinfo(IntPtr env, IntPtr lp, int subprob, double[] info_p, int what)
        {
            SelvatoSubSolve sub;
            int status = SubSolve(env, lp, subprob, out sub);
            if (status != 0)
                return status;
            if (what != 2 && what != 3 && what != 14 && what != 15)
                return CPXERR_BAD_ARGUMENT;
            info_p[0] = what == 2 ? sub.Time : what == 14 ? sub.Obj : what == 15 ? sub.Best : 0.0;
            return 0;
        }
    }
}
