// Stands in for the native SELVATO callable library: hands the stored model to
// the package Google.OrTools as an MPModelProto (to solve it, to write it to a
// file) and takes a model the package has read back into the problem object.
using System;
using System.Collections;
using System.IO;
using Google.OrTools.ModelBuilder;
using Google.Protobuf;
using OperationsResearch;

namespace ILOG.SELVATO
{
    public partial class SelvatoStubs
    {
        internal const int CPX_INDICATOR_IF = 1, CPX_INDICATOR_ONLYIF = 2, CPX_INDICATOR_IFANDONLYIF = 3;

        internal static double Bound(double b)
        {
            return b >= CPX_INFBOUND ? double.PositiveInfinity : b <= -CPX_INFBOUND ? double.NegativeInfinity : b;
        }

        // The interval lb..ub that a sense, right-hand side and range value allow.
        internal static void SenseBounds(byte sense, double rhs, double rng, out double lb, out double ub)
        {
            lb = double.NegativeInfinity;
            ub = double.PositiveInfinity;
            if (sense == (byte)'L') ub = rhs;
            else if (sense == (byte)'G') lb = rhs;
            else if (sense == (byte)'R') { lb = Math.Min(rhs, rhs + rng); ub = Math.Max(rhs, rhs + rng); }
            else lb = ub = rhs;
        }

        private static MPConstraintProto Linear(IList cols, IList vals, double lb, double ub, string name)
        {
            MPConstraintProto r = new MPConstraintProto();
            r.LowerBound = lb;
            r.UpperBound = ub;
            r.Name = name ?? "";
            for (int k = 0; k < cols.Count; k++) {
                r.VarIndex.Add(((SelvatoColumn)cols[k]).Index);
                r.Coefficient.Add((double)vals[k]);
            }
            return r;
        }

        // The constraint lb <= coef var <= ub.
        private static MPConstraintProto Term(int var, double coef, double lb, double ub)
        {
            MPConstraintProto r = new MPConstraintProto();
            r.VarIndex.Add(var);
            r.Coefficient.Add(coef);
            r.LowerBound = lb;
            r.UpperBound = ub;
            return r;
        }

        private static MPConstraintProto Row(SelvatoRow row)
        {
            double lb, ub;
            SenseBounds(row.Sense, row.Rhs, row.RngVal, out lb, out ub);
            SortedList coefs = new SortedList();
            foreach (DictionaryEntry e in row.Coefs)
                coefs.Add(((SelvatoColumn)e.Key).Index, e.Value);
            MPConstraintProto r = new MPConstraintProto();
            r.LowerBound = lb;
            r.UpperBound = ub;
            r.Name = row.Name ?? "";
            for (int k = 0; k < coefs.Count; k++) {
                r.VarIndex.Add((int)coefs.GetKey(k));
                r.Coefficient.Add((double)coefs.GetByIndex(k));
            }
            return r;
        }

        private static int AddVar(MPModelProto m, double lb, double ub, bool integer, string name)
        {
            MPVariableProto v = new MPVariableProto();
            v.LowerBound = lb;
            v.UpperBound = ub;
            v.IsInteger = integer;
            v.Name = name + m.Variable.Count;
            m.Variable.Add(v);
            return m.Variable.Count - 1;
        }

        private static MPGeneralConstraintProto Indicator(int var, bool value, MPConstraintProto con, string name)
        {
            MPGeneralConstraintProto g = new MPGeneralConstraintProto();
            g.Name = name ?? "";
            g.IndicatorConstraint = new MPIndicatorConstraint();
            g.IndicatorConstraint.VarIndex = var;
            g.IndicatorConstraint.VarValue = value ? 1 : 0;
            g.IndicatorConstraint.Constraint = con;
            return g;
        }

