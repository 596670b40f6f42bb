// Stands in for the native SELVATO callable library: the pools of lazy
// constraints and user cuts of a problem. A MIP optimization hands both to the
// package as constraints (a lazy constraint binds the solution; a user cut is
// valid for it); the constraints a lazy-constraint or user cut callback adds
// join their pool. The package reports no cuts of its own.
using System;
using System.Collections;
using OperationsResearch;

namespace ILOG.SELVATO
{
    /// <summary>A lazy constraint or user cut: sense, right-hand side and linear part.</summary>
    internal class SelvatoCut
    {
        internal string Name;
        internal byte Sense;
        internal double Rhs;
        internal SelvatoLinear Lin;

        internal SelvatoCut(SelvatoProblem p, byte sense, double rhs, int beg, int cnt, int[] ind, double[] val, string name)
        {
            Sense = sense;
            Rhs = rhs;
            Lin = new SelvatoLinear(p, beg, cnt, ind, val);
            Name = name;
        }
    }

    internal partial class SelvatoProblem
    {
        internal readonly ArrayList LazyCons = new ArrayList();   // SelvatoCut
        internal readonly ArrayList UserCuts = new ArrayList();   // SelvatoCut
        internal int CutsUsed;                                    // cuts handed to the package's last solve
    }

    public partial class SelvatoStubs
    {
        private static int AddCutRows(IntPtr env, IntPtr lp, ArrayList pool, int rcnt, int nzcnt, double[] rhs, byte[] sense,
                                      int[] rmatbeg, int[] rmatind, double[] rmatval, string[] rowname)
        {
            SelvatoProblem p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            if (!InRange(p.Cols, rmatind, nzcnt))
                return CPXERR_INDEX_RANGE;
            for (int i = 0; i < rcnt; i++) {
                int end = i + 1 < rcnt ? rmatbeg[i + 1] : nzcnt;
                pool.Add(new SelvatoCut(p, sense != null ? sense[i] : (byte)'E', rhs != null ? rhs[i] : 0.0, rmatbeg[i],
                                        end - rmatbeg[i], rmatind, rmatval, rowname != null ? rowname[i] : null));
            }
            DropSolution(lp);
            return 0;
        }

        internal static int CPXaddlazyconstraints(IntPtr env, IntPtr lp, int rcnt, int nzcnt, double[] rhs, byte[] sense,
                                                  int[] rmatbeg, int[] rmatind, double[] rmatval, string[] rowname)
        {
            SelvatoProblem p = Prob(lp);
            return AddCutRows(env, lp, p != null ? p.LazyCons : null, rcnt, nzcnt, rhs, sense, rmatbeg, rmatind, rmatval, rowname);
        }

        internal static int CPXaddusercuts(IntPtr env, IntPtr lp, int rcnt, int nzcnt, double[] rhs, byte[] sense,
                                           int[] rmatbeg, int[] rmatind, double[] rmatval, string[] rowname)
        {
            SelvatoProblem p = Prob(lp);
            return AddCutRows(env, lp, p != null ? p.UserCuts : null, rcnt, nzcnt, rhs, sense, rmatbeg, rmatind, rmatval, rowname);
        }

        internal static int CPXfreelazyconstraints(IntPtr env, IntPtr lp)
        {
            SelvatoProblem p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            p.LazyCons.Clear();
            DropSolution(lp);
            return 0;
        }

        internal static int CPXfreeusercuts(IntPtr env, IntPtr lp)
        {
            SelvatoProblem p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            p.UserCuts.Clear();
            return 0;
        }

        internal static int CPXgetnumlazyconstraints(IntPtr env, IntPtr lp)
        {
            SelvatoProblem p = Prob(lp);
            return p == null ? 0 : p.LazyCons.Count;
        }

        internal static int CPXgetnumusercuts(IntPtr env, IntPtr lp)
        {
            SelvatoProblem p = Prob(lp);
            return p == null ? 0 : p.UserCuts.Count;
        }

        // Cuts of a type the last solve used: the user's (type 15, CPX_CUT_USER); the package reports no others.
        internal static int CPXgetnumcuts(IntPtr env, IntPtr lp, int cuttype, int[] num_p)
        {
            SelvatoProblem p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            if (cuttype < 0 || cuttype > 21)
                return CPXERR_BAD_ARGUMENT;
            num_p[0] = cuttype == 15 && p.Soln != null ? p.CutsUsed : 0;
            return 0;
        }

        // Appends the pools to the model the package solves (MIPs only, as the engine uses them).
        internal static void AddCuts(SelvatoProblem p, MPModelProto m, bool mip)
        {
            p.CutsUsed = 0;
            if (!mip)
                return;
            foreach (SelvatoCut c in p.LazyCons)
                m.Constraint.Add(CutRow(c));
            foreach (SelvatoCut c in p.UserCuts)
                m.Constraint.Add(CutRow(c));
            foreach (SelvatoCut c in p.OptCuts)
                m.Constraint.Add(CutRow(c));
            p.CutsUsed = p.LazyCons.Count + p.UserCuts.Count + p.OptCuts.Count;
        }

        private static MPConstraintProto CutRow(SelvatoCut c)
        {
            double lb, ub;
            SenseBounds(c.Sense, c.Rhs, 0.0, out lb, out ub);
            return Linear(c.Lin.Cols, c.Lin.Vals, lb, ub, c.Name);
        }
    }
}
