// Stands in for the native SELVATO callable library: priority order files
// (ORD form: NAME line, one line per column of the order with an optional
// branching direction UP or DN, the column name and its priority, ENDATA).
// The order is kept with the problem (Constraints.cs); the package takes no
// branching priorities, so the solve does not follow it.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;

namespace ILOG.SELVATO
{
    public partial class SelvatoStubs
    {
        // The name of a column in files: its own, else x<number> as the engine names it.
        private static string FileName(SelvatoColumn c)
        {
            return c.Name ?? "x" + (c.Index + 1);
        }

        private static SelvatoColumn ColumnNamed(SelvatoProblem p, string name)
        {
            foreach (SelvatoColumn c in p.Cols)
                if (FileName(c) == name)
                    return c;
            return null;
        }

        internal static int CPXordwrite(IntPtr env, IntPtr lp, byte[] filename_str)
        {
            SelvatoProblem p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            bool any = false;
            foreach (SelvatoColumn c in p.Cols)
                any |= c.InOrder;
            if (!any)
                return CPXERR_NO_ORDER;
            StringBuilder b = new StringBuilder("NAME          " + (p.Name ?? "") + "\n");
            foreach (SelvatoColumn c in p.Cols)
                if (c.InOrder)
                    b.AppendFormat(CultureInfo.InvariantCulture, " {0} {1} {2}\n",
                                   c.Direction > 0 ? "UP" : c.Direction < 0 ? "DN" : "  ", FileName(c), c.Priority);
            b.Append("ENDATA\n");
            return WriteFile(ParamString(filename_str), b.ToString());
        }

        // Replaces the order by the one of the file.
        internal static int CPXreadcopyorder(IntPtr env, IntPtr lp, byte[] filename_str)
        {
            SelvatoProblem p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            string name = ParamString(filename_str);
            if (!File.Exists(name))
                return CPXERR_FAIL_OPEN_READ;
            ArrayList ind = new ArrayList(), pri = new ArrayList(), dir = new ArrayList();
            foreach (string line in File.ReadAllLines(name)) {
                string[] w = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (w.Length == 0 || line.StartsWith("NAME") || w[0] == "ENDATA" || w[0].StartsWith("*"))
                    continue;
                int d = w[0] == "UP" ? 1 : w[0] == "DN" ? -1 : 0, at = d != 0 || w.Length > 2 ? 1 : 0, prio = 0;
                SelvatoColumn c = at < w.Length ? ColumnNamed(p, w[at]) : null;
                if (c == null || at + 1 < w.Length && !int.TryParse(w[at + 1], out prio))
                    return PackageError("bad line in order file " + name + ": " + line.Trim());
                ind.Add(c.Index);
                pri.Add(prio);
                dir.Add(d);
            }
            return CPXcopyorder(env, lp, ind.Count, (int[])ind.ToArray(typeof(int)), (int[])pri.ToArray(typeof(int)),
                                (int[])dir.ToArray(typeof(int)));
        }
    }
}
