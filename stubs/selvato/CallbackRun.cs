// Stands in for the native SELVATO callable library: running the callbacks
// registered with the environment (and the generic callback of the problem)
// during a MIP or LP optimization, and the entry points a running callback
// asks. The package solves in one call and calls nothing back, so the stand-in
// calls them at the points it has. Before the package's solve, at the root:
// thread-up, each MIP start it checks as a candidate (lazy-constraint callback,
// generic candidate context, incumbent callback), then the MIP, MIP information and global
// progress callbacks. After it: the lazy-constraint callback and the candidate
// context for the solution found (constraints they add to cut it off are
// solved again, for this optimization), the incumbent callback, the user cut
// callback at that point, the MIP, MIP information and progress callbacks and
// thread-down; for an LP, the simplex callback. The package gives no other
// solutions, no node LPs and no counts of its own: the stand-in counts one
// node per package solve. A callback that aborts, or the termination cell,
// stops the optimization with the status of an abort.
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
        internal readonly ArrayList Cuts = new ArrayList();     // SelvatoCut, from a cut callback or a rejection
        internal IntPtr Env;
        internal long Context;          // of the generic callback
        internal int Source;            // of a candidate
        internal bool Rejected, Aborted;
        internal readonly ArrayList Posted = new ArrayList();   // points a generic callback posts
    }

    internal partial class SelvatoProblem
    {
        internal long Nodes;            // package solves of the running optimization
        internal bool Resolving;        // solving again with the constraints a callback added
        internal double[] IncX;         // the incumbent of the running optimization; null: none
        internal double IncObj;
        internal double StartTime;
        internal readonly ArrayList OptCuts = new ArrayList();  // SelvatoCut, added by callbacks in the running optimization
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
        internal const int CPX_CALLBACK_MIP_INCUMBENT_HEURSOLN = 117;
        internal const int CPX_CALLBACK_MIP_INCUMBENT_MIPSTART = 119;
        internal const int CPXMIP_FEASIBLE = 127;
        internal const long CPX_CALLBACKCONTEXT_THREAD_UP = 0x2, CPX_CALLBACKCONTEXT_THREAD_DOWN = 0x4,
                            CPX_CALLBACKCONTEXT_GLOBAL_PROGRESS = 0x10, CPX_CALLBACKCONTEXT_CANDIDATE = 0x20;
        internal const int CPX_PARAM_DETTILIM = 1127;

        private static readonly int[] _cutInfos = { 107, 108, 110, 111, 112, 115, 117, 119, 120, 122, 126, 133, 135, 136, 137 };

        // Calls the callback of a kind, when one is registered; true when it
        // asks to stop. action: 2 when it refuses the point, else its user action.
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
                if (getNativeInt(act) == 1)         // the user action "fail": stop
                    r = 1;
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

        // Calls the generic callback of the problem in a context it asked for;
        // true when it aborts. Solutions it posts are offered as candidates.
        private static bool CallGeneric(IntPtr env, IntPtr lp, long context, SelvatoCallbackData d)
        {
            SelvatoProblem p = Prob(lp);
            object[] f = (object[])p.Callbacks["generic"];
            if (f == null || ((long)f[2] & context) == 0)
                return false;
            d.Prob = p;
            d.Lp = lp;
            d.Env = env;
            d.Context = context;
            IntPtr ctx = NewHandle(d);
            int r;
            try {
                r = ((GenericCallbackDelegate)f[0])(ctx, context, (IntPtr)f[1]);
            }
            finally {
                FreeHandle(ctx);
            }
            bool stop = r != 0 || d.Aborted || Terminated(env);
            foreach (double[] x in d.Posted)
                Take(env, lp, p, x, CPX_CALLBACK_MIP_INCUMBENT_HEURSOLN, ref stop);
            d.Posted.Clear();
            return stop;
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

        private static bool Progress(IntPtr env, IntPtr lp, SelvatoProblem p)
        {
            return Call(env, lp, "mip", CPX_CALLBACK_MIP, Point(p), null) || Call(env, lp, "info", CPX_CALLBACK_MIP, Point(p), null)
                || CallGeneric(env, lp, CPX_CALLBACKCONTEXT_GLOBAL_PROGRESS, Point(p));
        }

        // Offers the candidate d.X to the candidate context of the generic callback,
        // then to the incumbent callback; true when both take it. The constraints
        // a rejection adds stay in d.Cuts.
        private static bool Offer(IntPtr env, IntPtr lp, int source, SelvatoCallbackData d, ref bool stop)
        {
            d.Source = source;
            stop |= CallGeneric(env, lp, CPX_CALLBACKCONTEXT_CANDIDATE, d);
            if (d.Rejected)
                return false;
            int[] action = new int[1];
            stop |= Call(env, lp, "incumbent", source, d, action);
            return action[0] != 2;
        }

        // Offers a solution, first to the lazy-constraint callback; one taken that
        // is better than the incumbent replaces it.
        private static bool Take(IntPtr env, IntPtr lp, SelvatoProblem p, double[] x, int source, ref bool stop)
        {
            SelvatoCallbackData d = new SelvatoCallbackData();
            d.X = x;
            d.Obj = CPXEobjfromx(lp, x);
            stop |= Call(env, lp, "lazyconstraint", CPX_CALLBACK_MIP_CUT_FEAS, d, null);
            bool taken = d.Cuts.Count == 0 && Offer(env, lp, source, d, ref stop);
            p.OptCuts.AddRange(d.Cuts);
            if (taken && (p.IncX == null || p.ObjSense * (d.Obj - p.IncObj) < 0)) {
                p.IncX = x;
                p.IncObj = d.Obj;
            }
            return taken;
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

        // Before the package's solve (Solve.cs): checks the MIP starts, calls
        // the callbacks of the root and hands the package the cuts and a MIP
        // start. True when the optimization stops there.
        internal static bool BeforeSolve(IntPtr env, IntPtr lp, SelvatoProblem p, MPModelProto m, bool mip)
        {
            bool stop = false;
            if (!p.Resolving) {
                SelvatoEnv e = Env(env);
                p.Nodes = 0;
                p.CutsUsed = 0;
                p.IncX = null;
                p.OptCuts.Clear();
                p.StartTime = e.Clock.Elapsed.TotalSeconds;
                p.CStat = p.RStat = null;
                stop = Terminated(env);
                if (mip && !stop) {
                    stop = CallGeneric(env, lp, CPX_CALLBACKCONTEXT_THREAD_UP, Point(p));
                    stop = stop || CheckStarts(env, lp, p, m);
                    stop = stop || Progress(env, lp, p);
                }
            }
            AddCuts(p, m, mip);
            if (stop)
                Stopped(p, mip);
            return stop;
        }

        // After the package's solve (Solve.cs): the callbacks see its solution.
        // The constraints they add to cut it off are solved again.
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
                bool taken = d.Cuts.Count == 0 && (stop || Offer(env, lp, CPX_CALLBACK_MIP_INCUMBENT_NODESOLN, d, ref stop));
                p.OptCuts.AddRange(d.Cuts);
                if (d.Cuts.Count > 0 && !stop && p.Nodes < 1000) {
                    p.Resolving = true;
                    return Optimize(env, lp);
                }
                if (!taken) {
                    s.X = null;         // refused: the stand-in searches no further
                    s.Stat = s.Stat == CPXMIP_TIME_LIM_FEAS ? CPXMIP_TIME_LIM_INFEAS : CPXMIP_INFEASIBLE;
                }
                d = new SelvatoCallbackData();
                d.X = s.X ?? p.IncX;
                d.Obj = s.X != null ? s.Obj : p.IncObj;
                stop = stop || d.X != null && Call(env, lp, "usercut", CPX_CALLBACK_MIP_CUT_LOOP, d, null);
                p.OptCuts.AddRange(d.Cuts);
            }
            // The better of the package's solution and the incumbent found
            // before; without the package's, the search ends incomplete.
            if (mip && p.IncX != null && (s.X == null || p.ObjSense * (p.IncObj - s.Obj) < 0)) {
                if (s.X == null)
                    s.Stat = s.Stat == CPXMIP_TIME_LIM_INFEAS ? CPXMIP_TIME_LIM_FEAS : CPXMIP_FEASIBLE;
                s.X = p.IncX;
                s.Obj = p.IncObj;
            }
            p.IncX = s.X;
            p.IncObj = s.Obj;
            if (mip) {
                stop = stop || Progress(env, lp, p);
                stop = CallGeneric(env, lp, CPX_CALLBACKCONTEXT_THREAD_DOWN, Point(p)) || stop;
            }
            else
                stop = Call(env, lp, "lp", CPX_CALLBACK_DUAL, Point(p), null);
            if (stop || Terminated(env))
                Stopped(p, mip);
            return 0;
        }

        // Nodes of a MIP optimization: one per solve of the package.
        internal static long CPXSgetnodecnt(IntPtr env, IntPtr lp)
        {
            SelvatoProblem p = Prob(lp);
            return p == null || p.Soln == null || !p.IsMip() ? 0L : p.Nodes;
        }

        internal static long CPXSgetnodeleftcnt(IntPtr env, IntPtr lp)
        {
            SelvatoProblem p = Prob(lp);
            return p == null || p.Soln == null || !p.IsMip() || p.Nodes > 0 ? 0L : 1L;
        }

        // The cutoff of a MIP optimization: the objective of its incumbent.
        internal static int CPXgetcutoff(IntPtr env, IntPtr lp, double[] cutoff_p)
        {
            SelvatoProblem p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            cutoff_p[0] = p.Soln != null && p.Soln.X != null && p.IsMip() ? p.Soln.Obj : p.ObjSense * 1e75;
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
            case 3: {                                           // primal infeasibility, past the tolerance
                double infeas = d.X != null ? Measure(p, d.X, 3, null) : 1.0;
                return Answer(d, infeas <= DblParam(env, CPX_PARAM_EPRHS) ? 0.0 : infeas, ref result);
            }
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
                return Answer(d, DblParam(env, CPX_PARAM_DETTILIM), ref result);
            case 28:
                return Answer(d, p.StartTime, ref result);
            case 29:
                return Answer(d, 0.0, ref result);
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
            case 134:                                           // user cuts, as CPXgetnumcuts counts them
                return Answer(d, p.CutsUsed, ref result);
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

        internal static int CPXgetcallbackincumbent(IntPtr env, IntPtr cbdata, int wherefrom, double[] x, int begin, int end)
        {
            SelvatoCallbackData d = Data(cbdata);
            return PointOf(d, d != null ? d.Prob.IncX : null, 0.0, x, begin, end, null);
        }

        internal static int CPXgetcallbacknodex(IntPtr env, IntPtr cbdata, int wherefrom, double[] x, int begin, int end)
        {
            SelvatoCallbackData d = Data(cbdata);
            return PointOf(d, d != null ? d.X : null, 0.0, x, begin, end, null);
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
            return NodeBounds(cbdata, lb, begin, end, false);
        }

        internal static int CPXgetcallbacknodeub(IntPtr env, IntPtr cbdata, int wherefrom, double[] ub, int begin, int end)
        {
            return NodeBounds(cbdata, ub, begin, end, true);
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

        // ---- entry points inside a running generic callback

        private static int GenericInfo(IntPtr context, int what, out double value)
        {
            value = 0.0;
            SelvatoCallbackData d = Data(context);
            if (d == null)
                return CPXERR_BAD_ARGUMENT;
            SelvatoProblem p = d.Prob;
            bool inc = p.IncX != null;
            switch (what) {
            case 0: case 2: case 8: case 9: case 10: case 12: case 13: break;     // thread, iterations, ticks, node, depth, restarts, cut loop
            case 1: value = p.Nodes; break;
            case 3: value = inc ? p.IncObj : p.ObjSense * 1e75; break;
            case 4: value = p.Soln != null && p.Soln.X != null ? p.Soln.Best : p.ObjSense * -1e75; break;
            case 5: value = 1; break;
            case 6: value = inc ? 1 : 0; break;
            case 7: value = Env(d.Env).Clock.Elapsed.TotalSeconds; break;
            case 11: value = d.Source; break;
            case 14: value = p.Soln != null ? 0 : 1; break;
            default: return NotInStandIn("CPXcallbackgetinfo (" + what + ")");
            }
            return 0;
        }

        internal static int CPXcallbackgetinfoint(IntPtr context, int what, int[] data_p)
        {
            double v;
            int status = GenericInfo(context, what, out v);
            data_p[0] = (int)v;
            return status;
        }

        internal static int CPXcallbackgetinfolong(IntPtr context, int what, long[] data_p)
        {
            double v;
            int status = GenericInfo(context, what, out v);
            data_p[0] = (long)v;
            return status;
        }

        internal static int CPXcallbackgetinfodbl(IntPtr context, int what, double[] data_p)
        {
            return GenericInfo(context, what, out data_p[0]);
        }

        internal static int CPXcallbackabort(IntPtr context)
        {
            SelvatoCallbackData d = Data(context);
            if (d == null)
                return CPXERR_BAD_ARGUMENT;
            d.Aborted = true;
            return 0;
        }

        private static int PointOf(SelvatoCallbackData d, double[] src, double obj, double[] x, int begin, int end, double[] obj_p)
        {
            if (d == null)
                return CPXERR_BAD_ARGUMENT;
            if (src == null)
                return CPXERR_NO_SOLN;
            if (obj_p != null)
                obj_p[0] = obj;
            return GetValues(src, d.Prob.Cols, x, begin, end);
        }

        internal static int CPXcallbackcandidateispoint(IntPtr context, int[] ispoint_p)
        {
            SelvatoCallbackData d = Data(context);
            if (d == null)
                return CPXERR_BAD_ARGUMENT;
            ispoint_p[0] = d.Context == CPX_CALLBACKCONTEXT_CANDIDATE ? 1 : 0;
            return 0;
        }

        // The stand-in's candidates are points, never rays.
        internal static int CPXcallbackcandidateisray(IntPtr context, int[] isray_p)
        {
            if (Data(context) == null)
                return CPXERR_BAD_ARGUMENT;
            isray_p[0] = 0;
            return 0;
        }

        internal static int CPXcallbackgetcandidatepoint(IntPtr context, double[] x, int begin, int end, double[] obj_p)
        {
            SelvatoCallbackData d = Data(context);
            return PointOf(d, d != null && d.Context == CPX_CALLBACKCONTEXT_CANDIDATE ? d.X : null, d != null ? d.Obj : 0.0,
                           x, begin, end, obj_p);
        }

        internal static int CPXcallbackgetincumbent(IntPtr context, double[] x, int begin, int end, double[] obj_p)
        {
            SelvatoCallbackData d = Data(context);
            return PointOf(d, d != null ? d.Prob.IncX : null, d != null ? d.Prob.IncObj : 0.0, x, begin, end, obj_p);
        }

        // Bounds: the stand-in's only node is the root, whose bounds are the global ones.
        private static int NodeBounds(IntPtr context, double[] b, int begin, int end, bool upper)
        {
            SelvatoCallbackData d = Data(context);
            if (d == null)
                return CPXERR_BAD_ARGUMENT;
            return upper ? CPXgetub(d.Env, d.Lp, b, begin, end) : CPXgetlb(d.Env, d.Lp, b, begin, end);
        }

        internal static int CPXcallbackgetgloballb(IntPtr context, double[] lb, int begin, int end)
        {
            return NodeBounds(context, lb, begin, end, false);
        }

        internal static int CPXcallbackgetglobalub(IntPtr context, double[] ub, int begin, int end)
        {
            return NodeBounds(context, ub, begin, end, true);
        }

        internal static int CPXcallbackgetlocallb(IntPtr context, double[] lb, int begin, int end)
        {
            return NodeBounds(context, lb, begin, end, false);
        }

        internal static int CPXcallbackgetlocalub(IntPtr context, double[] ub, int begin, int end)
        {
            return NodeBounds(context, ub, begin, end, true);
        }

        // Rejects the candidate; the constraints given cut it off in the rest of the optimization.
        internal static int CPXcallbackrejectcandidate(IntPtr context, int rcnt, int nzcnt, double[] rhs, byte[] sense,
                                                       int[] rmatbeg, int[] rmatind, double[] rmatval)
        {
            SelvatoCallbackData d = Data(context);
            if (d == null || d.Context != CPX_CALLBACKCONTEXT_CANDIDATE)
                return CPXERR_BAD_ARGUMENT;
            if (!InRange(d.Prob.Cols, rmatind, nzcnt))
                return CPXERR_INDEX_RANGE;
            d.Rejected = true;
            for (int i = 0; i < rcnt; i++)
                d.Cuts.Add(new SelvatoCut(d.Prob, sense[i], rhs[i], rmatbeg[i], (i + 1 < rcnt ? rmatbeg[i + 1] : nzcnt) - rmatbeg[i],
                                          rmatind, rmatval, null));
            return 0;
        }

        internal static int CPXcallbackrejectcandidatelocal(IntPtr context, int rcnt, int nzcnt, double[] rhs, byte[] sense,
                                                            int[] rmatbeg, int[] rmatind, double[] rmatval)
        {
            return CPXcallbackrejectcandidate(context, rcnt, nzcnt, rhs, sense, rmatbeg, rmatind, rmatval);
        }

        // A solution the callback found: offered as a candidate when it returns.
        // Unset columns are 0; strategy -1 (no check) skips the feasibility check.
        internal static int CPXcallbackpostheursoln(IntPtr context, int cnt, int[] ind, double[] val, double obj, int strategy)
        {
            SelvatoCallbackData d = Data(context);
            if (d == null)
                return CPXERR_BAD_ARGUMENT;
            if (!InRange(d.Prob.Cols, ind, cnt))
                return CPXERR_INDEX_RANGE;
            double[] x = new double[d.Prob.Cols.Count];
            for (int k = 0; k < cnt; k++)
                x[ind[k]] = val[k];
            if (strategy == -1 || Feasible(d.Env, d.Prob, x))
                d.Posted.Add(x);
            return 0;
        }
    }
}
