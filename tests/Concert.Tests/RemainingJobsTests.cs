using System;
using System.IO;
using System.Linq;
using ILOG.Concert;
using ILOG.SELVATO;
using Xunit;

public class RemainingJobsTests
{
    // max 3 x0 + 2 x1 + x2, x0 + x1 + x2 <= 2 over binaries: objectives 5, 4, 3, 3, 2, 1, 0.
    private static Selvato Knapsack(out IIntVar[] x, out IRange c)
    {
        Selvato m = new Selvato();
        m.SetOut(null);
        x = m.BoolVarArray(3);
        c = m.AddLe(m.Sum(x), 2, "c");
        m.AddMaximize(m.ScalProd(x, new double[] { 3, 2, 1 }));
        return m;
    }

    private static string Temp(Selvato m, Action<string> write)
    {
        string f = Path.GetTempFileName();
        write(f);
        string text = File.ReadAllText(f);
        File.Delete(f);
        return text;
    }

    [Fact]
    public void PopulatesThePoolWithTheBestDistinctSolutions()
    {
        IIntVar[] x; IRange c;
        using (Selvato m = Knapsack(out x, out c)) {
            m.SetParam(Selvato.Param.MIP.Limits.Populate, 3);
            Assert.True(m.Populate());
            Assert.Equal(4, m.GetSolnPoolNsolns());
            Assert.Equal(new[] { 5.0, 4, 3, 3 }, Enumerable.Range(0, 4).Select(k => Math.Round(m.GetObjValue(k), 6)));
            Assert.Equal(new[] { 1.0, 0, 1 }, m.GetValues(x, 1).Select(v => Math.Round(v)));
            Assert.Equal(0.0, m.GetSlack(c, 1), 6);
            Assert.Equal(3.75, m.GetSolnPoolMeanObjValue(), 6);
            string all = Temp(m, f => m.WriteSolutions(f));
            Assert.Equal(4, all.Split(new[] { "<SELVATOSolution " }, StringSplitOptions.None).Length - 1);
            m.DelSolnPoolSolns(0, 2);
            Assert.Equal(2, m.GetSolnPoolNsolns());
            Assert.Equal(3.0, m.GetObjValue(0), 6);
            Assert.Equal(5.0, m.GetObjValue(), 6);
        }
    }

    [Fact]
    public void FiltersThePoolAndKeepsTheFiltersInFiles()
    {
        IIntVar[] x; IRange c;
        using (Selvato m = Knapsack(out x, out c)) {
            Selvato.FilterIndex r = m.AddRangeFilter(0, 1, new INumVar[] { x[0], x[1] }, new double[] { 1, 1 }, "r");
            m.AddDiversityFilter(0, 2, x, null, new double[] { 0, 1, 1 }, "d");
            m.Populate();
            // x0 + x1 <= 1 and at most 2 away from (0, 1, 1): the incumbent (1, 1, 0) and (1, 0, 0) stay out
            Assert.Equal(new[] { 4.0, 3, 2, 1, 0 }, Enumerable.Range(0, m.GetSolnPoolNsolns()).Select(k => Math.Round(m.GetObjValue(k), 6)));
            Assert.Equal(5.0, m.GetObjValue(), 6);
            string f = Path.GetTempFileName();
            m.WriteFilters(f);
            m.DelFilter(r);
            Selvato.FilterIndex[] read = m.ReadFilters(f);
            File.Delete(f);
            Assert.Equal(2, m.GetNfilters());
            Assert.Equal(new[] { Selvato.FilterType.Range, Selvato.FilterType.Diversity }, read.Select(i => m.GetFilterType(i)));
            Assert.Equal(2.0, m.GetFilterUpperBound(m.GetFilterIndex("d")));
            Assert.Equal(new[] { 0.0, 1, 1 }, m.GetFilterRefVals(read[1]));
            Assert.Equal(new INumVar[] { x[0], x[1] }, m.GetFilterVars(read[0]));
        }
    }

    [Fact]
    public void PoolRulesCapacityReplacementAndGaps()
    {
        IIntVar[] x; IRange c;
        foreach (int replace in new[] { 0, 1 }) {
            using (Selvato m = Knapsack(out x, out c)) {
                m.SetParam(Selvato.Param.MIP.Pool.Capacity, 2);
                m.SetParam(Selvato.Param.MIP.Pool.Replace, replace);
                m.Populate();
                // first in, first out keeps the last two of 5, 4, 3, 3, 2, 1, 0; the objective rule the best two
                Assert.Equal(replace == 0 ? new[] { 1.0, 0 } : new[] { 5.0, 4 }, new[] { 0, 1 }.Select(k => Math.Round(m.GetObjValue(k), 6)));
                Assert.Equal(replace == 0 ? 5 : 0, m.GetSolnPoolNreplaced());
            }
        }
        using (Selvato m = Knapsack(out x, out c)) {
            m.SetParam(Selvato.Param.MIP.Pool.AbsGap, 1.5);
            m.Populate();
            Assert.Equal(2, m.GetSolnPoolNsolns());
        }
    }

