// Stands in for the native SELVATO callable library: tuning, and the solver
// parameters of the package that the engine parameters give. The stand-in
// tunes the parameters that change the package's work: for continuous models
// the simplex method (LPMethod 0 or Dual) and presolve of GLOP, for MIPs
// presolve and the cutting plane passes (MIP.Limits.CutPasses 0 or -1) of
// SCIP; the fixed parameters keep their values. Each candidate setting solves
// each problem once through the package's linear_solver interface (linear
// constraints and objective only), which counts nodes (MIPs) and iterations: the
// measure is the node count, then the iteration count, summed over the
// problems (Tune.Measure average) or of the worst problem (minmax). The
// setting of least measure stays set, the defaults first on a tie. The tuning
// time limit (Tune.TimeLimit) is wall time, the measure is not.
using System;
using System.Collections;
using System.Diagnostics;
using System.Globalization;
using Google.OrTools.LinearSolver;
using OperationsResearch;

namespace ILOG.SELVATO
{
    public partial class SelvatoStubs
    {
        internal const int CPX_PARAM_PREIND = 1030;
        internal const int CPX_PARAM_LPMETHOD = 1062;
        internal const int CPX_PARAM_CUTPASS = 2056;
        internal const int CPX_PARAM_TUNINGMEASURE = 1110;
        internal const int CPX_PARAM_TUNINGTILIM = 1112;
        internal const int CPX_PARAM_TUNINGDISPLAY = 1113;
        internal const int CPX_TUNE_TILIM = 2;

        // The package's parameters of solver ("glop" or "scip").
        internal static string SolverParams(IntPtr env, string solver)
        {
            bool presolve = IntParam(env, CPX_PARAM_PREIND) != 0;
            if (solver == "glop") {
                int method = IntParam(env, CPX_PARAM_LPMETHOD);
                return (method == 1 ? "use_dual_simplex: false " : method == CPX_ALG_DUAL ? "use_dual_simplex: true " : "")
                       + (presolve ? "" : "use_preprocessing: false");
            }
            int threads = IntParam(env, CPX_PARAM_THREADS);
            long[] passes = new long[1];
            CPXgetlongparam(env, CPX_PARAM_CUTPASS, passes);
            return String.Format(CultureInfo.InvariantCulture, "limits/gap = {0:R}\nlimits/absgap = {1:R}{2}{3}{4}",
                DblParam(env, CPX_PARAM_EPGAP), DblParam(env, CPX_PARAM_EPAGAP), threads > 0 ? "\nparallel/maxnthreads = " + threads : "",
                presolve ? "" : "\npresolving/maxrounds = 0",
                passes[0] < 0 ? "\nseparating/maxrounds = 0\nseparating/maxroundsroot = 0"
                : passes[0] > 0 ? "\nseparating/maxroundsroot = " + passes[0] : "");
        }

        // Adds the node and iteration counts of a solve of p to count.
        private static int Measure(IntPtr env, SelvatoProblem p, long[] count)
        {
            string unsupported;
            MPModelProto m = Proto(p, null, out unsupported);
            if (unsupported == null && (m.GeneralConstraint.Count > 0 || m.QuadraticObjective != null))
                unsupported = "counts for other than linear constraints and objectives";
            if (unsupported != null)
                return PackageError("Google.OrTools cannot take " + unsupported + ".");
            string solver = HasInteger(m) ? "scip" : "glop";
            Variable[] v;
            Constraint[] c;
            using (Solver s = LinearSolver(m, solver.ToUpperInvariant(), out v, out c)) {
                s.SetSolverSpecificParametersAsString(SolverParams(env, solver));
                if (DblParam(env, CPX_PARAM_TILIM) < 1e75)
                    s.SetTimeLimit((long)(DblParam(env, CPX_PARAM_TILIM) * 1000));
                s.Solve();
                if (solver == "scip")
                    count[0] += Math.Max(0L, s.Nodes());
                count[1] += s.Iterations();
            }
            return 0;
        }

        private static void SetParams(SelvatoEnv e, IDictionary values)
        {
            foreach (DictionaryEntry d in values) {
                object def = ParamDefault((int)d.Key), v = d.Value;
                e.Params[d.Key] = def is long ? Convert.ToInt64(v) : def is int ? Convert.ToInt32(v) : v;
            }
        }

