// Stands in for the native SELVATO callable library: the table of parameter
// defaults and ranges, and parameter files (of the environment and of
// parameter sets). The identifiers and types are those of the Selvato.Param
// tree and the parameter classes of the library; defaults and ranges are the
// engine's documented ones. A parameter outside the table is answered by its
// type: 0 or "" by default, 0..1 for a BooleanParam, the type's range else.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;

namespace ILOG.SELVATO
{
    public partial class SelvatoStubs
    {
        internal const int CPX_BIGINT = 2100000000;
        internal const long CPX_BIGLONG = 9223372036800000000L;

        // "id type default min max": type i int (b boolean), l long, d double, s string;
        // M is CPX_BIGINT or CPX_BIGLONG, inf is 1e75.
        private static readonly string[] _paramTable = {
            "1001 i 1 0 2", "1003 i -1 -1 M", "1006 i 2 0 2", "1007 i 1 -1 1", "1008 i -1 -1 3", "1009 i 0 0 5",
            "1010 i 0 0 M", "1019 i 1 0 2", "1022 i 2 1 3", "1027 b 0", "1028 i 0 0 M", "1029 i 0 -1 4", "1030 b 1",
            "1031 i 0 0 10000", "1034 i 0 -1 1", "1035 b 0", "1037 i 10 0 M", "1044 i 0 -1 1", "1052 i -1 -1 M",
            "1056 i 1 0 2", "1057 i 3 0 3", "1058 i 1 0 1", "1062 i 0 0 6", "1063 i 0 0 6", "1067 i 0 0 M",
            "1073 i 0 0 6", "1074 i 1 0 2", "1076 i 1 0 2", "1077 i 0 0 4", "1081 b 1", "1082 b 0", "1083 b 0",
            "1084 i 0 0 5", "1109 i 0 -1 1", "1110 i 1 1 2", "1111 i 1 1 M", "1113 i 1 0 3", "1114 i 0 0 4",
            "1131 i 0 0 3", "1132 i 0 -1 1", "1147 i 0 0 2", "1158 b 1", "1161 i -1 -1 1", "1162 b 0", "1163 b 1",
            "1164 i -1 -1 5", "1167 i 3 0 3", "1500 i 0 0 5", "1501 i 0 -1 3", "1600 i 1 0 2", "2001 i 0 -1 1",
            "2003 i 0 -1 3", "2004 i -1 -1 3", "2005 i 0 -1 3", "2012 i 2 0 5", "2016 i 1 0 3", "2018 i 1 0 3",
            "2020 b 1", "2026 i 0 0 6", "2028 i 0 -1 4", "2029 i -1 -1 1", "2032 i 0 0 3", "2034 i -1 -1 1",
            "2037 i 0 -1 3", "2040 i 0 -1 2", "2041 i 0 -1 2", "2042 i 0 -1 3", "2044 i 0 -1 2", "2045 i 10 1 M",
            "2048 i 200 1 M", "2049 i 0 -1 2", "2051 i 0 -1 2", "2052 i 0 -1 2", "2053 i 0 -1 3", "2054 i 3 0 M",
            "2058 i 0 0 5", "2059 i -1 -1 5", "2060 i 0 0 3", "2063 b 0", "2064 i -1 -1 3", "2098 i 0 -1 2",
            "2102 i 2100000000 0 M", "2103 i 2100000000 0 M", "2104 i 0 0 2", "2107 i 0 0 4", "2108 i 20 0 M",
            "2109 i 0 0 2", "2110 i 0 0 2", "2111 i 0 -1 2", "2134 i 0 -1 2", "2137 i 0 -1 2", "2139 i 0 -1 M",
            "2152 i 0 -1 3", "2157 i 0 -1 3", "2181 i 0 -1 3", "2195 i 0 -1 3", "2196 i 0 -1 3", "2205 i 0 0 6",
            "2206 i 0 0 5", "2207 i 0 -1 1", "2235 i -1 -1 2", "3007 i 0 0 3", "3009 i 0 0 M", "3010 i 1 0 2",
            "3014 i 0 0 3", "3017 i 1 1 4", "3018 i 0 -1 2", "4003 i 1 0 2", "4010 b 1", "4012 i -1 -1 1",
            "5004 i 0 0 3", "5005 i 2 0 2",
            "1002 l 10 0 M", "1020 l M 0 M", "1024 l 250000000 0 M", "1078 l M 0 M", "1157 l 10 0 M",
            "2013 l 0 -M M", "2015 l M 1 M", "2017 l M 0 M", "2031 l 0 -1 M", "2039 l 7 0 M", "2046 l 0 0 M",
            "2050 l 0 0 M", "2056 l 0 -1 M", "2061 l 0 -1 M", "2067 l 0 -1 M", "2128 l M 0 M", "2129 l M 1 M",
            "2212 l 500 1 M", "3012 l M 0 M", "3013 l -1 -1 M", "5001 l M 0 M",
            "1013 d 0.01 0.0001 0.99999", "1014 d 1e-6 1e-9 0.1", "1015 d 1e-6 1e-8 inf", "1016 d 1e-6 1e-9 0.1",
            "1025 d -inf -inf inf", "1026 d inf -inf inf", "1039 d inf 0 inf", "1112 d inf 0 inf",
            "1127 d inf 0 inf", "1139 d inf 0 inf", "1509 d 1e-6 1e-9 0.1", "1510 d 1e-6 1e-9 0.1",
            "2002 d 0.9999 0 1", "2006 d -inf -inf inf", "2007 d inf -inf inf", "2008 d 1e-6 0 inf",
            "2009 d 1e-4 0 1", "2010 d 1e-5 0 0.5", "2019 d 0 -inf inf", "2022 d 0 0 1", "2027 d inf 0 inf",
            "2033 d -1 -1 inf", "2065 d inf 0 inf", "2068 d 1e-3 0 inf", "2073 d 1e-6 0 inf", "2105 d inf 0 inf",
            "2106 d inf 0 inf", "2120 d 1 0 inf", "2126 d 0 0 inf", "2127 d 0 0 1", "2130 d inf 0 inf",
            "2150 d inf 0 inf", "2151 d inf 0 inf", "2233 d -inf -inf inf", "2234 d inf -inf inf",
            "3002 d 1e-8 1e-12 inf", "3003 d 1e12 1 inf", "3004 d 1e20 0 inf", "3020 d 1e-7 1e-12 inf",
            "5002 d 1e-6 1e-11 0.1", "5003 d 1e-6 1e-11 0.1",
            "2055 b 1", "1064 s .", "1129 s ISO-8859-1", "1130 s", "2143 s"
        };

