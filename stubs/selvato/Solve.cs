// Stands in for the native SELVATO callable library: solving and the solution.
// The problem is handed to the package Google.OrTools: GLOP solves linear
// programs (with duals and reduced costs), SCIP everything with integers,
// quadratic terms, SOS, indicators or general constraints. The solution is
// kept in the problem object and every query answers from it.
using System;
using System.Collections;
using System.Globalization;
using Google.OrTools.ModelBuilder;
using OperationsResearch;

namespace ILOG.SELVATO
{
    /// <summary>The solution of the last optimization of a problem.</summary>
    internal partial class SelvatoSolution
    {
        internal int Stat;                  // as CPXgetstat answers it
        internal int Method;
        internal double Obj, Best;
        internal double[] X, Pi, Dj;        // null: none
    }

    internal partial class SelvatoProblem
    {
        internal SelvatoSolution Soln;
        internal double[] Fixed;            // FIXEDMILP, FIXEDMIQP: the values integer columns are fixed at
    }

    public partial class SelvatoStubs
    {
        private static int IntParam(IntPtr env, int which)
        {
            int[] v = new int[1];
            CPXgetintparam(env, which, v);
            return v[0];
        }

        private static double DblParam(IntPtr env, int which)
        {
            double[] v = new double[1];
            CPXgetdblparam(env, which, v);
            return v[0];
        }

        // A solver of the package with the parameters that map onto it: time
        // limit, those of SolverParams and its own log (on native stdout).
        private static ModelSolverHelper Run(IntPtr env, string solver, ModelBuilderHelper h, bool output)
        {
            ModelSolverHelper s = new ModelSolverHelper(solver);
            double tilim = DblParam(env, CPX_PARAM_TILIM);
            if (tilim < 1e75)
                s.SetTimeLimitInSeconds(tilim);
            s.SetSolverSpecificParameters(SolverParams(env, solver));
            s.EnableOutput(output);
            s.Solve(h);
            return s;
        }

        // The package tells an infeasible from an unbounded problem unreliably
        // (GLOP answers INFEASIBLE when its presolve finds "infeasible or
        // unbounded"): the problem without objective tells whether it is feasible.
        private static int Classify(IntPtr env, string solver, MPModelProto m, bool mip)
        {
            using (ModelBuilderHelper h = Helper(NoObjective(m.Clone())))
            using (ModelSolverHelper s = Run(env, solver, h, false)) {
                SolveStatus st = s.Status();
                if (st == SolveStatus.OPTIMAL || st == SolveStatus.FEASIBLE)
                    return mip ? CPXMIP_UNBOUNDED : CPX_STAT_UNBOUNDED;
                if (st == SolveStatus.INFEASIBLE)
                    return mip ? CPXMIP_INFEASIBLE : CPX_STAT_INFEASIBLE;
                return mip ? CPXMIP_INForUNBD : CPX_STAT_INForUNBD;
            }
        }

        private static bool HasInteger(MPModelProto m)
        {
            foreach (MPVariableProto v in m.Variable)
                if (v.IsInteger)
                    return true;
            return false;
        }

        // In a fixed problem, the binaries that ToProto adds for SOS, semi-continuous
        // columns and piecewise linear functions are fixed as the integer columns
        // are: at values that give the columns the values they are fixed from.
        private static void FixHelpers(SelvatoProblem p, double[] fixedx, MPModelProto m)
        {
            if (!HasInteger(m))
                return;
            MPModelProto f = NoObjective(m.Clone());
            double tol = DblParam(p.Env, CPX_PARAM_EPRHS);
            for (int j = 0; j < p.Cols.Count; j++) {
                f.Variable[j].LowerBound = fixedx[j] - tol;
                f.Variable[j].UpperBound = fixedx[j] + tol;
            }
            double[] x = Trial(p.Env, f, true).X;
            for (int j = p.Cols.Count; x != null && j < m.Variable.Count; j++)
                if (m.Variable[j].IsInteger) {
                    m.Variable[j].LowerBound = m.Variable[j].UpperBound = Math.Round(x[j]);
                    m.Variable[j].IsInteger = false;
                }
        }