        // The package's indicators only say "var = value implies the constraint".
        // "Only if" adds: the other value implies the constraint is violated,
        // by a margin of 1 when all its terms are integral, else of 1e-6; an
        // equality is violated on one of two sides, chosen by two new binaries.
        private static void AddIndicator(MPModelProto m, SelvatoIndicator ic)
        {
            double lb, ub;
            SenseBounds(ic.Sense, ic.Rhs, 0.0, out lb, out ub);
            bool value = ic.Complemented == 0;
            if (ic.Type != CPX_INDICATOR_ONLYIF)
                m.GeneralConstraint.Add(Indicator(ic.IndVar.Index, value, Linear(ic.Lin.Cols, ic.Lin.Vals, lb, ub, ic.Name), ic.Name));
            if (ic.Type == CPX_INDICATOR_IF)
                return;
            double eps = Math.Floor(ic.Rhs) == ic.Rhs ? 1.0 : 1e-6;
            for (int k = 0; k < ic.Lin.Cols.Count; k++) {
                double v = (double)ic.Lin.Vals[k];
                if (((SelvatoColumn)ic.Lin.Cols[k]).Type == CPX_CONTINUOUS || Math.Floor(v) != v)
                    eps = 1e-6;
            }
            double inf = double.PositiveInfinity;
            if (ic.Sense != (byte)'E') {
                MPConstraintProto not = ic.Sense == (byte)'L' ? Linear(ic.Lin.Cols, ic.Lin.Vals, ic.Rhs + eps, inf, null)
                                                              : Linear(ic.Lin.Cols, ic.Lin.Vals, -inf, ic.Rhs - eps, null);
                m.GeneralConstraint.Add(Indicator(ic.IndVar.Index, !value, not, ic.Name));
                return;
            }
            int below = AddVar(m, 0, 1, true, "_ind"), above = AddVar(m, 0, 1, true, "_ind");
            MPConstraintProto pick = new MPConstraintProto();      // below + above = (var != value)
            pick.VarIndex.Add(new int[] { below, above, ic.IndVar.Index });
            pick.Coefficient.Add(new double[] { 1.0, 1.0, value ? 1.0 : -1.0 });
            pick.LowerBound = pick.UpperBound = value ? 1.0 : 0.0;
            m.Constraint.Add(pick);
            m.GeneralConstraint.Add(Indicator(below, true, Linear(ic.Lin.Cols, ic.Lin.Vals, -inf, ic.Rhs - eps, null), ic.Name));
            m.GeneralConstraint.Add(Indicator(above, true, Linear(ic.Lin.Cols, ic.Lin.Vals, ic.Rhs + eps, inf, null), ic.Name));
        }

        // An SOS whose members all have finite bounds is written with binaries
        // (the package's SCIP SOS gives wrong optima beside max constraints):
        // at most one binary is 1, and a member, in the order of its weight, is
        // nonzero only under its binary (SOS1) or one of its two segments (SOS2).
        private static bool AddSosAsBinaries(MPModelProto m, SelvatoSos s)
        {
            int n = s.Members.Cols.Count;
            int[] order = new int[n];
            double[] weights = new double[n];
            for (int k = 0; k < n; k++) {
                SelvatoColumn c = (SelvatoColumn)s.Members.Cols[k];
                if (double.IsInfinity(Bound(c.Lb)) || double.IsInfinity(Bound(c.Ub)))
                    return false;
                order[k] = k;
                weights[k] = (double)s.Members.Vals[k];
            }
            Array.Sort(weights, order);
            bool sos2 = s.Type == (byte)'2';
            MPConstraintProto pick = Linear(new ArrayList(), new ArrayList(), 0.0, 1.0, s.Name);
            int first = m.Variable.Count;
            for (int i = 0; i < (sos2 ? Math.Max(n - 1, 1) : n); i++) {
                pick.VarIndex.Add(AddVar(m, 0, 1, true, "_sos"));
                pick.Coefficient.Add(1.0);
            }
            m.Constraint.Add(pick);
            for (int i = 0; i < n; i++) {
                SelvatoColumn c = (SelvatoColumn)s.Members.Cols[order[i]];
                foreach (bool upper in new bool[] { true, false }) {
                    MPConstraintProto r = upper ? Term(c.Index, 1.0, double.NegativeInfinity, 0.0)
                                                : Term(c.Index, 1.0, 0.0, double.PositiveInfinity);
                    double bound = upper ? Bound(c.Ub) : Bound(c.Lb);
                    for (int b = sos2 ? i - 1 : i; b <= i; b++)
                        if (b >= 0 && b < pick.VarIndex.Count) {
                            r.VarIndex.Add(first + b);
                            r.Coefficient.Add(-bound);
                        }
                    m.Constraint.Add(r);
                }
            }
            return true;
        }

