// Stands in for the native SELVATO callable library: callbacks. The
// environment and the problem keep the callback functions registered with
// them; CallbackRun.cs calls them. The entry points here, for what a running
// callback asks of a search tree the stand-in does not have (branches, node
// and SOS data), answer CPXERR_NOT_IN_STANDIN.
using System;

namespace ILOG.SELVATO
{
    public partial class SelvatoStubs
    {
        // Registers (or, with a null function, removes) a callback function of the environment.
        private static int SetCallbackFunc(IntPtr env, string kind, Delegate function, IntPtr handle)
        {
            SelvatoEnv e = Env(env);
            if (e == null)
                return CPXERR_NO_ENVIRONMENT;
            if (function == null)
                e.Callbacks.Remove(kind);
            else
                e.Callbacks[kind] = new object[] { function, handle };
            return 0;
        }

        private static int GetCallbackFunc<T>(IntPtr env, string kind, ref T function, ref IntPtr handle) where T : class
        {
            SelvatoEnv e = Env(env);
            if (e == null)
                return CPXERR_NO_ENVIRONMENT;
            object[] f = (object[])e.Callbacks[kind];
            function = f != null ? (T)f[0] : null;
            handle = f != null ? (IntPtr)f[1] : IntPtr.Zero;
            return 0;
        }

        internal static int CPXSsetbranchcallbackfunc_aux(IntPtr env, BranchCallbackDelegate callback, IntPtr cbhandle)
        {
            return SetCallbackFunc(env, "branch", callback, cbhandle);
        }

        internal static int CPXSgetbranchcallbackfunc_aux(IntPtr env, ref BranchCallbackDelegate callback_p, ref IntPtr cbhandle_p)
        {
            return GetCallbackFunc(env, "branch", ref callback_p, ref cbhandle_p);
        }

        internal static int CPXSsetbranchnosolncallbackfunc_aux(IntPtr env, BranchNoSolCallbackDelegate callback, IntPtr cbhandle)
        {
            return SetCallbackFunc(env, "branchnosoln", callback, cbhandle);
        }

        internal static int CPXSgetbranchnosolncallbackfunc_aux(IntPtr env, ref BranchNoSolCallbackDelegate callback_p, ref IntPtr cbhandle_p)
        {
            return GetCallbackFunc(env, "branchnosoln", ref callback_p, ref cbhandle_p);
        }

        internal static int CPXSsetdeletenodecallbackfunc_aux(IntPtr env, DeleteNodeCallbackDelegate callback, IntPtr cbhandle)
        {
            return SetCallbackFunc(env, "deletenode", callback, cbhandle);
        }

        internal static int CPXSgetdeletenodecallbackfunc_aux(IntPtr env, ref DeleteNodeCallbackDelegate callback_p, ref IntPtr cbhandle_p)
        {
            return GetCallbackFunc(env, "deletenode", ref callback_p, ref cbhandle_p);
        }

        internal static int CPXSsetheuristiccallbackfunc_aux(IntPtr env, HeuristicCallbackDelegate callback, IntPtr cbhandle)
        {
            return SetCallbackFunc(env, "heuristic", callback, cbhandle);
        }

        internal static int CPXSgetheuristiccallbackfunc_aux(IntPtr env, ref HeuristicCallbackDelegate callback_p, ref IntPtr cbhandle_p)
        {
            return GetCallbackFunc(env, "heuristic", ref callback_p, ref cbhandle_p);
        }

        internal static int CPXSsetincumbentcallbackfunc_aux(IntPtr env, IncumbentCallbackDelegate callback, IntPtr cbhandle)
        {
            return SetCallbackFunc(env, "incumbent", callback, cbhandle);
        }

        internal static int CPXSgetincumbentcallbackfunc_aux(IntPtr env, ref IncumbentCallbackDelegate callback_p, ref IntPtr cbhandle_p)
        {
            return GetCallbackFunc(env, "incumbent", ref callback_p, ref cbhandle_p);
        }

        internal static int CPXSsetlazyconstraintcallbackfunc_aux(IntPtr env, LazyConstraintCallbackDelegate callback, IntPtr cbhandle)
        {
            return SetCallbackFunc(env, "lazyconstraint", callback, cbhandle);
        }

        internal static int CPXSgetlazyconstraintcallbackfunc_aux(IntPtr env, ref LazyConstraintCallbackDelegate callback_p, ref IntPtr cbhandle_p)
        {
            return GetCallbackFunc(env, "lazyconstraint", ref callback_p, ref cbhandle_p);
        }

