using System;

namespace ILOG.SELVATO
{
    /// <summary>
    /// Class that is used as a gateway to all aspects of the modeling
    /// assistance functionality. 
    /// </summary>
    public sealed class ModelingAssistance
    {

        /// <summary>
        /// An interface with one method Invoke.
        /// It takes two arguments which are filled by the calling class
        /// to provide the type of diagnostics message and the message itself.
        /// </summary>
        public interface Callback
        {
            /// <summary>
            /// The issue type arrives as a plain int, matching the int constants of this class, so
            /// an implementation can switch on those constants.
            /// </summary>
            void Invoke(int issueid, String message);
        }

        /// <summary>
        /// Issue type used by diagnostic functionality. Indicates RHS 
        /// coefficient in a linear constraint is very large.
        /// <para>
        /// See <see cref="ILOG.SELVATO.Selvato.GetImportModelingIssue"/>
        /// and <see cref="ILOG.SELVATO.Selvato.GetExportModelingIssue"/>.
        /// </para>
        /// </summary>
        public const int RHS_LARGE_NUM = 1007;

        /// <summary>
        /// Issue type used by diagnostic functionality. Indicates RHS 
        /// coefficient in a linear constraint is very small.
        /// <para>
        /// See <see cref="ILOG.SELVATO.Selvato.GetImportModelingIssue"/>
        /// and <see cref="ILOG.SELVATO.Selvato.GetExportModelingIssue"/>.
        /// </para>
        /// </summary>
        public const int RHS_SMALL_NUM = 1008;

        /// <summary>
        /// Issue type used by diagnostic functionality. Indicates matrix
        /// coefficient of a linear constraint is very large.
        /// <para>
        /// See <see cref="ILOG.SELVATO.Selvato.GetImportModelingIssue"/>
        /// and <see cref="ILOG.SELVATO.Selvato.GetExportModelingIssue"/>.
        /// </para>
        /// </summary>
        public const int NZ_LARGE_NUM = 1009;

        /// <summary>
        /// Issue type used by diagnostic functionality. Indicates matrix
        /// coefficient of a linear constraint is very small.
        /// <para>
        /// See <see cref="ILOG.SELVATO.Selvato.GetImportModelingIssue"/>
        /// and <see cref="ILOG.SELVATO.Selvato.GetExportModelingIssue"/>.
        /// </para>
        /// </summary>
        public const int NZ_SMALL_NUM = 1010;

        /// <summary>
        /// Issue type used by diagnostic functionality. Indicates one of the
        /// quadratic constraints has one or more coefficients in the 
        /// quadratic part of the constraint that is very large.
        /// <para>
        /// See <see cref="ILOG.SELVATO.Selvato.GetImportModelingIssue"/>
        /// and <see cref="ILOG.SELVATO.Selvato.GetExportModelingIssue"/>.
        /// </para>
        /// </summary>
        public const int QC_QNZ_LARGE_NUM = 1017;

        /// <summary>
        /// Issue type used by diagnostic functionality. Indicates one of the
        /// quadratic constraints has one or more coefficients in the 
        /// quadratic part of the constraint that is very small.
        /// <para>
        /// See <see cref="ILOG.SELVATO.Selvato.GetImportModelingIssue"/>
        /// and <see cref="ILOG.SELVATO.Selvato.GetExportModelingIssue"/>.
        /// </para>
        /// </summary>
        public const int QC_QNZ_SMALL_NUM = 1018;

        /// <summary>
        /// Issue type used by diagnostic functionality. Indicates the right
        /// hand side of a quadratic constraint has a very large value.
        /// <para>
        /// See <see cref="ILOG.SELVATO.Selvato.GetImportModelingIssue"/>
        /// and <see cref="ILOG.SELVATO.Selvato.GetExportModelingIssue"/>.
        /// </para>
        /// </summary>
        public const int QC_RHS_LARGE_NUM = 1013;