        // Solves the problem; the package's answer becomes its solution. The
        // log goes to the results channel when the display parameter of the
        // problem's kind is on; from the next level on the package logs too.
        internal static int Optimize(IntPtr env, IntPtr lp)
        {
            SelvatoProblem p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            p.Soln = null;
            bool fixedType = p.ProbType == CPXPROB_FIXEDMILP || p.ProbType == CPXPROB_FIXEDMIQP;
            string unsupported;
            MPModelProto m = ToProto(p, fixedType ? p.Fixed : null, out unsupported);
            if (unsupported != null)
                return PackageError("Google.OrTools cannot take " + unsupported + ".");
            bool mip = p.IsMip() && !fixedType;
            StartHint(p, m);                          // Starts.cs
            if (BeforeSolve(env, lp, p, m, mip))      // CallbackRun.cs: cuts, MIP starts, callbacks
                return 0;
            bool linear = m.QuadraticObjective == null && m.GeneralConstraint.Count == 0 && !HasInteger(m);
            string solver = linear ? "glop" : "scip";
            int display = IntParam(env, mip ? CPX_PARAM_MIPDISPLAY : CPX_PARAM_SIMDISPLAY);
            IntPtr[] results = new IntPtr[1];
            CPXgetchannels(env, results, null, null, null);
            if (display > 0)
                CPXmsg(results[0], String.Format("SELVATO stand-in: {0} columns, {1} rows, {2}; solved by Google.OrTools {3}.\n",
                                                 p.Cols.Count, p.Rows.Count, mip ? "MIP" : "continuous", solver.ToUpperInvariant()));
            WarnUnusedParams(env);
            SelvatoSolution s = new SelvatoSolution();
            s.Method = mip ? CPX_ALG_MIP : CPX_ALG_DUAL;
            using (ModelBuilderHelper h = Helper(m))
            using (ModelSolverHelper sv = Run(env, solver, h, display > (mip ? 2 : 1))) {
                SolveStatus st = sv.Status();
                if ((st == SolveStatus.OPTIMAL || st == SolveStatus.FEASIBLE) && sv.HasSolution()) {
                    s.X = new double[p.Cols.Count];
                    for (int j = 0; j < s.X.Length; j++)
                        s.X[j] = sv.VariableValue(j);
                    s.Obj = sv.ObjectiveValue();
                    s.Best = mip ? sv.BestObjectiveBound() : s.Obj;
                    if (linear) {
                        s.Pi = new double[p.Rows.Count];
                        s.Dj = new double[p.Cols.Count];
                        for (int i = 0; i < s.Pi.Length; i++)
                            s.Pi[i] = sv.DualValue(i);
                        for (int j = 0; j < s.Dj.Length; j++)
                            s.Dj[j] = sv.ReducedCost(j);
                    }
                    if (st == SolveStatus.FEASIBLE)
                        s.Stat = mip ? CPXMIP_TIME_LIM_FEAS : CPX_STAT_ABORT_TIME_LIM;
                    else
                        s.Stat = !mip ? CPX_STAT_OPTIMAL : s.Obj == s.Best ? CPXMIP_OPTIMAL : CPXMIP_OPTIMAL_TOL;
                }
                else if (st == SolveStatus.INFEASIBLE || st == SolveStatus.UNBOUNDED)
                    s.Stat = Classify(env, solver, m, mip);
                else if (st == SolveStatus.NOT_SOLVED || st == SolveStatus.FEASIBLE)
                    s.Stat = mip ? CPXMIP_TIME_LIM_INFEAS : CPX_STAT_ABORT_TIME_LIM;
                else
                    return PackageError("Google.OrTools answers " + st + " " + sv.StatusString() + ".");
            }
            p.Soln = s;
            if (display > 0)
                CPXmsg(results[0], String.Format(CultureInfo.InvariantCulture, "SELVATO stand-in: status {0}{1}.\n", s.Stat,
                                                 s.X == null ? ", no solution" : ", objective " + s.Obj.ToString("G10", CultureInfo.InvariantCulture)));
            int status = AfterSolve(env, lp, p, mip);
            if (mip)
                NewPool(env, lp, p);                 // SolutionPool.cs
            return status;
        }

        // Warns of each parameter set to other than its default that the
        // stand-in keeps but does not hand to the package.
        private static void WarnUnusedParams(IntPtr env)
        {
            SelvatoEnv e = Env(env);
            IntPtr[] warning = new IntPtr[1];
            CPXgetchannels(env, null, warning, null, null);
            ArrayList ids = new ArrayList(e.Params.Keys);
            ids.Sort();
            foreach (int id in ids) {
                if (e.Fixed.ContainsKey(id) || Array.IndexOf(_usedParams, id) >= 0 || IsDefault(id, e.Params[id]))
                    continue;
                Selvato.Param p = Selvato.Param.FindParam(id);
                CPXmsg(warning[0], "SELVATO stand-in: parameter " + (p != null ? p._name : id.ToString())
                                   + " is kept but not used by Google.OrTools.\n");
            }
        }

