// Stands in for the native SELVATO callable library: sensitivity analysis of
// a linear program solved to optimality. GLOP solves it again through the
// package's linear_solver interface, which tells the status of each column and
// row activity in its optimal basis; the ranges follow from that basis by
// dense linear algebra over the columns and the row activities r = Ax, as
// columns of [A -I] (the stand-in serves small models). Ranges keep the basis
// optimal: bound and right-hand side ranges keep its values within their
// bounds, objective ranges keep its reduced costs of the right sign. Infinite
// ends answer as -/+CPX_INFBOUND.
using System;
using Google.OrTools.LinearSolver;
using OperationsResearch;

namespace ILOG.SELVATO
{
    /// <summary>The optimal basis of a linear program, over the columns and the row activities.</summary>
    internal class SelvatoBasis
    {
        internal int N;                     // columns; variable N + i is the activity of row i
        internal double[][] M;              // variable k: its column of [A -I]
        internal double[] Lo, Hi, X, D;     // bounds, values, reduced costs of the minimization
        internal double[] C;                // costs of the minimization (-c when maximizing)
        internal int[] St;                  // CPX_AT_LOWER, CPX_BASIC, CPX_AT_UPPER or CPX_FREE_SUPER
        internal int[] Pos;                 // position in the basis, -1 when nonbasic
        internal double[][] Binv;           // inverse of the basis matrix, by basis position
    }

    internal partial class SelvatoSolution
    {
        internal SelvatoBasis Basis;
    }

    public partial class SelvatoStubs
    {
        private const double SaEps = 1e-9;

        private static double[][] Inverse(double[][] a)
        {
            int m = a.Length;
            double[][] inv = new double[m][];
            for (int i = 0; i < m; i++) {
                inv[i] = new double[m];
                inv[i][i] = 1.0;
            }
            for (int c = 0; c < m; c++) {
                int piv = c;
                for (int r = c + 1; r < m; r++)
                    if (Math.Abs(a[r][c]) > Math.Abs(a[piv][c]))
                        piv = r;
                if (Math.Abs(a[piv][c]) < 1e-12)
                    return null;
                double[] t = a[c]; a[c] = a[piv]; a[piv] = t;
                t = inv[c]; inv[c] = inv[piv]; inv[piv] = t;
                double f = a[c][c];
                for (int k = 0; k < m; k++) {
                    a[c][k] /= f;
                    inv[c][k] /= f;
                }
                for (int r = 0; r < m; r++) {
                    double g = a[r][c];
                    for (int k = 0; r != c && g != 0.0 && k < m; k++) {
                        a[r][k] -= g * a[c][k];
                        inv[r][k] -= g * inv[c][k];
                    }
                }
            }
            return inv;
        }

        private static double Dot(double[] a, double[] b)
        {
            double s = 0.0;
            for (int i = 0; i < a.Length; i++)
                s += a[i] * b[i];
            return s;
        }

