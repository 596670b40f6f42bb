using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ILOG.Concert;
using ILOG.SELVATO;
using Xunit;

public class EngineFeatureTests
{
    // max 5x + 4y  s.t.  c1: 6x + 4y <= 24,  c2: x + 2y <= 6,  x, y integer in 0..5
    // (LP optimum 21 at x = 3, y = 1.5; integer optimum 20 at x = 4, y = 0)
    private static Selvato Mip(out INumVar[] v, out IRange[] c, bool integer = true)
    {
        Selvato m = new Selvato();
        m.SetOut(null);
        v = integer ? new INumVar[] { m.IntVar(0, 5, "x"), m.IntVar(0, 5, "y") }
                    : new INumVar[] { m.NumVar(0, 5, "x"), m.NumVar(0, 5, "y") };
        c = new[] { m.AddLe(m.ScalProd(v, new double[] { 6, 4 }), 24, "c1"),
                    m.AddLe(m.ScalProd(v, new double[] { 1, 2 }), 6, "c2") };
        m.AddMaximize(m.ScalProd(v, new double[] { 5, 4 }));
        return m;
    }

    private static double[] Round(double[] v)
    {
        return v.Select(d => Math.Round(d, 6) + 0.0).ToArray();
    }

    private static string Temp(string ext)
    {
        return Path.Combine(Path.GetTempPath(), "engine-" + Guid.NewGuid().ToString("N") + ext);
    }

    private class Info : Selvato.MIPInfoCallback
    {
        internal INumVar[] V;
        internal List<string> Seen = new List<string>();
        internal int UserCuts;
        public override void Main()
        {
            UserCuts = GetNcuts(Selvato.CutType.User);
            if (!HasIncumbent())
                Assert.ThrowsAny<ILOG.Concert.Exception>(() => GetIncumbentValue(V[0]));
            Seen.Add(HasIncumbent() ? GetIncumbentObjValue() + " " + string.Join(",", GetIncumbentValues(V)) + " "
                                      + GetBestObjValue() + " " + GetNnodes64() : "none " + GetNremainingNodes64());
        }
    }

    private class Incumbent : Selvato.IncumbentCallback
    {
        internal List<string> Seen = new List<string>();
        internal int Refuse;
        public override void Main()
        {
            Seen.Add(Source + ":" + GetObjValue());
            if (Source == Refuse) Reject();
        }
    }

    private class Simplex : Selvato.SimplexCallback
    {
        internal string Seen;
        public override void Main()
        {
            Seen = GetObjValue() + " " + IsFeasible() + " " + (GetNiterations64() > 0);
        }
    }

    private class Stop : Selvato.MIPCallback
    {
        public override void Main()
        {
            Abort();
        }
    }

    private class Probing : Selvato.ProbingCallback
    {
        public override void Main()
        {
        }
    }

    [Fact]
    public void CallsTheCallbacksInUseAndStopsOnAbort()
    {
        INumVar[] v; IRange[] c;
        using (Selvato m = Mip(out v, out c)) {
            Info info = new Info { V = v };
            Incumbent inc = new Incumbent();
            m.Use(info);
            m.Use(inc);
            Assert.True(m.Solve());
            Assert.Equal(new[] { "none 1", "20 4,0 20 1" }, info.Seen);
            Assert.Equal(new[] { "111:20" }, inc.Seen);
            m.Remove(info);
            m.Use(new Stop());
            Probing probing = new Probing();
            m.Use(probing);
            m.Remove(probing);      // the other MIP callback stays in use
            Assert.False(m.Solve());
            Assert.Equal(Selvato.SelvatoStatus.AbortUser, m.GetSelvatoStatus());
            Assert.Equal(2, info.Seen.Count);
            m.ClearCallbacks();
            Assert.True(m.Solve());
            Assert.Single(inc.Seen);
        }
        using (Selvato m = Mip(out v, out c, false)) {
            Simplex s = new Simplex();
            m.Use(s);
            m.Solve();
            Assert.Equal("21 True True", s.Seen);
        }
    }