        internal static int CPXSsetlpcallbackfunc_aux(IntPtr env, LPCallbackDelegate callback, IntPtr cbhandle)
        {
            return SetCallbackFunc(env, "lp", callback, cbhandle);
        }

        internal static int CPXSgetlpcallbackfunc_aux(IntPtr env, ref LPCallbackDelegate callback_p, ref IntPtr cbhandle_p)
        {
            return GetCallbackFunc(env, "lp", ref callback_p, ref cbhandle_p);
        }

        internal static int CPXSsetmipcallbackfunc_aux(IntPtr env, MIPCallbackDelegate callback, IntPtr cbhandle)
        {
            return SetCallbackFunc(env, "mip", callback, cbhandle);
        }

        internal static int CPXSgetmipcallbackfunc_aux(IntPtr env, ref MIPCallbackDelegate callback_p, ref IntPtr cbhandle_p)
        {
            return GetCallbackFunc(env, "mip", ref callback_p, ref cbhandle_p);
        }

        internal static int CPXSsetnetcallbackfunc_aux(IntPtr env, NetCallbackDelegate callback, IntPtr cbhandle)
        {
            return SetCallbackFunc(env, "net", callback, cbhandle);
        }

        internal static int CPXSgetnetcallbackfunc_aux(IntPtr env, ref NetCallbackDelegate callback_p, ref IntPtr cbhandle_p)
        {
            return GetCallbackFunc(env, "net", ref callback_p, ref cbhandle_p);
        }

        internal static int CPXSsetnodecallbackfunc_aux(IntPtr env, NodeCallbackDelegate callback, IntPtr cbhandle)
        {
            return SetCallbackFunc(env, "node", callback, cbhandle);
        }

        internal static int CPXSgetnodecallbackfunc_aux(IntPtr env, ref NodeCallbackDelegate callback_p, ref IntPtr cbhandle_p)
        {
            return GetCallbackFunc(env, "node", ref callback_p, ref cbhandle_p);
        }

        internal static int CPXSsetsolvecallbackfunc_aux(IntPtr env, SolveCallbackDelegate callback, IntPtr cbhandle)
        {
            return SetCallbackFunc(env, "solve", callback, cbhandle);
        }

        internal static int CPXSgetsolvecallbackfunc_aux(IntPtr env, ref SolveCallbackDelegate callback_p, ref IntPtr cbhandle_p)
        {
            return GetCallbackFunc(env, "solve", ref callback_p, ref cbhandle_p);
        }

        internal static int CPXSsetusercutcallbackfunc_aux(IntPtr env, UserCutCallbackDelegate callback, IntPtr cbhandle)
        {
            return SetCallbackFunc(env, "usercut", callback, cbhandle);
        }

        internal static int CPXSgetusercutcallbackfunc_aux(IntPtr env, ref UserCutCallbackDelegate callback_p, ref IntPtr cbhandle_p)
        {
            return GetCallbackFunc(env, "usercut", ref callback_p, ref cbhandle_p);
        }

        internal static int CPXSsetinfocallbackfunc_aux(IntPtr env, MIPInfoCallbackDelegate callback, IntPtr cbhandle)
        {
            return SetCallbackFunc(env, "info", callback, cbhandle);
        }

        internal static int CPXSsettuningcallbackfunc_aux(IntPtr env, TuningCallbackDelegate callback, IntPtr cbhandle)
        {
            return SetCallbackFunc(env, "tuning", callback, cbhandle);
        }

        // The generic callback of a problem, with the contexts it is called in.
        internal static int CPXScallbacksetfunc_aux(IntPtr env, IntPtr lp, long contextmask, GenericCallbackDelegate callback,
                                                    IntPtr userhandle)
        {
            SelvatoProblem p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            if (contextmask == 0L || callback == null)
                p.Callbacks.Remove("generic");
            else
                p.Callbacks["generic"] = new object[] { callback, userhandle, contextmask };
            return 0;
        }

        internal static int CPXScallbackgetfunc_aux(IntPtr env, IntPtr lp, ref long contextmask_p,
                                                    GenericCallbackDelegate[] callback_p, ref IntPtr userhandle_p)
        {
            SelvatoProblem p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            object[] f = (object[])p.Callbacks["generic"];
            contextmask_p = f != null ? (long)f[2] : 0L;
            if (callback_p != null) callback_p[0] = f != null ? (GenericCallbackDelegate)f[0] : null;
            userhandle_p = f != null ? (IntPtr)f[1] : IntPtr.Zero;
            return 0;
        }

