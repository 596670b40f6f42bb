using System;
using System.IO;
using System.Linq;
using ILOG.Concert;
using ILOG.SELVATO;
using Xunit;

public class AnalysisTests
{
    private static double[] Round(double[] v)
    {
        return v.Select(d => Math.Round(d, 6) + 0.0).ToArray();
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
}
