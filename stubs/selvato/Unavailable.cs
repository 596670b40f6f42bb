// Stands in for the native SELVATO callable library: the entry points of the
// parts of the engine the stand-in does not provide. They answer
// CPXERR_NOT_IN_STANDIN; counters answer 0, as the package reports no such
// counts. Left: crushing, presolve status and the reduced problem (called only
// from node, solve and heuristic callbacks, which the stand-in never calls),
// MIP kappa statistics (the package gives no node LPs), network names (no
// caller), protected columns (SelvatoI.ProtectVariables has no caller, and the
// package's presolve cannot be told to keep columns) and the dual slacks of
// quadratic constraints (SelvatoI.GetQCDSlack has no caller, and the package
// gives no duals for quadratic constraints); the mean objective, replaced count
// and deletion of pool solutions, filter files and the filters read back,
// annotation names and defaults, and the certificate that a quadratic
// objective is not convex (the SelvatoI members that call them have no
// public caller).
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

        // ---- solution pool and filters

        internal static int CPXgetsolnpoolnumreplaced(IntPtr env, IntPtr lp)
        {
            return 0;
        }

        internal static int CPXgetsolnpoolmeanobjval(IntPtr env, IntPtr lp, double[] meanobjval_p)
        {
            return NotInStandIn("CPXgetsolnpoolmeanobjval");
        }

        internal static int CPXdelsolnpoolsolns(IntPtr env, IntPtr lp, int begin, int end)
        {
            return NotInStandIn("CPXdelsolnpoolsolns");
        }

        internal static int CPXEgetsolnpoolfilter(IntPtr env, IntPtr lp, int[] type_p, double[] lb_p, double[] ub_p,
                                                  double[] unused, int[] ind, double[] val, double[] refval, int space,
                                                  int[] surplus_p, int which)
        {
            return NotInStandIn("CPXEgetsolnpoolfilter");
        }

        internal static unsafe int CPXgetsolnpoolfiltername_aux(IntPtr env, IntPtr lp, byte* buf_str, int bufspace,
                                                                ref int surplus_p, int which)
        {
            return NotInStandIn("CPXgetsolnpoolfiltername_aux");
        }

        internal static int CPXfltwrite(IntPtr env, IntPtr lp, byte[] filename_str)
        {
            return NotInStandIn("CPXfltwrite");
        }

        internal static int CPXreadcopysolnpoolfilters(IntPtr env, IntPtr lp, byte[] filename_str)
        {
            return NotInStandIn("CPXreadcopysolnpoolfilters");
        }

        // ---- annotations

        internal static int CPXgetlongannotationname_aux(IntPtr env, IntPtr lp, int idx, byte[] buf_str, int bufspace, ref int surplus_p)
        {
            return NotInStandIn("CPXgetlongannotationname_aux");
        }

        internal static int CPXgetdblannotationname_aux(IntPtr env, IntPtr lp, int idx, byte[] buf_str, int bufspace, ref int surplus_p)
        {
            return NotInStandIn("CPXgetdblannotationname_aux");
        }

        internal static int CPXgetlongannotationdefval(IntPtr env, IntPtr lp, int idx, long[] defval_p)
        {
            return NotInStandIn("CPXgetlongannotationdefval");
        }

        internal static int CPXgetdblannotationdefval(IntPtr env, IntPtr lp, int idx, double[] defval_p)
        {
            return NotInStandIn("CPXgetdblannotationdefval");
        }

        // ---- quadratic objective

        internal static int CPXqpindefcertificate(IntPtr env, IntPtr lp, double[] x)
        {
            return NotInStandIn("CPXqpindefcertificate");
        }
    }
}