        internal static int CPXSmodelasstcallbacksetfunc_aux(IntPtr env, IntPtr lp, ModelAsstCallbackDelegate callback,
                                                             IntPtr userhandle)
        {
            SelvatoProblem p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            if (callback == null)
                p.Callbacks.Remove("modelasst");
            else
                p.Callbacks["modelasst"] = new object[] { callback, userhandle };
            return 0;
        }

        internal static int CPXSmodelasstcallbackgetfunc_aux(IntPtr env, IntPtr lp, ModelAsstCallbackDelegate[] callback_p,
                                                             ref IntPtr userhandle_p)
        {
            SelvatoProblem p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            object[] f = (object[])p.Callbacks["modelasst"];
            if (callback_p != null) callback_p[0] = f != null ? (ModelAsstCallbackDelegate)f[0] : null;
            userhandle_p = f != null ? (IntPtr)f[1] : IntPtr.Zero;
            return 0;
        }

        // ---- legacy callbacks: information and actions inside a running callback

        internal static int CPXSbranchcallbackbranchasSELVATO_aux(IntPtr env, IntPtr cbdata, int wherefrom, int a4, IntPtr a5, ref long a6)
        {
            return NotInStandIn("CPXSbranchcallbackbranchasSELVATO_aux");
        }

        internal static int CPXSbranchcallbackbranchasSELVATO_aux(IntPtr env, IntPtr cbdata, int wherefrom, int a4, IntPtr a5, long[] a6)
        {
            return NotInStandIn("CPXSbranchcallbackbranchasSELVATO_aux");
        }

        internal static int CPXSbranchcallbackbranchbds_aux(IntPtr env, IntPtr cbdata, int wherefrom, int a4, int[] a5, byte[] a6, double[] a7, double a8, IntPtr a9, ref long a10)
        {
            return NotInStandIn("CPXSbranchcallbackbranchbds_aux");
        }

        internal static int CPXSbranchcallbackbranchbds_aux(IntPtr env, IntPtr cbdata, int wherefrom, int a4, int[] a5, byte[] a6, double[] a7, double a8, IntPtr a9, long[] a10)
        {
            return NotInStandIn("CPXSbranchcallbackbranchbds_aux");
        }

        internal static int CPXSbranchcallbackbranchconstraints_aux(IntPtr env, IntPtr cbdata, int wherefrom, int a4, int a5, double[] a6, byte[] a7, int[] a8, int[] a9, double[] a10, double a11, IntPtr a12, ref long a13)
        {
            return NotInStandIn("CPXSbranchcallbackbranchconstraints_aux");
        }

        internal static int CPXSbranchcallbackbranchconstraints_aux(IntPtr env, IntPtr cbdata, int wherefrom, int a4, int a5, double[] a6, byte[] a7, int[] a8, int[] a9, double[] a10, double a11, IntPtr a12, long[] a13)
        {
            return NotInStandIn("CPXSbranchcallbackbranchconstraints_aux");
        }

        internal static int CPXSbranchcallbackbranchgeneral_aux(IntPtr env, IntPtr cbdata, int wherefrom, int a4, int[] a5, byte[] a6, double[] a7, int a8, int a9, double[] a10, byte[] a11, int[] a12, int[] a13, double[] a14, double a15, IntPtr a16, ref long a17)
        {
            return NotInStandIn("CPXSbranchcallbackbranchgeneral_aux");
        }

        internal static int CPXSbranchcallbackbranchgeneral_aux(IntPtr env, IntPtr cbdata, int wherefrom, int a4, int[] a5, byte[] a6, double[] a7, int a8, int a9, double[] a10, byte[] a11, int[] a12, int[] a13, double[] a14, double a15, IntPtr a16, long[] a17)
        {
            return NotInStandIn("CPXSbranchcallbackbranchgeneral_aux");
        }

        internal static int CPXScallbackmakebranch(IntPtr context, int a2, int[] a3, byte[] a4, double[] a5, int a6, int a7, double[] a8, byte[] a9, int[] a10, int[] a11, double[] a12, double a13, long[] a14)
        {
            return NotInStandIn("CPXScallbackmakebranch");
        }

        internal static int CPXSgetcallbackindicatorinfo_10(IntPtr env, IntPtr cbdata, int wherefrom, int a4, int a5, ref IntPtr a6)
        {
            return NotInStandIn("CPXSgetcallbackindicatorinfo_10");
        }

        internal static int CPXSgetcallbackindicatorinfo_11(IntPtr env, IntPtr cbdata, int wherefrom, int a4, int a5, ref IntPtr a6)
        {
            return NotInStandIn("CPXSgetcallbackindicatorinfo_11");
        }

