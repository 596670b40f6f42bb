using System;
using System.IO;
using ILOG.Concert;
using ILOG.SELVATO;
using Xunit;

public class SolveTests
{
    [Fact]
    public void SolvesAnLP()
    {
        using (Selvato m = new Selvato()) {
            // max 3x + 2y  s.t.  c1: x + y <= 4,  c2: x + 3y <= 6,  x <= 3
            INumVar x = m.NumVar(0, 3, "x"), y = m.NumVar(0, double.MaxValue, "y");
            IRange c1 = m.AddLe(m.Sum(x, y), 4, "c1"), c2 = m.AddLe(m.Sum(x, m.Prod(3, y)), 6, "c2");
            m.AddMaximize(m.Sum(m.Prod(3, x), m.Prod(2, y)));
            Assert.True(m.Solve());
            Assert.Equal(Selvato.Status.Optimal, m.GetStatus());
            Console.WriteLine(m.GetSelvatoStatus());
            Assert.Equal(11, m.GetObjValue(), 6);
            Assert.Equal(new[] { 3.0, 1.0 }, m.GetValues(new[] { x, y }));
            Console.WriteLine(string.Join(",", m.GetDuals(new[] { c1, c2 })) + " " + string.Join(",", m.GetReducedCosts(new[] { x, y })) + " " + string.Join(",", m.GetSlacks(new[] { c1, c2 })));
            Assert.True(m.IsPrimalFeasible());
            Assert.True(m.IsDualFeasible());
        }
    }
}
public class SolveTests2
{
    [Fact]
    public void RoundTrip()
    {
        foreach (string ext in new[] { ".lp", ".mps" }) {
        string f = Path.Combine(Path.GetTempPath(), "rt" + ext);
        double obj;
        using (Selvato m = new Selvato()) {
            INumVar x = m.NumVar(0, 3, "x");
            IIntVar y = m.IntVar(0, 10, "y");
            IIntVar b = m.BoolVar("b");
            m.AddLe(m.Sum(x, y), 4.5, "c1");
            m.AddRange(1, m.Sum(x, m.Prod(3, y), m.Prod(-2, b)), 6, "c2");
            m.AddMaximize(m.Sum(m.Prod(3, x), m.Prod(2, y), b));
            Assert.True(m.Solve());
            obj = m.GetObjValue();
            Console.WriteLine(m.GetStatus() + " " + obj + " " + m.GetBestObjValue() + " " + m.GetMIPRelativeGap());
            m.ExportModel(f);
            Console.WriteLine(File.ReadAllText(f));
        }
        using (Selvato m = new Selvato()) {
            m.ImportModel(f);
            Console.WriteLine(m.ToString());
            Assert.True(m.Solve());
            Assert.Equal(obj, m.GetObjValue(), 6);
        }
        }
    }
}
