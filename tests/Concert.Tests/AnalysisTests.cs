#pragma warning disable CS0618 // Selvato.IntParam.RootAlg: the Param tree has no LP method
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using ILOG.Concert;
using ILOG.SELVATO;
using Xunit;

public class AnalysisTests
{
    private static double[] Round(double[] v)
    {
        return v.Select(d => Math.Round(d, 6) + 0.0).ToArray();
    }

    [DllImport("libc")] private static extern int dup(int fd);
    [DllImport("libc")] private static extern int dup2(int fd, int fd2);

    // What the process writes on its standard error (native code included) while act runs.
    private static string Stderr(Action act)
    {
        string f = Path.GetTempFileName();
        int saved = dup(2);
        using (FileStream s = File.OpenWrite(f)) {
            dup2((int)s.SafeFileHandle.DangerousGetHandle(), 2);
            try { act(); }
            finally { dup2(saved, 2); }
        }
        string text = File.ReadAllText(f);
        File.Delete(f);
        return text;
    }

    // c1: x + y <= 4, c2: x >= 3, c3: x - y <= 10 with y >= 2: c1, c2 and y's lower bound conflict.
    private static Selvato Infeasible(out INumVar x, out INumVar y, out IConstraint[] cts)
    {
        Selvato m = new Selvato();
        m.SetOut(null);
        x = m.NumVar(0, 10, "x");
        y = m.NumVar(2, 10, "y");
        cts = new IConstraint[] { m.AddLe(m.Sum(x, y), 4, "c1"), m.AddGe(x, 3, "c2"), m.AddLe(m.Diff(x, y), 10, "c3"),
                                  m.LowerBound(y), m.UpperBound(x) };
        m.AddMaximize(m.Sum(x, y));
        return m;
    }

    [Fact]
    public void RefinesAndWritesAConflict()
    {
        INumVar x, y; IConstraint[] cts;
        using (Selvato m = Infeasible(out x, out y, out cts)) {
            Assert.True(m.RefineConflict(cts, new double[] { 1, 1, 1, 1, 1 }));
            Selvato.ConflictStatus member = Selvato.ConflictStatus.Member, excluded = Selvato.ConflictStatus.Excluded;
            Assert.Equal(new[] { member, member, excluded, member, excluded }, m.GetConflict(cts));
            string f = Path.GetTempFileName();
            m.WriteConflict(f);
            string text = File.ReadAllText(f);
            File.Delete(f);
            Assert.Contains("c1", text);
            Assert.Contains("c2", text);
            Assert.DoesNotContain("c3", text);
        }
    }

    [Fact]
    public void RefinesTheConflictOfAMIPStart()
    {
        using (Selvato m = new Selvato()) {
            m.SetOut(null);
            IIntVar x = m.IntVar(0, 10, "x"), y = m.IntVar(2, 10, "y");
            IConstraint[] cts = { m.AddLe(m.Sum(x, y), 4, "c1"), m.AddLe(m.Diff(x, y), 10, "c2"), m.LowerBound(y) };
            m.AddMaximize(m.Sum(x, y));
            m.AddMIPStart(new INumVar[] { x }, new[] { 3.0 });
            Assert.True(m.RefineMIPStartConflict(0, cts, new double[] { 1, 1, 1 }));
            Selvato.ConflictStatus member = Selvato.ConflictStatus.Member, excluded = Selvato.ConflictStatus.Excluded;
            Assert.Equal(new[] { member, excluded, member }, m.GetConflict(cts));
        }
    }

    [Fact]
    public void RelaxesAnInfeasibleModel()
    {
        INumVar x, y; IConstraint[] cts;
        using (Selvato m = Infeasible(out x, out y, out cts)) {
            IRange[] rows = { (IRange)cts[0], (IRange)cts[1] };
            Assert.True(m.FeasOpt(rows, new double[] { 0, 1 }, new double[] { 2, 0 }));
            Assert.Equal(Selvato.SelvatoStatus.FeasibleRelaxedSum, m.GetSelvatoStatus());
            Assert.Equal(new[] { 3.0, 2.0 }, Round(m.GetValues(new[] { x, y })));
            Assert.Equal(new[] { 1.0, 0.0 }, Round(m.GetInfeasibilities(rows)));
            Assert.Equal(5, m.GetObjValue(), 6);
        }
    }