        internal static int CPXSgetcallbacknodeinfo_12(IntPtr env, IntPtr cbdata, int wherefrom, long a4, int a5, ref IntPtr a6)
        {
            return NotInStandIn("CPXSgetcallbacknodeinfo_12");
        }

        internal static int CPXSgetcallbacknodeinfo_13(IntPtr env, IntPtr cbdata, int wherefrom, long a4, int a5, ref IntPtr a6)
        {
            return NotInStandIn("CPXSgetcallbacknodeinfo_13");
        }

        internal static int CPXSgetcallbackseqinfo_14(IntPtr env, IntPtr cbdata, int wherefrom, long a4, int a5, ref IntPtr a6)
        {
            return NotInStandIn("CPXSgetcallbackseqinfo_14");
        }

        internal static int CPXSgetcallbackseqinfo_15(IntPtr env, IntPtr cbdata, int wherefrom, long a4, int a5, ref IntPtr a6)
        {
            return NotInStandIn("CPXSgetcallbackseqinfo_15");
        }

        internal static int CPXSgetcallbacksosinfo_16(IntPtr env, IntPtr cbdata, int wherefrom, int a4, int a5, int a6, ref IntPtr a7)
        {
            return NotInStandIn("CPXSgetcallbacksosinfo_16");
        }

        internal static int CPXSgetcallbacksosinfo_17(IntPtr env, IntPtr cbdata, int wherefrom, int a4, int a5, int a6, ref IntPtr a7)
        {
            return NotInStandIn("CPXSgetcallbacksosinfo_17");
        }

        internal static int CPXbranchcallbackbranchasSELVATO_aux(IntPtr env, IntPtr cbdata, int wherefrom, int a4, IntPtr a5, ref int a6)
        {
            return NotInStandIn("CPXbranchcallbackbranchasSELVATO_aux");
        }

        internal static int CPXbranchcallbackbranchasSELVATO_aux(IntPtr env, IntPtr cbdata, int wherefrom, int a4, IntPtr a5, int[] a6)
        {
            return NotInStandIn("CPXbranchcallbackbranchasSELVATO_aux");
        }

        internal static int CPXbranchcallbackbranchbds_aux(IntPtr env, IntPtr cbdata, int wherefrom, int a4, int[] a5, byte[] a6, double[] a7, double a8, IntPtr a9, ref int a10)
        {
            return NotInStandIn("CPXbranchcallbackbranchbds_aux");
        }

        internal static int CPXbranchcallbackbranchbds_aux(IntPtr env, IntPtr cbdata, int wherefrom, int a4, int[] a5, byte[] a6, double[] a7, double a8, IntPtr a9, int[] a10)
        {
            return NotInStandIn("CPXbranchcallbackbranchbds_aux");
        }

        internal static int CPXbranchcallbackbranchconstraints_aux(IntPtr env, IntPtr cbdata, int wherefrom, int a4, int a5, double[] a6, byte[] a7, int[] a8, int[] a9, double[] a10, double a11, IntPtr a12, ref int a13)
        {
            return NotInStandIn("CPXbranchcallbackbranchconstraints_aux");
        }

        internal static int CPXbranchcallbackbranchconstraints_aux(IntPtr env, IntPtr cbdata, int wherefrom, int a4, int a5, double[] a6, byte[] a7, int[] a8, int[] a9, double[] a10, double a11, IntPtr a12, int[] a13)
        {
            return NotInStandIn("CPXbranchcallbackbranchconstraints_aux");
        }

        internal static int CPXbranchcallbackbranchgeneral_aux(IntPtr env, IntPtr cbdata, int wherefrom, int a4, int[] a5, byte[] a6, double[] a7, int a8, int a9, double[] a10, byte[] a11, int[] a12, int[] a13, double[] a14, double a15, IntPtr a16, ref int a17)
        {
            return NotInStandIn("CPXbranchcallbackbranchgeneral_aux");
        }

        internal static int CPXbranchcallbackbranchgeneral_aux(IntPtr env, IntPtr cbdata, int wherefrom, int a4, int[] a5, byte[] a6, double[] a7, int a8, int a9, double[] a10, byte[] a11, int[] a12, int[] a13, double[] a14, double a15, IntPtr a16, int[] a17)
        {
            return NotInStandIn("CPXbranchcallbackbranchgeneral_aux");
        }

