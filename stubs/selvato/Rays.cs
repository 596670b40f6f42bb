// Stands in for the native SELVATO callable library: the proofs of an
// unbounded or infeasible linear program, each found by a linear program the
// package (GLOP) solves. The ray d of an unbounded one: A d and d stay within
// the recession cones of the rows and bounds, -1 <= d <= 1, and d improves the
// objective most. The Farkas certificate y of an infeasible one: y_i >= 0 on
// the lower side of a row, y_i <= 0 on its upper side (|y_i| <= 1), so that
// y'A x >= y'b for every x the rows allow; with z = y'A the proof
// y'b - sum(z_j > 0) z_j u_j - sum(z_j < 0) z_j l_j > 0 shows no x within the
// bounds reaches it (the largest such proof is taken). The diverging object
// is the column of the ray that improves the objective most, or the row with
// the largest multiplier of the certificate.
using System;
using OperationsResearch;

namespace ILOG.SELVATO
{
    public partial class SelvatoStubs
    {
        // The linear program of a solution with the status stat, or the status why not.
        private static int ProvenLp(IntPtr env, IntPtr lp, int stat, out SelvatoProblem p, out MPModelProto m)
        {
            m = null;
            p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            if (p.Soln == null)
                return CPXERR_NO_SOLN;
            if (p.IsMip())
                return CPXERR_NOT_FOR_MIP;
            if (p.Soln.Stat != stat)
                return stat == CPX_STAT_UNBOUNDED ? CPXERR_NOT_UNBOUNDED : CPXERR_NOT_DUAL_UNBOUNDED;
            if (p.ProbType != CPXPROB_LP)
                return PackageError("the stand-in proves unboundedness and infeasibility of linear programs only.");
            string unsupported;
            m = Proto(p, null, out unsupported);
            return 0;
        }

        private static double[] Ray(IntPtr env, SelvatoProblem p, MPModelProto lp)
        {
            MPModelProto m = new MPModelProto();
            m.Maximize = lp.Maximize;
            foreach (MPVariableProto v in lp.Variable) {
                MPVariableProto d = new MPVariableProto();
                d.LowerBound = double.IsNegativeInfinity(v.LowerBound) ? -1.0 : 0.0;
                d.UpperBound = double.IsPositiveInfinity(v.UpperBound) ? 1.0 : 0.0;
                d.ObjectiveCoefficient = v.ObjectiveCoefficient;
                m.Variable.Add(d);
            }
            foreach (MPConstraintProto r in lp.Constraint) {
                MPConstraintProto c = r.Clone();
                c.LowerBound = double.IsNegativeInfinity(r.LowerBound) ? double.NegativeInfinity : 0.0;
                c.UpperBound = double.IsPositiveInfinity(r.UpperBound) ? double.PositiveInfinity : 0.0;
                m.Constraint.Add(c);
            }
            SelvatoTrial t = Trial(env, m, false);
            return t.X != null && p.ObjSense * t.Obj < -1e-9 ? t.X : null;
        }