        // id -> object[] { default, min, max } (int, long, double; byte[] for strings).
        private static readonly Hashtable _params = MakeParamTable();

        private static object ParseParam(char type, string s)
        {
            bool neg = s.StartsWith("-");
            string a = neg ? s.Substring(1) : s;
            if (type == 'd') {
                double d = a == "inf" ? 1e75 : double.Parse(a, CultureInfo.InvariantCulture);
                return neg ? -d : d;
            }
            if (type == 'l') {
                long l = a == "M" ? CPX_BIGLONG : long.Parse(a, CultureInfo.InvariantCulture);
                return neg ? -l : l;
            }
            int i = a == "M" ? CPX_BIGINT : int.Parse(a, CultureInfo.InvariantCulture);
            return neg ? -i : i;
        }

        private static Hashtable MakeParamTable()
        {
            Hashtable t = new Hashtable();
            foreach (string line in _paramTable) {
                string[] f = line.Split(' ');
                char type = f[1][0];
                if (type == 's')
                    t[int.Parse(f[0])] = new object[] { StrParam(f.Length > 2 ? f[2] : "") };
                else if (type == 'b')
                    t[int.Parse(f[0])] = new object[] { ParseParam('i', f[2]), 0, 1 };
                else
                    t[int.Parse(f[0])] = new object[] { ParseParam(type, f[2]), ParseParam(type, f[3]), ParseParam(type, f[4]) };
            }
            return t;
        }

        internal static byte[] StrParam(string s)
        {
            return Encoding.UTF8.GetBytes(s + "\0");
        }

        internal static string ParamString(byte[] b)
        {
            int n = Array.IndexOf(b, (byte)0);
            return Encoding.UTF8.GetString(b, 0, n < 0 ? b.Length : n);
        }

        // Entry k (0 default, 1 minimum, 2 maximum) of a parameter: from the
        // table, else by its type in the Selvato.Param tree.
        internal static object ParamInfo(int which, int k)
        {
            object[] info = (object[])_params[which];
            if (info != null)
                return info[Math.Min(k, info.Length - 1)];
            Selvato.Param p = Selvato.Param.FindParam(which);
            if (p is Selvato.BooleanParam) return k == 2 ? 1 : 0;
            if (p is Selvato.IntParam) return k == 0 ? 0 : k == 1 ? int.MinValue : int.MaxValue;
            if (p is Selvato.LongParam) return k == 0 ? 0L : k == 1 ? long.MinValue : long.MaxValue;
            if (p is Selvato.DoubleParam) return k == 0 ? 0.0 : k == 1 ? -1e75 : 1e75;
            if (p is Selvato.StringParam) return StrParam("");
            return null;
        }

        internal static object ParamDefault(int which)
        {
            return ParamInfo(which, 0);
        }

