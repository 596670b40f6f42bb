// Stands in for the native SELVATO callable library: its status codes and
// error strings (CPXgeterrorstring).
using System;
using System.Collections;
using System.Text;

namespace ILOG.SELVATO
{
    public partial class SelvatoStubs
    {
        internal const int CPXERR_NO_ENVIRONMENT = 1002;
        internal const int CPXERR_BAD_ARGUMENT = 1003;
        internal const int CPXERR_NO_PROBLEM = 1009;
        internal const int CPXERR_BAD_PARAM_NUM = 1013;
        internal const int CPXERR_PARAM_TOO_SMALL = 1014;
        internal const int CPXERR_PARAM_TOO_BIG = 1015;
        internal const int CPXERR_NOT_FOR_MIP = 1017;
        internal const int CPXERR_PRESLV_INForUNBD = 1101;
        internal const int CPXERR_INDEX_RANGE = 1200;
        internal const int CPXERR_NEGATIVE_SURPLUS = 1207;
        internal const int CPXERR_NAME_NOT_FOUND = 1210;
        internal const int CPXERR_NO_SOLN = 1217;
        internal const int CPXERR_DUP_ENTRY = 1222;
        internal const int CPXERR_NO_NAMES = 1219;
        internal const int CPXERR_NO_DUAL_SOLN = 1232;
        internal const int CPXERR_NOT_UNBOUNDED = 1254;
        internal const int CPXERR_NOT_DUAL_UNBOUNDED = 1265;
        internal const int CPXERR_FAIL_OPEN_WRITE = 1422;
        internal const int CPXERR_FAIL_OPEN_READ = 1423;
        internal const int CPXERR_PRM_DATA = 1660;
        internal const int CPXERR_NOT_MIP = 3003;
        internal const int CPXERR_NO_ORDER = 3016;
        internal const int CPXERR_NO_CONFLICT = 3207;
        // The stand-in's own status: the entry point belongs to a part of the
        // engine that the stand-in does not provide (yet).
        internal const int CPXERR_NOT_IN_STANDIN = 9001;
        // The stand-in's own status: the package Google.OrTools cannot take
        // the problem or failed on it; the message says what happened.
        internal const int CPXERR_PACKAGE = 9002;

        private static readonly Hashtable _errorStrings = MakeErrorStrings();

        private static Hashtable MakeErrorStrings()
        {
            Hashtable t = new Hashtable();
            t[CPXERR_NO_ENVIRONMENT] = "No environment exists.";
            t[CPXERR_BAD_ARGUMENT] = "Invalid argument.";
            t[Selvato.CPXERR_CALLBACK] = "Error during callback.";
            t[CPXERR_NO_PROBLEM] = "No problem exists.";
            t[CPXERR_BAD_PARAM_NUM] = "Invalid parameter number.";
            t[CPXERR_PARAM_TOO_SMALL] = "Parameter value too small.";
            t[CPXERR_PARAM_TOO_BIG] = "Parameter value too big.";
            t[CPXERR_NOT_FOR_MIP] = "Not available for mixed-integer problems.";
            t[CPXERR_PRESLV_INForUNBD] = "Problem infeasible or unbounded after presolve.";
            t[CPXERR_INDEX_RANGE] = "Index is outside range of valid values.";
            t[CPXERR_NEGATIVE_SURPLUS] = "Insufficient array length.";
            t[CPXERR_NAME_NOT_FOUND] = "Name not found.";
            t[CPXERR_NO_SOLN] = "No solution exists.";
            t[CPXERR_DUP_ENTRY] = "Duplicate entry.";
            t[CPXERR_NO_NAMES] = "No names exist.";
            t[CPXERR_NO_DUAL_SOLN] = "No dual solution exists.";
            t[CPXERR_NOT_UNBOUNDED] = "Not unbounded.";
            t[CPXERR_NOT_DUAL_UNBOUNDED] = "Not dual unbounded.";
            t[CPXERR_NO_BASIS] = "No basis exists.";
            t[CPXERR_FAIL_OPEN_WRITE] = "Could not open file for writing.";
            t[CPXERR_FAIL_OPEN_READ] = "Could not open file for reading.";
            t[CPXERR_PRM_DATA] = "Illegal data in parameter file.";
            t[CPXERR_NOT_MIP] = "Not a mixed-integer problem.";
            t[CPXERR_NO_ORDER] = "No priority order exists.";
            t[CPXERR_NO_CONFLICT] = "No conflict is available.";
            return t;
        }

        // Name of the last entry point that answered CPXERR_NOT_IN_STANDIN.
        [ThreadStatic]
        private static string _notInStandIn;

        // Answers for the entry points that the stand-in does not provide.
        internal static int NotInStandIn(string entry)
        {
            _notInStandIn = entry;
            return CPXERR_NOT_IN_STANDIN;
        }

        // Message of the last CPXERR_PACKAGE.
        [ThreadStatic]
        private static string _packageError;

        internal static int PackageError(string message)
        {
            _packageError = message;
            return CPXERR_PACKAGE;
        }

        internal static string ErrorString(int status)
        {
            if (status == CPXERR_PACKAGE)
                return "SELVATO stand-in: " + _packageError;
            if (status == CPXERR_NOT_IN_STANDIN)
                return "SELVATO stand-in: " + _notInStandIn
                       + " is not available in the managed stand-in of the SELVATO engine.";
            string s = (string)_errorStrings[status];
            return s != null ? "SELVATO Error " + status + ": " + s : null;
        }

        // Writes the message as a zero-terminated UTF-16 string.
        internal static int CPXgeterrorstring(IntPtr env, int errcode, byte[] buffer)
        {
            string s = ErrorString(errcode);
            if (s == null)
                return CPXERR_BAD_ARGUMENT;
            byte[] b = Encoding.Unicode.GetBytes(s);
            int n = Math.Min(b.Length, buffer.Length - 2) & ~1;
            Array.Copy(b, buffer, n);
            buffer[n] = 0;
            buffer[n + 1] = 0;
            return 0;
        }
    }
}