    // max 3x + 2y  s.t.  c1: x + y <= 4,  c2: x + 3y <= 6,  c3: x - y >= 1, x in 0..10, y >= 0; optimum x = 4, y = 0
    [Fact]
    public void AnswersSensitivityRangesOfAnLP()
    {
        using (Selvato m = new Selvato()) {
            m.SetOut(null);
            INumVar[] v = { m.NumVar(0, 10, "x"), m.NumVar(0, double.MaxValue, "y") };
            IRange[] c = { m.AddLe(m.Sum(v[0], v[1]), 4), m.AddLe(m.Sum(v[0], m.Prod(3, v[1])), 6), m.AddGe(m.Diff(v[0], v[1]), 1) };
            m.AddMaximize(m.Sum(m.Prod(3, v[0]), m.Prod(2, v[1])));
            Assert.True(m.Solve());
            double[] a = new double[3], b = new double[3], d = new double[3], e = new double[3];
            m.GetObjSA(a, b, v);
            Assert.Equal(new[] { 2, -1e20, 1e20, 3 }, Round(new[] { a[0], a[1], b[0], b[1] }));
            m.GetBoundSA(a, b, d, e, v);
            Assert.Equal(new[] { -1e20, 4, 4, 1e20, -6, 1, 0, 1e20 }, Round(new[] { a[0], b[0], d[0], e[0], a[1], b[1], d[1], e[1] }));
            m.GetRHSSA(a, b, c);
            Assert.Equal(new[] { 1, 6, 4, 1e20, -1e20, 4 }, Round(new[] { a[0], b[0], a[1], b[1], a[2], b[2] }));
            m.GetRangeSA(a, b, d, e, c);
            Assert.Equal(new[] { -1e20, 4, 1, 6 }, Round(new[] { a[0], b[0], d[0], e[0] }));
        }
    }

    // A covering LP that the dual simplex solves in fewer iterations than GLOP's default.
    [Fact]
    public void TunesTheSimplexMethod()
    {
        string f = Path.Combine(Path.GetTempPath(), "selvato-tune.lp");
        using (Selvato m = new Selvato()) {
            m.SetOut(null);
            INumVar[] x = m.NumVarArray(6, 0, 100);
            for (int i = 0; i < 4; i++)
                m.AddGe(m.ScalProd(Enumerable.Range(0, 6).Select(j => (2.0 * i + 3 * j) % 7 + 1).ToArray(), x), 10 + 5 * i);
            m.AddMinimize(m.ScalProd(Enumerable.Range(0, 6).Select(j => 2.0 * j % 5 + 1).ToArray(), x));
            Assert.Equal("", Stderr(() => Assert.Equal(Selvato.TuningStatus.Complete, m.TuneParam())));
            Assert.Equal(2, m.GetParam(Selvato.IntParam.RootAlg));
            Selvato.ParameterSet primal = m.GetParameterSet();
            primal.Clear();
            primal.SetParam(Selvato.IntParam.RootAlg, 1);
            m.TuneParam(primal);
            Assert.Equal(1, m.GetParam(Selvato.IntParam.RootAlg));
            m.ExportModel(f);
            m.SetDefaults();
            Assert.Equal(Selvato.TuningStatus.Complete, m.TuneParam(new[] { f }));
            Assert.Equal(2, m.GetParam(Selvato.IntParam.RootAlg));
        }
        File.Delete(f);
    }

    // Maximize x + y first, then, keeping it within 1 of its optimum 10, x - 2y; a parameter set per priority.
    [Fact]
    public void SolvesObjectivesByPriority()
    {
        using (Selvato m = new Selvato()) {
            m.SetOut(null);
            INumVar x = m.NumVar(0, 8, "x"), y = m.NumVar(0, 8, "y");
            m.AddLe(m.Sum(x, y), 10);
            m.AddLe(m.Diff(x, y), 6);
            m.Add(m.Maximize(m.StaticLex(new INumExpr[] { m.Sum(x, y), m.Diff(x, m.Prod(2, y)) }, null, new[] { 2, 1 },
                                         new[] { 1.0, 0 }, null, "lex")));
            Selvato.ParameterSet[] sets = { m.GetParameterSet(), null };
            sets[0].SetParam(Selvato.Param.Preprocessing.Presolve, false);
            Assert.True(m.Solve(sets));
            Assert.Equal(Selvato.SelvatoStatus.MultiObjOptimal, m.GetSelvatoStatus());
            Assert.Equal(new[] { 7.5, 1.5 }, Round(m.GetValues(new[] { x, y })));
            Assert.Equal(9, m.GetObjValue(), 6);
            Assert.Equal(2, m.GetMultiObjNsolves());
            Assert.Equal(new[] { 2, 1 }, new[] { m.GetMultiObjInfo(Selvato.MultiObjIntInfo.MultiObjPriority, 0), m.GetMultiObjInfo(Selvato.MultiObjIntInfo.MultiObjPriority, 1) });
            Assert.Equal(new[] { 10.0, 4.5 }, Round(new[] { m.GetMultiObjInfo(Selvato.MultiObjNumInfo.MultiObjObjValue, 0), m.GetMultiObjInfo(Selvato.MultiObjNumInfo.MultiObjObjValue, 1) }));
        }
    }

