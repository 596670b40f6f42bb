// Stands in for the native SELVATO callable library: the problem object that
// the entry points of Model.cs and Constraints.cs fill and answer from.
// Coefficients refer to SelvatoColumn/SelvatoRow objects, so deleting a
// column or row only removes it from its list and renumbers the indices.
using System;
using System.Collections;

namespace ILOG.SELVATO
{
    internal class SelvatoColumn
    {
        internal int Index;
        internal double Lb;
        internal double Ub = SelvatoStubs.CPX_INFBOUND;
        internal double Obj;
        internal byte Type = SelvatoStubs.CPX_CONTINUOUS;
        internal string Name;
        internal int Priority;      // branching order: Priority, Direction; InOrder when set
        internal int Direction;
        internal bool InOrder;
    }

    internal class SelvatoRow
    {
        internal int Index;
        internal byte Sense = (byte)'L';
        internal double Rhs;
        internal double RngVal;
        internal string Name;
        internal readonly Hashtable Coefs = new Hashtable();   // SelvatoColumn -> double
    }

    /// <summary>A linear part (columns with coefficients) as handed over.</summary>
    internal class SelvatoLinear
    {
        internal readonly ArrayList Cols = new ArrayList();
        internal readonly ArrayList Vals = new ArrayList();

        internal SelvatoLinear(SelvatoProblem p, int beg, int cnt, int[] ind, double[] val)
        {
            for (int k = beg; k < beg + cnt; k++) {
                Cols.Add(p.Cols[ind[k]]);
                Vals.Add(val == null ? 1.0 : val[k]);
            }
        }

        internal void Remove(Hashtable deleted)
        {
            for (int k = Cols.Count - 1; k >= 0; k--) {
                if (deleted.ContainsKey(Cols[k])) {
                    Cols.RemoveAt(k);
                    Vals.RemoveAt(k);
                }
            }
        }
    }

    internal class SelvatoQConstr
    {
        internal string Name;
        internal double Rhs;
        internal byte Sense;
        internal SelvatoLinear Lin;
        internal readonly ArrayList QRows = new ArrayList();   // term k: QVals[k] * QRows[k] * QCols[k]
        internal readonly ArrayList QCols = new ArrayList();
        internal readonly ArrayList QVals = new ArrayList();
    }

    internal class SelvatoSos
    {
        internal string Name;
        internal byte Type;
        internal SelvatoLinear Members;  // columns with their weights
    }

    internal class SelvatoIndicator
    {
        internal string Name;
        internal int Type;
        internal SelvatoColumn IndVar;
        internal int Complemented;
        internal double Rhs;
        internal byte Sense;
        internal SelvatoLinear Lin;
    }

    /// <summary>
    /// A general constraint Result = f(...): Abs(X), Min/Max(Const, Lin...) or a
    /// piecewise linear function of X.
    /// </summary>
    internal class SelvatoGConstr
    {
        internal const int Abs = 7, Pwl = 7, Min = 8, Max = 9;

        internal int GcType;
        internal bool IsPwl;
        internal string Name;
        internal SelvatoColumn Result;
        internal SelvatoColumn X;
        internal double Const;
        internal ArrayList Exprs = new ArrayList();      // SelvatoLinear, for Min and Max
        internal double[] Points, Slopes;
        internal double A, Fa;
    }

    /// <summary>
    /// An objective of a multi-objective problem. The coefficients and offset of
    /// objective 0 are those of the columns and of the problem.
    /// </summary>
    internal class SelvatoObjective
    {
        internal readonly Hashtable Coefs = new Hashtable();   // SelvatoColumn -> double
        internal double Offset, Weight = 1.0, AbsTol, RelTol;
        internal int Priority;
        internal string Name;
    }

    /// <summary>The model of a problem object, as the entry points hand it over.</summary>
    internal partial class SelvatoProblem
    {
        internal readonly IntPtr Env;
        internal string Name;
        internal int ProbType = SelvatoStubs.CPXPROB_LP;
        internal int ObjSense = SelvatoStubs.CPX_MIN;
        internal double ObjOffset;
        internal string ObjName;
        internal readonly ArrayList Cols = new ArrayList();       // SelvatoColumn
        internal readonly ArrayList Rows = new ArrayList();       // SelvatoRow
        internal readonly Hashtable Quad = new Hashtable();       // column pair -> Q coefficient
        internal readonly ArrayList QConstrs = new ArrayList();   // SelvatoQConstr
        internal readonly ArrayList Soss = new ArrayList();       // SelvatoSos
        internal readonly ArrayList Indicators = new ArrayList(); // SelvatoIndicator
        internal readonly ArrayList GConstrs = new ArrayList();   // SelvatoGConstr
        internal readonly ArrayList Objectives = new ArrayList(); // SelvatoObjective, one at least
        internal readonly Hashtable Callbacks = new Hashtable();  // kind -> object[] { ... }