        // The certificate y of the rows and its proof, or null.
        private static double[] Farkas(IntPtr env, SelvatoProblem p, MPModelProto lp, out double proof)
        {
            proof = 0.0;
            MPModelProto m = new MPModelProto();
            m.Maximize = true;
            foreach (MPVariableProto v in lp.Variable) {         // a row for each column: z_j - p_j + q_j = 0
                MPConstraintProto z = new MPConstraintProto();
                z.LowerBound = z.UpperBound = 0.0;
                m.Constraint.Add(z);
                foreach (bool upper in new bool[] { true, false }) {
                    double b = upper ? v.UpperBound : v.LowerBound;
                    if (double.IsInfinity(b))
                        continue;
                    int k = AddVar(m, 0.0, double.PositiveInfinity, false, "_bound");
                    m.Variable[k].ObjectiveCoefficient = upper ? -b : b;
                    z.VarIndex.Add(k);
                    z.Coefficient.Add(upper ? -1.0 : 1.0);
                }
            }
            int[,] y = new int[lp.Constraint.Count, 2];
            for (int i = 0; i < lp.Constraint.Count; i++) {
                MPConstraintProto r = lp.Constraint[i];
                for (int side = 0; side < 2; side++) {          // 0: lower side (y >= 0), 1: upper side (y <= 0)
                    double b = side == 0 ? r.LowerBound : r.UpperBound;
                    y[i, side] = -1;
                    if (double.IsInfinity(b))
                        continue;
                    int k = y[i, side] = AddVar(m, 0.0, 1.0, false, "_y");
                    m.Variable[k].ObjectiveCoefficient = side == 0 ? b : -b;
                    for (int t = 0; t < r.VarIndex.Count; t++) {
                        m.Constraint[r.VarIndex[t]].VarIndex.Add(k);
                        m.Constraint[r.VarIndex[t]].Coefficient.Add(side == 0 ? r.Coefficient[t] : -r.Coefficient[t]);
                    }
                }
            }
            SelvatoTrial s = Trial(env, m, false);
            if (s.X == null || s.Obj <= 1e-9)
                return null;
            proof = s.Obj;
            double[] cert = new double[p.Rows.Count];
            for (int i = 0; i < cert.Length; i++)
                cert[i] = (y[i, 0] >= 0 ? s.X[y[i, 0]] : 0.0) - (y[i, 1] >= 0 ? s.X[y[i, 1]] : 0.0);
            return cert;
        }

        internal static int CPXgetray(IntPtr env, IntPtr lp, double[] z)
        {
            SelvatoProblem p;
            MPModelProto m;
            int status = ProvenLp(env, lp, CPX_STAT_UNBOUNDED, out p, out m);
            if (status != 0)
                return status;
            double[] d = Ray(env, p, m);
            if (d == null)
                return CPXERR_NOT_UNBOUNDED;
            Array.Copy(d, z, p.Cols.Count);
            return 0;
        }

        internal static int CPXdualfarkas(IntPtr env, IntPtr lp, double[] y, double[] proof_p)
        {
            SelvatoProblem p;
            MPModelProto m;
            int status = ProvenLp(env, lp, CPX_STAT_INFEASIBLE, out p, out m);
            if (status != 0)
                return status;
            double proof;
            double[] cert = Farkas(env, p, m, out proof);
            if (cert == null)
                return CPXERR_NOT_DUAL_UNBOUNDED;
            Array.Copy(cert, y, cert.Length);
            if (proof_p != null)
                proof_p[0] = proof;
            return 0;
        }

        // The diverging column (j) of an unbounded, or row (i) of an infeasible
        // linear program; -1 for none.
        internal static int CPXgetijdiv(IntPtr env, IntPtr lp, int[] i_p, int[] j_p)
        {
            SelvatoProblem p;
            MPModelProto m;
            i_p[0] = j_p[0] = -1;
            bool unbounded = Prob(lp) != null && Prob(lp).Soln != null && Prob(lp).Soln.Stat == CPX_STAT_UNBOUNDED;
            int status = ProvenLp(env, lp, unbounded ? CPX_STAT_UNBOUNDED : CPX_STAT_INFEASIBLE, out p, out m);
            if (status == CPXERR_NOT_DUAL_UNBOUNDED)
                return 0;
            if (status != 0)
                return status;
            double proof;
            double[] v = unbounded ? Ray(env, p, m) : Farkas(env, p, m, out proof);
            double best = 1e-9;
            for (int k = 0; v != null && k < v.Length; k++) {
                double gain = unbounded ? -p.ObjSense * p.Col(k).Obj * v[k] : Math.Abs(v[k]);
                if (gain > best) {
                    best = gain;
                    if (unbounded) j_p[0] = k; else i_p[0] = k;
                }
            }
            return 0;
        }
    }
}
