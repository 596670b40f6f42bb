using System;
using System.IO;
using System.Linq;
using ILOG.Concert;
using ILOG.SELVATO;
using Xunit;

public class SolveTests
{
    private static double[] Round(double[] v)
    {
        return v.Select(d => Math.Round(d, 6) + 0.0).ToArray();
    }

    // max 3x + 2y  s.t.  c1: x + y <= 4,  c2: x + 3y <= 6,  c3: x - y >= 1
    private static Selvato Lp(out INumVar[] v, out IRange[] c)
    {
        Selvato m = new Selvato();
        m.SetOut(null);
        v = new[] { m.NumVar(0, 10, "x"), m.NumVar(0, double.MaxValue, "y") };
        c = new[] { m.AddLe(m.Sum(v[0], v[1]), 4, "c1"), m.AddLe(m.Sum(v[0], m.Prod(3, v[1])), 6, "c2"),
                    m.AddGe(m.Diff(v[0], v[1]), 1, "c3") };
        m.AddMaximize(m.Sum(m.Prod(3, v[0]), m.Prod(2, v[1])));
        return m;
    }

    [Fact]
    public void SolvesAnLP()
    {
        INumVar[] v; IRange[] c;
        using (Selvato m = Lp(out v, out c)) {
            Assert.True(m.Solve());
            Assert.Equal(Selvato.Status.Optimal, m.GetStatus());
            Assert.Equal(Selvato.SelvatoStatus.Optimal, m.GetSelvatoStatus());
            Assert.Equal(12, m.GetObjValue(), 6);
            Assert.Equal(new[] { 4.0, 0.0 }, Round(m.GetValues(v)));
            Assert.Equal(new[] { 3.0, 0.0, 0.0 }, Round(m.GetDuals(c)));
            Assert.Equal(new[] { 0.0, -1.0 }, Round(m.GetReducedCosts(v)));
            Assert.Equal(new[] { 0.0, 2.0, -3.0 }, Round(m.GetSlacks(c)));
            Assert.True(m.IsPrimalFeasible() && m.IsDualFeasible());
        }
    }

    [Fact]
    public void AModelBuiltApartKeepsItsConversionsAndItsObjectiveConstant()
    {
        SelvatoModeler mod = new SelvatoModeler();
        INumVar x = mod.NumVar(0, 10, "x");
        mod.AddLe(mod.Prod(2, x), 5);
        IObjective obj = mod.AddMaximize(x);
        mod.Add(mod.Conversion(x, NumVarType.Int));
        using (Selvato m = new Selvato()) {
            m.SetOut(null);
            m.SetModel(mod);
            Assert.True(m.Solve());
            Assert.Equal(new[] { 1.0, 2.0 }, new[] { m.NintVars, m.GetObjValue() });
            ((CpxObjective)obj).Constant = 5;
            Assert.True(m.Solve());
            Assert.Equal(7, m.GetObjValue(), 6);
        }
    }

    [Fact]
    public void SolvesAMIPAndTheFixedLP()
    {
        using (Selvato m = new Selvato()) {
            m.SetOut(null);
            IIntVar x = m.IntVar(0, 10, "x");
            IIntVar b = m.BoolVar("b");
            INumVar y = m.NumVar(0, 10, "y");
            IRange c = m.AddRange(1, m.Sum(m.Prod(2, x), y, m.Prod(3, b)), 8.5, "c");
            m.AddMaximize(m.Sum(m.Prod(3, x), y, m.Prod(4, b)));
            Assert.True(m.Solve());
            Assert.Equal(Selvato.Status.Optimal, m.GetStatus());
            Assert.Equal(12.5, m.GetObjValue(), 6);
            Assert.Equal(new[] { 4.0, 0.0, 0.5 }, Round(m.GetValues(new[] { x, b, y })));
            Assert.Equal(12.5, m.GetBestObjValue(), 6);
            Assert.Equal(0, m.GetMIPRelativeGap(), 6);
            Assert.Equal(7.5, m.GetSlack(c), 6);    // a ranged row: activity - low end
            Assert.Equal(7.5, m.GetSlack(c, 0), 6);
            Assert.Throws<CpxException>(() => m.GetDual(c));
            Assert.True(m.SolveFixed());
            Assert.Equal(12.5, m.GetObjValue(), 6);
            Assert.Equal(1, m.GetDual(c), 6);
        }
        foreach (bool sos in new[] { true, false }) {   // the binaries of an SOS or a semi-continuous column are fixed too
            using (Selvato m = new Selvato()) {
                m.SetOut(null);
                INumVar[] x = m.NumVarArray(3, 0, 4);
                if (sos)
                    m.AddSOS1(x, new double[] { 1, 2, 3 });
                else
                    x[0] = m.SemiContVar(2, 10, NumVarType.Float);
                IIntVar n = m.IntVar(0, 5);
                IRange c1 = m.AddGe(m.Sum(m.Sum(x), n), 3, "c1");
                m.AddMinimize(m.Sum(m.ScalProd(x, sos ? new double[] { 2, 1, 3 } : new double[] { 1, 3, 3 }), m.Prod(2.5, n)));
                Assert.True(m.Solve());
                Assert.True(m.SolveFixed());
                Assert.Equal(3, m.GetObjValue(), 6);
                Assert.Equal(1, m.GetDual(c1), 6);
            }
        }
    }

