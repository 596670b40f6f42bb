// Stands in for the native SELVATO callable library: environments, their
// parameters, output channels, parameter sets and the termination cell.
using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace ILOG.SELVATO
{
    /// <summary>An engine environment: parameter values and output channels.</summary>
    internal partial class SelvatoEnv
    {
        internal readonly Hashtable Params = new Hashtable();    // id -> int, long, double or byte[]
        internal readonly Hashtable Fixed = new Hashtable();     // ids kept by CPXsetdefaults
        internal readonly IntPtr[] Channels = new IntPtr[4];     // results, warning, error, log
        internal readonly Hashtable Callbacks = new Hashtable(); // kind -> object[] { function, handle }
        internal readonly Stopwatch Clock = Stopwatch.StartNew();
        internal IntPtr Terminate;
    }

    /// <summary>An output channel: the destinations messages are sent to.</summary>
    internal class SelvatoChannel
    {
        internal readonly ArrayList Handles = new ArrayList();
        internal readonly ArrayList Functions = new ArrayList();
    }

    public partial class SelvatoStubs
    {
        // Handles of environments, problems, channels and parameter sets.
        private static readonly Hashtable _objects = new Hashtable();
        private static long _lastHandle;

        internal static IntPtr NewHandle(object o)
        {
            lock (_objects) {
                IntPtr h = new IntPtr(++_lastHandle);
                _objects[h] = o;
                return h;
            }
        }

        internal static object Lookup(IntPtr h)
        {
            lock (_objects) {
                return _objects[h];
            }
        }

        internal static void FreeHandle(IntPtr h)
        {
            lock (_objects) {
                _objects.Remove(h);
            }
        }

        internal static SelvatoEnv Env(IntPtr env)
        {
            return Lookup(env) as SelvatoEnv;
        }

        internal static IntPtr CPXopenSELVATO(int[] status_p)
        {
            SelvatoEnv e = new SelvatoEnv();
            for (int i = 0; i < 4; i++)
                e.Channels[i] = NewHandle(new SelvatoChannel());
            status_p[0] = 0;
            return NewHandle(e);
        }

        internal static int CPXcloseSELVATO_aux(ref IntPtr env_p)
        {
            SelvatoEnv e = Env(env_p);
            if (e == null)
                return CPXERR_NO_ENVIRONMENT;
            foreach (IntPtr c in e.Channels)
                FreeHandle(c);
            FreeHandle(env_p);
            env_p = IntPtr.Zero;
            return 0;
        }

        // ---------------------------------------------------------------- channels

        internal static int CPXgetchannels(IntPtr env, IntPtr[] results_p, IntPtr[] warning_p,
                                           IntPtr[] error_p, IntPtr[] log_p)
        {
            SelvatoEnv e = Env(env);
            if (e == null)
                return CPXERR_NO_ENVIRONMENT;
            if (results_p != null) results_p[0] = e.Channels[0];
            if (warning_p != null) warning_p[0] = e.Channels[1];
            if (error_p != null) error_p[0] = e.Channels[2];
            if (log_p != null) log_p[0] = e.Channels[3];
            return 0;
        }

        internal static int CPXSaddfuncdest_aux(IntPtr env, IntPtr channel, IntPtr handle, MsgDelegate msgfunction)
        {
            SelvatoChannel c = Lookup(channel) as SelvatoChannel;
            if (Env(env) == null)
                return CPXERR_NO_ENVIRONMENT;
            if (c == null || msgfunction == null)
                return CPXERR_BAD_ARGUMENT;
            c.Handles.Add(handle);
            c.Functions.Add(msgfunction);
            return 0;
        }

        internal static int CPXdelfuncdest_aux(IntPtr env, IntPtr channel, IntPtr handle, MsgDelegate msgfunction)
        {
            SelvatoChannel c = Lookup(channel) as SelvatoChannel;
            if (Env(env) == null)
                return CPXERR_NO_ENVIRONMENT;
            if (c == null)
                return CPXERR_BAD_ARGUMENT;
            for (int i = 0; i < c.Handles.Count; i++) {
                if ((IntPtr)c.Handles[i] == handle && c.Functions[i] == (object)msgfunction) {
                    c.Handles.RemoveAt(i);
                    c.Functions.RemoveAt(i);
                    return 0;
                }
            }
            return CPXERR_BAD_ARGUMENT;
        }

        internal static int CPXdisconnectchannel(IntPtr env, IntPtr channel)
        {
            SelvatoChannel c = Lookup(channel) as SelvatoChannel;
            if (Env(env) == null)
                return CPXERR_NO_ENVIRONMENT;
            if (c == null)
                return CPXERR_BAD_ARGUMENT;
            c.Handles.Clear();
            c.Functions.Clear();
            return 0;
        }

        // Sends a message to the destinations of a channel, as a zero-terminated UTF-16 string.
        internal static unsafe int CPXmsg(IntPtr channel, string message)
        {
            SelvatoChannel c = Lookup(channel) as SelvatoChannel;
            if (c == null)
                return CPXERR_BAD_ARGUMENT;
            byte[] b = System.Text.Encoding.Unicode.GetBytes(message + "\0");
            fixed (byte* txt = b) {
                for (int i = 0; i < c.Functions.Count; i++)
                    ((MsgDelegate)c.Functions[i])((IntPtr)c.Handles[i], txt);
            }
            return 0;
        }

        // -------------------------------------------------------------- parameters

        private static object ParamValue(SelvatoEnv e, int which)
        {
            object v = e.Params[which];
            return v != null ? v : ParamDefault(which);
        }

        // 1 int, 2 double, 3 string, 4 long; 0 for a parameter the engine does not know.
        private static int ParamType(SelvatoEnv e, int which)
        {
            object v = ParamValue(e, which);
            return v == null ? 0 : v is int ? 1 : v is double ? 2 : v is byte[] ? 3 : 4;
        }

        internal static int CPXgetparamtype(IntPtr env, int whichparam, int[] paramtype)
        {
            SelvatoEnv e = Env(env);
            if (e == null)
                return CPXERR_NO_ENVIRONMENT;
            paramtype[0] = ParamType(e, whichparam);
            return paramtype[0] == 0 ? CPXERR_BAD_PARAM_NUM : 0;
        }

        // A value outside the parameter's range is refused.
        private static int SetParam(IntPtr env, int whichparam, object value)
        {
            SelvatoEnv e = Env(env);
            if (e == null)
                return CPXERR_NO_ENVIRONMENT;
            int status = value is byte[] ? 0 : CheckRange(whichparam, Convert.ToDouble(value));
            if (status == 0)
                e.Params[whichparam] = value;
            return status;
        }

        internal static int CPXsetintparam(IntPtr env, int whichparam, int newvalue)
        {
            return SetParam(env, whichparam, newvalue);
        }

        internal static int CPXsetlongparam(IntPtr env, int whichparam, long newvalue)
        {
            return SetParam(env, whichparam, newvalue);
        }

        internal static int CPXsetdblparam(IntPtr env, int whichparam, double newvalue)
        {
            return SetParam(env, whichparam, newvalue);
        }

        internal static int CPXsetstrparam(IntPtr env, int whichparam, byte[] newvalue)
        {
            return SetParam(env, whichparam, newvalue == null ? new byte[] { 0 } : (byte[])newvalue.Clone());
        }

        private static int GetParam(IntPtr env, int whichparam, out object value)
        {
            value = null;
            SelvatoEnv e = Env(env);
            if (e == null)
                return CPXERR_NO_ENVIRONMENT;
            value = ParamValue(e, whichparam);
            return 0;
        }

        internal static int CPXgetintparam(IntPtr env, int whichparam, int[] value_p)
        {
            object v;
            int status = GetParam(env, whichparam, out v);
            value_p[0] = v == null || v is byte[] ? 0 : Convert.ToInt32(v);
            return status;
        }

        internal static int CPXgetlongparam(IntPtr env, int whichparam, long[] value_p)
        {
            object v;
            int status = GetParam(env, whichparam, out v);
            value_p[0] = v == null || v is byte[] ? 0L : Convert.ToInt64(v);
            return status;
        }

        internal static int CPXgetdblparam(IntPtr env, int whichparam, double[] value_p)
        {
            object v;
            int status = GetParam(env, whichparam, out v);
            value_p[0] = v == null || v is byte[] ? 0.0 : Convert.ToDouble(v);
            return status;
        }

        internal static int CPXgetstrparam(IntPtr env, int whichparam, byte[] value)
        {
            object v;
            int status = GetParam(env, whichparam, out v);
            Array.Clear(value, 0, value.Length);
            byte[] s = v as byte[];
            if (s != null)
                Array.Copy(s, value, Math.Min(s.Length, value.Length));
            return status;
        }

        // Defaults and ranges answer from the table of Parameters.cs, as the type of the arrays.
        private static int InfoParam(IntPtr env, int whichparam, Array default_p, Array minimum_p, Array maximum_p)
        {
            if (Env(env) == null)
                return CPXERR_NO_ENVIRONMENT;
            if (ParamInfo(whichparam, 0) == null)
                return CPXERR_BAD_PARAM_NUM;
            Array[] info = { default_p, minimum_p, maximum_p };
            for (int k = 0; k < info.Length; k++)
                if (info[k] != null)
                    info[k].SetValue(Convert.ChangeType(ParamInfo(whichparam, k), info[k].GetType().GetElementType()), 0);
            return 0;
        }

        internal static int CPXinfointparam(IntPtr env, int whichparam, int[] default_p, int[] minimum_p, int[] maximum_p)
        {
            return InfoParam(env, whichparam, default_p, minimum_p, maximum_p);
        }

        internal static int CPXinfolongparam(IntPtr env, int whichparam, long[] default_p, long[] minimum_p, long[] maximum_p)
        {
            return InfoParam(env, whichparam, default_p, minimum_p, maximum_p);
        }

        internal static int CPXinfodblparam(IntPtr env, int whichparam, double[] default_p, double[] minimum_p, double[] maximum_p)
        {
            return InfoParam(env, whichparam, default_p, minimum_p, maximum_p);
        }

        internal static int CPXinfostrparam(IntPtr env, int whichparam, byte[] default_str)
        {
            if (Env(env) == null)
                return CPXERR_NO_ENVIRONMENT;
            byte[] d = ParamInfo(whichparam, 0) as byte[];
            if (d == null)
                return CPXERR_BAD_PARAM_NUM;
            Array.Clear(default_str, 0, default_str.Length);
            Array.Copy(d, default_str, Math.Min(d.Length, default_str.Length));
            return 0;
        }

        // String parameters are stored as the bytes handed over, never re-encoded.
        internal static int CPXEencodedstrparam(IntPtr env, int whichparam, ref int encoded)
        {
            if (Env(env) == null)
                return CPXERR_NO_ENVIRONMENT;
            encoded = 0;
            return 0;
        }

        // A fixed parameter keeps its value through CPXsetdefaults.
        internal static int CPXEfixparam(IntPtr env, int whichparam)
        {
            SelvatoEnv e = Env(env);
            if (e == null)
                return CPXERR_NO_ENVIRONMENT;
            e.Fixed[whichparam] = true;
            return 0;
        }

        internal static int CPXsetdefaults(IntPtr env)
        {
            SelvatoEnv e = Env(env);
            if (e == null)
                return CPXERR_NO_ENVIRONMENT;
            foreach (object id in new ArrayList(e.Params.Keys))
                if (!e.Fixed.ContainsKey(id))
                    e.Params.Remove(id);
            return 0;
        }

        // The parameters set to a value (fixed ones excepted).
        internal static int CPXgetchgparam(IntPtr env, int[] cnt_p, int[] paramnum, int pspace, int[] surplus_p)
        {
            SelvatoEnv e = Env(env);
            if (e == null)
                return CPXERR_NO_ENVIRONMENT;
            ArrayList ids = new ArrayList();
            foreach (object id in e.Params.Keys)
                if (!e.Fixed.ContainsKey(id))
                    ids.Add(id);
            ids.Sort();
            cnt_p[0] = Math.Min(ids.Count, pspace);
            surplus_p[0] = pspace - ids.Count;
            for (int i = 0; i < cnt_p[0]; i++)
                paramnum[i] = (int)ids[i];
            return surplus_p[0] < 0 ? CPXERR_NEGATIVE_SURPLUS : 0;
        }

        // ---------------------------------------------------------- parameter sets

        internal static IntPtr CPXparamsetcreate(IntPtr env, int[] status_p)
        {
            if (Env(env) == null) {
                status_p[0] = CPXERR_NO_ENVIRONMENT;
                return IntPtr.Zero;
            }
            status_p[0] = 0;
            return NewHandle(new SortedList());
        }

        internal static int CPXparamsetfree(IntPtr env, IntPtr[] ps_p)
        {
            if (!(Lookup(ps_p[0]) is SortedList))
                return CPXERR_BAD_ARGUMENT;
            FreeHandle(ps_p[0]);
            ps_p[0] = IntPtr.Zero;
            return 0;
        }

        private static int ParamSetAdd(IntPtr ps, int whichparam, object value)
        {
            SortedList set = Lookup(ps) as SortedList;
            if (set == null)
                return CPXERR_BAD_ARGUMENT;
            set[whichparam] = value;
            return 0;
        }

        internal static int CPXparamsetaddint(IntPtr env, IntPtr ps, int whichparam, int newvalue)
        {
            return ParamSetAdd(ps, whichparam, newvalue);
        }

        internal static int CPXparamsetaddlong(IntPtr env, IntPtr ps, int whichparam, long newvalue)
        {
            return ParamSetAdd(ps, whichparam, newvalue);
        }

        internal static int CPXparamsetadddbl(IntPtr env, IntPtr ps, int whichparam, double newvalue)
        {
            return ParamSetAdd(ps, whichparam, newvalue);
        }

        internal static int CPXparamsetaddstr(IntPtr env, IntPtr ps, int whichparam, byte[] svalue)
        {
            return ParamSetAdd(ps, whichparam, svalue == null ? new byte[] { 0 } : (byte[])svalue.Clone());
        }

        private static int ParamSetGet(IntPtr ps, int whichparam, out object value)
        {
            value = null;
            SortedList set = Lookup(ps) as SortedList;
            if (set == null)
                return CPXERR_BAD_ARGUMENT;
            value = set[whichparam];
            return value == null ? CPXERR_BAD_PARAM_NUM : 0;
        }

        internal static int CPXparamsetgetint(IntPtr env, IntPtr ps, int whichparam, int[] ival_p)
        {
            object v;
            int status = ParamSetGet(ps, whichparam, out v);
            if (status == 0) ival_p[0] = Convert.ToInt32(v);
            return status;
        }

        internal static int CPXparamsetgetlong(IntPtr env, IntPtr ps, int whichparam, long[] ival_p)
        {
            object v;
            int status = ParamSetGet(ps, whichparam, out v);
            if (status == 0) ival_p[0] = Convert.ToInt64(v);
            return status;
        }

        internal static int CPXparamsetgetdbl(IntPtr env, IntPtr ps, int whichparam, double[] dval_p)
        {
            object v;
            int status = ParamSetGet(ps, whichparam, out v);
            if (status == 0) dval_p[0] = Convert.ToDouble(v);
            return status;
        }

        internal static int CPXparamsetgetstr(IntPtr env, IntPtr ps, int whichparam, byte[] str)
        {
            object v;
            int status = ParamSetGet(ps, whichparam, out v);
            if (status == 0) {
                Array.Clear(str, 0, str.Length);
                byte[] s = (byte[])v;
                Array.Copy(s, str, Math.Min(s.Length, str.Length));
            }
            return status;
        }

        internal static int CPXparamsetgetids(IntPtr env, IntPtr ps, int[] cnt_p, int[] whichparams, int pspace, int[] surplus_p)
        {
            SortedList set = Lookup(ps) as SortedList;
            if (set == null)
                return CPXERR_BAD_ARGUMENT;
            cnt_p[0] = Math.Min(set.Count, pspace);
            surplus_p[0] = pspace - set.Count;
            for (int i = 0; i < cnt_p[0]; i++)
                whichparams[i] = (int)set.GetKey(i);
            return surplus_p[0] < 0 ? CPXERR_NEGATIVE_SURPLUS : 0;
        }

        // ------------------------------------------------------------ environment

        internal static int CPXversionnumber(IntPtr env, int[] version_p)
        {
            if (Env(env) == null)
                return CPXERR_NO_ENVIRONMENT;
            version_p[0] = 22020000;    // 22.2.0.0, as SelvatoI.GetVersion says
            return 0;
        }

        internal static double CPXEgetbigreal(IntPtr env)
        {
            return 1.0E75;
        }

        internal static int CPXgetnumcores(IntPtr env, int[] numcores_p)
        {
            if (Env(env) == null)
                return CPXERR_NO_ENVIRONMENT;
            numcores_p[0] = System.Environment.ProcessorCount;
            return 0;
        }

        // The thread count parameter, all cores when it is 0.
        internal static int CPXEgetmaxthreads(IntPtr env)
        {
            int threads = IntParam(env, CPX_PARAM_THREADS);       // Solve.cs
            return threads > 0 ? threads : System.Environment.ProcessorCount;
        }

        // Seconds since the environment was opened.
        internal static int CPXgettime(IntPtr env, double[] timestamp)
        {
            SelvatoEnv e = Env(env);
            if (e == null)
                return CPXERR_NO_ENVIRONMENT;
            timestamp[0] = e.Clock.Elapsed.TotalSeconds;
            return 0;
        }

        // Deterministic ticks: the package counts none.
        internal static int CPXgetdettime(IntPtr env, double[] dettimestamp)
        {
            if (Env(env) == null)
                return CPXERR_NO_ENVIRONMENT;
            dettimestamp[0] = 0.0;
            return 0;
        }

        // The termination cell: a native int that stops the engine when it is not 0.
        internal static int CPXsetterminate(IntPtr env, IntPtr terminate_p)
        {
            SelvatoEnv e = Env(env);
            if (e == null)
                return CPXERR_NO_ENVIRONMENT;
            e.Terminate = terminate_p;
            return 0;
        }

        internal static IntPtr NewNativeInt()
        {
            IntPtr p = Marshal.AllocHGlobal(sizeof(int));
            Marshal.WriteInt32(p, 0);
            return p;
        }

        internal static int setNativeInt(IntPtr p, int value)
        {
            Marshal.WriteInt32(p, value);
            return 0;
        }

        internal static int getNativeInt(IntPtr p)
        {
            return Marshal.ReadInt32(p);
        }

        internal static int deleteNativeInt(IntPtr p)
        {
            Marshal.FreeHGlobal(p);
            return 0;
        }
    }
}
