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
}