        private static int Tune(IntPtr env, ArrayList probs, int intcnt, int[] intnum, int[] intval, int dblcnt, int[] dblnum,
                                double[] dblval, int strcnt, int[] strnum, byte[][] strval, int[] tunestat_p)
        {
            SelvatoEnv e = Env(env);
            Hashtable saved = (Hashtable)e.Params.Clone(), fixedv = new Hashtable(), best = null;
            for (int k = 0; k < intcnt; k++) fixedv[intnum[k]] = intval[k];
            for (int k = 0; k < dblcnt; k++) fixedv[dblnum[k]] = dblval[k];
            for (int k = 0; k < strcnt; k++) fixedv[strnum[k]] = strval[k];
            bool mip = false;
            foreach (SelvatoProblem p in probs)
                mip |= p.IsMip();
            int[] ids = mip ? new int[] { CPX_PARAM_PREIND, CPX_PARAM_CUTPASS } : new int[] { CPX_PARAM_LPMETHOD, CPX_PARAM_PREIND };
            long[][] values = mip ? new long[][] { new long[] { 1, 0 }, new long[] { 0, -1 } }
                                  : new long[][] { new long[] { 0, CPX_ALG_DUAL }, new long[] { 1, 0 } };
            long[] least = null;
            Stopwatch clock = Stopwatch.StartNew();
            tunestat_p[0] = 0;
            try {
                for (int pick = 0; pick < 4 && tunestat_p[0] == 0; pick++) {
                    Hashtable setting = new Hashtable();
                    for (int i = 0; i < 2 && setting != null; i++) {
                        int v = i == 0 ? pick / 2 : pick % 2;
                        if (!fixedv.ContainsKey(ids[i]))
                            setting[ids[i]] = values[i][v];
                        else if (v > 0)
                            setting = null;
                    }
                    if (setting == null)
                        continue;
                    e.Params.Clear();
                    SetParams(e, saved);
                    SetParams(e, fixedv);
                    SetParams(e, setting);
                    long[] measure = new long[2];
                    foreach (SelvatoProblem p in probs) {
                        long[] one = new long[2];
                        int status = Measure(env, p, one);
                        if (status != 0)
                            return status;
                        bool minmax = IntParam(env, CPX_PARAM_TUNINGMEASURE) == 2;
                        if (!minmax || one[0] > measure[0] || (one[0] == measure[0] && one[1] > measure[1]))
                            measure = minmax ? one : new long[] { measure[0] + one[0], measure[1] + one[1] };
                    }
                    string text = "tuning trial";
                    foreach (DictionaryEntry d in setting)
                        text += " " + d.Key + " = " + d.Value;
                    Message(env, CPX_PARAM_TUNINGDISPLAY, text + ": " + measure[0] + " nodes, " + measure[1] + " iterations.");
                    if (least == null || measure[0] < least[0] || (measure[0] == least[0] && measure[1] < least[1])) {
                        least = measure;
                        best = setting;
                    }
                    if (clock.Elapsed.TotalSeconds >= DblParam(env, CPX_PARAM_TUNINGTILIM))
                        tunestat_p[0] = CPX_TUNE_TILIM;
                }
            }
            finally {
                e.Params.Clear();
                SetParams(e, saved);
            }
            SetParams(e, fixedv);
            if (best != null)
                SetParams(e, best);
            return 0;
        }

        internal static int CPXtuneparam(IntPtr env, IntPtr lp, int intcnt, int[] intnum, int[] intval, int dblcnt,
                                         int[] dblnum, double[] dblval, int strcnt, int[] strnum, byte[][] strval,
                                         int[] tunestat_p)
        {
            SelvatoProblem p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            return Tune(env, new ArrayList(new object[] { p }), intcnt, intnum, intval, dblcnt, dblnum, dblval,
                        strcnt, strnum, strval, tunestat_p);
        }

        // Tunes for the problems in the files.
        internal static int CPXtuneparamprobset(IntPtr env, int filecnt, byte[][] filename, byte[][] filetype, int intcnt,
                                                int[] intnum, int[] intval, int dblcnt, int[] dblnum, double[] dblval,
                                                int strcnt, int[] strnum, byte[][] strval, int[] tunestat_p)
        {
            if (Env(env) == null)
                return CPXERR_NO_ENVIRONMENT;
            ArrayList handles = new ArrayList();
            IntPtr[] lp = new IntPtr[1];
            int[] status = new int[1];
            try {
                for (int k = 0; k < filecnt && status[0] == 0; k++) {
                    lp[0] = CPXcreateprob(env, status, ParamString(filename[k]));
                    handles.Add(lp[0]);
                    status[0] = CPXreadcopyprob(env, lp[0], filename[k], filetype == null ? null : filetype[k]);
                }
                ArrayList probs = new ArrayList();
                foreach (IntPtr h in handles)
                    probs.Add(Prob(h));
                return status[0] != 0 ? status[0] : Tune(env, probs, intcnt, intnum, intval, dblcnt, dblnum, dblval,
                                                            strcnt, strnum, strval, tunestat_p);
            }
            finally {
                foreach (IntPtr h in handles) {
                    lp[0] = h;
                    CPXfreeprob(env, lp);
                }
            }
        }
    }
}