        // A semi-continuous column, 0 or within its bounds, is written with a
        // binary z: lb z <= x <= ub z (the bounds of x are widened to take 0).
        private static void AddSemiCont(MPModelProto m, SelvatoColumn c)
        {
            int z = AddVar(m, 0, 1, true, "_sc");
            foreach (bool upper in new bool[] { true, false }) {
                MPConstraintProto r = upper ? Linear(new ArrayList(), new ArrayList(), double.NegativeInfinity, 0.0, null)
                                            : Linear(new ArrayList(), new ArrayList(), 0.0, double.PositiveInfinity, null);
                r.VarIndex.Add(new int[] { c.Index, z });
                r.Coefficient.Add(new double[] { 1.0, -Bound(upper ? c.Ub : c.Lb) });
                m.Constraint.Add(r);
            }
        }

        // A piecewise linear function y = f(x) in the convex-combination form
        // over the breakpoints CPXgetpwl answers: x and y are sums of weights
        // on the breakpoints, which add up to 1, and of a ray before the first
        // and one after the last where x may go past them. Rays and weights, in
        // the order of x, are an SOS2 written with binaries (as an SOS with
        // bounded members): a weight is nonzero only under one of its two
        // segments, a ray, which has no bound, only under its own (an indicator).
        private static void AddPwl(MPModelProto m, SelvatoGConstr g)
        {
            int n = g.Points.Length;
            double[] fy = PwlValues(g);
            bool before = Bound(g.X.Lb) < g.Points[0], after = Bound(g.X.Ub) > g.Points[n - 1];
            int members = n + (before ? 1 : 0) + (after ? 1 : 0), first = m.Variable.Count;
            MPConstraintProto pick = Linear(new ArrayList(), new ArrayList(), 0.0, 1.0, g.Name);
            for (int i = 0; i < Math.Max(members - 1, 1); i++) {
                pick.VarIndex.Add(AddVar(m, 0, 1, true, "_pwl"));
                pick.Coefficient.Add(1.0);
            }
            m.Constraint.Add(pick);
            MPConstraintProto x = Term(g.X.Index, -1.0, 0.0, 0.0), y = Term(g.Result.Index, -1.0, 0.0, 0.0),
                              sum = Linear(new ArrayList(), new ArrayList(), 1.0, 1.0, null);
            for (int j = 0; j < members; j++) {
                int k = before ? j - 1 : j;                         // the breakpoint; -1 and n are the rays
                bool ray = k < 0 || k >= n;
                int v = AddVar(m, 0, ray ? double.PositiveInfinity : 1, false, "_pwl");
                x.VarIndex.Add(v);
                x.Coefficient.Add(k < 0 ? -1.0 : k < n ? g.Points[k] : 1.0);
                y.VarIndex.Add(v);
                y.Coefficient.Add(k < 0 ? -g.Slopes[0] : k < n ? fy[k] : g.Slopes[n]);
                MPConstraintProto r = Term(v, 1.0, double.NegativeInfinity, 0.0);
                if (ray) {
                    m.GeneralConstraint.Add(Indicator(first + (k < 0 ? 0 : members - 2), false, r, null));
                    continue;
                }
                sum.VarIndex.Add(v);
                sum.Coefficient.Add(1.0);
                for (int b = j - 1; b <= j; b++)
                    if (b >= 0 && b < pick.VarIndex.Count) {
                        r.VarIndex.Add(first + b);
                        r.Coefficient.Add(-1.0);
                    }
                m.Constraint.Add(r);
            }
            m.Constraint.Add(x);
            m.Constraint.Add(y);
            m.Constraint.Add(sum);
        }

