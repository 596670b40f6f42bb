// Stands in for the native SELVATO callable library: its constants.
namespace ILOG.SELVATO
{
    public partial class SelvatoStubs
    {
        internal const byte CPX_CONTINUOUS = (byte)'C';
        internal const byte CPX_BINARY = (byte)'B';
        internal const byte CPX_INTEGER = (byte)'I';
        internal const byte CPX_SEMICONT = (byte)'S';
        internal const byte CPX_SEMIINT = (byte)'N';

        internal const double CPX_INFBOUND = 1.0E20;
        internal const int CPX_STR_PARAM_MAX = 512;

        internal const int CPX_MIN = 1;
        internal const int CPX_MAX = -1;

        internal const int CPXPROB_LP = 0;
        internal const int CPXPROB_MILP = 1;
        internal const int CPXPROB_FIXEDMILP = 3;
        internal const int CPXPROB_QP = 5;
        internal const int CPXPROB_MIQP = 7;
        internal const int CPXPROB_FIXEDMIQP = 8;
        internal const int CPXPROB_QCP = 10;
        internal const int CPXPROB_MIQCP = 11;

        internal const int CPX_AT_LOWER = 0;
        internal const int CPX_BASIC = 1;
        internal const int CPX_AT_UPPER = 2;
        internal const int CPX_FREE_SUPER = 3;

        internal const int CPX_ALG_NONE = -1;
        internal const int CPX_ALG_DUAL = 2;
        internal const int CPX_ALG_MIP = 11;

        internal const int CPX_NO_SOLN = 0;
        internal const int CPX_BASIC_SOLN = 1;
        internal const int CPX_PRIMAL_SOLN = 3;

        internal const int CPX_STAT_OPTIMAL = 1;
        internal const int CPX_STAT_UNBOUNDED = 2;
        internal const int CPX_STAT_INFEASIBLE = 3;
        internal const int CPX_STAT_INForUNBD = 4;
        internal const int CPX_STAT_ABORT_TIME_LIM = 11;
        internal const int CPXMIP_OPTIMAL = 101;
        internal const int CPXMIP_OPTIMAL_TOL = 102;
        internal const int CPXMIP_INFEASIBLE = 103;
        internal const int CPXMIP_TIME_LIM_FEAS = 107;
        internal const int CPXMIP_TIME_LIM_INFEAS = 108;
        internal const int CPXMIP_UNBOUNDED = 118;
        internal const int CPXMIP_INForUNBD = 119;

        internal const int CPX_PARAM_ADVIND = 1001;
        internal const int CPX_PARAM_SIMDISPLAY = 1019;
        internal const int CPX_PARAM_SCRIND = 1035;
        internal const int CPX_PARAM_TILIM = 1039;
        internal const int CPX_PARAM_REDUCE = 1057;
        internal const int CPX_PARAM_THREADS = 1067;
        internal const int CPX_PARAM_PREREFORM = 1167;
        internal const int CPX_PARAM_EPAGAP = 2008;
        internal const int CPX_PARAM_EPGAP = 2009;
        internal const int CPX_PARAM_MIPDISPLAY = 2012;
        internal const int CPX_PARAM_INSUBTREE = 2036;
    }
}