        // The parameters Optimize hands to the package.
        private static readonly int[] _usedParams = { CPX_PARAM_TILIM, CPX_PARAM_EPGAP, CPX_PARAM_EPAGAP,
                                                      CPX_PARAM_THREADS, CPX_PARAM_SIMDISPLAY, CPX_PARAM_MIPDISPLAY,
                                                      CPX_PARAM_PREIND, CPX_PARAM_LPMETHOD, CPX_PARAM_CUTPASS,
                                                      CPX_PARAM_SOLNPOOLCAPACITY, CPX_PARAM_SOLNPOOLREPLACE, CPX_PARAM_SOLNPOOLGAP,
                                                      CPX_PARAM_SOLNPOOLAGAP, CPX_PARAM_POPULATELIM };

        internal static int CPXlpopt(IntPtr env, IntPtr lp)
        {
            return Optimize(env, lp);
        }

        internal static int CPXprimopt(IntPtr env, IntPtr lp)
        {
            return Optimize(env, lp);
        }

        internal static int CPXdualopt(IntPtr env, IntPtr lp)
        {
            return Optimize(env, lp);
        }

        internal static int CPXhybbaropt(IntPtr env, IntPtr lp, int method)
        {
            return Optimize(env, lp);
        }

        internal static int CPXhybnetopt(IntPtr env, IntPtr lp, int method)
        {
            return Optimize(env, lp);
        }

        internal static int CPXqpopt(IntPtr env, IntPtr lp)
        {
            return Optimize(env, lp);
        }

        internal static int CPXmipopt(IntPtr env, IntPtr lp)
        {
            return Optimize(env, lp);
        }

        // Fixes the integer columns at the values of the incumbent (soln -1)
        // or of a solution of the pool.
        internal static int CPXchgprobtypesolnpool(IntPtr env, IntPtr lp, int type, int soln)
        {
            SelvatoProblem p;
            double[] x;
            int status = PoolPoint(env, lp, soln, out p, out x);
            if (status == 0)
                status = CPXchgprobtype(env, lp, type);
            if (status == 0 && p.Fixed != null)
                p.Fixed = x;
            return status;
        }

        // ------------------------------------------------------------ solution

        // A change of the model drops its solution.
        internal static void DropSolution(IntPtr lp)
        {
            SelvatoProblem p = Prob(lp);
            if (p != null)
                p.Soln = null;
        }

        internal static int CPXgetstat(IntPtr env, IntPtr lp)
        {
            SelvatoProblem p = Prob(lp);
            return p == null || p.Soln == null ? 0 : p.Soln.Stat;
        }

        internal static int CPXgetmethod(IntPtr env, IntPtr lp)
        {
            SelvatoProblem p = Prob(lp);
            return p == null || p.Soln == null ? CPX_ALG_NONE : p.Soln.Method;
        }

        // Method, solution type (basic with duals, primal, none) and feasibility.
        internal static int CPXsolninfo(IntPtr env, IntPtr lp, int[] solnmethod_p, int[] solntype_p, int[] pfeasind_p,
                                        int[] dfeasind_p)
        {
            SelvatoProblem p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            SelvatoSolution s = p.Soln;
            if (solnmethod_p != null) solnmethod_p[0] = s == null ? CPX_ALG_NONE : s.Method;
            if (solntype_p != null) solntype_p[0] = s == null || s.X == null ? CPX_NO_SOLN : s.Pi != null ? CPX_BASIC_SOLN : CPX_PRIMAL_SOLN;
            if (pfeasind_p != null) pfeasind_p[0] = s != null && s.X != null ? 1 : 0;
            if (dfeasind_p != null) dfeasind_p[0] = s != null && s.Pi != null && s.Stat == CPX_STAT_OPTIMAL ? 1 : 0;
            return 0;
        }

        // The solution of p when it has values, else the status why not.
        private static int Solution(IntPtr env, IntPtr lp, out SelvatoProblem p)
        {
            p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            return p.Soln == null || p.Soln.X == null ? CPXERR_NO_SOLN : 0;
        }

        internal static int CPXgetobjval(IntPtr env, IntPtr lp, double[] objval_p)
        {
            SelvatoProblem p;
            int status = Solution(env, lp, out p);
            if (status == 0)
                objval_p[0] = p.Soln.Obj;
            return status;
        }

