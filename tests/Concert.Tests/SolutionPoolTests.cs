using System;
using System.IO;
using System.Linq;
using ILOG.Concert;
using ILOG.SELVATO;
using Xunit;

public class SolutionPoolTests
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

    private static string Temp(Action<string> write)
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
            string all = Temp(f => m.WriteSolutions(f));
            Assert.Equal(4, all.Split(new[] { "<SELVATOSolution " }, StringSplitOptions.None).Length - 1);
        }
    }

    [Fact]
    public void FiltersThePool()
    {
        IIntVar[] x; IRange c;
        using (Selvato m = Knapsack(out x, out c)) {
            Selvato.FilterIndex r = m.AddRangeFilter(0, 1, new INumVar[] { x[0], x[1] }, new double[] { 1, 1 }, "r");
            m.AddDiversityFilter(0, 2, x, null, new double[] { 0, 1, 1 }, "d");
            m.Populate();
            // x0 + x1 <= 1 and at most 2 away from (0, 1, 1): the incumbent (1, 1, 0) and (1, 0, 0) stay out
            Assert.Equal(new[] { 4.0, 3, 2, 1, 0 }, Enumerable.Range(0, m.GetSolnPoolNsolns()).Select(k => Math.Round(m.GetObjValue(k), 6)));
            Assert.Equal(5.0, m.GetObjValue(), 6);
            // without the range filter: all but (1, 0, 0)
            m.DelFilter(r);
            m.Solve();
            m.Populate();
            Assert.Equal(new[] { 5.0, 4, 3, 2, 1, 0 }, Enumerable.Range(0, m.GetSolnPoolNsolns()).Select(k => Math.Round(m.GetObjValue(k), 6)));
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
            string text = Temp(f => m.WriteSolution(f, 1));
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
}