        // Whether v is the default of the parameter (a parameter the engine does not know has none).
        internal static bool IsDefault(int which, object v)
        {
            object d = ParamDefault(which);
            return d != null && (v is byte[] ? ParamString((byte[])v) == ParamString((byte[])d)
                                             : Convert.ToDouble(v) == Convert.ToDouble(d));
        }

        // The status for a value outside the parameter's range.
        private static int CheckRange(int which, double value)
        {
            object min = ParamInfo(which, 1), max = ParamInfo(which, 2);
            if (min is byte[] || min == null)
                return 0;
            if (value < Convert.ToDouble(min))
                return CPXERR_PARAM_TOO_SMALL;
            return value > Convert.ToDouble(max) ? CPXERR_PARAM_TOO_BIG : 0;
        }

        // ------------------------------------------------------ parameter files

        // The file: a title line, then one line per parameter: its name in the
        // Selvato.Param tree (its number when it has none) and its value.
        private static int WriteParams(byte[] filename, IDictionary values)
        {
            StringBuilder b = new StringBuilder("SELVATO Parameter File Version 22.2.0.0\n");
            ArrayList ids = new ArrayList(values.Keys);
            ids.Sort();
            foreach (int id in ids) {
                Selvato.Param p = Selvato.Param.FindParam(id);
                object v = values[id];
                b.Append((p != null ? p._name : id.ToString()).PadRight(48)).Append(' ');
                b.Append(v is byte[] ? "\"" + ParamString((byte[])v) + "\""
                         : v is double ? ((double)v).ToString("R", CultureInfo.InvariantCulture) : v.ToString());
                b.Append('\n');
            }
            return WriteFile(ParamString(filename), b.ToString());      // Files.cs
        }

        // Reads the file into values (id -> value, typed as the parameter).
        private static int ReadParams(byte[] filename, IDictionary values)
        {
            string[] lines;
            try {
                lines = File.ReadAllLines(ParamString(filename));
            }
            catch (IOException) {
                return CPXERR_FAIL_OPEN_READ;
            }
            catch (UnauthorizedAccessException) {
                return CPXERR_FAIL_OPEN_READ;
            }
            for (int k = 1; k < lines.Length; k++) {
                string line = lines[k].Trim();
                if (line.Length == 0)
                    continue;
                int sp = line.IndexOf(' ');
                string name = sp < 0 ? line : line.Substring(0, sp), text = sp < 0 ? "" : line.Substring(sp).Trim();
                int id;
                if (!int.TryParse(name, out id)) {
                    Selvato.Param p = Selvato.Param.FindParam(name);
                    if (p == null)
                        return CPXERR_PRM_DATA;
                    id = p._id;
                }
                object d = ParamDefault(id);
                try {
                    if (d is byte[]) values[id] = StrParam(text.Trim('"'));
                    else if (d is double) values[id] = double.Parse(text, CultureInfo.InvariantCulture);
                    else if (d is long) values[id] = long.Parse(text, CultureInfo.InvariantCulture);
                    else values[id] = int.Parse(text, CultureInfo.InvariantCulture);
                }
                catch (FormatException) {
                    return CPXERR_PRM_DATA;
                }
            }
            return 0;
        }

        // Writes the parameters that are not at their default.
        internal static int CPXwriteparam(IntPtr env, byte[] filename)
        {
            SelvatoEnv e = Env(env);
            if (e == null)
                return CPXERR_NO_ENVIRONMENT;
            Hashtable changed = new Hashtable();
            foreach (DictionaryEntry p in e.Params)
                if (!IsDefault((int)p.Key, p.Value))
                    changed[p.Key] = p.Value;
            return WriteParams(filename, changed);
        }

        // Resets the parameters to their defaults, then sets those of the file.
        internal static int CPXreadcopyparam(IntPtr env, byte[] filename)
        {
            SelvatoEnv e = Env(env);
            if (e == null)
                return CPXERR_NO_ENVIRONMENT;
            Hashtable values = new Hashtable();
            int status = ReadParams(filename, values);
            if (status != 0)
                return status;
            CPXsetdefaults(env);
            foreach (DictionaryEntry p in values)
                if (!e.Fixed.ContainsKey(p.Key))
                    e.Params[p.Key] = p.Value;
            return 0;
        }

        internal static int CPXparamsetwrite(IntPtr env, IntPtr ps, byte[] filename)
        {
            SortedList set = Lookup(ps) as SortedList;
            return set == null ? CPXERR_BAD_ARGUMENT : WriteParams(filename, set);
        }

        internal static int CPXparamsetreadcopy(IntPtr env, IntPtr ps, byte[] filename)
        {
            SortedList set = Lookup(ps) as SortedList;
            if (set == null)
                return CPXERR_BAD_ARGUMENT;
            set.Clear();
            return ReadParams(filename, set);
        }
    }
}
