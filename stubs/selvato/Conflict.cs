// Stands in for the native SELVATO callable library: the conflict refiner.
// It filters the groups by deletion: the groups of negative preference leave
// the model, those of preference 0 and the constraints and bounds in no group
// stay; the others leave one by one, lowest preference first, and come back
// when the model without them is feasible, as the package finds it with no
// objective. What stays is an irreducible conflict. With a MIP start (read
// through CPXgetmipstarts), its values are fixed throughout.
using System;
using System.Collections;
using System.IO;
using Google.OrTools.ModelBuilder;
using OperationsResearch;

namespace ILOG.SELVATO
{
    /// <summary>
    /// A group of constraints and bounds as the conflict refiner and feasopt
    /// take it. An item is object[] { type, element }: the type is 1 (lower
    /// bound) or 2 (upper bound) with a column, else as CPXEdelgconstrs counts
    /// (3 row, 4 quadratic, 5 SOS, 6 indicator, 7..9 general constraint).
    /// </summary>
    internal class SelvatoGroup
    {
        internal double Pref;
        internal int Stat = SelvatoStubs.CPX_CONFLICT_EXCLUDED;
        internal readonly ArrayList Items = new ArrayList();

        internal int Type(int k)
        {
            return (int)((object[])Items[k])[0];
        }
    }

    internal partial class SelvatoSolution
    {
        internal ArrayList Conflict;        // SelvatoGroup, after the conflict refiner
    }

    public partial class SelvatoStubs
    {
        internal const int CPX_STAT_CONFLICT_FEASIBLE = 30;
        internal const int CPX_STAT_CONFLICT_MINIMAL = 31;
        internal const int CPX_CONFLICT_EXCLUDED = -1;
        internal const int CPX_CONFLICT_MEMBER = 3;
        internal const int CPX_PARAM_CONFLICTDISPLAY = 1074;

        internal static int Groups(SelvatoProblem p, int grpcnt, int concnt, double[] grppref, int[] grpbeg,
                                   int[] grpind, byte[] grptype, out ArrayList groups)
        {
            groups = new ArrayList();
            for (int g = 0; g < grpcnt; g++) {
                SelvatoGroup grp = new SelvatoGroup();
                grp.Pref = grppref[g];
                for (int k = grpbeg[g]; k < (g + 1 < grpcnt ? grpbeg[g + 1] : concnt); k++) {
                    int type = grptype[k];
                    IList l = type == 1 || type == 2 ? p.Cols : type <= 9 ? GConstrs(p, type) : null;
                    if (l == null || grpind[k] < 0 || grpind[k] >= l.Count)
                        return CPXERR_INDEX_RANGE;
                    grp.Items.Add(new object[] { type, l[grpind[k]] });
                }
                groups.Add(grp);
            }
            return 0;
        }

        // Whether the model without the items of the groups in dropped, with
        // the columns of start fixed at its values, is not proved infeasible.
        private static bool Feasible(IntPtr env, SelvatoProblem p, ArrayList dropped, Hashtable start)
        {
            Hashtable drop = new Hashtable();
            foreach (SelvatoGroup g in dropped)
                foreach (object[] item in g.Items)
                    drop[item[1]] = true;
            string unsupported;
            MPModelProto m = NoObjective(Proto(p, drop, out unsupported));
            foreach (SelvatoGroup g in dropped) {
                foreach (object[] item in g.Items) {
                    if ((int)item[0] == 1)
                        m.Variable[((SelvatoColumn)item[1]).Index].LowerBound = double.NegativeInfinity;
                    else if ((int)item[0] == 2)
                        m.Variable[((SelvatoColumn)item[1]).Index].UpperBound = double.PositiveInfinity;
                }
            }
            foreach (DictionaryEntry e in start)
                m.Variable[((SelvatoColumn)e.Key).Index].LowerBound = m.Variable[((SelvatoColumn)e.Key).Index].UpperBound = (double)e.Value;
            SolveStatus st = Trial(env, m, p.IsMip()).Status;
            return st != SolveStatus.INFEASIBLE && st != SolveStatus.MODEL_INVALID;
        }