    // c1: x <= 1 conflicts with c2: x >= 2 and with c3: x >= 3: low preferences leave the conflict first,
    // preference 0 keeps a constraint in it, a negative one drops it; without conflict there is nothing to get.
    [Fact]
    public void ConflictsFollowThePreferences()
    {
        using (Selvato m = new Selvato()) {
            m.SetOut(null);
            INumVar x = m.NumVar(0, 10, "x");
            IConstraint[] c = { m.AddLe(x, 1), m.AddGe(x, 2), m.AddGe(x, 3) };
            Selvato.ConflictStatus member = Selvato.ConflictStatus.Member, excluded = Selvato.ConflictStatus.Excluded;
            Assert.True(m.RefineConflict(c, new double[] { 1, 1, 2 }));
            Assert.Equal(new[] { member, excluded, member }, m.GetConflict(c));
            Assert.True(m.RefineConflict(c, new double[] { 1, 2, 1 }));
            Assert.Equal(new[] { member, member, excluded }, m.GetConflict(c));
            Assert.True(m.RefineConflict(c, new double[] { 1, 0, 2 }));
            Assert.Equal(new[] { member, member, excluded }, m.GetConflict(c));
            Assert.False(m.RefineConflict(c, new double[] { -1, 1, 1 }));
            Assert.Throws<CpxException>(() => m.GetConflict(c));
        }
    }

    // c1: x >= 4, c2: y >= 4 (preference 1) and c3: x + y <= 2 (weight 1.5): relaxing the two costs 6 in
    // amount but 2 in groups, relaxing c3 costs 9 in amount but 1.5 in groups; the Opt modes minimize x + y;
    // squares balance 2.25^2 + 2.25^2 + 1.5 * 1.5^2.
    [Fact]
    public void RelaxesByTheMeasureOfTheMode()
    {
        using (Selvato m = new Selvato()) {
            m.SetOut(null);
            INumVar x = m.NumVar(0, 10, "x"), y = m.NumVar(0, 10, "y");
            IConstraint[] c = { m.AddGe(x, 4), m.AddGe(y, 4), m.AddLe(m.Sum(x, y), 2) };
            m.AddMinimize(m.Sum(x, y));
            double[] prefs = { 1, 1, 1 / 1.5 };
            m.SetParam(Selvato.Param.Feasopt.Mode, Selvato.Relaxation.OptSum);
            Assert.True(m.FeasOpt(c, prefs));
            double[] inf = m.GetInfeasibilities(c);
            Assert.Equal(new[] { -6.0, 0.0 }, new[] { Math.Round(inf[0] + inf[1], 4), inf[2] });
            Assert.Equal(Selvato.SelvatoStatus.OptimalRelaxedSum, m.GetSelvatoStatus());
            m.SetParam(Selvato.Param.Feasopt.Mode, Selvato.Relaxation.OptInf);
            Assert.True(m.FeasOpt(c, prefs));
            Assert.Equal(new[] { 0.0, 0.0, 6.0 }, Round(m.GetInfeasibilities(c)));
            Assert.Equal(8, m.GetObjValue(), 6);
            m.SetParam(Selvato.Param.Feasopt.Mode, Selvato.Relaxation.MinQuad);
            Assert.True(m.FeasOpt(c, prefs));
            Assert.Equal(new[] { -2.25, -2.25, 1.5 }, m.GetInfeasibilities(c).Select(d => Math.Round(d, 2)));
            Assert.False(m.FeasOpt(new IConstraint[] { c[0] }, new double[] { 1 }));
        }
    }

    // The same LP minimizing -3x - 2y: ranges in the minimization's terms; a MIP has none.
    [Fact]
    public void SensitivityKeepsTheSenseAndNeedsAnLP()
    {
        using (Selvato m = new Selvato()) {
            m.SetOut(null);
            INumVar[] v = { m.NumVar(0, 10, "x"), m.NumVar(0, double.MaxValue, "y") };
            m.AddLe(m.Sum(v[0], v[1]), 4);
            m.AddLe(m.Sum(v[0], m.Prod(3, v[1])), 6);
            m.AddGe(m.Diff(v[0], v[1]), 1);
            m.AddMinimize(m.Sum(m.Prod(-3, v[0]), m.Prod(-2, v[1])));
            Assert.True(m.Solve());
            double[] a = new double[2], b = new double[2];
            m.GetObjSA(a, b, v);
            Assert.Equal(new[] { -1e20, -3, -2, 1e20 }, Round(new[] { a[0], a[1], b[0], b[1] }));
            m.Add(m.Conversion(v[1], NumVarType.Int));
            Assert.True(m.Solve());
            Assert.Throws<CpxException>(() => m.GetObjSA(a, b, v));
        }
    }