        // Min and max take variables: each expression gets a free variable equal to it.
        private static MPArrayWithConstantConstraint MinMax(MPModelProto m, SelvatoGConstr g)
        {
            MPArrayWithConstantConstraint a = new MPArrayWithConstantConstraint();
            a.ResultantVarIndex = g.Result.Index;
            if (g.GcType == SelvatoGConstr.Min ? g.Const < CPX_INFBOUND : g.Const > -CPX_INFBOUND)
                a.Constant = g.Const;
            foreach (SelvatoLinear l in g.Exprs) {
                double lb = 0.0, ub = 0.0;                          // the range of the expression
                for (int k = 0; k < l.Cols.Count; k++) {
                    SelvatoColumn c = (SelvatoColumn)l.Cols[k];
                    double f = (double)l.Vals[k], lo = f * Bound(f > 0 ? c.Lb : c.Ub), hi = f * Bound(f > 0 ? c.Ub : c.Lb);
                    lb += double.IsNaN(lo) ? 0.0 : lo;
                    ub += double.IsNaN(hi) ? 0.0 : hi;
                }
                int v = AddVar(m, lb, ub, false, "_expr");
                MPConstraintProto r = Linear(l.Cols, l.Vals, 0.0, 0.0, null);
                r.VarIndex.Add(v);
                r.Coefficient.Add(-1.0);
                m.Constraint.Add(r);
                a.VarIndex.Add(v);
            }
            return a;
        }

        // The model as the package takes it; the columns keep their indices and
        // new variables follow them. What the package cannot take is named in
        // unsupported. With fixed, integer columns are fixed at those values, and
        // the binaries added for them at values that agree (FixHelpers).
        internal static MPModelProto ToProto(SelvatoProblem p, double[] fixedx, out string unsupported)
        {
            unsupported = null;
            MPModelProto m = new MPModelProto();
            m.Name = p.Name ?? "";
            m.Maximize = p.ObjSense == CPX_MAX;
            m.ObjectiveOffset = p.ObjOffset;
            foreach (SelvatoColumn c in p.Cols) {
                MPVariableProto v = new MPVariableProto();
                v.LowerBound = Bound(c.Lb);
                v.UpperBound = Bound(c.Ub);
                v.ObjectiveCoefficient = c.Obj;
                v.Name = c.Name ?? "";
                v.IsInteger = c.Type == CPX_INTEGER || c.Type == CPX_BINARY || c.Type == CPX_SEMIINT;
                if (c.Type == CPX_BINARY) {
                    v.LowerBound = Math.Max(v.LowerBound, 0.0);
                    v.UpperBound = Math.Min(v.UpperBound, 1.0);
                }
                if (c.Type == CPX_SEMICONT || c.Type == CPX_SEMIINT) {
                    v.LowerBound = Math.Min(v.LowerBound, 0.0);
                    if (double.IsPositiveInfinity(v.UpperBound))
                        unsupported = "semi-continuous variables with an infinite upper bound";
                }
                if (fixedx != null && v.IsInteger) {
                    v.LowerBound = v.UpperBound = fixedx[c.Index];
                    v.IsInteger = false;
                }
                m.Variable.Add(v);
            }
            foreach (SelvatoRow r in p.Rows)
                m.Constraint.Add(Row(r));
            foreach (SelvatoColumn c in p.Cols)
                if (c.Type == CPX_SEMICONT || c.Type == CPX_SEMIINT)
                    AddSemiCont(m, c);
            if (p.Quad.Count > 0) {
                m.QuadraticObjective = new MPQuadraticObjective();
                foreach (DictionaryEntry e in p.Quad) {
                    DictionaryEntry k = (DictionaryEntry)e.Key;
                    m.QuadraticObjective.Qvar1Index.Add(((SelvatoColumn)k.Key).Index);
                    m.QuadraticObjective.Qvar2Index.Add(((SelvatoColumn)k.Value).Index);
                    m.QuadraticObjective.Coefficient.Add(0.5 * (double)e.Value);
                }
            }
            foreach (SelvatoQConstr q in p.QConstrs) {
                double lb, ub;
                SenseBounds(q.Sense, q.Rhs, 0.0, out lb, out ub);
                MPConstraintProto lin = Linear(q.Lin.Cols, q.Lin.Vals, lb, ub, null);
                MPQuadraticConstraint qc = new MPQuadraticConstraint();
                qc.VarIndex.Add(lin.VarIndex);
                qc.Coefficient.Add(lin.Coefficient);
                qc.LowerBound = lb;
                qc.UpperBound = ub;
                for (int k = 0; k < q.QVals.Count; k++) {
                    qc.Qvar1Index.Add(((SelvatoColumn)q.QRows[k]).Index);
                    qc.Qvar2Index.Add(((SelvatoColumn)q.QCols[k]).Index);
                    qc.Qcoefficient.Add((double)q.QVals[k]);
                }
                MPGeneralConstraintProto g = new MPGeneralConstraintProto();
                g.Name = q.Name ?? "";
                g.QuadraticConstraint = qc;
                m.GeneralConstraint.Add(g);
            }
            foreach (SelvatoSos s in p.Soss) {
                if (AddSosAsBinaries(m, s))
                    continue;
                MPSosConstraint sos = new MPSosConstraint();
                sos.Type = s.Type == (byte)'2' ? MPSosConstraint.Types.Type.Sos2 : MPSosConstraint.Types.Type.Sos1Default;
                for (int k = 0; k < s.Members.Cols.Count; k++) {
                    sos.VarIndex.Add(((SelvatoColumn)s.Members.Cols[k]).Index);
                    sos.Weight.Add((double)s.Members.Vals[k]);
                }
                MPGeneralConstraintProto g = new MPGeneralConstraintProto();
                g.Name = s.Name ?? "";
                g.SosConstraint = sos;
                m.GeneralConstraint.Add(g);
            }
            foreach (SelvatoIndicator ic in p.Indicators)
                AddIndicator(m, ic);
            foreach (SelvatoGConstr gc in p.GConstrs) {
                MPGeneralConstraintProto g = new MPGeneralConstraintProto();
                g.Name = gc.Name ?? "";
                if (gc.IsPwl) {
                    AddPwl(m, gc);
                    continue;
                }
                if (gc.GcType == SelvatoGConstr.Abs) {
                    g.AbsConstraint = new MPAbsConstraint();
                    g.AbsConstraint.VarIndex = gc.X.Index;
                    g.AbsConstraint.ResultantVarIndex = gc.Result.Index;
                }
                else if (gc.GcType == SelvatoGConstr.Min)
                    g.MinConstraint = MinMax(m, gc);
                else
                    g.MaxConstraint = MinMax(m, gc);
                m.GeneralConstraint.Add(g);
            }
            if (p.Objectives.Count > 1)
                unsupported = "multi-objective models";
            if (fixedx != null && unsupported == null)
                FixHelpers(p, fixedx, m);
            return m;
        }