        private static int RefineConflict(IntPtr env, SelvatoProblem p, Hashtable start, int grpcnt, int concnt,
                                          double[] grppref, int[] grpbeg, int[] grpind, byte[] grptype)
        {
            ArrayList groups;
            int status = Groups(p, grpcnt, concnt, grppref, grpbeg, grpind, grptype, out groups);
            string unsupported;
            Proto(p, null, out unsupported);
            if (status != 0 || unsupported != null)
                return status != 0 ? status : PackageError("Google.OrTools cannot take " + unsupported + ".");
            ArrayList dropped = new ArrayList(), candidates = new ArrayList();
            foreach (SelvatoGroup g in groups) {
                if (g.Pref < 0.0)
                    dropped.Add(g);
                else if (g.Pref > 0.0) {
                    int k = 0;
                    while (k < candidates.Count && ((SelvatoGroup)candidates[k]).Pref <= g.Pref)
                        k++;
                    candidates.Insert(k, g);
                }
            }
            SelvatoSolution s = new SelvatoSolution();
            s.Method = CPX_ALG_NONE;
            s.Stat = CPX_STAT_CONFLICT_FEASIBLE;
            if (!Feasible(env, p, dropped, start)) {
                foreach (SelvatoGroup g in candidates) {
                    dropped.Add(g);
                    if (Feasible(env, p, dropped, start))
                        dropped.Remove(g);
                }
                foreach (SelvatoGroup g in groups)
                    if (!dropped.Contains(g))
                        g.Stat = g.Items.Count == 1 && g.Type(0) <= 2 ? CPX_CONFLICT_MEMBER + g.Type(0) : CPX_CONFLICT_MEMBER;
                s.Stat = CPX_STAT_CONFLICT_MINIMAL;
                s.Conflict = groups;
            }
            p.Soln = s;
            Message(env, CPX_PARAM_CONFLICTDISPLAY, s.Conflict == null ? "the model is feasible, no conflict."
                    : "conflict of " + (groups.Count - dropped.Count) + " of " + groups.Count + " groups.");
            return 0;
        }

        internal static int CPXrefineconflictext(IntPtr env, IntPtr lp, int grpcnt, int concnt, double[] grppref,
                                                 int[] grpbeg, int[] grpind, byte[] grptype)
        {
            SelvatoProblem p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            return RefineConflict(env, p, new Hashtable(), grpcnt, concnt, grppref, grpbeg, grpind, grptype);
        }

        internal static int CPXrefinemipstartconflictext(IntPtr env, IntPtr lp, int mipstartindex, int grpcnt, int concnt,
                                                         double[] grppref, int[] grpbeg, int[] grpind, byte[] grptype)
        {
            SelvatoProblem p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            if (mipstartindex < 0 || mipstartindex >= CPXgetnummipstarts(env, lp))
                return CPXERR_INDEX_RANGE;
            int n = p.Cols.Count;
            int[] nzcnt = new int[1], beg = new int[1], ind = new int[n], effort = new int[1], surplus = new int[1];
            double[] val = new double[n];
            int status = CPXgetmipstarts(env, lp, nzcnt, beg, ind, val, effort, n, surplus, mipstartindex, mipstartindex);
            if (status != 0)
                return status;
            Hashtable start = new Hashtable();
            for (int k = 0; k < nzcnt[0]; k++)
                start[p.Col(ind[k])] = val[k];
            return RefineConflict(env, p, start, grpcnt, concnt, grppref, grpbeg, grpind, grptype);
        }

        private static int Conflict(IntPtr env, IntPtr lp, out SelvatoProblem p)
        {
            p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            return p.Soln == null || p.Soln.Conflict == null ? CPXERR_NO_CONFLICT : 0;
        }