    [Fact]
    public void PoolSolutionsInOtherJobsAndErrors()
    {
        IIntVar[] x; IRange c;
        using (Selvato m = Knapsack(out x, out c)) {
            m.SetParam(Selvato.Param.MIP.Limits.Populate, 2);
            m.Populate();
            Assert.Equal(0.0, m.GetQuality(Selvato.QualityType.MaxPrimalInfeas, 2).GetValue());
            string text = Temp(m, f => m.WriteSolution(f, 1));
            Assert.Contains("solutionName=\"p2\"", text);
            Assert.Contains("objectiveValue=\"4\"", text);
            Assert.True(m.SolveFixed(1));
            Assert.Equal(4.0, m.GetObjValue(), 6);
            Assert.Equal(3, m.GetSolnPoolNsolns());
            Assert.Throws<CpxException>(() => m.GetObjValue(3));
            Assert.Throws<CpxException>(() => m.GetRay());
        }
        using (Selvato m = new Selvato()) {
            m.SetOut(null);
            INumVar y = m.NumVar(0, 1);
            m.AddMaximize(y);
            Assert.Equal(3003, Assert.Throws<CpxException>(() => m.Populate()).GetStatus());
            m.Solve();
            Assert.Equal(1254, Assert.Throws<CpxException>(() => m.GetRay()).GetStatus());
            Assert.Equal(1265, Assert.Throws<CpxException>(() => m.DualFarkas(null, null)).GetStatus());
            Assert.Null(m.GetDiverging());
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
    public void ProvesAQuadraticObjectiveIsNotConvex()
    {
        using (Selvato m = new Selvato()) {
            INumVar x = m.NumVar(-1, 1, "x"), y = m.NumVar(-1, 1, "y");
            IObjective obj = m.AddMinimize(m.Sum(m.Prod(x, x), m.Prod(3, x, y)));   // x^2 + 3xy: eigenvalues (1 +- sqrt(10)) / 2
            INumVar[] vars = new INumVar[2];
            double[] v = new double[2];
            m.QpIndefCertificate(vars, v);
            double a = v[Array.IndexOf(vars, x)], b = v[Array.IndexOf(vars, y)];
            Assert.Equal(1.0, a * a + b * b, 6);
            Assert.Equal((1 - Math.Sqrt(10)) / 2, a * a + 3 * a * b, 6);
            m.Remove(obj);
            m.AddMaximize(m.Diff(x, m.Prod(x, x)));
            Assert.Equal(5014, Assert.Throws<CpxException>(() => m.QpIndefCertificate(vars, v)).GetStatus());
        }
    }

    [Fact]
    public void AnnotatesTheModel()
    {
        IIntVar[] x; IRange c;
        using (Selvato m = Knapsack(out x, out c)) {
            Selvato.LongAnnotation benders = m.NewLongAnnotation("cpxBendersPartition", 1);
            Selvato.DoubleAnnotation weight = m.NewDoubleAnnotation("weight");
            IAddable[] objs = { (IAddable)x[0], (IAddable)x[1], (IAddable)x[2], c };
            m.SetAnnotation(benders, objs.Skip(1).ToArray(), new long[] { 2, 3, 4 });
            m.SetAnnotation(weight, m.GetObjective(), 0.5);
            Assert.Equal(new long[] { 1, 2, 3, 4 }, objs.Select(o => m.GetAnnotation(benders, o)));
            Assert.Equal(0.5, m.GetAnnotation(weight, m.GetObjective()));
            Assert.Equal(0.0, m.GetAnnotation(weight, objs[0]));
            Assert.Equal("weight", m.GetName(m.FindDoubleAnnotation("weight")));
            Assert.Equal(1L, m.GetDefaultValue(benders));
            m.Delete(benders);
            Assert.False(benders.Valid);
            Assert.Equal(0, m.GetNumLongAnnotations());
            Assert.Equal(weight, m.GetDoubleAnnotation(0));
            Assert.Throws<CpxException>(() => m.NewDoubleAnnotation("weight"));
        }
    }

    [Fact]
    public void HandsTheStartToThePackage()
    {
        foreach (bool start in new[] { false, true }) {
            using (Selvato m = new Selvato()) {
                m.SetOut(null);
                double[] w = Enumerable.Range(0, 12).Select(i => (double)((i * 37 + 11) % 53 + 20)).ToArray();
                double[] v = Enumerable.Range(0, 12).Select(i => (double)((i * 29 + 7) % 47 + 15)).ToArray();
                IIntVar[] x = m.BoolVarArray(12);
                m.AddLe(m.ScalProd(x, w), w.Sum() / 3);
                m.AddLe(m.ScalProd(x, v), v.Sum() / 3 + 3);
                m.AddMaximize(m.ScalProd(x, w));
                m.SetParam(Selvato.Param.MIP.Tolerances.AbsMIPGap, 1e75);   // the first solution found will do
                double[] s = new double[12];
                s[0] = s[5] = 1;
                if (start)
                    m.SetStart(s, null, x, null, null, null);
                m.Solve();
                Assert.Equal(start ? w[0] + w[5] : 0.0, m.GetObjValue(), 6);
            }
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

    [Fact]
    public void KeepsTheBasisThroughDeletionsInFixBasisMode()
    {
        using (Selvato m = new Selvato()) {
            m.SetOut(null);
            INumVar x = m.NumVar(0, 10, "x"), y = m.NumVar(0, 10, "y");
            IRange c1 = m.AddLe(m.Sum(x, m.Prod(2, y)), 4), c2 = m.AddLe(m.Sum(m.Prod(3, x), y), 6), c3 = m.AddLe(m.Sum(x, y), 10);
            m.AddMaximize(m.Sum(x, y));
            m.SetDeleteMode(Selvato.DeleteMode.FixBasis);
            Assert.True(m.Solve());
            m.Delete(c1);
            Selvato.BasisStatus basic = Selvato.BasisStatus.Basic;
            Assert.Equal(2, m.GetBasisStatuses(new[] { x, y }).Concat(m.GetBasisStatuses(new IConstraint[] { c2, c3 })).Count(b => b == basic));
            m.Delete(y);
            Assert.Equal(2, m.GetBasisStatuses(new[] { x }).Concat(m.GetBasisStatuses(new IConstraint[] { c2, c3 })).Count(b => b == basic));
            Assert.Equal(basic, m.GetBasisStatus(c3));
        }
    }
}