    [Fact]
    public void SolvesQuadraticSOSAndLogicalModels()
    {
        using (Selvato m = new Selvato()) {
            m.SetOut(null);
            INumVar x = m.NumVar(-10, 10, "x"), y = m.NumVar(-10, 10, "y");
            m.AddGe(m.Sum(x, y), 2);
            m.AddLe(m.Sum(m.Square(x), m.Square(y)), 8);
            m.AddMinimize(m.Sum(m.Square(x), m.Square(y)));
            Assert.True(m.Solve());
            Assert.Equal(2, m.GetObjValue(), 2);
        }
        using (Selvato m = new Selvato()) {
            m.SetOut(null);
            INumVar[] s = m.NumVarArray(3, 0, 1);
            m.AddSOS1(s, new double[] { 1, 2, 3 });
            IIntVar x = m.IntVar(0, 10, "x"), y = m.IntVar(0, 10, "y");
            m.Add(m.IfThen(m.Ge(x, 5), m.Le(y, 1)));
            m.Add(m.Or(m.Le(x, 3), m.Eq(y, 2)));
            m.Add(m.Not(m.Eq(x, y)));
            m.AddMaximize(m.Sum(m.ScalProd(s, new double[] { 1, 2, 3 }), x, y));
            Assert.True(m.Solve());
            Assert.Equal(new[] { 0.0, 0.0, 1.0, 3.0, 10.0 }, Round(m.GetValues(s.Concat(new INumVar[] { x, y }).ToArray())));
        }
        using (Selvato m = new Selvato()) {
            m.SetOut(null);
            INumVar x = m.NumVar(-5, 3, "x"), y = m.NumVar(-5, 5, "y");
            INumVar[] s = m.NumVarArray(2, 0, 1);
            m.AddSOS1(s, new double[] { 1, 2 });
            m.AddLe(m.Sum(m.Abs(x), m.Max(x, y)), 4);
            m.AddMaximize(m.Sum(m.Diff(m.Prod(2, y), x), m.ScalProd(s, new double[] { 1, 2 })));
            Assert.True(m.Solve());
            Assert.Equal(new[] { 0.0, 4.0, 0.0, 1.0 }, Round(m.GetValues(new[] { x, y, s[0], s[1] })));
        }
        string f = Path.Combine(Path.GetTempPath(), "selvato-binaries.lp");
        using (Selvato m = new Selvato()) {          // machines a, b run 0 or 20..50 units; 55 are needed
            m.SetOut(null);
            INumVar a = m.SemiContVar(20, 50, NumVarType.Float, "a"), b = m.SemiContVar(20, 50, NumVarType.Int, "b");
            INumVar buy = m.NumVar(0, 100, "buy");
            m.AddEq(m.Sum(a, b, buy), 55);
            m.AddMinimize(m.Sum(a, m.Prod(2, b), m.Prod(4, buy)));
            Assert.True(m.Solve());
            Assert.Equal(70, m.GetObjValue(), 6);
            Assert.Equal(new[] { 50.0, 0.0, 5.0 }, Round(m.GetValues(new[] { a, b, buy })));
            Assert.Equal(0, m.GetInfeasibility(b));     // 0 is one of its values
            Assert.Equal(new[] { 3, 1 }, new[] { m.Ncols, m.Nrows });
            m.ExportModel(f);
        }
        using (Selvato m = new Selvato()) {          // unit prices 10, 8, 5, 3 with breaks at 100, 200, 300
            m.SetOut(null);
            INumVar q = m.NumVar(150, 400, "q");
            INumExpr cost = m.PiecewiseLinear(q, new double[] { 100, 200, 300 }, new double[] { 10, 8, 5, 3 }, 0, 0);
            m.AddMinimize(cost);
            Assert.True(m.Solve());
            Assert.Equal(new[] { 150.0, 1400.0 }, Round(new[] { m.GetValue(q), m.GetValue(cost) }));
            Assert.Equal(new[] { 3, 1 }, new[] { m.Ncols, m.Nrows });
            m.ExportModel(f);
        }
        File.Delete(f);
    }