        // The optimal basis of the solved linear program.
        private static int Basis(IntPtr env, IntPtr lp, out SelvatoBasis b)
        {
            b = null;
            SelvatoProblem p;
            int status = Duals(env, lp, out p);
            if (status != 0 || (b = p.Soln.Basis) != null)
                return status;
            string unsupported;
            MPModelProto m = Proto(p, null, out unsupported);
            int n = m.Variable.Count, rows = m.Constraint.Count;   // with the fixed binaries of a fixed problem
            SelvatoBasis s = new SelvatoBasis();
            s.N = n;
            s.M = new double[n + rows][];
            s.Lo = new double[n + rows]; s.Hi = new double[n + rows]; s.X = new double[n + rows];
            s.C = new double[n + rows]; s.D = new double[n + rows];
            s.St = new int[n + rows]; s.Pos = new int[n + rows];
            Variable[] v;
            Constraint[] c;
            using (Solver sv = LinearSolver(m, "GLOP", out v, out c)) {
                if (sv.Solve() != Solver.ResultStatus.OPTIMAL)
                    return PackageError("GLOP does not solve the problem again to optimality.");
                for (int k = 0; k < n + rows; k++) {
                    s.M[k] = new double[rows];
                    s.St[k] = Status(k < n ? v[k].BasisStatus() : c[k - n].BasisStatus(), true);
                    s.Lo[k] = k < n ? m.Variable[k].LowerBound : m.Constraint[k - n].LowerBound;
                    s.Hi[k] = k < n ? m.Variable[k].UpperBound : m.Constraint[k - n].UpperBound;
                    s.C[k] = k < n ? (m.Maximize ? -1.0 : 1.0) * m.Variable[k].ObjectiveCoefficient : 0.0;
                    if (k < n)
                        s.X[k] = v[k].SolutionValue();
                    else
                        s.M[k][k - n] = -1.0;
                }
            }
            for (int i = 0; i < rows; i++) {
                MPConstraintProto r = m.Constraint[i];
                for (int k = 0; k < r.VarIndex.Count; k++) {
                    s.M[r.VarIndex[k]][i] = r.Coefficient[k];
                    s.X[n + i] += r.Coefficient[k] * s.X[r.VarIndex[k]];
                }
            }
            double[][] basis = new double[rows][];
            int[] head = new int[rows];
            int nb = 0;
            for (int k = 0; k < n + rows; k++) {
                s.Pos[k] = -1;
                if (s.St[k] == CPX_BASIC && nb < rows)
                    head[s.Pos[k] = nb++] = k;
            }
            for (int i = 0; i < rows; i++) {
                basis[i] = new double[rows];
                for (int q = 0; q < nb; q++)
                    basis[i][q] = s.M[head[q]][i];
            }
            if (nb < rows || (s.Binv = Inverse(basis)) == null)
                return PackageError("GLOP's basis of the problem is not regular.");
            double[] y = new double[rows];
            for (int i = 0; i < rows; i++)
                for (int q = 0; q < rows; q++)
                    y[i] += s.C[head[q]] * s.Binv[q][i];
            for (int k = 0; k < n + rows; k++) {
                s.D[k] = s.C[k] - Dot(y, s.M[k]);
                if (s.Lo[k] == s.Hi[k] && s.St[k] != CPX_BASIC)
                    s.St[k] = s.D[k] >= 0.0 ? CPX_AT_LOWER : CPX_AT_UPPER;
            }
            b = p.Soln.Basis = s;
            return 0;
        }

        // How far nonbasic variable k may move (lo <= 0 <= hi) and the basic
        // variables stay within their bounds.
        private static void Ratio(SelvatoBasis b, int k, out double lo, out double hi)
        {
            lo = double.NegativeInfinity;
            hi = double.PositiveInfinity;
            for (int k2 = 0; k2 < b.X.Length; k2++) {
                if (b.Pos[k2] < 0)
                    continue;
                double a = Dot(b.Binv[b.Pos[k2]], b.M[k]);          // the basic variable moves by -a per unit
                if (Math.Abs(a) < SaEps)
                    continue;
                double toLo = (b.X[k2] - b.Lo[k2]) / a, toHi = (b.X[k2] - b.Hi[k2]) / a;
                hi = Math.Min(hi, Math.Max(toLo, toHi));
                lo = Math.Max(lo, Math.Min(toLo, toHi));
            }
            lo = Math.Min(lo, 0.0);
            hi = Math.Max(hi, 0.0);
        }

        // The ranges of the lower and upper bound of variable k: r[0]..r[1], r[2]..r[3].
        private static void BoundRanges(SelvatoBasis b, int k, double[] r)
        {
            double lo, hi;
            r[0] = double.NegativeInfinity; r[1] = r[2] = b.X[k]; r[3] = double.PositiveInfinity;
            if (b.St[k] == CPX_AT_LOWER || b.St[k] == CPX_AT_UPPER)
                Ratio(b, k, out lo, out hi);
            else
                return;
            if (b.St[k] == CPX_AT_LOWER) {
                r[0] = b.Lo[k] + lo;
                r[1] = Math.Min(b.Lo[k] + hi, b.Hi[k]);
            }
            else {
                r[2] = Math.Max(b.Hi[k] + lo, b.Lo[k]);
                r[3] = b.Hi[k] + hi;
            }
        }

        private static int Sa(IntPtr env, IntPtr lp, bool cols, int begin, int end, out SelvatoBasis b)
        {
            int status = Basis(env, lp, out b);
            if (status == 0 && !InRange(cols ? Prob(lp).Cols : Prob(lp).Rows, begin, end))
                status = CPXERR_INDEX_RANGE;
            return status;
        }

        private static void Store(double[] a, int k, double v)
        {
            if (a != null)
                a[k] = Unbound(v);          // Package.cs
        }

