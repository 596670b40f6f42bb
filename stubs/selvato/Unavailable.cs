// Stands in for the native SELVATO callable library: the entry points of the
// parts of the engine the stand-in does not provide: presolve and pivoting,
// rays and Farkas certificates, the solution pool and populate, network names,
// protected columns, LP start values and annotations. They answer
// CPXERR_NOT_IN_STANDIN; counters answer 0, as the package reports no such
// counts.
using System;

namespace ILOG.SELVATO
{
    public partial class SelvatoStubs
    {
        // ---- solution and status queries

        internal static int CPXEcangetbase(IntPtr env, IntPtr lp)
        {
            return 0;
        }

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

        internal static int CPXdualfarkas(IntPtr env, IntPtr lp, double[] a3, double[] a4)
        {
            return NotInStandIn("CPXdualfarkas");
        }

        internal static int CPXgetdblquality(IntPtr env, IntPtr lp, double[] a3, int a4)
        {
            return NotInStandIn("CPXgetdblquality");
        }

        internal static int CPXgetdsbcnt(IntPtr env, IntPtr lp)
        {
            return 0;
        }

        internal static int CPXgetijdiv(IntPtr env, IntPtr lp, int[] a3, int[] a4)
        {
            return NotInStandIn("CPXgetijdiv");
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

        internal static int CPXgetray(IntPtr env, IntPtr lp, double[] a3)
        {
            return NotInStandIn("CPXgetray");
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

        internal static int CPXqpindefcertificate(IntPtr env, IntPtr lp, double[] a3)
        {
            return NotInStandIn("CPXqpindefcertificate");
        }

        // ---- solution pool and populate

        internal static int CPXEgetsolnpoolfilter(IntPtr env, IntPtr lp, int[] a3, double[] a4, double[] a5, double[] a6, int[] a7, double[] a8, double[] a9, int a10, int[] a11, int a12)
        {
            return NotInStandIn("CPXEgetsolnpoolfilter");
        }

        internal static int CPXaddsolnpooldivfilter(IntPtr env, IntPtr lp, double a3, double a4, int a5, int[] a6, double[] a7, double[] a8, string a9)
        {
            return NotInStandIn("CPXaddsolnpooldivfilter");
        }

        internal static int CPXaddsolnpoolrngfilter(IntPtr env, IntPtr lp, double a3, double a4, int a5, int[] a6, double[] a7, string a8)
        {
            return NotInStandIn("CPXaddsolnpoolrngfilter");
        }

        internal static int CPXdelsolnpoolfilters(IntPtr env, IntPtr lp, int a3, int a4)
        {
            return NotInStandIn("CPXdelsolnpoolfilters");
        }

        internal static int CPXdelsolnpoolsolns(IntPtr env, IntPtr lp, int a3, int a4)
        {
            return NotInStandIn("CPXdelsolnpoolsolns");
        }

        internal static unsafe int CPXgetsolnpoolfiltername_aux(IntPtr env, IntPtr lp, byte* a3, int a4, ref int a5, int a6)
        {
            return NotInStandIn("CPXgetsolnpoolfiltername_aux");
        }

        internal static int CPXgetsolnpoolmeanobjval(IntPtr env, IntPtr lp, double[] a3)
        {
            return NotInStandIn("CPXgetsolnpoolmeanobjval");
        }

        internal static int CPXgetsolnpoolnumfilters(IntPtr env, IntPtr lp)
        {
            return 0;
        }

        internal static int CPXgetsolnpoolnumreplaced(IntPtr env, IntPtr lp)
        {
            return 0;
        }

        internal static int CPXgetsolnpoolnumsolns(IntPtr env, IntPtr lp)
        {
            return 0;
        }

        internal static int CPXgetsolnpoolobjval(IntPtr env, IntPtr lp, int a3, double[] a4)
        {
            return NotInStandIn("CPXgetsolnpoolobjval");
        }

        internal static int CPXgetsolnpoolqconstrslack(IntPtr env, IntPtr lp, int a3, double[] a4, int a5, int a6)
        {
            return NotInStandIn("CPXgetsolnpoolqconstrslack");
        }

        internal static int CPXgetsolnpoolslack(IntPtr env, IntPtr lp, int a3, double[] a4, int a5, int a6)
        {
            return NotInStandIn("CPXgetsolnpoolslack");
        }

        internal static int CPXgetsolnpoolx(IntPtr env, IntPtr lp, int a3, double[] a4, int a5, int a6)
        {
            return NotInStandIn("CPXgetsolnpoolx");
        }

        internal static int CPXpopulate(IntPtr env, IntPtr lp)
        {
            return NotInStandIn("CPXpopulate");
        }

        internal static int CPXreadcopysolnpoolfilters(IntPtr env, IntPtr lp, byte[] a3)
        {
            return NotInStandIn("CPXreadcopysolnpoolfilters");
        }

        internal static int CPXsolwritesolnpoolall(IntPtr env, IntPtr lp, byte[] a3)
        {
            return NotInStandIn("CPXsolwritesolnpoolall");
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

        // ---- solving

        internal static int CPXbasicpresolve(IntPtr env, IntPtr lp, double[] a3, double[] a4, int[] a5)
        {
            return NotInStandIn("CPXbasicpresolve");
        }

        internal static int CPXpivotin(IntPtr env, IntPtr lp, int[] a3, int a4)
        {
            return NotInStandIn("CPXpivotin");
        }

        internal static int CPXpivotout(IntPtr env, IntPtr lp, int[] a3, int a4)
        {
            return NotInStandIn("CPXpivotout");
        }

        // ---- other files

        internal static int CPXfltwrite(IntPtr env, IntPtr lp, byte[] a3)
        {
            return NotInStandIn("CPXfltwrite");
        }

        // ---- starting point

        internal static int CPXcopyprotected(IntPtr env, IntPtr lp, int a3, int[] a4)
        {
            return NotInStandIn("CPXcopyprotected");
        }

        internal static int CPXcopystart(IntPtr env, IntPtr lp, int[] a3, int[] a4, double[] a5, double[] a6, double[] a7, double[] a8)
        {
            return NotInStandIn("CPXcopystart");
        }

        // ---- annotations

        internal static int CPXdeldblannotation(IntPtr env, IntPtr lp, int a3)
        {
            return NotInStandIn("CPXdeldblannotation");
        }

        internal static int CPXdellongannotation(IntPtr env, IntPtr lp, int a3)
        {
            return NotInStandIn("CPXdellongannotation");
        }

        internal static int CPXgetdblannotationdefval(IntPtr env, IntPtr lp, int a3, double[] a4)
        {
            return NotInStandIn("CPXgetdblannotationdefval");
        }

        internal static int CPXgetdblannotationindex(IntPtr env, IntPtr lp, string a3, int[] a4)
        {
            return NotInStandIn("CPXgetdblannotationindex");
        }

        internal static int CPXgetdblannotationname_aux(IntPtr env, IntPtr lp, int a3, byte[] a4, int a5, ref int a6)
        {
            return NotInStandIn("CPXgetdblannotationname_aux");
        }

        internal static int CPXgetdblannotations(IntPtr env, IntPtr lp, int a3, int a4, double[] a5, int a6, int a7)
        {
            return NotInStandIn("CPXgetdblannotations");
        }

        internal static int CPXgetlongannotationdefval(IntPtr env, IntPtr lp, int a3, long[] a4)
        {
            return NotInStandIn("CPXgetlongannotationdefval");
        }

        internal static int CPXgetlongannotationindex(IntPtr env, IntPtr lp, string a3, int[] a4)
        {
            return NotInStandIn("CPXgetlongannotationindex");
        }

        internal static int CPXgetlongannotationname_aux(IntPtr env, IntPtr lp, int a3, byte[] a4, int a5, ref int a6)
        {
            return NotInStandIn("CPXgetlongannotationname_aux");
        }

        internal static int CPXgetlongannotations(IntPtr env, IntPtr lp, int a3, int a4, long[] a5, int a6, int a7)
        {
            return NotInStandIn("CPXgetlongannotations");
        }

        internal static int CPXgetnumdblannotations(IntPtr env, IntPtr lp)
        {
            return 0;
        }

        internal static int CPXgetnumlongannotations(IntPtr env, IntPtr lp)
        {
            return 0;
        }

        internal static int CPXnewdblannotation(IntPtr env, IntPtr lp, string a3, double a4)
        {
            return NotInStandIn("CPXnewdblannotation");
        }

        internal static int CPXnewlongannotation(IntPtr env, IntPtr lp, string a3, long a4)
        {
            return NotInStandIn("CPXnewlongannotation");
        }

        internal static int CPXsetdblannotations(IntPtr env, IntPtr lp, int a3, int a4, int a5, int[] a6, double[] a7)
        {
            return NotInStandIn("CPXsetdblannotations");
        }

        internal static int CPXsetlongannotations(IntPtr env, IntPtr lp, int a3, int a4, int a5, int[] a6, long[] a7)
        {
            return NotInStandIn("CPXsetlongannotations");
        }

        // ---- quadratic constraints: solution

        internal static int CPXgetqconstrdslack(IntPtr env, IntPtr lp, int a3, int[] a4, int[] a5, double[] a6, int a7, int[] a8)
        {
            return NotInStandIn("CPXgetqconstrdslack");
        }

    }
}