        internal static int CPXgetcallbackbranchconstraints(IntPtr env, IntPtr cbdata, int wherefrom, int a4, int[] a5, int[] a6, double[] a7, byte[] a8, int[] a9, int[] a10, double[] a11, int a12, int[] a13)
        {
            return NotInStandIn("CPXgetcallbackbranchconstraints");
        }

        internal static int CPXgetcallbackindicatorinfo_2(IntPtr env, IntPtr cbdata, int wherefrom, int a4, int a5, ref IntPtr a6)
        {
            return NotInStandIn("CPXgetcallbackindicatorinfo_2");
        }

        internal static int CPXgetcallbackindicatorinfo_3(IntPtr env, IntPtr cbdata, int wherefrom, int a4, int a5, ref IntPtr a6)
        {
            return NotInStandIn("CPXgetcallbackindicatorinfo_3");
        }

        internal static int CPXgetcallbacknodeinfo_4(IntPtr env, IntPtr cbdata, int wherefrom, int a4, int a5, ref IntPtr a6)
        {
            return NotInStandIn("CPXgetcallbacknodeinfo_4");
        }

        internal static int CPXgetcallbacknodeinfo_5(IntPtr env, IntPtr cbdata, int wherefrom, int a4, int a5, ref IntPtr a6)
        {
            return NotInStandIn("CPXgetcallbacknodeinfo_5");
        }

        internal static int CPXgetcallbacknodelp(IntPtr env, IntPtr cbdata, int wherefrom, IntPtr[] a4)
        {
            return NotInStandIn("CPXgetcallbacknodelp");
        }

        internal static int CPXgetcallbackpseudocosts(IntPtr env, IntPtr cbdata, int wherefrom, double[] a4, double[] a5, int a6, int a7)
        {
            return NotInStandIn("CPXgetcallbackpseudocosts");
        }

        internal static int CPXgetcallbackseqinfo_6(IntPtr env, IntPtr cbdata, int wherefrom, int a4, int a5, ref IntPtr a6)
        {
            return NotInStandIn("CPXgetcallbackseqinfo_6");
        }

        internal static int CPXgetcallbackseqinfo_7(IntPtr env, IntPtr cbdata, int wherefrom, int a4, int a5, ref IntPtr a6)
        {
            return NotInStandIn("CPXgetcallbackseqinfo_7");
        }

        internal static int CPXgetcallbacksosinfo_8(IntPtr env, IntPtr cbdata, int wherefrom, int a4, int a5, int a6, ref IntPtr a7)
        {
            return NotInStandIn("CPXgetcallbacksosinfo_8");
        }

        internal static int CPXgetcallbacksosinfo_9(IntPtr env, IntPtr cbdata, int wherefrom, int a4, int a5, int a6, ref IntPtr a7)
        {
            return NotInStandIn("CPXgetcallbacksosinfo_9");
        }


        // ---- generic callbacks: information and actions inside a running callback

        internal static int CPXScallbacksetnodeuserhandle_aux(IntPtr env, IntPtr cbdata, int wherefrom, long a4, IntPtr a5, ref IntPtr a6)
        {
            return NotInStandIn("CPXScallbacksetnodeuserhandle_aux");
        }

        internal static int CPXScallbacksetuserhandle_aux(IntPtr env, IntPtr cbdata, int wherefrom, IntPtr a4, ref IntPtr a5)
        {
            return NotInStandIn("CPXScallbacksetuserhandle_aux");
        }

        internal static int CPXcallbackaddusercuts(IntPtr context, int a2, int a3, double[] a4, byte[] a5, int[] a6, int[] a7, double[] a8, int[] a9, int[] a10)
        {
            return NotInStandIn("CPXcallbackaddusercuts");
        }

        internal static int CPXcallbackexitcutloop(IntPtr context)
        {
            return NotInStandIn("CPXcallbackexitcutloop");
        }

        internal static int CPXcallbackgetcandidateray(IntPtr context, double[] a2, int a3, int a4)
        {
            return NotInStandIn("CPXcallbackgetcandidateray");
        }

        internal static int CPXcallbackgetrelaxationpoint(IntPtr context, double[] a2, int a3, int a4, double[] a5)
        {
            return NotInStandIn("CPXcallbackgetrelaxationpoint");
        }

        internal static int CPXcallbackgetrelaxationstatus(IntPtr context, int[] a2, long a3)
        {
            return NotInStandIn("CPXcallbackgetrelaxationstatus");
        }

        internal static int CPXcallbackprunenode(IntPtr context)
        {
            return NotInStandIn("CPXcallbackprunenode");
        }
    }
}
