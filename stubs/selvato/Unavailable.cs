// Stands in for the native SELVATO callable library: the entry points of the
// parts of the engine the stand-in does not provide. They answer
// CPXERR_NOT_IN_STANDIN; counters answer 0, as the package reports no such
// counts. Left: crushing, presolve status and the reduced problem (called only
// from node, solve and heuristic callbacks, which the stand-in never calls),
// MIP kappa statistics (the package gives no node LPs), network names (no
// caller), protected columns (SelvatoI.ProtectVariables has no caller, and the
// package's presolve cannot be told to keep columns) and the dual slacks of
// quadratic constraints (SelvatoI.GetQCDSlack has no caller, and the package
// gives no duals for quadratic constraints).
using System;

namespace ILOG.SELVATO
{
    public partial class SelvatoStubs
    {
        // ---- solution and status queries

        internal static long CPXSgetbaritcnt(IntPtr env, IntPtr lp)
        {
            return 0L;
        }

        internal static long CPXSgetcrossdexchcnt(IntPtr env, IntPtr lp)
        {
            return 0L;
        }

        internal static long CPXSgetcrossdpushcnt(IntPtr env, IntPtr lp)
        {
            return 0L;
        }

        internal static long CPXSgetcrosspexchcnt(IntPtr env, IntPtr lp)
        {
            return 0L;
        }

        internal static long CPXSgetcrossppushcnt(IntPtr env, IntPtr lp)
        {
            return 0L;
        }

        internal static long CPXSgetmipitcnt(IntPtr env, IntPtr lp)
        {
            return 0L;
        }

        internal static long CPXSgetphase1cnt(IntPtr env, IntPtr lp)
        {
            return 0L;
        }

        internal static long CPXSgetsiftitcnt(IntPtr env, IntPtr lp)
        {
            return 0L;
        }

        internal static long CPXSgetsiftphase1cnt(IntPtr env, IntPtr lp)
        {
            return 0L;
        }

        internal static int CPXcrushpi(IntPtr env, IntPtr lp, double[] a3, double[] a4)
        {
            return NotInStandIn("CPXcrushpi");
        }

        internal static int CPXcrushx(IntPtr env, IntPtr lp, double[] a3, double[] a4)
        {
            return NotInStandIn("CPXcrushx");
        }

        internal static int CPXgetdblquality(IntPtr env, IntPtr lp, double[] a3, int a4)
        {
            return NotInStandIn("CPXgetdblquality");
        }

        internal static int CPXgetdsbcnt(IntPtr env, IntPtr lp)
        {
            return 0;
        }

        internal static long CPXgetnodeint(IntPtr env, IntPtr lp)
        {
            return 0L;
        }

        internal static int CPXgetprestat(IntPtr env, IntPtr lp, int[] a3, int[] a4, int[] a5, int[] a6, int[] a7)
        {
            return NotInStandIn("CPXgetprestat");
        }

        internal static int CPXgetpsbcnt(IntPtr env, IntPtr lp)
        {
            return 0;
        }

        internal static int CPXgetredlp(IntPtr env, IntPtr lp, IntPtr[] a3)
        {
            return NotInStandIn("CPXgetredlp");
        }

        internal static int CPXgetsubmethod(IntPtr env, IntPtr lp)
        {
            return CPX_ALG_NONE;
        }

        internal static int CPXgetsubstat(IntPtr env, IntPtr lp)
        {
            return 0;
        }

        // ---- network names

        internal static unsafe int CPXNETgetarcname_aux(IntPtr env, IntPtr lp, byte** a3, byte* a4, int a5, ref int a6, int a7, int a8)
        {
            return NotInStandIn("CPXNETgetarcname_aux");
        }

        internal static unsafe int CPXNETgetnodename_aux(IntPtr env, IntPtr lp, byte** a3, byte* a4, int a5, ref int a6, int a7, int a8)
        {
            return NotInStandIn("CPXNETgetnodename_aux");
        }

        internal static int CPXNETgetprobname_aux(IntPtr env, IntPtr lp, byte[] a3, int a4, ref int a5)
        {
            return NotInStandIn("CPXNETgetprobname_aux");
        }

        // ---- protected columns

        internal static int CPXcopyprotected(IntPtr env, IntPtr lp, int a3, int[] a4)
        {
            return NotInStandIn("CPXcopyprotected");
        }

        // ---- quadratic constraints: solution

        internal static int CPXgetqconstrdslack(IntPtr env, IntPtr lp, int a3, int[] a4, int[] a5, double[] a6, int a7, int[] a8)
        {
            return NotInStandIn("CPXgetqconstrdslack");
        }

    }
}
