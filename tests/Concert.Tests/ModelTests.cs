using System.Linq;
using System.Runtime.Serialization;
using ILOG.Concert;
using ILOG.SELVATO;
using Xunit;

public class ModelTests
{
    // The columns the engine holds: bounds, objective and types.
    private static string Columns(Selvato m)
    {
        SelvatoI cpx = m._cplexi;
        int n = cpx._getNcols();
        double[] lb = new double[n], ub = new double[n], obj = new double[n];
        byte[] type = new byte[n];
        cpx._getVariables(n, obj, lb, ub, type);
        return string.Join(",", lb) + " " + string.Join(",", ub) + " " + string.Join(",", obj) + " "
            + System.Text.Encoding.ASCII.GetString(type) + " " + cpx._getSense();
    }

    private static Selvato Build(out INumVar x, out INumVar[] z, out IRange[] rows, out IObjective obj)
    {
        Selvato m = new Selvato();
        x = m.NumVar(0, 10, "x");
        IIntVar y = m.IntVar(0, 5, "y");
        IIntVar b = m.BoolVar("b");
        z = m.NumVarArray(2, 0, 1, new[] { "z0", "z1" });
        ILinearNumExpr e = m.LinearNumExpr();
        e.AddTerm(2, x);
        e.AddTerm(3, y);
        rows = new IRange[] {
            m.AddLe(e, 20, "c1"),
            m.AddGe(m.Sum(x, m.Prod(4, b)), 1, "c2"),
            m.AddEq(m.ScalProd(z, new double[] { 1, 2 }), 2, "c3"),
            m.AddRange(-1, m.Sum(z[0], z[1]), 1, "rg") };
        obj = m.AddMaximize(m.Sum(x, y));
        return m;
    }

    [Fact]
    public void BuildsAModelAndReadsItBack()
    {
        INumVar x; INumVar[] z; IRange[] r; IObjective obj;
        using (Selvato m = Build(out x, out z, out r, out obj)) {
            Assert.Equal(new[] { 5, 4, 8, 1, 1 }, new[] { m.Ncols, m.Nrows, m.NNZs, m.NintVars, m.NbinVars });
            Assert.Equal("0,0,0,0,0 10,5,1,1,1 1,1,0,0,0 CIBCC -1", Columns(m));
            Assert.Equal(new[] { -1.0, 1.0, 2.0, 2.0 }, new[] { r[3].LB, r[3].UB, r[2].LB, r[2].UB });
            Assert.Equal("(1*z0 + 2*z1)", r[2].Expr.ToString());
            string s = m.ToString();
            Assert.Contains("IloMaximize  : (1*x + 1*y)", s);
            Assert.Contains("IloRange c1 : -infinity <= (2*x + 3*y) <= 20", s);
            Assert.Contains("IloRange c2 : 1 <= (1*x + 4*b) <= infinity", s);
            Assert.Contains("IloRange rg : -1 <= (1*z0 + 1*z1) <= 1", s);
        }
    }

    [Fact]
    public void ChangesFollowInTheStoredModel()
    {
        INumVar x; INumVar[] z; IRange[] r; IObjective obj;
        using (Selvato m = Build(out x, out z, out r, out obj)) {
            x.UB = 7;
            r[3].SetBounds(0, 2);
            m.SetLinearCoef(r[0], 5, x);
            m.SetLinearCoef(obj, 2, z[1]);
            obj.Sense = ObjectiveSense.Minimize;
            Assert.Equal("0,0,0,0,0 7,5,1,1,1 1,1,0,0,2 CIBCC 1", Columns(m));
            Assert.Equal("(5*x + 3*y)", r[0].Expr.ToString());
            Assert.Equal(new[] { 0.0, 2.0 }, new[] { r[3].LB, r[3].UB });

            IConversion conv = m.Conversion(x, NumVarType.Int);
            m.Add(conv);
            Assert.Equal(2, m.NintVars);
            m.Remove(conv);
            Assert.Equal(1, m.NintVars);

            m.Remove(r[1]);
            m.Delete(z[0]);
            Assert.Equal(new[] { 4, 3, 4 }, new[] { m.Ncols, m.Nrows, m.NNZs });
            Assert.Equal("0,0,0,0 7,5,1,1 1,1,0,2 CIBC 1", Columns(m));
            Assert.Equal("(2*z1)", r[2].Expr.ToString());
            Assert.Equal("(1*z1)", r[3].Expr.ToString());

            m.Remove(obj);
            m.AddMaximize(m.Prod(3, x));
            Assert.Equal("0,0,0,0 7,5,1,1 3,0,0,0 CIBC -1", Columns(m));
        }
    }