    [Fact]
    public void KeepsMIPStartsHandsThemToTheSolveAndWritesThem()
    {
        INumVar[] v; IRange[] c;
        string f = Temp(".mst");
        using (Selvato m = Mip(out v, out c)) {
            Assert.Equal(0, m.AddMIPStart(v, new[] { 1.0, 1.0 }, "s"));
            m.ChangeMIPStart(0, new[] { v[1] }, new[] { 2.0 });
            m.AddMIPStart(new[] { v[0] }, new[] { 3.0 }, Selvato.MIPStartEffort.Repair);
            double[] x = new double[2];
            bool[] set = new bool[2];
            Assert.Equal(Selvato.MIPStartEffort.Repair, m.GetMIPStart(1, v, x, set));
            Assert.Equal(new[] { "3 0 True False" }, new[] { x[0] + " " + x[1] + " " + set[0] + " " + set[1] });
            m.WriteMIPStarts(f);
            m.DeleteMIPStarts(0, 2);
            Assert.Equal(0, m.GetNMIPStarts());
            m.ReadMIPStarts(f);
            Assert.Equal(2, m.GetNMIPStarts());
            Assert.Equal("s", m.GetMIPStartName(0));
            m.GetMIPStart(0, v, x);
            Assert.Equal(new[] { 1.0, 2.0 }, x);
            Incumbent inc = new Incumbent();
            m.Use(inc);
            Assert.True(m.Solve());
            Assert.Equal(new[] { "119:13", "111:20" }, inc.Seen);
        }
        File.Delete(f);
    }

    [Fact]
    public void KeepsBranchingPrioritiesAndDirectionsAndWritesThem()
    {
        INumVar[] v; IRange[] c;
        string f = Temp(".ord");
        using (Selvato m = Mip(out v, out c)) {
            m.SetPriorities(v, new[] { 5, 3 });
            m.SetPriority(v[0], 7);
            m.SetDirection(v[1], Selvato.BranchDirection.Up);
            Assert.Equal(new[] { 7, 3 }, m.GetPriorities(v));
            m.WriteOrder(f);
            m.DelPriority(v[0]);
            m.DelDirection(v[1]);
            Assert.Equal(0, m.GetPriority(v[0]));
            Assert.Equal(Selvato.BranchDirection.Global, m.GetDirection(v[1]));
            m.ReadOrder(f);
            Assert.Equal(new[] { 7, 3 }, m.GetPriorities(v));
            Assert.Equal(Selvato.BranchDirection.Up, m.GetDirection(v[1]));
        }
        File.Delete(f);
    }

    [Fact]
    public void AppliesLazyConstraintsAndUserCutsInTheSolve()
    {
        INumVar[] v; IRange[] c;
        using (Selvato m = Mip(out v, out c)) {
            m.AddLazyConstraint(m.Le(v[0], 2));
            m.AddUserCuts(new[] { m.Le(m.Sum(v[0], v[1]), 5), m.Le(v[1], 5) });
            Assert.Equal(new[] { 1, 2 }, new[] { m.GetNLCs(), m.GetNUCs() });
            Info info = new Info { V = v };
            m.Use(info);
            Assert.True(m.Solve());
            Assert.Equal(18, m.GetObjValue(), 6);
            Assert.Equal(new[] { 3, 3 }, new[] { m.GetNcuts(Selvato.CutType.User), info.UserCuts });
            m.ClearLazyConstraints();
            m.ClearUserCuts();
            Assert.Equal(new[] { 0, 0 }, new[] { m.GetNLCs(), m.GetNUCs() });
            Assert.True(m.Solve());
            Assert.Equal(20, m.GetObjValue(), 6);
        }
    }