        internal SelvatoProblem(IntPtr env, string name)
        {
            Env = env;
            Name = name;
            Objectives.Add(new SelvatoObjective());
        }

        internal SelvatoColumn Col(int j)
        {
            return (SelvatoColumn)Cols[j];
        }

        internal SelvatoRow Row(int i)
        {
            return (SelvatoRow)Rows[i];
        }

        internal static object QKey(SelvatoColumn a, SelvatoColumn b)
        {
            return new DictionaryEntry(a, b);
        }

        internal static void Renumber(ArrayList list)
        {
            for (int k = 0; k < list.Count; k++) {
                if (list[k] is SelvatoColumn) ((SelvatoColumn)list[k]).Index = k;
                else ((SelvatoRow)list[k]).Index = k;
            }
        }

        internal bool IsMip()
        {
            return ProbType == SelvatoStubs.CPXPROB_MILP || ProbType == SelvatoStubs.CPXPROB_MIQP
                || ProbType == SelvatoStubs.CPXPROB_MIQCP || ProbType == SelvatoStubs.CPXPROB_FIXEDMILP
                || ProbType == SelvatoStubs.CPXPROB_FIXEDMIQP;
        }

        // The type a change of the model gives: a MIP with discrete parts,
        // a QP with a quadratic objective, a QCP with quadratic constraints.
        internal void Promote(bool mip, bool qp, bool qcp)
        {
            mip |= IsMip();
            qcp |= ProbType == SelvatoStubs.CPXPROB_QCP || ProbType == SelvatoStubs.CPXPROB_MIQCP;
            qp |= ProbType == SelvatoStubs.CPXPROB_QP || ProbType == SelvatoStubs.CPXPROB_MIQP
                || ProbType == SelvatoStubs.CPXPROB_FIXEDMIQP;
            int t = qcp ? (mip ? SelvatoStubs.CPXPROB_MIQCP : SelvatoStubs.CPXPROB_QCP)
                  : qp ? (mip ? SelvatoStubs.CPXPROB_MIQP : SelvatoStubs.CPXPROB_QP)
                  : (mip ? SelvatoStubs.CPXPROB_MILP : SelvatoStubs.CPXPROB_LP);
            if (t != ProbType && !(t == SelvatoStubs.CPXPROB_MILP && ProbType == SelvatoStubs.CPXPROB_FIXEDMILP)
                && !(t == SelvatoStubs.CPXPROB_MIQP && ProbType == SelvatoStubs.CPXPROB_FIXEDMIQP))
                ProbType = t;
        }

        // Deletes the marked columns from every part of the model.
        internal void DeleteCols(Hashtable deleted)
        {
            if (deleted.Count == 0)
                return;
            foreach (SelvatoRow r in Rows)
                foreach (object c in deleted.Keys)
                    r.Coefs.Remove(c);
            foreach (object key in new ArrayList(Quad.Keys)) {
                DictionaryEntry e = (DictionaryEntry)key;
                if (deleted.ContainsKey(e.Key) || deleted.ContainsKey(e.Value))
                    Quad.Remove(key);
            }
            foreach (SelvatoQConstr q in QConstrs) {
                q.Lin.Remove(deleted);
                for (int k = q.QVals.Count - 1; k >= 0; k--) {
                    if (deleted.ContainsKey(q.QRows[k]) || deleted.ContainsKey(q.QCols[k])) {
                        q.QRows.RemoveAt(k);
                        q.QCols.RemoveAt(k);
                        q.QVals.RemoveAt(k);
                    }
                }
            }
            foreach (SelvatoSos s in Soss)
                s.Members.Remove(deleted);
            foreach (SelvatoIndicator ic in Indicators)
                ic.Lin.Remove(deleted);
            foreach (SelvatoGConstr g in GConstrs)
                foreach (SelvatoLinear l in g.Exprs)
                    l.Remove(deleted);
            foreach (SelvatoObjective o in Objectives)
                foreach (object c in deleted.Keys)
                    o.Coefs.Remove(c);
            RemoveFromPools(deleted);
            for (int j = Cols.Count - 1; j >= 0; j--)
                if (deleted.ContainsKey(Cols[j]))
                    Cols.RemoveAt(j);
            Renumber(Cols);
        }
    }
}