        // A package model of proto, through a file, as the package reads it.
        internal static ModelBuilderHelper Helper(MPModelProto proto)
        {
            string f = Path.GetTempFileName();
            try {
                File.WriteAllBytes(f, proto.ToByteArray());
                ModelBuilderHelper h = new ModelBuilderHelper();
                h.ReadModelFromProtoFile(f);
                return h;
            }
            finally {
                File.Delete(f);
            }
        }

        internal static MPModelProto Proto(ModelBuilderHelper h)
        {
            string f = Path.GetTempFileName();
            try {
                h.WriteModelToProtoFile(f);
                return MPModelProto.Parser.ParseFrom(File.ReadAllBytes(f));
            }
            finally {
                File.Delete(f);
            }
        }

        private static SelvatoLinear LinearOf(SelvatoProblem p, IList ind, IList val)
        {
            int[] i = new int[ind.Count];
            double[] v = new double[val.Count];
            ind.CopyTo(i, 0);
            val.CopyTo(v, 0);
            return new SelvatoLinear(p, 0, i.Length, i, v);
        }

        private static void SetSense(double lb, double ub, out byte sense, out double rhs, out double rng)
        {
            rng = 0.0;
            if (lb == ub) { sense = (byte)'E'; rhs = lb; }
            else if (double.IsNegativeInfinity(lb)) { sense = (byte)'L'; rhs = Math.Min(ub, CPX_INFBOUND); }
            else if (double.IsPositiveInfinity(ub)) { sense = (byte)'G'; rhs = lb; }
            else { sense = (byte)'R'; rhs = lb; rng = ub - lb; }
        }

        private static double Unbound(double b)
        {
            return Math.Max(-CPX_INFBOUND, Math.Min(CPX_INFBOUND, b));
        }

