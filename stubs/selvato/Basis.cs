// Stands in for the native SELVATO callable library: the basis of a linear
// program and basis files (MPS basis form: XU/XL pair a basic column with a
// row at its upper/lower bound, UL/LL a column at its upper/lower bound).
// The basis of a solution is the one the package's simplex (GLOP, through its
// LinearSolver interface, which reports basis statuses and the iteration
// count) ends with on the same program; it is asked for when needed. A basis
// set or read is kept and reported until the next optimization; the package
// takes no starting basis, so it does not start from it.
using System;
using System.Collections;
using System.IO;
using System.Text;
using Google.OrTools.LinearSolver;
using OperationsResearch;

namespace ILOG.SELVATO
{
    internal partial class SelvatoSolution
    {
        internal int[] CStat, RStat;        // the package's basis; null: not asked yet
        internal long Iterations;
    }

    internal partial class SelvatoProblem
    {
        internal int[] CStat, RStat;        // a basis set or read since the last optimization
    }

    public partial class SelvatoStubs
    {
        internal const int CPXERR_NO_BASIS = 1262;

        private static int Status(Solver.BasisStatus b, bool range)
        {
            switch (b) {
            case Solver.BasisStatus.BASIC: return CPX_BASIC;
            case Solver.BasisStatus.AT_UPPER_BOUND: return range ? CPX_AT_UPPER : CPX_AT_LOWER;
            case Solver.BasisStatus.FREE: return CPX_FREE_SUPER;
            default: return CPX_AT_LOWER;
            }
        }

        // Solves the linear program of the solution again with the package's
        // simplex to learn its basis and iteration count.
        private static void PackageBasis(SelvatoProblem p)
        {
            SelvatoSolution s = p.Soln;
            string unsupported;
            MPModelProto m = Proto(p, null, out unsupported);
            Variable[] v;
            Constraint[] c;
            using (Solver lp = LinearSolver(m, "GLOP", out v, out c)) {
                lp.Solve();
                s.Iterations = lp.Iterations();
                s.CStat = new int[p.Cols.Count];
                s.RStat = new int[p.Rows.Count];
                for (int j = 0; j < s.CStat.Length; j++)
                    s.CStat[j] = Status(v[j].BasisStatus(), true);
                for (int i = 0; i < s.RStat.Length; i++)
                    s.RStat[i] = Status(c[i].BasisStatus(), p.Row(i).Sense == (byte)'R');
            }
        }

        // The simplex iterations of a linear program's solution.
        internal static long Iterations(SelvatoProblem p)
        {
            if (p.Soln.CStat == null)
                PackageBasis(p);
            return p.Soln.Iterations;
        }

        internal static long CPXSgetitcnt(IntPtr env, IntPtr lp)
        {
            SelvatoProblem p = Prob(lp);
            return p == null || p.Soln == null || p.Soln.Pi == null ? 0L : Iterations(p);
        }

        // The basis set or read, else the one of the linear program's solution.
        private static int Basis(IntPtr env, IntPtr lp, out int[] cstat, out int[] rstat)
        {
            cstat = rstat = null;
            SelvatoProblem p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            if (p.CStat != null && p.CStat.Length == p.Cols.Count && p.RStat.Length == p.Rows.Count) {
                cstat = p.CStat;
                rstat = p.RStat;
                return 0;
            }
            if (p.Soln == null || p.Soln.Pi == null)
                return CPXERR_NO_BASIS;
            Iterations(p);
            cstat = p.Soln.CStat;
            rstat = p.Soln.RStat;
            return 0;
        }

        internal static int CPXgetbase(IntPtr env, IntPtr lp, int[] cstat, int[] rstat)
        {
            int[] c, r;
            int status = Basis(env, lp, out c, out r);
            if (status == 0 && cstat != null) Array.Copy(c, cstat, c.Length);
            if (status == 0 && rstat != null) Array.Copy(r, rstat, r.Length);
            return status;
        }

        // Columns without a status are at their lower bound, rows without one basic.
        internal static int CPXcopybase(IntPtr env, IntPtr lp, int[] cstat, int[] rstat)
        {
            SelvatoProblem p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            int[] c = new int[p.Cols.Count], r = new int[p.Rows.Count];
            if (cstat != null) Array.Copy(cstat, c, c.Length);
            for (int i = 0; i < r.Length; i++)
                r[i] = rstat != null ? rstat[i] : CPX_BASIC;
            p.CStat = c;
            p.RStat = r;
            return 0;
        }

        internal static int CPXmbasewrite(IntPtr env, IntPtr lp, byte[] filename_str)
        {
            int[] c, r;
            int status = Basis(env, lp, out c, out r);
            if (status != 0)
                return status;
            SelvatoProblem p = Prob(lp);
            StringBuilder b = new StringBuilder("NAME          " + (p.Name ?? "") + "\n");
            int i = 0;
            for (int j = 0; j < c.Length; j++) {
                if (c[j] == CPX_BASIC) {
                    while (i < r.Length && r[i] == CPX_BASIC)
                        i++;
                    if (i < r.Length) {
                        b.Append(r[i] == CPX_AT_UPPER ? " XU " : " XL ").Append(FileName(p.Col(j))).Append(' ')
                         .Append(RowName(p, i++)).Append('\n');
                        continue;
                    }
                }
                if (c[j] == CPX_AT_UPPER)
                    b.Append(" UL ").Append(FileName(p.Col(j))).Append('\n');
            }
            b.Append("ENDATA\n");
            return WriteFile(ParamString(filename_str), b.ToString());
        }

        private static string RowName(SelvatoProblem p, int i)
        {
            return p.Row(i).Name ?? "c" + (i + 1);
        }

        internal static int CPXreadcopybase(IntPtr env, IntPtr lp, byte[] filename_str)
        {
            SelvatoProblem p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            string name = ParamString(filename_str);
            if (!File.Exists(name))
                return CPXERR_FAIL_OPEN_READ;
            Hashtable rows = new Hashtable();
            for (int i = 0; i < p.Rows.Count; i++)
                rows[RowName(p, i)] = i;
            int[] c = new int[p.Cols.Count], r = new int[p.Rows.Count];
            for (int i = 0; i < r.Length; i++)
                r[i] = CPX_BASIC;
            foreach (string line in File.ReadAllLines(name)) {
                string[] w = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (w.Length < 2 || line.StartsWith("NAME"))
                    continue;
                SelvatoColumn col = ColumnNamed(p, w[1]);
                bool pair = w[0] == "XU" || w[0] == "XL";
                if (col == null || pair && (w.Length < 3 || !rows.ContainsKey(w[2])) || !pair && w[0] != "UL" && w[0] != "LL")
                    return PackageError("bad line in basis file " + name + ": " + line.Trim());
                c[col.Index] = pair ? CPX_BASIC : w[0] == "UL" ? CPX_AT_UPPER : CPX_AT_LOWER;
                if (pair)
                    r[(int)rows[w[2]]] = w[0] == "XU" ? CPX_AT_UPPER : CPX_AT_LOWER;
            }
            p.CStat = c;
            p.RStat = r;
            return 0;
        }
    }
}
