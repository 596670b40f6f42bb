// Stands in for the native SELVATO callable library: running the callbacks
// registered with the environment during an optimization, and the entry points
// a running callback asks. The package solves in one call and calls nothing
// back, so the stand-in calls them at the points it has: at the root, before
// the package's solve (MIP and MIP information callbacks, the incumbent
// callback for each MIP start it checks); after it (the incumbent and
// lazy-constraint callbacks for the solution found, the user cut callback at
// that point, then the MIP, MIP information or simplex callback). Constraints
// a lazy-constraint callback adds are solved again until it adds none.
// A callback that aborts, or the termination cell, stops the optimization.
using System;
using System.Collections;
using System.Runtime.InteropServices;
using OperationsResearch;

namespace ILOG.SELVATO
{
    /// <summary>What the engine knows at the point it calls a callback from.</summary>
    internal class SelvatoCallbackData
    {
        internal SelvatoProblem Prob;
        internal IntPtr Lp;
        internal double[] X;            // the point of the node or the candidate; null: none
        internal double Obj;
        internal readonly ArrayList Results = new ArrayList();  // GCHandles of the answers handed out
        internal readonly ArrayList Cuts = new ArrayList();     // SelvatoCut, from a cut callback
    }

    internal partial class SelvatoProblem
    {
        internal long Nodes;            // package solves of the running optimization
        internal bool Resolving;        // solving again with the constraints a callback added
        internal double[] IncX;         // the incumbent of the running optimization; null: none
        internal double IncObj;
        internal double StartTime, StartTicks;
    }

    public partial class SelvatoStubs
    {
        internal const int CPX_STAT_ABORT_USER = 13;
        internal const int CPXMIP_ABORT_FEAS = 113;
        internal const int CPXMIP_ABORT_INFEAS = 114;
        internal const int CPX_CALLBACK_DUAL = 2;
        internal const int CPX_CALLBACK_MIP = 101;
        internal const int CPX_CALLBACK_MIP_CUT_LOOP = 106;
        internal const int CPX_CALLBACK_MIP_INCUMBENT_NODESOLN = 111;
        internal const int CPX_CALLBACK_MIP_CUT_FEAS = 115;
        internal const int CPX_CALLBACK_MIP_INCUMBENT_MIPSTART = 119;
        internal const int CPXMIP_FEASIBLE = 127;
        internal const int CPX_PARAM_DETTILIM = 1127;

        private static readonly int[] _cutInfos = { 107, 108, 110, 111, 112, 115, 117, 119, 120, 122, 126, 133, 134, 135, 136, 137 };

        // Calls the callback of a kind, when one is registered; true when it asks to stop.
        private static bool Call(IntPtr env, IntPtr lp, string kind, int wherefrom, SelvatoCallbackData d,
                                 int[] action)
        {
            object[] f = (object[])Env(env).Callbacks[kind];
            if (f == null)
                return false;
            d.Prob = Prob(lp);
            d.Lp = lp;
            IntPtr cbdata = NewHandle(d), h = (IntPtr)f[1];
            int n = d.Prob.Cols.Count, r;
            IntPtr x = Marshal.AllocHGlobal(8 * Math.Max(n, 1)), feas = NewNativeInt(), act = NewNativeInt();
            try {
                if (d.X != null)
                    Marshal.Copy(d.X, 0, x, n);
                Marshal.WriteInt32(feas, 1);
                if (f[0] is IncumbentCallbackDelegate)
                    r = ((IncumbentCallbackDelegate)f[0])(env, cbdata, wherefrom, h, d.Obj, x, feas, act);
                else if (f[0] is LazyConstraintCallbackDelegate)
                    r = ((LazyConstraintCallbackDelegate)f[0])(env, cbdata, wherefrom, h, act);
                else if (f[0] is UserCutCallbackDelegate)
                    r = ((UserCutCallbackDelegate)f[0])(env, cbdata, wherefrom, h, act);
                else if (f[0] is MIPInfoCallbackDelegate)
                    r = ((MIPInfoCallbackDelegate)f[0])(env, cbdata, wherefrom, h);
                else if (f[0] is MIPCallbackDelegate)
                    r = ((MIPCallbackDelegate)f[0])(env, cbdata, wherefrom, h);
                else
                    r = ((LPCallbackDelegate)f[0])(env, cbdata, wherefrom, h);
                if (action != null)
                    action[0] = getNativeInt(feas) == 0 ? 2 : getNativeInt(act);
            }
            finally {
                foreach (GCHandle g in d.Results)
                    g.Free();
                d.Results.Clear();
                FreeHandle(cbdata);
                Marshal.FreeHGlobal(x);
                deleteNativeInt(feas);
                deleteNativeInt(act);
            }
            return r != 0 || Terminated(env);
        }