    [Fact]
    public void WritesAndReadsSolutionsAndBasesAndAnswersFromTheSolution()
    {
        INumVar[] v; IRange[] c;
        string sol = Temp(".sol"), bas = Temp(".bas");
        Selvato.BasisStatus B = Selvato.BasisStatus.Basic, L = Selvato.BasisStatus.AtLower;
        using (Selvato m = Mip(out v, out c, false)) {
            Assert.True(m.Solve());
            Assert.Equal(new[] { B, B }, m.GetBasisStatuses(v));
            Assert.Equal(new[] { L, L }, m.GetBasisStatuses(c));
            Assert.Equal(new[] { 24.0, 6.0 }, Round(m.GetAX(c)));
            Assert.Equal(new[] { 0.0, 0.0 }, Round(m.GetInfeasibilities(c)));
            Selvato.Quality q = m.GetQuality(Selvato.QualityType.MaxX);
            Assert.Equal("3 x", q.GetValue() + " " + q.GetNumVar().Name);
            m.WriteSolution(sol);
            m.WriteBasis(bas);
            Assert.Matches("name=\"x\" index=\"0\" status=\"BS\" value=\"(3|2\\.99999)", File.ReadAllText(sol));
            m.SetBasisStatuses(v, new[] { L, L }, c, new[] { B, B });
            Assert.Equal(new[] { L, L }, m.GetBasisStatuses(v));
            m.ReadBasis(bas);
            Assert.Equal(new[] { B, B }, m.GetBasisStatuses(v));
        }
        using (Selvato m = Mip(out v, out c)) {
#pragma warning disable 618
            m.ReadSolution(sol);
#pragma warning restore 618
            double[] x = new double[2];
            m.GetMIPStart(0, v, x);
            Assert.Equal(new[] { 3.0, 1.5 }, Round(x));
        }
        File.Delete(sol);
        File.Delete(bas);
    }

    [Fact]
    public void DisposeAndEndFreeWhatTheEngineHolds()
    {
        INumVar[] v; IRange[] c;
        Selvato m = Mip(out v, out c);
        Selvato.Aborter a = m.Use(new Selvato.Aborter());
        m.End(c[0]);
        m.End((IAddable)v[1]);
        Assert.Equal(new[] { 1, 1 }, new[] { m.Ncols, m.Nrows });
        Assert.True(m.Solve());
        Assert.Equal(25, m.GetObjValue(), 6);
        m.EndModel();
        Assert.Equal(new[] { 0, 0 }, new[] { m.Ncols, m.Nrows });
        m.Dispose();
        m.Dispose();
        Assert.Throws<ObjectDisposedException>(() => m.Solve());
        a.Dispose();        // as its finalizer does, with the aborter still in use
    }

    private class Lazy : Selvato.LazyConstraintCallback
    {
        internal INumVar X;
        internal IRange Cut;
        internal int Calls;
        public override void Main()
        {
            Calls++;
            if (GetValue(X) > Cut.UB + 1e-6)
                Add(Cut);
        }
    }

    private class Generic : Selvato.Callback.Function
    {
        internal List<string> Seen = new List<string>();
        internal Func<Selvato.Callback.Context, bool> Reject = c => false;
        internal bool StopAtProgress;
        public void Invoke(Selvato.Callback.Context c)
        {
            Seen.Add(c.GetId() + ":" + (c.InCandidate ? c.GetCandidateSource() + ":" + c.GetCandidateObjective()
                                                      : c.GetIntInfo(Selvato.Callback.Context.Info.Feasible).ToString()));
            if (c.InCandidate && Reject(c))
                c.RejectCandidate((IRange[])null);
            if (c.InGlobalProgress && StopAtProgress)
                c.Abort();
        }
    }