        private static int GetValues(double[] src, IList list, double[] x, int begin, int end)
        {
            if (!InRange(list, begin, end))
                return CPXERR_INDEX_RANGE;
            if (x != null)
                Array.Copy(src, begin, x, 0, end - begin + 1);
            return 0;
        }

        internal static int CPXgetx(IntPtr env, IntPtr lp, double[] x, int begin, int end)
        {
            SelvatoProblem p;
            int status = Solution(env, lp, out p);
            return status != 0 ? status : GetValues(p.Soln.X, p.Cols, x, begin, end);
        }

        // Duals answer for continuous problems solved by GLOP only.
        private static int Duals(IntPtr env, IntPtr lp, out SelvatoProblem p)
        {
            int status = Solution(env, lp, out p);
            if (status == 0 && p.Soln.Pi == null)
                status = p.Soln.Method == CPX_ALG_MIP ? CPXERR_NOT_FOR_MIP : CPXERR_NO_DUAL_SOLN;
            return status;
        }

        internal static int CPXgetpi(IntPtr env, IntPtr lp, double[] pi, int begin, int end)
        {
            SelvatoProblem p;
            int status = Duals(env, lp, out p);
            return status != 0 ? status : GetValues(p.Soln.Pi, p.Rows, pi, begin, end);
        }

        internal static int CPXgetdj(IntPtr env, IntPtr lp, double[] dj, int begin, int end)
        {
            SelvatoProblem p;
            int status = Duals(env, lp, out p);
            return status != 0 ? status : GetValues(p.Soln.Dj, p.Cols, dj, begin, end);
        }

        private static double Activity(SelvatoRow r, double[] x)
        {
            double a = 0.0;
            foreach (DictionaryEntry e in r.Coefs)
                a += (double)e.Value * x[((SelvatoColumn)e.Key).Index];
            return a;
        }

        internal static int CPXgetax(IntPtr env, IntPtr lp, double[] x, int begin, int end)
        {
            SelvatoProblem p;
            int status = Solution(env, lp, out p);
            if (status != 0)
                return status;
            if (!InRange(p.Rows, begin, end))
                return CPXERR_INDEX_RANGE;
            for (int i = begin; i <= end; i++)
                x[i - begin] = Activity(p.Row(i), p.Soln.X);
            return 0;
        }

        // The slack of a row is rhs - activity; of a ranged row, activity - rhs (the value of its range variable).
        private static double Slack(SelvatoRow r, double activity)
        {
            return r.Sense == (byte)'R' ? activity - r.Rhs : r.Rhs - activity;
        }

        internal static int CPXgetslack(IntPtr env, IntPtr lp, double[] slack, int begin, int end)
        {
            int status = CPXgetax(env, lp, slack, begin, end);
            SelvatoProblem p = Prob(lp);
            for (int i = begin; status == 0 && i <= end; i++)
                slack[i - begin] = Slack(p.Row(i), slack[i - begin]);
            return status;
        }

        internal static int CPXgetqconstrslack(IntPtr env, IntPtr lp, double[] qcslack, int begin, int end)
        {
            SelvatoProblem p;
            int status = Solution(env, lp, out p);
            if (status != 0)
                return status;
            if (!InRange(p.QConstrs, begin, end))
                return CPXERR_INDEX_RANGE;
            for (int i = begin; i <= end; i++) {
                SelvatoQConstr q = (SelvatoQConstr)p.QConstrs[i];
                qcslack[i - begin] = q.Rhs - QcActivity(q, p.Soln.X);      // Quality.cs
            }
            return 0;
        }

        // The best bound the MIP search proved.
        internal static int CPXgetbestobjval(IntPtr env, IntPtr lp, double[] objval_p)
        {
            SelvatoProblem p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            if (p.Soln == null)
                return CPXERR_NO_SOLN;
            objval_p[0] = p.Soln.X != null ? p.Soln.Best : p.ObjSense * 1e75;
            return 0;
        }

        // |best integer - best bound| / (1e-10 + |best integer|).
        internal static int CPXgetmiprelgap(IntPtr env, IntPtr lp, double[] gap_p)
        {
            SelvatoProblem p;
            int status = Solution(env, lp, out p);
            if (status == 0)
                gap_p[0] = Math.Abs(p.Soln.Obj - p.Soln.Best) / (1e-10 + Math.Abs(p.Soln.Obj));
            return status;
        }
    }
}