        private static bool Terminated(IntPtr env)
        {
            IntPtr t = Env(env).Terminate;
            return t != IntPtr.Zero && getNativeInt(t) != 0;
        }

        // The point the MIP and information callbacks see: the incumbent, if any.
        private static SelvatoCallbackData Point(SelvatoProblem p)
        {
            SelvatoCallbackData d = new SelvatoCallbackData();
            d.X = p.IncX;
            d.Obj = p.IncObj;
            return d;
        }

        // Offers a solution to the incumbent callback; true when it is taken.
        private static bool Offer(IntPtr env, IntPtr lp, int wherefrom, double[] x, double obj, ref bool stop)
        {
            SelvatoCallbackData d = new SelvatoCallbackData();
            d.X = x;
            d.Obj = obj;
            int[] action = new int[1];
            stop |= Call(env, lp, "incumbent", wherefrom, d, action);
            return action[0] != 2;
        }

        // Ends the optimization with the status of an abort.
        private static void Stopped(SelvatoProblem p, bool mip)
        {
            if (p.Soln == null)
                p.Soln = new SelvatoSolution();
            p.Soln.Method = mip ? CPX_ALG_MIP : CPX_ALG_DUAL;
            if (mip && p.IncX != null && p.Soln.X == null) {
                p.Soln.X = p.IncX;
                p.Soln.Obj = p.IncObj;
                p.Soln.Best = p.ObjSense * -1e75;
            }
            p.Soln.Stat = !mip ? CPX_STAT_ABORT_USER : p.Soln.X != null ? CPXMIP_ABORT_FEAS : CPXMIP_ABORT_INFEAS;
        }

        // Before the package's solve (Solve.cs): hands it the cuts and a MIP
        // start, checks the MIP starts and calls the callbacks of the root.
        // True when the optimization stops there.
        internal static bool BeforeSolve(IntPtr env, IntPtr lp, SelvatoProblem p, MPModelProto m, bool mip)
        {
            AddCuts(p, m, mip);
            if (p.Resolving)
                return false;
            SelvatoEnv e = Env(env);
            p.Nodes = 0;
            p.IncX = null;
            p.StartTime = e.Clock.Elapsed.TotalSeconds;
            p.StartTicks = e.DetTicks;
            p.CStat = p.RStat = null;
            bool stop = Terminated(env);
            if (mip && !stop) {
                stop = CheckStarts(env, lp, p, m);
                stop = stop || Call(env, lp, "mip", CPX_CALLBACK_MIP, Point(p), null);
                stop = stop || Call(env, lp, "info", CPX_CALLBACK_MIP, Point(p), null);
            }
            if (stop)
                Stopped(p, mip);
            return stop;
        }

        // After the package's solve (Solve.cs): the callbacks see its solution;
        // the lazy constraints a callback adds are solved again.
        internal static int AfterSolve(IntPtr env, IntPtr lp, SelvatoProblem p, bool mip)
        {
            SelvatoSolution s = p.Soln;
            p.Nodes++;
            p.Resolving = false;
            bool stop = false;
            if (mip && s.X != null) {
                SelvatoCallbackData d = new SelvatoCallbackData();
                d.X = s.X;
                d.Obj = s.Obj;
                stop = Call(env, lp, "lazyconstraint", CPX_CALLBACK_MIP_CUT_FEAS, d, null);
                int added = AddCallbackCuts(p, d, true);
                if (added > 0 && !stop && p.Nodes < 1000) {
                    p.Resolving = true;
                    return Optimize(env, lp);
                }
                if (!stop && !Offer(env, lp, CPX_CALLBACK_MIP_INCUMBENT_NODESOLN, s.X, s.Obj, ref stop)) {
                    s.X = null;         // refused: the stand-in searches no further
                    s.Stat = s.Stat == CPXMIP_TIME_LIM_FEAS ? CPXMIP_TIME_LIM_INFEAS : CPXMIP_INFEASIBLE;
                }
                d = new SelvatoCallbackData();
                d.X = s.X ?? p.IncX;
                d.Obj = s.X != null ? s.Obj : p.IncObj;
                stop = stop || Call(env, lp, "usercut", CPX_CALLBACK_MIP_CUT_LOOP, d, null);
                AddCallbackCuts(p, d, false);
            }
            // The better of the package's solution and the incumbent of the MIP
            // starts; without the package's, the search ends incomplete.
            if (mip && p.IncX != null && (s.X == null || p.ObjSense * (p.IncObj - s.Obj) < 0)) {
                if (s.X == null)
                    s.Stat = s.Stat == CPXMIP_TIME_LIM_INFEAS ? CPXMIP_TIME_LIM_FEAS : CPXMIP_FEASIBLE;
                s.X = p.IncX;
                s.Obj = p.IncObj;
            }
            p.IncX = s.X;
            p.IncObj = s.Obj;
            if (mip) {
                stop = stop || Call(env, lp, "mip", CPX_CALLBACK_MIP, Point(p), null);
                stop = stop || Call(env, lp, "info", CPX_CALLBACK_MIP, Point(p), null);
            }
            else
                stop = Call(env, lp, "lp", CPX_CALLBACK_DUAL, Point(p), null) || Terminated(env);
            if (stop)
                Stopped(p, mip);
            return 0;
        }

