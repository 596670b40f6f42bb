// Stands in for the native SELVATO callable library: feasopt, and the
// infeasibilities of rows and columns in a solution. The relaxation is a model
// of the package: each side of a row, bound or quadratic constraint that may
// be relaxed gets a variable of at least 0, the amount it is relaxed by; a
// group's weight is 1 / its preference (0 or less: not relaxed). By the
// parameter Feasopt.Mode (Selvato.Relaxation) the package minimizes the
// weighted sum of the amounts (MinSum), of the groups relaxed (MinInf: a
// binary per group, 0 forcing its amounts to 0 by indicators) or of the
// squared amounts (MinQuad); the Opt modes then keep that measure within
// Feasopt.Tolerance (relative, at least 1 absolute) of its minimum and optimize
// the problem's objective. The relaxed solution is the problem's; its objective
// value is that of the problem's objective.
using System;
using System.Collections;
using OperationsResearch;

namespace ILOG.SELVATO
{
    public partial class SelvatoStubs
    {
        internal const int CPX_PARAM_FEASOPTMODE = 1084;
        internal const int CPX_PARAM_EPRELAX = 2073;
        internal const int CPX_STAT_FEASIBLE_RELAXED_SUM = 14;
        internal const int CPXMIP_FEASIBLE_RELAXED_SUM = 120;

        // The ends of a row or quadratic constraint that may be relaxed: 1 its lower end, 2 its upper end.
        private static int Ends(byte sense)
        {
            return sense == (byte)'L' ? 2 : sense == (byte)'G' ? 1 : 3;
        }

        private static void AddGroup(ArrayList groups, double[] pref, int k, int type, object element, int ends)
        {
            if (pref == null || pref[k] <= 0.0)
                return;
            SelvatoGroup g = new SelvatoGroup();
            g.Pref = pref[k];
            g.Items.Add(new object[] { type, element, ends });
            groups.Add(g);
        }

        // rhs relaxes a row as its sense says (a ranged row at its lower end),
        // rng a ranged row at its upper end, lb and ub the bounds of columns.
        internal static int CPXEfeasopt(IntPtr env, IntPtr lp, double[] rhs, double[] rng, double[] lb, double[] ub,
                                        double[] qconstrpen)
        {
            SelvatoProblem p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            ArrayList groups = new ArrayList();
            foreach (SelvatoRow r in p.Rows) {
                AddGroup(groups, rhs, r.Index, 3, r, r.Sense == (byte)'R' ? 1 : Ends(r.Sense));
                if (r.Sense == (byte)'R')
                    AddGroup(groups, rng, r.Index, 3, r, 2);
            }
            foreach (SelvatoColumn c in p.Cols) {
                AddGroup(groups, lb, c.Index, 1, c, 1);
                AddGroup(groups, ub, c.Index, 2, c, 2);
            }
            for (int q = 0; q < p.QConstrs.Count; q++)
                AddGroup(groups, qconstrpen, q, 4, p.QConstrs[q], Ends(((SelvatoQConstr)p.QConstrs[q]).Sense));
            return FeasOpt(env, p, groups);
        }

        internal static int CPXfeasoptext(IntPtr env, IntPtr lp, int grpcnt, int concnt, double[] grppref, int[] grpbeg,
                                          int[] grpind, byte[] grptype)
        {
            SelvatoProblem p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            ArrayList groups;
            int status = Groups(p, grpcnt, concnt, grppref, grpbeg, grpind, grptype, out groups);
            return status != 0 ? status : FeasOpt(env, p, groups);
        }