        // The ranges of the lower and upper ends of columns (cols) or rows.
        private static int EndRanges(IntPtr env, IntPtr lp, bool cols, int begin, int end, double[] lblower, double[] lbupper,
                                     double[] ublower, double[] ubupper)
        {
            SelvatoBasis b;
            int status = Sa(env, lp, cols, begin, end, out b);
            double[] r = new double[4];
            for (int i = begin; status == 0 && i <= end; i++) {
                BoundRanges(b, cols ? i : b.N + i, r);
                Store(lblower, i - begin, r[0]); Store(lbupper, i - begin, r[1]);
                Store(ublower, i - begin, r[2]); Store(ubupper, i - begin, r[3]);
            }
            return status;
        }

        internal static int CPXboundsa(IntPtr env, IntPtr lp, int begin, int end, double[] lblower, double[] lbupper,
                                       double[] ublower, double[] ubupper)
        {
            return EndRanges(env, lp, true, begin, end, lblower, lbupper, ublower, ubupper);
        }

        // The ranges of the lower and upper ends of rows.
        internal static int CPXErangesa(IntPtr env, IntPtr lp, int begin, int end, double[] lblower, double[] lbupper,
                                        double[] ublower, double[] ubupper)
        {
            return EndRanges(env, lp, false, begin, end, lblower, lbupper, ublower, ubupper);
        }

        // The range of a right-hand side: of the upper end of a 'L' row, of
        // the lower end of a 'G' row, of both ends together else.
        internal static int CPXrhssa(IntPtr env, IntPtr lp, int begin, int end, double[] lower, double[] upper)
        {
            SelvatoBasis b;
            int status = Sa(env, lp, false, begin, end, out b);
            double[] r = new double[4];
            for (int i = begin; status == 0 && i <= end; i++) {
                int k = b.N + i;
                double lo, hi, rhs = Prob(lp).Row(i).Rhs;
                BoundRanges(b, k, r);
                if (b.Hi[k] == double.PositiveInfinity || b.Lo[k] == double.NegativeInfinity) {
                    lo = b.Hi[k] == double.PositiveInfinity ? r[0] : r[2];
                    hi = b.Hi[k] == double.PositiveInfinity ? r[1] : r[3];
                }
                else {
                    if (b.St[k] == CPX_BASIC) {
                        lo = b.X[k] - b.Hi[k];
                        hi = b.X[k] - b.Lo[k];
                    }
                    else
                        Ratio(b, k, out lo, out hi);
                    lo += rhs;
                    hi += rhs;
                }
                Store(lower, i - begin, lo);
                Store(upper, i - begin, hi);
            }
            return status;
        }

        // The range of an objective coefficient.
        internal static int CPXobjsa(IntPtr env, IntPtr lp, int begin, int end, double[] lower, double[] upper)
        {
            SelvatoBasis b;
            int status = Sa(env, lp, true, begin, end, out b);
            for (int j = begin; status == 0 && j <= end; j++) {
                double lo = double.NegativeInfinity, hi = double.PositiveInfinity;   // change of the cost of the minimization
                if (b.St[j] == CPX_AT_LOWER && b.Lo[j] != b.Hi[j])
                    lo = -b.D[j];
                else if (b.St[j] == CPX_AT_UPPER && b.Lo[j] != b.Hi[j])
                    hi = -b.D[j];
                else if (b.St[j] == CPX_FREE_SUPER)
                    lo = hi = 0.0;
                else if (b.St[j] == CPX_BASIC) {
                    double[] row = b.Binv[b.Pos[j]];
                    for (int k = 0; k < b.X.Length; k++) {
                        double a = Dot(row, b.M[k]);
                        if (b.Pos[k] >= 0 || b.Lo[k] == b.Hi[k] || Math.Abs(a) < SaEps)
                            continue;
                        if (b.St[k] == CPX_FREE_SUPER)
                            lo = hi = 0.0;
                        else if ((b.St[k] == CPX_AT_LOWER) == (a > 0))
                            hi = Math.Min(hi, b.D[k] / a);
                        else
                            lo = Math.Max(lo, b.D[k] / a);
                    }
                }
                double c = Prob(lp).Col(j).Obj;
                bool max = Prob(lp).ObjSense == CPX_MAX;
                Store(lower, j - begin, max ? c - hi : c + lo);
                Store(upper, j - begin, max ? c - lo : c + hi);
            }
            return status;
        }
    }
}