        // ---- entry points inside a running callback

        private static SelvatoCallbackData Data(IntPtr cbdata)
        {
            return Lookup(cbdata) as SelvatoCallbackData;
        }

        // An answer, handed out as a handle the stand-in frees when the callback returns.
        private static int Answer(SelvatoCallbackData d, object value, ref IntPtr result)
        {
            GCHandle g = GCHandle.Alloc(value);
            d.Results.Add(g);
            result = (IntPtr)g;
            return 0;
        }

        private static int CallbackInfo(IntPtr env, IntPtr cbdata, int whichinfo, ref IntPtr result)
        {
            SelvatoCallbackData d = Data(cbdata);
            if (d == null)
                return CPXERR_BAD_ARGUMENT;
            SelvatoProblem p = d.Prob;
            SelvatoSolution s = p.Soln;
            bool solved = s != null, inc = p.IncX != null;
            double best = solved && s.X != null ? s.Best : p.ObjSense * -1e75;
            switch (whichinfo) {
            case 1: case 2:                                     // primal and dual objective
                return Answer(d, d.X != null ? d.Obj : 0.0, ref result);
            case 3:                                             // primal infeasibility
                return Answer(d, d.X != null ? Measure(p, d.X, 3, null) : 1.0, ref result);
            case 4:                                             // dual infeasibility
                return Answer(d, s != null && s.Pi != null ? Measure(p, s.X, 7, null) : 1.0, ref result);
            case 5:                                             // primal and dual feasible
                return Answer(d, d.X != null && Measure(p, d.X, 1, null) <= 1e-6 ? 1 : 0, ref result);
            case 6:
                return Answer(d, s != null && s.Pi != null && Measure(p, s.X, 5, null) <= 1e-6 ? 1 : 0, ref result);
            case 7: case 20:                                    // iterations
                return Answer(d, s != null && s.Pi != null ? Iterations(p) : 0L, ref result);
            case 19:                                            // end time and end ticks: the limits
                return Answer(d, p.StartTime + DblParam(env, CPX_PARAM_TILIM), ref result);
            case 27:
                return Answer(d, p.StartTicks + DblParam(env, CPX_PARAM_DETTILIM), ref result);
            case 28:
                return Answer(d, p.StartTime, ref result);
            case 29:
                return Answer(d, p.StartTicks, ref result);
            case 101:                                           // best integer, best bound, cutoff
            case 106:
                return Answer(d, inc ? p.IncObj : p.ObjSense * 1e75, ref result);
            case 102:
                return Answer(d, best, ref result);
            case 103: case 140:                                 // nodes, nodes left
                return Answer(d, p.Nodes, ref result);
            case 104: case 141:
                return Answer(d, solved ? 0L : 1L, ref result);
            case 105: case 142:                                 // MIP iterations: the package has no count
                return Answer(d, 0L, ref result);
            case 109:
                return Answer(d, inc ? 1 : 0, ref result);
            case 123:                                           // thread, threads
                return Answer(d, 0, ref result);
            case 124:
                return Answer(d, 1, ref result);
            case 125:
                return Answer(d, inc ? Math.Abs(p.IncObj - best) / (1e-10 + Math.Abs(p.IncObj)) : 1e75, ref result);
            }
            // Counts of the package's own cut classes: it reports none.
            if (Array.IndexOf(_cutInfos, whichinfo) >= 0)
                return Answer(d, 0, ref result);
            return NotInStandIn("CPXgetcallbackinfo (" + whichinfo + ")");
        }

        internal static int CPXgetcallbackinfo_0(IntPtr env, IntPtr cbdata, int wherefrom, int whichinfo, ref IntPtr result)
        {
            return CallbackInfo(env, cbdata, whichinfo, ref result);
        }