        private static int FeasOpt(IntPtr env, SelvatoProblem p, ArrayList groups)
        {
            string unsupported;
            MPModelProto orig = Proto(p, null, out unsupported);
            if (unsupported != null)
                return PackageError("Google.OrTools cannot take " + unsupported + ".");
            MPModelProto m = NoObjective(orig.Clone());
            int mode = IntParam(env, CPX_PARAM_FEASOPTMODE), measure = mode / 2;    // sum, groups, squares
            double inf = double.PositiveInfinity;
            MPConstraintProto bound = new MPConstraintProto();                       // the measure, linear
            MPQuadraticConstraint qbound = new MPQuadraticConstraint();              // the measure, squares
            foreach (SelvatoGroup g in groups) {
                if (g.Pref <= 0.0)
                    continue;
                double w = 1.0 / g.Pref;
                int b = measure == 1 ? AddVar(m, 0.0, 1.0, true, "_relax") : -1;
                if (b >= 0) {
                    m.Variable[b].ObjectiveCoefficient = w;
                    bound.VarIndex.Add(b);
                    bound.Coefficient.Add(w);
                }
                foreach (object[] item in g.Items) {
                    int type = (int)item[0], ends = item.Length > 2 ? (int)item[2] : type <= 2 ? type
                            : type == 3 ? Ends(((SelvatoRow)item[1]).Sense) : type == 4 ? Ends(((SelvatoQConstr)item[1]).Sense) : 0;
                    if (ends == 0)
                        return PackageError("the stand-in relaxes rows, bounds and quadratic constraints only.");
                    for (int end = 1; end <= 2; end++) {
                        if ((ends & end) == 0)
                            continue;
                        int v = RelaxVar(m, measure == 0 ? w : 0.0);
                        double f = end == 1 ? 1.0 : -1.0;       // lower end: ax + v >= lb, upper end: ax - v <= ub
                        if (type <= 2) {
                            MPVariableProto x = m.Variable[((SelvatoColumn)item[1]).Index];
                            MPConstraintProto r = Term(((SelvatoColumn)item[1]).Index, 1.0, end == 1 ? x.LowerBound : -inf, end == 1 ? inf : x.UpperBound);
                            r.VarIndex.Add(v);
                            r.Coefficient.Add(f);
                            m.Constraint.Add(r);
                            if (end == 1) x.LowerBound = -inf; else x.UpperBound = inf;
                        }
                        else if (type == 3) {
                            m.Constraint[((SelvatoRow)item[1]).Index].VarIndex.Add(v);
                            m.Constraint[((SelvatoRow)item[1]).Index].Coefficient.Add(f);
                        }
                        else {
                            MPQuadraticConstraint q = m.GeneralConstraint[p.QConstrs.IndexOf(item[1])].QuadraticConstraint;
                            q.VarIndex.Add(v);
                            q.Coefficient.Add(f);
                        }
                        if (b >= 0)
                            m.GeneralConstraint.Add(Indicator(b, false, Term(v, 1.0, -inf, 0.0), null));
                        else if (measure == 0) {
                            bound.VarIndex.Add(v);
                            bound.Coefficient.Add(w);
                        }
                        else {
                            qbound.Qvar1Index.Add(v);
                            qbound.Qvar2Index.Add(v);
                            qbound.Qcoefficient.Add(w);
                        }
                    }
                }
            }
            if (measure == 2) {
                m.QuadraticObjective = new MPQuadraticObjective();
                m.QuadraticObjective.Qvar1Index.Add(qbound.Qvar1Index);
                m.QuadraticObjective.Qvar2Index.Add(qbound.Qvar2Index);
                m.QuadraticObjective.Coefficient.Add(qbound.Qcoefficient);
            }
            bool mip = p.IsMip();
            SelvatoTrial t = Trial(env, m, mip);
            SelvatoSolution s = new SelvatoSolution();
            s.Method = mip ? CPX_ALG_MIP : CPX_ALG_DUAL;
            s.Stat = TrialStat(env, m, t);
            if (t.X != null && mode % 2 == 1) {
                double limit = t.Obj + DblParam(env, CPX_PARAM_EPRELAX) * Math.Max(1.0, Math.Abs(t.Obj));
                if (measure == 2) {
                    qbound.LowerBound = -inf;
                    qbound.UpperBound = limit;
                    MPGeneralConstraintProto gc = new MPGeneralConstraintProto();
                    gc.QuadraticConstraint = qbound;
                    m.GeneralConstraint.Add(gc);
                }
                else {
                    bound.LowerBound = -inf;
                    bound.UpperBound = limit;
                    m.Constraint.Add(bound);
                }
                for (int j = 0; j < m.Variable.Count; j++)
                    m.Variable[j].ObjectiveCoefficient = j < orig.Variable.Count ? orig.Variable[j].ObjectiveCoefficient : 0.0;
                m.ObjectiveOffset = orig.ObjectiveOffset;
                m.Maximize = orig.Maximize;
                m.QuadraticObjective = orig.QuadraticObjective;
                SelvatoTrial opt = Trial(env, m, mip);
                if (opt.X != null)
                    t = opt;
                else
                    mode--;
            }
            if (t.X != null) {
                s.X = new double[p.Cols.Count];
                Array.Copy(t.X, s.X, s.X.Length);
                s.Obj = s.Best = ObjValue(orig, t.X);
                s.Stat = (mip ? CPXMIP_FEASIBLE_RELAXED_SUM : CPX_STAT_FEASIBLE_RELAXED_SUM) + mode;
            }
            p.Soln = s;
            return 0;
        }
    }
}