    // min x (weight 1) + 2y (weight 2) first, within half of its optimum 4; then min x - y.
    [Fact]
    public void BlendsObjectivesOfAPriorityAndReportsInfeasibility()
    {
        using (Selvato m = new Selvato()) {
            m.SetOut(null);
            INumVar x = m.NumVar(0, 10, "x"), y = m.NumVar(0, 10, "y");
            m.AddGe(m.Sum(x, y), 4);
            m.Add(m.Minimize(m.StaticLex(new INumExpr[] { x, y, m.Diff(x, y) }, new double[] { 1, 2, 1 }, new[] { 1, 1, 0 },
                                         null, new[] { 0.5, 0.5, 0 }, null)));
            Assert.True(m.Solve());
            Assert.Equal(new[] { 2.0, 2.0 }, Round(m.GetValues(new[] { x, y })));
            Assert.Equal(2, m.GetObjValue(), 6);
            Assert.Throws<ILOG.Concert.Exception>(() => m.Solve(new Selvato.ParameterSet[3]));
            m.AddLe(m.Sum(x, y), 1);
            Assert.False(m.Solve());
            Assert.Equal(Selvato.SelvatoStatus.MultiObjInfeasible, m.GetSelvatoStatus());
        }
    }

    private static double Coef(ILinearNumExpr e, INumVar v)
    {
        double c = 0.0;
        for (ILinearNumExprEnumerator t = e.GetLinearEnumerator(); t.MoveNext(); )
            if (t.NumVar == v) c += t.Value;
        return c;
    }

    [Fact]
    public void GivesTheRayAndDivergingColumnOfAnUnboundedProgram()
    {
        using (Selvato m = new Selvato()) {
            m.SetOut(null);
            INumVar y = m.NumVar(0, 5, "y"), x = m.NumVar(0, double.MaxValue, "x");
            m.AddGe(m.Sum(m.Prod(-2, y), x), -1);
            m.AddMinimize(m.Diff(y, x));
            m.Solve();
            Assert.Equal(Selvato.Status.Unbounded, m.GetStatus());
            ILinearNumExpr ray = m.GetRay();
            Assert.True(Coef(ray, x) > 0.0);
            Assert.Equal(0.0, Coef(ray, y));
            Assert.Same(x, m.GetDiverging());
        }
    }

    [Fact]
    public void GivesTheFarkasCertificateAndDivergingRowOfAnInfeasibleProgram()
    {
        using (Selvato m = new Selvato()) {
            m.SetOut(null);
            INumVar x = m.NumVar(0, 10, "x"), y = m.NumVar(0, 10, "y");
            IRange c3 = m.AddLe(x, 8, "c3"), c1 = m.AddLe(m.Sum(x, y), 4, "c1"), c2 = m.AddGe(m.Sum(x, m.Prod(2, y)), 9, "c2");
            m.AddMinimize(x);
            Assert.False(m.Solve());
            IConstraint[] rows = new IConstraint[3];
            double[] y0 = new double[3];
            double proof = m.DualFarkas(rows, y0);
            Assert.Equal(new IConstraint[] { c3, c1, c2 }, rows);
            Assert.True(y0[1] < 0 && y0[2] > 0 && y0[0] == 0.0);
            // y'b minus the largest y'Ax within the bounds: x + 2y >= 9 against x + y <= 4 and y <= 10
            double zx = y0[1] + y0[2], zy = y0[1] + 2 * y0[2];
            Assert.Equal(4 * y0[1] + 9 * y0[2] - Math.Max(0, zx) * 10 - Math.Max(0, zy) * 10, proof, 6);
            Assert.True(proof > 0);
            Assert.Same(Math.Abs(y0[1]) > Math.Abs(y0[2]) ? c1 : c2, m.GetDiverging());
        }
    }

    [Fact]
    public void TightensBoundsAndFindsRedundantRows()
    {
        using (Selvato m = new Selvato()) {
            INumVar x = m.NumVar(0, 10, "x"), y = m.IntVar(0, 10, "y");
            IRange[] rows = { m.AddLe(m.Prod(2, m.Sum(x, y)), 9), m.AddGe(x, 1), m.AddLe(m.Sum(x, y), 100) };
            double[] lb = new double[2], ub = new double[2];
            bool[] redundant = new bool[3];
            m.BasicPresolve(new[] { x, y }, lb, ub, rows, redundant);
            Assert.Equal(new[] { 1.0, 0 }, lb);
            Assert.Equal(new[] { 4.5, 3 }, ub);         // y is integer
            Assert.Equal(new[] { false, true, true }, redundant);
        }
    }
}