        internal static int CPXgetcallbackinfo_1(IntPtr env, IntPtr cbdata, int wherefrom, int whichinfo, ref IntPtr result)
        {
            return CallbackInfo(env, cbdata, whichinfo, ref result);
        }

        internal static int CPXgetcallbacklp(IntPtr env, IntPtr cbdata, int wherefrom, ref IntPtr lp)
        {
            SelvatoCallbackData d = Data(cbdata);
            if (d == null)
                return CPXERR_BAD_ARGUMENT;
            lp = d.Lp;
            return 0;
        }

        private static int CallbackValues(IntPtr cbdata, double[] src, double[] x, int begin, int end)
        {
            SelvatoCallbackData d = Data(cbdata);
            if (d == null)
                return CPXERR_BAD_ARGUMENT;
            if (src == null)
                return CPXERR_NO_SOLN;
            return GetValues(src, d.Prob.Cols, x, begin, end);
        }

        internal static int CPXgetcallbackincumbent(IntPtr env, IntPtr cbdata, int wherefrom, double[] x, int begin, int end)
        {
            SelvatoCallbackData d = Data(cbdata);
            return CallbackValues(cbdata, d != null ? d.Prob.IncX : null, x, begin, end);
        }

        internal static int CPXgetcallbacknodex(IntPtr env, IntPtr cbdata, int wherefrom, double[] x, int begin, int end)
        {
            SelvatoCallbackData d = Data(cbdata);
            return CallbackValues(cbdata, d != null ? d.X : null, x, begin, end);
        }

        internal static int CPXgetcallbacknodeobjval(IntPtr env, IntPtr cbdata, int wherefrom, double[] objval)
        {
            SelvatoCallbackData d = Data(cbdata);
            if (d == null || d.X == null)
                return d == null ? CPXERR_BAD_ARGUMENT : CPXERR_NO_SOLN;
            objval[0] = d.Obj;
            return 0;
        }

        // The bounds of the node: the stand-in's only node is the root.
        internal static int CPXgetcallbacknodelb(IntPtr env, IntPtr cbdata, int wherefrom, double[] lb, int begin, int end)
        {
            SelvatoCallbackData d = Data(cbdata);
            return d == null ? CPXERR_BAD_ARGUMENT : CPXgetlb(env, d.Lp, lb, begin, end);
        }

        internal static int CPXgetcallbacknodeub(IntPtr env, IntPtr cbdata, int wherefrom, double[] ub, int begin, int end)
        {
            SelvatoCallbackData d = Data(cbdata);
            return d == null ? CPXERR_BAD_ARGUMENT : CPXgetub(env, d.Lp, ub, begin, end);
        }

        // 0 integer feasible, 1 infeasible, as the point's values are.
        internal static int CPXgetcallbacknodeintfeas(IntPtr env, IntPtr cbdata, int wherefrom, int[] feas, int begin, int end)
        {
            SelvatoCallbackData d = Data(cbdata);
            if (d == null || d.X == null)
                return d == null ? CPXERR_BAD_ARGUMENT : CPXERR_NO_SOLN;
            if (!InRange(d.Prob.Cols, begin, end))
                return CPXERR_INDEX_RANGE;
            for (int j = begin; j <= end; j++) {
                byte t = d.Prob.Col(j).Type;
                feas[j - begin] = t != CPX_CONTINUOUS && Math.Abs(d.X[j] - Math.Round(d.X[j])) > 1e-5 ? 1 : 0;
            }
            return 0;
        }

        // A cut a cut callback adds: kept with the data of the callback.
        internal static int CPXcutcallbackadd(IntPtr env, IntPtr cbdata, int wherefrom, int nzcnt, double rhs, int sense,
                                              int[] cutind, double[] cutval, int purgeable)
        {
            SelvatoCallbackData d = Data(cbdata);
            if (d == null)
                return CPXERR_BAD_ARGUMENT;
            if (!InRange(d.Prob.Cols, cutind, nzcnt))
                return CPXERR_INDEX_RANGE;
            d.Cuts.Add(new SelvatoCut(d.Prob, (byte)sense, rhs, 0, nzcnt, cutind, cutval, null));
            return 0;
        }

        internal static int CPXcutcallbackaddlocal(IntPtr env, IntPtr cbdata, int wherefrom, int nzcnt, double rhs, int sense,
                                                   int[] cutind, double[] cutval)
        {
            return CPXcutcallbackadd(env, cbdata, wherefrom, nzcnt, rhs, sense, cutind, cutval, 0);
        }
    }
}
