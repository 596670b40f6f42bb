// Stands in for the native SELVATO callable library: what the analysis parts
// (conflict refiner, feasopt, multi-objective solves, tuning) share: the
// stored model as the package takes it, without some of its constraints,
// and one solve of such a model by the package.
using System;
using System.Collections;
using Google.OrTools.LinearSolver;
using Google.OrTools.ModelBuilder;
using OperationsResearch;
using Solver = Google.OrTools.LinearSolver.Solver;
using Variable = Google.OrTools.LinearSolver.Variable;

namespace ILOG.SELVATO
{
    /// <summary>What the package answered for one model.</summary>
    internal class SelvatoTrial
    {
        internal SolveStatus Status;
        internal double[] X;                // the values of all variables of the model, null: none
        internal double Obj, Best;
        internal bool Mip;                  // solved as a MIP (CPXMIP statuses)
        internal string Solver;
    }

    internal partial class SelvatoProblem
    {
        // The rows, quadratic, SOS, indicator and general constraints, in the
        // order ToProto hands them to the package.
        internal ArrayList Constraints()
        {
            ArrayList l = new ArrayList(Rows);
            l.AddRange(QConstrs);
            l.AddRange(Soss);
            l.AddRange(Indicators);
            l.AddRange(GConstrs);
            return l;
        }

        // A problem with the columns and objective 0 of this one and its
        // constraints but those in drop.
        internal SelvatoProblem View(Hashtable drop)
        {
            SelvatoProblem v = new SelvatoProblem(Env, Name);
            v.ObjSense = ObjSense;
            v.ObjOffset = ObjOffset;
            v.Cols.AddRange(Cols);
            foreach (DictionaryEntry e in Quad)
                v.Quad[e.Key] = e.Value;
            Keep(Rows, v.Rows, drop);
            Keep(QConstrs, v.QConstrs, drop);
            Keep(Soss, v.Soss, drop);
            Keep(Indicators, v.Indicators, drop);
            Keep(GConstrs, v.GConstrs, drop);
            return v;
        }

        private static void Keep(ArrayList from, ArrayList to, Hashtable drop)
        {
            foreach (object o in from)
                if (drop == null || !drop.ContainsKey(o))
                    to.Add(o);
        }
    }

    public partial class SelvatoStubs
    {
        // The model of p without the constraints in drop, as the package takes it.
        internal static MPModelProto Proto(SelvatoProblem p, Hashtable drop, out string unsupported)
        {
            bool fixedType = p.ProbType == CPXPROB_FIXEDMILP || p.ProbType == CPXPROB_FIXEDMIQP;
            return ToProto(p.View(drop), fixedType ? p.Fixed : null, out unsupported);
        }

        internal static MPModelProto NoObjective(MPModelProto m)
        {
            foreach (MPVariableProto v in m.Variable)
                v.ObjectiveCoefficient = 0.0;
            m.QuadraticObjective = null;
            m.ObjectiveOffset = 0.0;
            m.Maximize = false;
            return m;
        }

        // Solves m by GLOP when it is linear and continuous, else by SCIP, with
        // the engine parameters Optimize hands over.
        internal static SelvatoTrial Trial(IntPtr env, MPModelProto m, bool mip)
        {
            SelvatoTrial t = new SelvatoTrial();
            t.Mip = mip;
            t.Solver = m.QuadraticObjective == null && m.GeneralConstraint.Count == 0 && !HasInteger(m) ? "glop" : "scip";
            using (ModelBuilderHelper h = Helper(m))
            using (ModelSolverHelper s = Run(env, t.Solver, h, false)) {
                t.Status = s.Status();
                if ((t.Status == SolveStatus.OPTIMAL || t.Status == SolveStatus.FEASIBLE) && s.HasSolution()) {
                    t.X = new double[m.Variable.Count];
                    for (int j = 0; j < t.X.Length; j++)
                        t.X[j] = s.VariableValue(j);
                    t.Obj = s.ObjectiveValue();
                    t.Best = t.Mip ? s.BestObjectiveBound() : t.Obj;
                }
            }
            return t;
        }

        // The status of the solve t of m, as CPXgetstat answers it.
        internal static int TrialStat(IntPtr env, MPModelProto m, SelvatoTrial t)
        {
            if (t.X != null)
                return t.Status == SolveStatus.FEASIBLE ? (t.Mip ? CPXMIP_TIME_LIM_FEAS : CPX_STAT_ABORT_TIME_LIM)
                     : t.Mip ? CPXMIP_OPTIMAL : CPX_STAT_OPTIMAL;
            if (t.Status == SolveStatus.INFEASIBLE || t.Status == SolveStatus.UNBOUNDED)
                return Classify(env, t.Solver, m, t.Mip);
            return t.Mip ? CPXMIP_TIME_LIM_INFEAS : CPX_STAT_ABORT_TIME_LIM;
        }

        // The value of the objective of m at x.
        internal static double ObjValue(MPModelProto m, double[] x)
        {
            double obj = m.ObjectiveOffset;
            for (int j = 0; j < m.Variable.Count; j++)
                obj += m.Variable[j].ObjectiveCoefficient * x[j];
            MPQuadraticObjective q = m.QuadraticObjective;
            for (int k = 0; q != null && k < q.Coefficient.Count; k++)
                obj += q.Coefficient[k] * x[q.Qvar1Index[k]] * x[q.Qvar2Index[k]];
            return obj;
        }

        // A new variable of at least 0 with the objective coefficient obj.
        internal static int RelaxVar(MPModelProto m, double obj)
        {
            int v = AddVar(m, 0.0, double.PositiveInfinity, false, "_relax");
            m.Variable[v].ObjectiveCoefficient = obj;
            return v;
        }

        // The linear model m in the package's linear_solver interface, which
        // tells basis statuses and counts iterations and nodes.
        internal static Solver LinearSolver(MPModelProto m, string solver, out Variable[] v, out Constraint[] c)
        {
            Solver s = Solver.CreateSolver(solver);
            v = new Variable[m.Variable.Count];
            c = new Constraint[m.Constraint.Count];
            for (int j = 0; j < v.Length; j++) {
                v[j] = s.MakeVar(m.Variable[j].LowerBound, m.Variable[j].UpperBound, m.Variable[j].IsInteger, "x" + j);
                s.Objective().SetCoefficient(v[j], m.Variable[j].ObjectiveCoefficient);
            }
            for (int i = 0; i < c.Length; i++) {
                MPConstraintProto r = m.Constraint[i];
                c[i] = s.MakeConstraint(r.LowerBound, r.UpperBound, "r" + i);
                for (int k = 0; k < r.VarIndex.Count; k++)
                    c[i].SetCoefficient(v[r.VarIndex[k]], r.Coefficient[k]);
            }
            s.Objective().SetOffset(m.ObjectiveOffset);
            if (m.Maximize)
                s.Objective().SetMaximization();
            return s;
        }

        // A line on the results channel when the display parameter is on.
        internal static void Message(IntPtr env, int display, string text)
        {
            IntPtr[] results = new IntPtr[1];
            if (IntParam(env, display) > 0 && CPXgetchannels(env, results, null, null, null) == 0)
                CPXmsg(results[0], "SELVATO stand-in: " + text + "\n");
        }
    }
}