        /// <summary>
        /// Issue type used by diagnostic functionality. Indicates the right
        /// hand side of a quadratic constraint has a very small value.
        /// <para>
        /// See <see cref="ILOG.SELVATO.Selvato.GetImportModelingIssue"/>
        /// and <see cref="ILOG.SELVATO.Selvato.GetExportModelingIssue"/>.
        /// </para>
        /// </summary>
        public const int QC_RHS_SMALL_NUM = 1014;

        /// <summary>
        /// Issue type used by diagnostic functionality. Indicates one of the
        /// linear coefficients in the quadratic constraint has a very large value.
        /// <para>
        /// See <see cref="ILOG.SELVATO.Selvato.GetImportModelingIssue"/>
        /// and <see cref="ILOG.SELVATO.Selvato.GetExportModelingIssue"/>.
        /// </para>
        /// </summary>
        public const int QC_LINNZ_LARGE_NUM = 1015;

        /// <summary>
        /// Issue type used by diagnostic functionality. Indicates one of the
        /// linear coefficients in the quadratic constraint has a very small value.
        /// <para>
        /// See <see cref="ILOG.SELVATO.Selvato.GetImportModelingIssue"/>
        /// and <see cref="ILOG.SELVATO.Selvato.GetExportModelingIssue"/>.
        /// </para>
        /// </summary>
        public const int QC_LINNZ_SMALL_NUM = 1016;

        /// <summary>
        /// Issue type used by diagnostic functionality. Indicates one of the
        /// quadratic objective coefficients has a very large value.
        /// <para>
        /// See <see cref="ILOG.SELVATO.Selvato.GetImportModelingIssue"/>
        /// and <see cref="ILOG.SELVATO.Selvato.GetExportModelingIssue"/>.
        /// </para>
        /// </summary>
        public const int QOBJ_LARGE_NUM = 1011;

        /// <summary>
        /// Issue type used by diagnostic functionality. Indicates one of the
        /// quadratic objective coefficients has a very small value.
        /// <para>
        /// See <see cref="ILOG.SELVATO.Selvato.GetImportModelingIssue"/>
        /// and <see cref="ILOG.SELVATO.Selvato.GetExportModelingIssue"/>.
        /// </para>
        /// </summary>
        public const int QOBJ_SMALL_NUM = 1012;

        /// <summary>
        /// Issue type used by diagnostic functionality. Indicates one of the
        /// lower bounds on a variable has a very small value.
        /// <para>
        /// See <see cref="ILOG.SELVATO.Selvato.GetImportModelingIssue"/>.
        /// </para>
        /// </summary>
        public const int LB_SMALL_NUM = 1004;

        /// <summary>
        /// Issue type used by diagnostic functionality. Indicates one of the
        /// lower bounds on a variable has a very large value.
        /// <para>
        /// See <see cref="ILOG.SELVATO.Selvato.GetImportModelingIssue"/>.
        /// </para>
        /// </summary>
        public const int LB_LARGE_NUM = 1003;

        /// <summary>
        /// Issue type used by diagnostic functionality. Indicates one of the
        /// upper bounds on a variable has a very small value.
        /// <para>
        /// See <see cref="ILOG.SELVATO.Selvato.GetImportModelingIssue"/>.
        /// </para>
        /// </summary>
        public const int UB_SMALL_NUM = 1006;

        /// <summary>
        /// Issue type used by diagnostic functionality. Indicates one of the
        /// upper bounds on a variable has a very large value.
        /// <para>
        /// See <see cref="ILOG.SELVATO.Selvato.GetImportModelingIssue"/>.
        /// </para>
        /// </summary>
        public const int UB_LARGE_NUM = 1005;