    [Fact]
    public void PiecewiseLinearFunctionsFromBreakpointsTakeTheirValues()
    {
        Func<double, bool, double> value = (at, step) => {
            using (Selvato m = new Selvato()) {
                m.SetOut(null);
                INumVar x = m.NumVar(at, at, "x");
                INumExpr f = step ? m.PiecewiseLinear(x, 0, new double[] { 2, 2 }, new double[] { 0, 5 }, 0)   // 0, then 5 past 2
                                  : m.PiecewiseLinear(x, 0, new double[] { 9, 9, 1, 3 }, 2, 2, new double[] { 7, 0, 2, 8 }, 1, 0);
                m.AddMinimize(f);
                Assert.True(m.Solve());
                return Math.Round(m.GetValue(f), 6) + 0.0;
            }
        };
        Assert.Equal(new[] { 0.0, 5.0 }, new[] { value(1, true), value(3, true) });
        Assert.Equal(new[] { 0.0, 1.0, 2.0 }, new[] { value(0.5, false), value(2, false), value(4, false) });   // (1, 0) to (3, 2)
    }

    [Fact]
    public void SetsReadsWritesAndReadsBackParameters()
    {
        string f = Path.GetTempFileName();
        using (Selvato m = new Selvato()) {
            m.SetParam(Selvato.Param.MIP.Display, 4);
            m.SetParam(Selvato.Param.MIP.Limits.Nodes, 5000L);
            m.SetParam(Selvato.Param.MIP.Tolerances.MIPGap, 0.05);
            m.SetParam(Selvato.Param.Output.IntSolFilePrefix, "sol");
            m.SetParam(Selvato.Param.Preprocessing.Presolve, false);
            Assert.Equal(new object[] { 4, 5000L, 0.05, "sol", false },
                new object[] { m.GetParam(Selvato.Param.MIP.Display), m.GetParam(Selvato.Param.MIP.Limits.Nodes),
                               m.GetParam(Selvato.Param.MIP.Tolerances.MIPGap), m.GetParam(Selvato.Param.Output.IntSolFilePrefix),
                               m.GetParam(Selvato.Param.Preprocessing.Presolve) });
            Assert.Equal(new[] { 2, 0, 5 }, new[] { m.GetDefault(Selvato.Param.MIP.Display), m.GetMin(Selvato.Param.MIP.Display), m.GetMax(Selvato.Param.MIP.Display) });
            Assert.Equal(new[] { 1e-4, 0, 1 }, new[] { m.GetDefault(Selvato.Param.MIP.Tolerances.MIPGap), m.GetMin(Selvato.Param.MIP.Tolerances.MIPGap), m.GetMax(Selvato.Param.MIP.Tolerances.MIPGap) });
            Assert.True(m.GetDefault(Selvato.Param.Preprocessing.Presolve));
            Selvato.ParameterSet set = m.GetParameterSet();
            m.WriteParam(f);
            m.SetDefaults();
            Assert.Equal(2, m.GetParam(Selvato.Param.MIP.Display));
            Assert.Equal(1e-4, m.GetParam(Selvato.Param.MIP.Tolerances.MIPGap));
            m.ReadParam(f);
            Assert.Equal(0.05, m.GetParam(Selvato.Param.MIP.Tolerances.MIPGap));
            Assert.Equal("sol", m.GetParam(Selvato.Param.Output.IntSolFilePrefix));
            m.SetDefaults();
            m.SetParameterSet(set);
            Assert.Equal(5000L, m.GetParam(Selvato.Param.MIP.Limits.Nodes));
            Assert.False(m.GetParam(Selvato.Param.Preprocessing.Presolve));
        }
        File.Delete(f);
    }