        // Replaces the model of p by the package's model m.
        internal static void FromProto(SelvatoProblem p, MPModelProto m)
        {
            p.Cols.Clear(); p.Rows.Clear(); p.Quad.Clear(); p.QConstrs.Clear(); p.Soss.Clear();
            p.Indicators.Clear(); p.GConstrs.Clear(); p.Objectives.Clear();
            p.Objectives.Add(new SelvatoObjective());
            p.ProbType = CPXPROB_LP;
            p.Soln = null;
            p.ObjSense = m.Maximize ? CPX_MAX : CPX_MIN;
            p.ObjOffset = m.ObjectiveOffset;
            p.ObjName = null;
            bool mip = false;
            foreach (MPVariableProto v in m.Variable) {
                SelvatoColumn c = new SelvatoColumn();
                c.Index = p.Cols.Count;
                c.Lb = Unbound(v.LowerBound);
                c.Ub = Unbound(v.UpperBound);
                c.Obj = v.ObjectiveCoefficient;
                c.Name = v.Name.Length > 0 ? v.Name : null;
                c.Type = !v.IsInteger ? CPX_CONTINUOUS : c.Lb == 0.0 && c.Ub == 1.0 ? CPX_BINARY : CPX_INTEGER;
                mip |= v.IsInteger;
                p.Cols.Add(c);
            }
            foreach (MPConstraintProto r in m.Constraint) {
                SelvatoRow row = new SelvatoRow();
                row.Index = p.Rows.Count;
                row.Name = r.Name.Length > 0 ? r.Name : null;
                SetSense(r.LowerBound, r.UpperBound, out row.Sense, out row.Rhs, out row.RngVal);
                for (int k = 0; k < r.VarIndex.Count; k++)
                    AddCoef(row, p.Col(r.VarIndex[k]), r.Coefficient[k]);
                p.Rows.Add(row);
            }
            if (m.QuadraticObjective != null) {
                MPQuadraticObjective q = m.QuadraticObjective;
                for (int k = 0; k < q.Coefficient.Count; k++) {
                    SelvatoColumn a = p.Col(q.Qvar1Index[k]), b = p.Col(q.Qvar2Index[k]);
                    foreach (object key in a == b ? new object[] { SelvatoProblem.QKey(a, a) }
                                                  : new object[] { SelvatoProblem.QKey(a, b), SelvatoProblem.QKey(b, a) }) {
                        object old = p.Quad[key];
                        p.Quad[key] = (old == null ? 0.0 : (double)old) + (a == b ? 2.0 : 1.0) * q.Coefficient[k];
                    }
                }
            }
            foreach (MPGeneralConstraintProto g in m.GeneralConstraint) {
                string name = g.Name.Length > 0 ? g.Name : null;
                if (g.QuadraticConstraint != null) {
                    MPQuadraticConstraint qc = g.QuadraticConstraint;
                    SelvatoQConstr q = new SelvatoQConstr();
                    q.Name = name;
                    double rng;
                    SetSense(qc.LowerBound, qc.UpperBound, out q.Sense, out q.Rhs, out rng);
                    q.Lin = LinearOf(p, qc.VarIndex, qc.Coefficient);
                    for (int k = 0; k < qc.Qcoefficient.Count; k++) {
                        q.QRows.Add(p.Cols[qc.Qvar1Index[k]]);
                        q.QCols.Add(p.Cols[qc.Qvar2Index[k]]);
                        q.QVals.Add(qc.Qcoefficient[k]);
                    }
                    p.QConstrs.Add(q);
                }
                else if (g.SosConstraint != null) {
                    SelvatoSos s = new SelvatoSos();
                    s.Name = name;
                    s.Type = g.SosConstraint.Type == MPSosConstraint.Types.Type.Sos2 ? (byte)'2' : (byte)'1';
                    s.Members = LinearOf(p, g.SosConstraint.VarIndex, g.SosConstraint.Weight);
                    p.Soss.Add(s);
                    mip = true;
                }
                else if (g.IndicatorConstraint != null) {
                    MPIndicatorConstraint i = g.IndicatorConstraint;
                    SelvatoIndicator ic = new SelvatoIndicator();
                    ic.Name = name;
                    ic.Type = CPX_INDICATOR_IF;
                    ic.IndVar = p.Col(i.VarIndex);
                    ic.Complemented = i.VarValue == 0 ? 1 : 0;
                    double rng;
                    SetSense(i.Constraint.LowerBound, i.Constraint.UpperBound, out ic.Sense, out ic.Rhs, out rng);
                    ic.Lin = LinearOf(p, i.Constraint.VarIndex, i.Constraint.Coefficient);
                    p.Indicators.Add(ic);
                    mip = true;
                }
            }
            p.Promote(mip, p.Quad.Count > 0, p.QConstrs.Count > 0);
        }
    }
}