    [Fact]
    public void CallbacksRejectCutOffAndAbortSolutions()
    {
        INumVar[] v; IRange[] c;
        using (Selvato m = Mip(out v, out c)) {
            // A lazy-constraint callback cuts off x = 4 for this optimization only.
            Lazy lazy = new Lazy { X = v[0], Cut = m.Le(v[0], 2) };
            m.Use(lazy);
            Assert.True(m.Solve());
            Assert.Equal(18, m.GetObjValue(), 6);
            Assert.Equal(2, lazy.Calls);
            Assert.Equal(0, m.GetNLCs());
            // ... also when a MIP start breaks it.
            m.AddMIPStart(v, new[] { 4.0, 0.0 });
            Assert.True(m.Solve());
            Assert.Equal(18, m.GetObjValue(), 6);
            m.DeleteMIPStarts(0, 1);
            m.ClearCallbacks();
            // Refused solutions: the accepted MIP start (obj 13) is what remains.
            m.AddMIPStart(v, new[] { 1.0, 2.0 });
            m.AddMIPStart(v, new[] { 5.0, 5.0 });
            Incumbent inc = new Incumbent { Refuse = 111 };
            Generic g = new Generic { Reject = ctx => ctx.GetCandidateSource() == 119 };
            m.Use(g, Selvato.Callback.Context.Id.Candidate | Selvato.Callback.Context.Id.GlobalProgress);
            Assert.True(m.Solve());
            Assert.Equal(new[] { "32:119:13", "16:0", "32:111:20", "16:1" }, g.Seen);
            Assert.Equal(Selvato.Status.Optimal, m.GetStatus());
            g.Reject = ctx => false;
            m.Use(inc);
            Assert.True(m.Solve());
            Assert.Equal(Selvato.Status.Feasible, m.GetStatus());
            Assert.Equal(new[] { 1.0, 2.0 }, Round(m.GetValues(v)));
            Assert.Equal(new[] { "119:13", "111:20" }, inc.Seen);
            // Aborts: from the generic callback, from an aborter.
            m.ClearCallbacks();
            g.StopAtProgress = true;
            Assert.True(m.Solve());
            Assert.Equal(Selvato.SelvatoStatus.AbortUser, m.GetSelvatoStatus());
            Assert.Equal(13, m.GetObjValue(), 6);
            m.Use(g, 0);
            Selvato.Aborter a = m.Use(new Selvato.Aborter());
            a.Abort();
            Assert.False(m.Solve());
            Assert.Equal(Selvato.SelvatoStatus.AbortUser, m.GetSelvatoStatus());
            m.Remove(a);
            Assert.True(m.Solve());
            Assert.Equal(20, m.GetObjValue(), 6);
            a.Dispose();
        }
    }

    [Fact]
    public void TakesAnUncheckedStartAndMeasuresItsInfeasibility()
    {
        INumVar[] v; IRange[] c;
        using (Selvato m = Mip(out v, out c)) {
            m.AddMIPStart(v, new[] { 5.0, 5.0 }, Selvato.MIPStartEffort.NoCheck);
            Assert.True(m.Solve());
            Assert.Equal(45, m.GetObjValue(), 6);
            Assert.Equal(new[] { 26.0, 9.0 }, Round(m.GetInfeasibilities(c)));
            Assert.Equal(new[] { 0.0, 0.0 }, Round(m.GetInfeasibilities(v)));
            Selvato.Quality q = m.GetQuality(Selvato.QualityType.MaxPrimalInfeas);
            Assert.Equal("26 c1", Math.Round(q.GetValue(), 6) + " " + q.GetConstraint().Name);
            Assert.Equal(35, m.GetQuality(Selvato.QualityType.SumPrimalInfeas).GetValue(), 6);
        }
    }

    [Fact]
    public void RefusesMissingFilesAndAnswersWithoutASolution()
    {
        INumVar[] v; IRange[] c;
        string none = Temp(".none");
        using (Selvato m = Mip(out v, out c)) {
            Assert.Throws<CpxException>(() => m.ReadMIPStarts(none));
            Assert.Throws<CpxException>(() => m.ReadOrder(none));
            Assert.Throws<CpxException>(() => m.ReadBasis(none));
            Assert.Throws<CpxException>(() => m.WriteSolution(none));
            Assert.Throws<CpxException>(() => m.WriteOrder(none));
            Assert.True(m.Solve());
            Assert.Throws<CpxException>(() => m.GetBasisStatus(v[0]));
        }
        Assert.False(File.Exists(none));
    }

    [Fact]
    public void SolvesFromTheStartWhenAnySolutionWillDo()
    {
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
            m.SetStart(s, null, x, null, null, null);
            m.Solve();
            Assert.Equal(w[0] + w[5], m.GetObjValue(), 6);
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