    [Fact]
    public void ExportsAndImportsModelFiles()
    {
        foreach (string ext in new[] { ".lp", ".mps" }) {
            string f = Path.Combine(Path.GetTempPath(), "selvato-roundtrip" + ext);
            INumVar[] v; IRange[] c;
            using (Selvato m = Lp(out v, out c)) {
                m.Add(m.Conversion(v[1], NumVarType.Int));
                m.ExportModel(f);
            }
            using (Selvato m = new Selvato()) {
                m.SetOut(null);
                m.ImportModel(f);
                Assert.Equal(new[] { 2, 3, 1 }, new[] { m.Ncols, m.Nrows, m.NintVars });
                Assert.True(m.Solve());
                Assert.Equal(12, m.GetObjValue(), 6);
            }
            File.Delete(f);
        }
    }

    [Fact]
    public void SendsTheSolveLogToTheWriters()
    {
        INumVar[] v; IRange[] c;
        using (Selvato m = Lp(out v, out c)) {
            StringWriter out1 = new StringWriter(), warn = new StringWriter();
            m.SetOut(out1);
            m.SetWarning(warn);
            m.SetParam(Selvato.Param.Simplex.Tolerances.Optimality, 1e-7);
            m.Solve();
            string log = out1.ToString();
            Assert.NotEqual("", log);
            Assert.NotEqual("", warn.ToString());
            m.SetOut(null);
            m.Solve();
            Assert.Equal(log, out1.ToString());
        }
        // A destination added to a channel is deleted again.
        IntPtr env = SelvatoStubs.CPXopenSELVATO(new int[1]);
        IntPtr[] channel = new IntPtr[1];
        SelvatoStubs.CPXgetchannels(env, null, null, null, channel);
        Lines lines = new Lines();
        SelvatoStubs.CPXaddfuncdest(env, channel[0], this, lines);
        SelvatoStubs.CPXmsg(channel[0], "kept");
        Assert.Equal(0, SelvatoStubs.CPXdelfuncdest(env, channel[0], this, lines));
        SelvatoStubs.CPXmsg(channel[0], "dropped");
        Assert.Equal("kept", lines.Text);
        SelvatoStubs.CPXcloseSELVATO(ref env);
    }

    private class Lines : SelvatoStubs.MsgFunction
    {
        internal string Text = "";
        public void CallIt(object handle, byte[] bytes)
        {
            Text += System.Text.Encoding.Unicode.GetString(bytes);
        }
    }

    // The stand-in tells infeasible from unbounded problems (the package may
    // answer one for the other); without a solution values raise, and a change
    // of the model drops the solution.
    [Fact]
    public void TellsInfeasibleFromUnboundedAndDropsStaleSolutions()
    {
        foreach (bool mip in new[] { false, true }) {
            using (Selvato m = new Selvato()) {
                m.SetOut(null);
                INumVar x = mip ? m.IntVar(0, int.MaxValue, "x") : m.NumVar(0, double.MaxValue, "x");
                INumVar y = m.NumVar(0, double.MaxValue, "y");
                IRange r = m.AddLe(m.Diff(x, y), 1);
                m.AddMaximize(x);
                Assert.False(m.Solve());
                Assert.Equal(Selvato.Status.Unbounded, m.GetStatus());
                IRange neg = m.AddLe(m.Sum(x, y), -1);
                Assert.False(m.Solve());
                Assert.Equal(Selvato.Status.Infeasible, m.GetStatus());
                Assert.Throws<CpxException>(() => m.GetValue(x));
                m.Remove(neg);
                y.UB = 2;
                Assert.True(m.Solve());
                Assert.Equal(3, m.GetObjValue(), 6);
                y.UB = 5;
                Assert.False(m.IsPrimalFeasible());
                Assert.Throws<CpxException>(() => m.GetObjValue());
            }
        }
    }

    // Values outside a parameter's range and unknown names in a parameter file are refused.
    [Fact]
    public void RefusesBadParameterValuesAndFiles()
    {
        string f = Path.GetTempFileName();
        using (Selvato m = new Selvato()) {
            Assert.Throws<CpxException>(() => m.SetParam(Selvato.Param.MIP.Tolerances.MIPGap, 2.0));
            Assert.Throws<CpxException>(() => m.SetParam(Selvato.Param.MIP.Display, -1));
            File.WriteAllText(f, "SELVATO Parameter File Version 22.2.0.0\nSelvato.Param.NoSuchParameter 1\n");
            Assert.Throws<CpxException>(() => m.ReadParam(f));
            Assert.Equal(1e-4, m.GetParam(Selvato.Param.MIP.Tolerances.MIPGap));
        }
        File.Delete(f);
    }
}