    [Fact]
    public void RangesKeepTheOtherRowsAndTheirConstants()
    {
        using (Selvato m = new Selvato()) {
            m.SetOut(null);
            INumVar x = m.NumVar(-10, 10, "x"), y = m.NumVar(0, 10, "y");
            IRange c1 = m.AddLe(x, 4, "c1"), c2 = m.AddLe(m.Sum(x, y), 8, "c2");
            // serializing an installed range leaves it on its own row
            ((ISerializable)c1).GetObjectData(new SerializationInfo(typeof(CpxRange), new FormatterConverter()), new StreamingContext());
            c1.UB = 3;
            Assert.Equal(new[] { 3.0, 8.0 }, new[] { c1.UB, c2.UB });
            // removing a disjunction over a quadratic range leaves the other rows
            IOr or = m.Or(m.Le(m.Sum(m.Square(x), y), 4), m.Ge(y, 20));
            m.Add(or);
            m.Remove(or);
            Assert.Equal(2, m.Nrows);
            Assert.Equal("(1*x + 1*y)", c2.Expr.ToString());
            // the constant of a new quadratic expression goes into the bounds: x*x <= 4
            c1.Expr = m.Sum(m.Square(x), -1.0);
            m.AddMaximize(x);
            Assert.True(m.Solve());
            Assert.Equal(2, m.GetValue(x), 2);
        }
    }

    [Fact]
    public void CopiesAModelWithACloneManager()
    {
        INumVar x; INumVar[] z; IRange[] r; IObjective obj;
        using (Selvato m = Build(out x, out z, out r, out obj))
        using (Selvato copy = new Selvato()) {
            m.Add(m.Conversion(z[0], NumVarType.Int));
            m.AddSOS1(z, new double[] { 1, 2 });
            CloneManager cm = new SimpleCloneManager(copy);
            foreach (object o in m)
                copy.Add((IAddable)cm.GetClone((ICopyable)o));
            Assert.Equal(m.ToString(), copy.ToString());
            Assert.Equal(new[] { 5, 4, 8, 2, 1 }, new[] { copy.Ncols, copy.Nrows, copy.NNZs, copy.NintVars, copy.NbinVars });
            m.SetOut(null);
            copy.SetOut(null);
            Assert.True(m.Solve() && copy.Solve());
            Assert.Equal(new[] { 10.0, 10.0, 1.0 }, new[] { m.GetObjValue(), copy.GetObjValue(), copy.GetValue((INumVar)cm.GetClone(z[1])) });
            Assert.Same(cm.GetClone(x), cm.GetClone(x));
            Assert.NotSame(x, cm.GetClone(x));
            x.UB = 3;
            Assert.Equal(10, ((INumVar)cm.GetClone(x)).UB);
        }
    }

    [Fact]
    public void AnnotatesTheModel()
    {
        INumVar x; INumVar[] z; IRange[] r; IObjective obj;
        using (Selvato m = Build(out x, out z, out r, out obj)) {
            Selvato.LongAnnotation benders = m.NewLongAnnotation("cpxBendersPartition", 1);
            Selvato.DoubleAnnotation weight = m.NewDoubleAnnotation("weight");
            IAddable[] objs = { (IAddable)x, (IAddable)z[0], (IAddable)z[1], r[0] };
            m.SetAnnotation(benders, objs.Skip(1).ToArray(), new long[] { 2, 3, 4 });
            m.SetAnnotation(weight, obj, 0.5);
            Assert.Equal(new long[] { 1, 2, 3, 4 }, objs.Select(o => m.GetAnnotation(benders, o)));
            Assert.Equal(0.5, m.GetAnnotation(weight, obj));
            Assert.Equal(0.0, m.GetAnnotation(weight, objs[0]));
            m.Delete(benders);
            Assert.False(benders.Valid);
            Assert.Throws<CpxException>(() => m.NewDoubleAnnotation("weight"));
        }
    }
}