        /// <summary>
        /// Codes 1001 through 1030 come in pairs, the LARGE_NUM code taking the odd value and the
        /// SMALL_NUM code the next even one; OBJ is 1001/1002 and UC_RHS is 1029/1030. The
        /// documented pairs above follow the same rule. All codes here are const, so their values
        /// are copied into calling assemblies at compile time. Renumbering one means rebuilding
        /// callers, and no two constants may share a value, or their issues could not be told
        /// apart.
        /// </summary>
        public const int OBJ_LARGE_NUM = 1001;
        public const int OBJ_SMALL_NUM = 1002;
        /// <summary>
        /// IND, LC and UC each get a coefficient pair (NZ) and then a right-hand-side pair (RHS):
        /// 1019 to 1022, 1023 to 1026 and 1027 to 1030.
        /// </summary>
        public const int IND_NZ_LARGE_NUM = 1019;
        public const int IND_NZ_SMALL_NUM = 1020;
        public const int IND_RHS_LARGE_NUM = 1021;
        public const int IND_RHS_SMALL_NUM = 1022;
        public const int LC_NZ_LARGE_NUM = 1023;
        public const int LC_NZ_SMALL_NUM = 1024;
        public const int LC_RHS_LARGE_NUM = 1025;
        public const int LC_RHS_SMALL_NUM = 1026;
        public const int UC_NZ_LARGE_NUM = 1027;
        public const int UC_NZ_SMALL_NUM = 1028;
        public const int UC_RHS_LARGE_NUM = 1029;
        public const int UC_RHS_SMALL_NUM = 1030;
        /// <summary>
        /// The three KAPPA codes run 1033 to 1035; the values 1031 and 1032 are not assigned in
        /// this class.
        /// </summary>
        public const int KAPPA_SUSPICIOUS = 1033;
        public const int KAPPA_UNSTABLE = 1034;
        public const int KAPPA_ILLPOSED = 1035;
        /// <summary>
        /// From here most codes are single values rather than LARGE/SMALL pairs, numbered in one
        /// run from 1036 to 1048.
        /// </summary>
        public const int SINGLE_PRECISION = 1036;
        public const int EPGAP_OBJOFFSET = 1037;
        public const int EPGAP_LARGE = 1038;
        public const int SYMMETRY_BREAKING_INEQ = 1039;
        public const int BIGM_COEF = 1040;
        public const int BIGM_TO_IND = 1041;
        public const int BIGM_VARBOUND = 1042;
        public const int FEAS_TOL = 1043;
        public const int OPT_TOL = 1044;
        public const int CANCEL_TOL = 1045;
        public const int QOPT_TOL = 1046;
        public const int FRACTION_SCALING = 1047;
        public const int WIDE_COEFF_RANGE = 1048;
        /// <summary>
        /// The SAMECOEFF codes take 1049 to 1057 in one run; SAMECOEFF_MULTIOBJ sits apart at 1061,
        /// among the MULTIOBJ codes.
        /// </summary>
        public const int SAMECOEFF_ROW = 1049;
        public const int SAMECOEFF_COL = 1050;
        public const int SAMECOEFF_IND = 1051;
        public const int SAMECOEFF_QLIN = 1052;
        public const int SAMECOEFF_QUAD = 1053;
        public const int SAMECOEFF_LAZY = 1054;
        public const int SAMECOEFF_UCUT = 1055;
        public const int SAMECOEFF_RHS = 1056;
        public const int SAMECOEFF_OBJ = 1057;
        /// <summary>
        /// Unlike the 1001 to 1030 pairs, MULTIOBJ and PWL_SLOPE give LARGE_NUM the even value:
        /// 1058/1059 and 1064/1065. SMALL_NUM is still LARGE_NUM plus one for every pair in this
        /// class, but parity does not tell large from small.
        /// </summary>
        public const int MULTIOBJ_LARGE_NUM = 1058;
        public const int MULTIOBJ_SMALL_NUM = 1059;
        public const int MULTIOBJ_OPT_TOL = 1060;
        public const int SAMECOEFF_MULTIOBJ = 1061;
        public const int MULTIOBJ_COEFFS = 1062;
        public const int MULTIOBJ_MIX = 1063;
        public const int PWL_SLOPE_LARGE_NUM = 1064;
        public const int PWL_SLOPE_SMALL_NUM = 1065;

        /// <summary>
        /// The private constructor keeps the class from being instantiated; it only groups the
        /// nested Callback interface and the issue-type constants.
        /// </summary>
        private ModelingAssistance()
        {
        }
    }
}
