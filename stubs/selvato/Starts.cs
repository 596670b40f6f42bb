// Stands in for the native SELVATO callable library: starting points. A
// start's column values are kept and handed to the package as its solution
// hint (SCIP takes it; GLOP takes no start), its basis statuses become the
// basis; the package takes no start for slacks and duals.
using System;
using System.Collections;
using OperationsResearch;

namespace ILOG.SELVATO
{
    internal partial class SelvatoProblem
    {
        internal Hashtable StartX;          // SelvatoColumn -> value of the start
    }

    public partial class SelvatoStubs
    {
        internal static int CPXcopystart(IntPtr env, IntPtr lp, int[] cstat, int[] rstat, double[] cprim, double[] rprim,
                                         double[] cdual, double[] rdual)
        {
            SelvatoProblem p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            if (cstat != null || rstat != null) {
                int status = CPXcopybase(env, lp, cstat, rstat);
                if (status != 0)
                    return status;
            }
            if (cprim != null) {
                p.StartX = new Hashtable();
                foreach (SelvatoColumn c in p.Cols)
                    p.StartX[c] = cprim[c.Index];
            }
            return 0;
        }

        // The start as the package's solution hint (MIP starts, CallbackRun.cs, replace it).
        internal static void StartHint(SelvatoProblem p, MPModelProto m)
        {
            if (p.StartX == null)
                return;
            m.SolutionHint = new PartialVariableAssignment();
            foreach (SelvatoColumn c in p.Cols) {
                if (p.StartX.ContainsKey(c)) {
                    m.SolutionHint.VarIndex.Add(c.Index);
                    m.SolutionHint.VarValue.Add((double)p.StartX[c]);
                }
            }
        }
    }
}