        internal static int CPXgetconflictext(IntPtr env, IntPtr lp, int[] grpstat, int beg, int end)
        {
            SelvatoProblem p;
            int status = Conflict(env, lp, out p);
            if (status != 0)
                return status;
            if (!InRange(p.Soln.Conflict, beg, end))
                return CPXERR_INDEX_RANGE;
            for (int g = beg; g <= end; g++)
                grpstat[g - beg] = ((SelvatoGroup)p.Soln.Conflict[g]).Stat;
            return 0;
        }

        // The rows and the column bounds in the conflict, each with its status.
        private static void Members(SelvatoProblem p, Hashtable rows, Hashtable cols)
        {
            foreach (SelvatoGroup g in p.Soln.Conflict) {
                for (int k = 0; g.Stat != CPX_CONFLICT_EXCLUDED && k < g.Items.Count; k++) {
                    object e = ((object[])g.Items[k])[1];
                    if (g.Type(k) <= 2)
                        cols[e] = cols.ContainsKey(e) ? CPX_CONFLICT_MEMBER : CPX_CONFLICT_MEMBER + g.Type(k);
                    else
                        rows[e] = CPX_CONFLICT_MEMBER;
                }
            }
        }

        internal static int CPXgetconflict(IntPtr env, IntPtr lp, int[] confstat_p, int[] rowind, int[] rowbdstat,
                                           int[] confnumrows_p, int[] colind, int[] colbdstat, int[] confnumcols_p)
        {
            SelvatoProblem p;
            int status = Conflict(env, lp, out p);
            if (status != 0)
                return status;
            Hashtable rows = new Hashtable(), cols = new Hashtable();
            Members(p, rows, cols);
            if (confstat_p != null) confstat_p[0] = p.Soln.Stat;
            int nr = 0, nc = 0;
            foreach (SelvatoRow r in p.Rows) {
                if (rows.ContainsKey(r)) {
                    if (rowind != null) rowind[nr] = r.Index;
                    if (rowbdstat != null) rowbdstat[nr] = CPX_CONFLICT_MEMBER;
                    nr++;
                }
            }
            foreach (SelvatoColumn c in p.Cols) {
                if (cols.ContainsKey(c)) {
                    if (colind != null) colind[nc] = c.Index;
                    if (colbdstat != null) colbdstat[nc] = (int)cols[c];
                    nc++;
                }
            }
            if (confnumrows_p != null) confnumrows_p[0] = nr;
            if (confnumcols_p != null) confnumcols_p[0] = nc;
            return 0;
        }

        // Writes the conflict as an LP file of the package: its constraints, the
        // columns with their bounds in the conflict (free otherwise), no objective.
        internal static int CPXclpwrite(IntPtr env, IntPtr lp, byte[] filename)
        {
            SelvatoProblem p;
            int status = Conflict(env, lp, out p);
            if (status != 0)
                return status;
            Hashtable rows = new Hashtable(), cols = new Hashtable(), drop = new Hashtable();
            Members(p, rows, cols);
            foreach (object o in p.Constraints())
                if (!rows.ContainsKey(o))
                    drop[o] = true;
            string unsupported, text;
            MPModelProto m = NoObjective(Proto(p, drop, out unsupported));
            foreach (SelvatoColumn c in p.Cols) {
                object st = cols[c];
                if (st == null || (int)st == CPX_CONFLICT_MEMBER + 2)
                    m.Variable[c.Index].LowerBound = double.NegativeInfinity;
                if (st == null || (int)st == CPX_CONFLICT_MEMBER + 1)
                    m.Variable[c.Index].UpperBound = double.PositiveInfinity;
            }
            using (ModelBuilderHelper h = Helper(m))
                text = h.ExportToLpString(false);
            return WriteFile(ParamString(filename), text);
        }
    }
}
