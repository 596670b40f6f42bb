using System;
using System.Collections;

using ILOG.Concert;

namespace ILOG.SELVATO
{
    /// <summary>
    /// Stores a set of modeling entities such as decision variables
    /// and constraints.
    /// </summary>
    [Serializable]
    public class SelvatoModeler : IModel, IAddable, ICopyable, IMPModeler, IModeler
    {
        /// <summary>
        /// The model that every IModel and IAddable call forwards to. SetModel can replace it or
        /// share it with another modeler.
        /// </summary>
        internal CpxModel _model;

        // -------------------------------------------------------------
        /// <summary>
        /// SelvatoModeler constructor.
        /// </summary>
        public SelvatoModeler()
        {
            // Every modeler starts with its own empty model.
            _model = new CpxModel();
        }

        /// <summary>
        /// Returns a string that describes the object.
        /// </summary>
        public override string ToString()
        {
            return _model.ToString();
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in 
        /// IModel.
        /// </summary>
        public virtual IModel GetModel()
        {
            return _model;
        }
        
        /// <summary>
        /// Provides the functionality of the corresponding method in 
        /// IModel.
        /// </summary>
        public virtual void SetModel(IModel model)
        {
            // The current model is uninstalled before the field is replaced, whatever the argument
            // is.
            _model.UninstallCon();
            // null gives this modeler a new, empty model.
            if (model == null) {
                _model = new CpxModel();
            } else if (model is SelvatoModeler) {
                // Another modeler's model is shared, not copied. Later changes made through either
                // modeler affect both.
                _model = ((SelvatoModeler) model)._model;
            } else {
                // Any other IModel must be a CpxModel. Otherwise the cast throws
                // InvalidCastException after the old model has already been uninstalled.
                _model = (CpxModel) model;
            }
        }

        /// <summary>
        /// Can be null; AddRange, Delete and the SOS builders pass or test it as it stands.
        /// </summary>
        internal SelvatoI GetSelvatoI()
        {
            return _model.GetSelvatoI();
        }
        
        internal void SetSelvatoI(SelvatoI cpx)
        {
            _model.SetSelvatoI(cpx);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModel.
        /// </summary>
        public virtual String GetName()
        {
            return _model.GetName();
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModel.
        /// </summary>
        public virtual void SetName(String str)
        {
            _model.SetName(str);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModel.
        /// </summary>
        public String Name
        {
            // Goes through the virtual GetName and SetName, so overrides apply to the property
            // too.
            get { return GetName(); }
            set { SetName(value); }
        }
        
        /// <summary>
        /// Provides the functionality of the corresponding method in IModel.
        /// </summary>
        public virtual IAddable Add(IAddable object_renamed)
        {
            return _model.Add(object_renamed);
        }
        
        /// <summary>
        /// Provides the functionality of the corresponding method in IModel.
        /// </summary>
        public virtual IAddable[] Add(IAddable[] objects)
        {
            return _model.Add(objects);
        }
        
        /// <summary>
        /// Provides the functionality of the corresponding method in IModel.
        /// </summary>
        public virtual IAddable[] Add(IAddable[] objects, int start, int num)
        {
            return _model.Add(objects, start, num);
        }
        
        /// <summary>
        /// Provides the functionality of the corresponding method in IModel.
        /// </summary>
        public virtual IAddable Remove(IAddable object_renamed)
        {
            return _model.Remove(object_renamed);
        }
        
        /// <summary>
        /// Provides the functionality of the corresponding method in IModel.
        /// </summary>
        public virtual IAddable[] Remove(IAddable[] objects)
        {
            return _model.Remove(objects);
        }
        
        /// <summary>
        /// Provides the functionality of the corresponding method in IModel.
        /// </summary>
        public virtual IAddable[] Remove(IAddable[] objects, int start, int num)
        {
            return _model.Remove(objects, start, num);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModel.
        /// </summary>
        public virtual IEnumerator GetEnumerator()
        {
            return _model.GetEnumerator();
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IMPModeler.
        /// </summary>
        public virtual INumVar NumVar(double lb, double ub, NumVarType type)
        {
            // Built without a column and without a name.
            return new CpxNumVar(null, lb, ub, type, null);
        }
        
        /// <summary>
        /// Provides the functionality of the corresponding method in IMPModeler.
        /// </summary>
        public virtual INumVar NumVar(double lb, double ub, NumVarType type, String name)
        {
            return new CpxNumVar(null, lb, ub, type, name);
        }
        
        /// <summary>
        /// Provides the functionality of the corresponding method in IMPModeler.
        /// </summary>
        public virtual INumVar[] NumVarArray(int n, double lb, double ub, NumVarType type)
        {
            // n 0 gives an empty array; a negative n throws OverflowException when the array is
            // created.
            INumVar[] result = new INumVar[n];
            for (int i = 0; i < n; ++i)
                result[i] = NumVar(lb, ub, type);
            return result;
        }
        
        /// <summary>
        /// Provides the functionality of the corresponding method in IMPModeler.
        /// </summary>
        public virtual INumVar[] NumVarArray(int n, double lb, double ub, NumVarType type, String[] name)
        {
            INumVar[] result = new INumVar[n];
            // name needs at least n entries.
            for (int i = 0; i < n; ++i)
                result[i] = NumVar(lb, ub, type, name[i]);
            return result;
        }
        
        /// <summary>
        /// Provides the functionality of the corresponding method in IMPModeler.
        /// </summary>
        public virtual INumVar[] NumVarArray(int n, double[] lb, double[] ub,
                                             NumVarType[] type)
        {
            INumVar[] result = new INumVar[n];
            // lb, ub and type each need at least n entries.
            for (int i = 0; i < n; ++i)
                result[i] = NumVar(lb[i], ub[i], type[i]);
            return result;
        }
        
        /// <summary>
        /// Provides the functionality of the corresponding method in IMPModeler.
        /// </summary>
        public virtual INumVar[] NumVarArray(int n, double[] lb, double[] ub,
                                             NumVarType[] type, String[] name)
        {
            INumVar[] result = new INumVar[n];
            for (int i = 0; i < n; ++i)
                result[i] = NumVar(lb[i], ub[i], type[i], name[i]);
            return result;
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual INumVar NumVar(double lb, double ub, String name)
        {
            return (CpxNumVar) NumVar(lb, ub, NumVarType.Float, name);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual INumVar NumVar(double lb, double ub)
        {
            // Float is the default type when none is given.
            return (CpxNumVar) NumVar(lb, ub, NumVarType.Float);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in
        /// IModeler.
        /// </summary>
        public virtual INumVar[] NumVarArray(int n, double lb, double ub)
        {
            INumVar[] result = new INumVar[n];
            for (int i = 0; i < n; ++i)
                result[i] = NumVar(lb, ub);
            return result;
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in
        /// IModeler.
        /// </summary>
        public virtual INumVar[] NumVarArray(int n, double[] lb, double[] ub)
        {
            INumVar[] result = new INumVar[n];
            for (int i = 0; i < n; ++i)
                result[i] = NumVar(lb[i], ub[i]);
            return result;
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in
        /// IModeler.
        /// </summary>
        public virtual INumVar[] NumVarArray(int n, double lb, double ub, String[] name)
        {
            INumVar[] result = new INumVar[n];
            for (int i = 0; i < n; ++i)
                result[i] = NumVar(lb, ub, name[i]);
            return result;
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in
        /// IModeler.
        /// </summary>
        public virtual INumVar[] NumVarArray(int n, double[] lb, double[] ub, String[] name)
        {
            INumVar[] result = new INumVar[n];
            for (int i = 0; i < n; ++i)
                result[i] = NumVar(lb[i], ub[i], name[i]);
            return result;
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IIntVar IntVar(int lb, int ub, String name)
        {
            // Int32 extremes map to infinite bounds. Any lb at or below -Int32.MaxValue, including
            // Int32.MinValue, becomes Double.MinValue, and ub at Int32.MaxValue becomes
            // Double.MaxValue. Other values convert exactly: 0 and 10 stay 0.0 and 10.0.
            double LB = lb <= -System.Int32.MaxValue ? System.Double.MinValue : lb;
            double UB = ub >= System.Int32.MaxValue ? System.Double.MaxValue : ub;
            return (CpxNumVar) NumVar(LB, UB, NumVarType.Int, name);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IIntVar IntVar(int lb, int ub)
        {
            // Same mapping of Int32 extremes to infinite bounds as the named overload.
            double LB = lb <= -System.Int32.MaxValue ? System.Double.MinValue : lb;
            double UB = ub >= System.Int32.MaxValue ? System.Double.MaxValue : ub;
            return (CpxNumVar) NumVar(LB, UB, NumVarType.Int);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IIntVar[] IntVarArray(int n, int lb, int ub)
        {
            IIntVar[] result = new IIntVar[n];
            // The bounds are mapped once and shared by all n variables.
            double LB = lb <= -System.Int32.MaxValue ? System.Double.MinValue : lb;
            double UB = ub >= System.Int32.MaxValue ? System.Double.MaxValue : ub;
            for (int i = 0; i < n; ++i)
                result[i] = (IIntVar) NumVar(LB, UB, NumVarType.Int);
            return result;
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IIntVar[] IntVarArray(int n, int[] lb, int[] ub)
        {
            IIntVar[] result = new IIntVar[n];
            // Per-element bounds go through IntVar, so each element gets the infinite-bound
            // mapping. lb and ub need n entries each.
            for (int i = 0; i < n; ++i)
                result[i] = IntVar(lb[i], ub[i]);
            return result;
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IIntVar[] IntVarArray(int n, int lb, int ub, String[] name)
        {
            // Mapped once; name needs at least n entries.
            double LB = lb <= -System.Int32.MaxValue ? System.Double.MinValue : lb;
            double UB = ub >= System.Int32.MaxValue ? System.Double.MaxValue : ub;
            IIntVar[] result = new IIntVar[n];
            for (int i = 0; i < n; ++i)
                result[i] = (IIntVar) NumVar(LB, UB, NumVarType.Int, name[i]);
            return result;
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IIntVar[] IntVarArray(int n, int[] lb, int[] ub, String[] name)
        {
            IIntVar[] result = new IIntVar[n];
            for (int i = 0; i < n; ++i)
                result[i] = IntVar(lb[i], ub[i], name[i]);
            return result;
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IIntVar BoolVar(String name)
        {
            // Booleans are bounded 0 to 1.
            return (CpxNumVar) NumVar(0.0, 1.0, NumVarType.Bool, name);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IIntVar BoolVar()
        {
            return (CpxNumVar) NumVar(0.0, 1.0, NumVarType.Bool);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IIntVar[] BoolVarArray(int n)
        {
            IIntVar[] result = new IIntVar[n];
            for (int i = 0; i < n; ++i)
                result[i] = BoolVar();
            return result;
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IIntVar[] BoolVarArray(int n, String[] name)
        {
            IIntVar[] result = new IIntVar[n];
            for (int i = 0; i < n; ++i)
                result[i] = BoolVar(name[i]);
            return result;
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IObjective Minimize(INumExpr expr, String name)
        {
            return Objective(ObjectiveSense.Minimize, expr, name);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IObjective Minimize(SelvatoMultiCriterionExpr expr, String name)
        {
            // The multi-criterion expression must be a CpxMultiCriterionExpr, or the cast throws
            // InvalidCastException.
            return new CpxMultiObjective(ObjectiveSense.Minimize,
                                         (CpxMultiCriterionExpr) expr, name);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IObjective Minimize(SelvatoMultiCriterionExpr expr)
        {
            return Minimize(expr, null);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IObjective Maximize(INumExpr expr, String name)
        {
            return Objective(ObjectiveSense.Maximize, expr, name);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IObjective Maximize(SelvatoMultiCriterionExpr expr, String name)
        {
            return new CpxMultiObjective(ObjectiveSense.Maximize,
                                         (CpxMultiCriterionExpr) expr, name);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IObjective Maximize(SelvatoMultiCriterionExpr expr)
        {
            return Maximize(expr, null);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IObjective Objective(ObjectiveSense sense, INumExpr expr, String name)
        {
            // A null expression passes the cast, which is how the no-expression overloads build
            // empty objectives.
            return new CpxObjective(sense, (CpxNumExpr) expr, name);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IObjective Minimize(INumExpr expr)
        {
            return Minimize(expr, null);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IObjective Maximize(INumExpr expr)
        {
            return Maximize(expr, null);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IObjective Objective(ObjectiveSense sense, INumExpr expr)
        {
            return Objective(sense, expr, null);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IObjective AddObjective(ObjectiveSense sense, INumExpr expr,
                                               String name)
        {
            // The objective is handed to the virtual Add, so a subclass that overrides Add also
            // sees objectives.
            IObjective result = Objective(sense, expr, name);
            Add(result);
            return result;
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IObjective AddMinimize(INumExpr expr)
        {
            return AddObjective(ObjectiveSense.Minimize, expr, null);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IObjective AddMaximize(INumExpr expr)
        {
            return AddObjective(ObjectiveSense.Maximize, expr, null);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IObjective AddObjective(ObjectiveSense sense, INumExpr expr)
        {
            return AddObjective(sense, expr, null);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual ILinearNumExpr LinearNumExpr()
        {
            return new CpxLinearNumExpr(null, null, 0, 0, 0.0);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual ILinearNumExpr LinearNumExpr(double val)
        {
            // Starts with no terms and only the constant val.
            return new CpxLinearNumExpr(null, null, 0, 0, val);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual ILinearNumExpr ScalProd(double[] vals, INumVar[] vars)
        {
            // vars.Length fixes the count, so vals needs at least that many entries.
            return ScalProd(vals, vars, 0, vars.Length);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual ILinearNumExpr ScalProd(INumVar[] vars, double[] vals)
        {
            return ScalProd(vals, vars, 0, vars.Length);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual ILinearNumExpr ScalProd(double[] vals, INumVar[] vars,
                                               int start, int num)
        {
            // Terms go into a fresh empty linear expression with constant 0.
            CpxLinearNumExpr expr = new CpxLinearNumExpr(null, null, 0, 0, 0.0);
            expr.AddTerms(vals, vars, start, num);
            return expr;
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual ILinearNumExpr ScalProd(INumVar[] vars, double[] vals,
                                               int start, int num)
        {
            return ScalProd(vals, vars, start, num);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual ILinearNumExpr ScalProd(int[] vals, INumVar[] vars)
        {
            return ScalProd(vals, vars, 0, vars.Length);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual ILinearNumExpr ScalProd(INumVar[] vars, int[] vals)
        {
            return ScalProd(vals, vars, 0, vars.Length);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual ILinearIntExpr LinearIntExpr(int val)
        {
            return new CpxLinearIntExpr(null, null, 0, 0, val);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual ILinearIntExpr ScalProd(int[] vals, IIntVar[] vars)
        {
            return ScalProd(vals, vars, 0, vars.Length);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual ILinearIntExpr ScalProd(IIntVar[] vars, int[] vals)
        {
            return ScalProd(vals, vars, 0, vars.Length);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual ILinearIntExpr ScalProd(int[] vals, IIntVar[] vars,
                                               int start, int num)
        {
            // Terms go into a fresh integer linear expression with constant 0.
            CpxLinearIntExpr expr = new CpxLinearIntExpr(null, null, 0, 0, 0.0);
            expr.AddTerms(vals, vars, start, num);
            return expr;
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual ILinearIntExpr ScalProd(IIntVar[] vars, int[] vals,
                                               int start, int num)
        {
            return ScalProd(vals, vars, start, num);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IIntExpr ScalProd(IIntVar[] vars1, IIntVar[] vars2)
        {
            // vars1.Length fixes the count, so vars2 must be at least as long.
            return ScalProd(vars1, vars2, 0, vars1.Length);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IIntExpr ScalProd(IIntVar[] vars1, IIntVar[] vars2,
                                         int start, int num)
        {
            // No pairs gives the zero expression, and start is not read.
            if (num <= 0)
                return IntExpr();
            // The first product seeds the result, so the sum has no leading zero term.
            IIntExpr result = Prod(vars1[start], vars2[start]);
            // Covers pairs start to start + num - 1; both arrays must reach that far.
            for (int i = start + 1; i < start + num; ++i)
                result = Sum(result, Prod(vars1[i], vars2[i]));
            return result;
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual INumExpr Negative(INumExpr e)
        {
            return new CpxNegative((CpxNumExpr) e);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual INumExpr Sum(INumExpr e, double v)
        {
            // The number becomes a constant, so both operands go through StaticSum.
            return Sum(e, Constant(v));
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual INumExpr Sum(INumExpr e1, INumExpr e2)
        {
            // The casts throw InvalidCastException for expressions that are not CpxNumExpr.
            return StaticSum((CpxNumExpr) e1, (CpxNumExpr) e2);
        }

        /// <summary>
        /// Builds e1 + e2 as a new expression. Add is only ever called on a new list or a clone, so
        /// this method leaves e1 and e2 unchanged.
        /// </summary>
        internal static CpxNumExpr StaticSum(CpxNumExpr e1, CpxNumExpr e2)
        {
            // A linear part and a quadratic part combine into one CpxQLNumExpr. The linear part is
            // always passed first, whichever side it came from.
            if (e1 is CpxLinearExpr && e2 is CpxQExpr)
                {
                    return new CpxQLNumExpr((CpxLinearExpr) e1, (CpxQExpr) e2);
                }
            else if (e2 is CpxLinearExpr && e1 is CpxQExpr)
                {
                    return new CpxQLNumExpr((CpxLinearExpr) e2, (CpxQExpr) e1);
                }
            else
                {
                    // Every other pairing becomes a CpxLinkedExpr list of terms.
                    CpxLinkedExpr result = null;
                    // e1 is not a list: the new list wraps e1 and appends e2, even when e2 is
                    // itself a list.
                    if (!(e1 is CpxLinkedExpr))
                        {
                            result = new CpxLinkedExpr(e1);
                            result.Add(e2);
                        }
                    else if (!(e2 is CpxLinkedExpr))
                        {
                            // e1 is a list but e2 is not: the new list starts with e2, so the
                            // terms come out as e2 then e1.
                            result = new CpxLinkedExpr(e2);
                            result.Add(e1);
                        }
                    else
                        {
                            // Both are lists: both are cloned, so the list the result is built on
                            // is neither e1 nor e2.
                            result = ((CpxLinkedExpr) e1).MakeClone();
                            result.Add(((CpxLinkedExpr) e2).MakeClone());
                        }
                    return result;
                }
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual INumExpr Sum(double v, INumExpr e1)
        {
            return Sum(Constant(v), e1);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual INumExpr Sum(INumExpr expr1, INumExpr expr2, INumExpr expr3)
        {
            // The three-to-eight operand overloads pack their operands into an array and share the
            // array path. They therefore get the same list building as a longer sum.
            INumExpr[] expr = new INumExpr[3];

            expr[0] = expr1;
            expr[1] = expr2;
            expr[2] = expr3;
            return Sum(expr, 0, 3);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual INumExpr Sum(INumExpr expr1, INumExpr expr2, INumExpr expr3,
                            INumExpr expr4)
        {
            INumExpr[] expr = new INumExpr[4];

            expr[0] = expr1;
            expr[1] = expr2;
            expr[2] = expr3;
            expr[3] = expr4;
            return Sum(expr, 0, 4);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual INumExpr Sum(INumExpr expr1, INumExpr expr2, INumExpr expr3,
                            INumExpr expr4, INumExpr expr5)
        {
            INumExpr[] expr = new INumExpr[5];

            expr[0] = expr1;
            expr[1] = expr2;
            expr[2] = expr3;
            expr[3] = expr4;
            expr[4] = expr5;
            return Sum(expr, 0, 5);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual INumExpr Sum(INumExpr expr1, INumExpr expr2, INumExpr expr3,
                            INumExpr expr4, INumExpr expr5, INumExpr expr6)
        {
            INumExpr[] expr = new INumExpr[6];

            expr[0] = expr1;
            expr[1] = expr2;
            expr[2] = expr3;
            expr[3] = expr4;
            expr[4] = expr5;
            expr[5] = expr6;
            return Sum(expr, 0, 6);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual INumExpr Sum(INumExpr expr1, INumExpr expr2, INumExpr expr3,
                            INumExpr expr4, INumExpr expr5, INumExpr expr6,
                            INumExpr expr7)
        {
            INumExpr[] expr = new INumExpr[7];

            expr[0] = expr1;
            expr[1] = expr2;
            expr[2] = expr3;
            expr[3] = expr4;
            expr[4] = expr5;
            expr[5] = expr6;
            expr[6] = expr7;
            return Sum(expr, 0, 7);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual INumExpr Sum(INumExpr expr1, INumExpr expr2, INumExpr expr3,
                            INumExpr expr4, INumExpr expr5, INumExpr expr6,
                            INumExpr expr7, INumExpr expr8)
        {
            INumExpr[] expr = new INumExpr[8];

            expr[0] = expr1;
            expr[1] = expr2;
            expr[2] = expr3;
            expr[3] = expr4;
            expr[4] = expr5;
            expr[5] = expr6;
            expr[6] = expr7;
            expr[7] = expr8;
            return Sum(expr, 0, 8);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IIntExpr Diff(IIntExpr e, int v)
        {
            // -v is computed in int arithmetic. In an unchecked context, Int32.MinValue negates to
            // itself.
            return Sum(e, -v);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual INumExpr Diff(INumExpr e, double v)
        {
            // e - v becomes e + (-v).
            return Sum(e, -v);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual INumExpr Diff(INumExpr e1, INumExpr e2)
        {
            // Subtraction is addition of the negated second operand: e1 - e2 becomes e1 + (-e2).
            return Sum(e1, Negative(e2));
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual INumExpr Diff(double v, INumExpr e1)
        {
            // v - e becomes Constant(v) + (-e).
            return Diff(Constant(v), e1);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public IAnd And()
        {
            // An empty conjunction. The null array is never read because num is 0.
            return And((IConstraint []) null, 0, 0, null);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public IAnd And(IConstraint[] cons)
        {
            return And(cons, 0, cons.Length, null);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public IAnd And(IConstraint[] cons, String name)
        {
            return And(cons, 0, cons.Length, name);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public IAnd And(IConstraint[] cons, int start, int num)
        {
            return And(cons, start, num, null);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public IAnd And(IConstraint[] cons, int start, int num,
                                String name)
        {
            CpxAnd result;

            // Adds cons[start] to cons[start + num - 1] in order. With num 0 the array is never
            // read, which lets the empty overload pass null.
            result = new CpxAnd(null, name);
            for (int i = 0; i < num; i++) {
                result.Add(cons[i + start]);
            }
            return result;
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public IAnd And(IConstraint con1, IConstraint con2)
        {
            IConstraint[] a;

            // The two constraints become a two-element array, taking the array path with no name.
            a = new IConstraint[] { con1, con2 };
            return And(a, null);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public IAnd And(IConstraint con1, IConstraint con2, String name)
        {
            IConstraint[] a;

            a = new IConstraint[] { con1, con2 };
            return And(a, name);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public IOr Or()
        {
            // An empty disjunction; as with And, num 0 keeps the null array unread.
            return Or((IConstraint []) null, 0, 0, (String) null);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public IOr Or(IConstraint[] cons)
        {
            return Or(cons, 0, cons.Length, null);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public IOr Or(IConstraint[] cons, String name)
        {
            return Or(cons, 0, cons.Length, name);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public IOr Or(IConstraint[] cons, int start, int num)
        {
            return Or(cons, start, num, null);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public IOr Or(IConstraint[] cons, int start, int num,
                              String name)
        {
            CpxOr result;

            // Adds cons[start] to cons[start + num - 1] in order.
            result = new CpxOr(null, name);
            for (int i = 0; i < num; i++) {
                result.Add(cons[i + start]);
            }
            return result;
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public IOr Or(IConstraint con1, IConstraint con2)
        {
            IConstraint[] a;
            
            a = new IConstraint[] {con1, con2};
            return Or(a, null);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public IOr Or(IConstraint con1, IConstraint con2, String name)
        {
            IConstraint[] a;
            
            a = new IConstraint[] {con1, con2};
            return Or(a, name);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public IConstraint IfThen(IConstraint con1, IConstraint con2)
        {
            return IfThen(con1, con2, (String) null);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public IConstraint IfThen(IConstraint con1, IConstraint con2, String name)
        {
            return new CpxIfThen(null, con1, con2, name);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public IConstraint Not(IConstraint con1)
        {
            return Not(con1, (String) null);
        }
        
        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public IConstraint Not(IConstraint con1, String name)
        {
            return new CpxNot(null, con1, name);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual INumExpr Prod(double v, INumVar var1, INumVar var2)
        {
            // A coefficient times two variables becomes one quadratic term. The other two
            // orderings move v to the front.
            return new CpxQTerm(v, (CpxNumVar) var1, (CpxNumVar) var2);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual INumExpr Prod(INumVar var1, double v, INumVar var2)
        {
            return Prod(v, var1, var2);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual INumExpr Prod(INumVar var1, INumVar var2, double v)
        {
            return Prod(v, var1, var2);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual INumExpr Prod(INumExpr e, double v)
        {
            // The number becomes a constant, so this is the general product.
            return Prod(e, Constant(v));
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual INumExpr Prod(INumExpr e1, INumExpr e2)
        {
            // Both factors must be CpxNumExpr, or the casts throw InvalidCastException.
            return new CpxMult((CpxNumExpr) e1, (CpxNumExpr) e2);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual INumExpr Prod(double v, INumExpr e1)
        {
            return Prod(Constant(v), e1);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual INumExpr Square(INumExpr e)
        {
            // The same object is used as both factors.
            return Prod(e, e);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual INumExpr Constant(double x)
        {
            return new CpxConstExpr(x);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual INumExpr NumExpr()
        {
            // The zero expression is the constant 0.
            return new CpxConstExpr(0.0);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IIntExpr Negative(IIntExpr e)
        {
            // Integer overloads reuse the numeric path and cast the result back to IIntExpr.
            return (IIntExpr) Negative((INumExpr) e);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IIntExpr Sum(IIntExpr e, int v)
        {
            return (IIntExpr) Sum((INumExpr) e, (double) v);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IIntExpr Sum(int v, IIntExpr e1)
        {
            return (IIntExpr) Sum((double) v, (INumExpr) e1);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IIntExpr Sum(IIntExpr expr1, IIntExpr expr2)
        {
            return (IIntExpr) Sum((INumExpr) expr1, (INumExpr) expr2);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IIntExpr Sum(IIntExpr expr1, IIntExpr expr2, IIntExpr expr3)
        {
            // Integer sums reuse the numeric overloads and cast the result back to IIntExpr.
            return (IIntExpr) Sum((INumExpr) expr1, (INumExpr) expr2, (INumExpr) expr3);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IIntExpr Sum(IIntExpr expr1, IIntExpr expr2, IIntExpr expr3,
                             IIntExpr expr4)
        {
            return (IIntExpr) Sum((INumExpr) expr1, (INumExpr) expr2, (INumExpr) expr3,
                             (INumExpr) expr4);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IIntExpr Sum(IIntExpr expr1, IIntExpr expr2, IIntExpr expr3,
                             IIntExpr expr4, IIntExpr expr5)
        {
            return (IIntExpr) Sum((INumExpr) expr1, (INumExpr) expr2, (INumExpr) expr3,
                                  (INumExpr) expr4, (INumExpr) expr5);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IIntExpr Sum(IIntExpr expr1, IIntExpr expr2, IIntExpr expr3,
                             IIntExpr expr4, IIntExpr expr5, IIntExpr expr6)
        {
            return (IIntExpr) Sum((INumExpr) expr1, (INumExpr) expr2, (INumExpr) expr3,
                                  (INumExpr) expr4, (INumExpr) expr5, (INumExpr) expr6);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IIntExpr Sum(IIntExpr expr1, IIntExpr expr2, IIntExpr expr3,
                             IIntExpr expr4, IIntExpr expr5, IIntExpr expr6,
                             IIntExpr expr7)
        {
            return (IIntExpr) Sum((INumExpr) expr1, (INumExpr) expr2, (INumExpr) expr3,
                                  (INumExpr) expr4, (INumExpr) expr5, (INumExpr) expr6,
                                  (INumExpr) expr7);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IIntExpr Sum(IIntExpr expr1, IIntExpr expr2, IIntExpr expr3,
                             IIntExpr expr4, IIntExpr expr5, IIntExpr expr6,
                             IIntExpr expr7, IIntExpr expr8)
        {
            return (IIntExpr) Sum((INumExpr) expr1, (INumExpr) expr2, (INumExpr) expr3,
                                  (INumExpr) expr4, (INumExpr) expr5, (INumExpr) expr6,
                                  (INumExpr) expr7, (INumExpr) expr8);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IIntExpr Diff(IIntExpr e1, IIntExpr e2)
        {
            return (IIntExpr) Diff((INumExpr) e1, (INumExpr) e2);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IIntExpr Diff(int v, IIntExpr e1)
        {
            return (IIntExpr) Diff((double) v, (INumExpr) e1);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IIntExpr Prod(IIntExpr e, int v)
        {
            return (IIntExpr) Prod((INumExpr) e, (double) v);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IIntExpr Prod(IIntExpr e1, IIntExpr e2)
        {
            return (IIntExpr) Prod((INumExpr) e1, (INumExpr) e2);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IIntExpr Prod(int v, IIntExpr e1)
        {
            return (IIntExpr) Prod((double) v, (INumExpr) e1);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IIntExpr Square(IIntExpr e)
        {
            return (IIntExpr) Square((INumExpr) e);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IIntExpr Constant(int x)
        {
            return (IIntExpr) Constant((double) x);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IIntExpr IntExpr()
        {
            // Integer zero is the numeric constant 0 cast to IIntExpr.
            return (IIntExpr) Constant(0.0);
        }
        
        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual INumVar NumVar(Column column, double lb, double ub,
                                      NumVarType type)
        {
            // The column may be null, as the overloads without a column pass.
            return new CpxNumVar(column, lb, ub, type, null);
        }
        
        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual INumVar NumVar(Column column, double lb, double ub,
                                      NumVarType type, String name)
        {
            return new CpxNumVar(column, lb, ub, type, name);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual INumVar[] NumVarArray(ColumnArray cols, double lb, double ub,
                                             NumVarType type)
        {
            // The variables are created first and then installed through cols. cols.GetSize() sets
            // their count, so any per-element arrays need that many entries.
            INumVar [] result = NumVarArray(cols.GetSize(), lb, ub, type);
            cols.Install(result);
            return result;
        }
        
        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual INumVar[] NumVarArray(ColumnArray cols, double lb, double ub,
                                             NumVarType type, String[] name)
        {
            INumVar [] result = NumVarArray(cols.GetSize(), lb, ub, type, name);
            cols.Install(result);
            return result;
        }
        
        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual INumVar[] NumVarArray(ColumnArray cols, double[] lb, double[] ub,
                                             NumVarType[] type)
        {
            INumVar [] result = NumVarArray(cols.GetSize(), lb, ub, type);
            cols.Install(result);
            return result;
        }
        
        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual INumVar[] NumVarArray(ColumnArray cols, double[] lb, double[] ub,
                                             NumVarType[] type, String[] name)
        {
            INumVar [] result = NumVarArray(cols.GetSize(), lb, ub, type, name);
            cols.Install(result);
            return result;
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual INumVar NumVar(Column column, double lb, double ub, String name)
        {
            return (CpxNumVar) NumVar(column, lb, ub, NumVarType.Float, name);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual INumVar NumVar(Column column, double lb, double ub)
        {
            return (CpxNumVar) NumVar(column, lb, ub, NumVarType.Float);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in
        /// IModeler.
        /// </summary>
        public virtual INumVar[] NumVarArray(ColumnArray cols, double lb, double ub)
        {
            INumVar [] result = NumVarArray(cols.GetSize(), lb, ub);
            cols.Install(result);
            return result;
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in
        /// IModeler.
        /// </summary>
        public virtual INumVar[] NumVarArray(ColumnArray cols, double[] lb,
                                             double[] ub)
        {
            INumVar [] result = NumVarArray(cols.GetSize(), lb, ub);
            cols.Install(result);
            return result;
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in
        /// IModeler.
        /// </summary>
        public virtual INumVar[] NumVarArray(ColumnArray cols, double lb, double ub,
                                             String[] name)
        {
            INumVar [] result = NumVarArray(cols.GetSize(), lb, ub, name);
            cols.Install(result);
            return result;
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in
        /// IModeler.
        /// </summary>
        public virtual INumVar[] NumVarArray(ColumnArray cols, double[] lb,
                                             double[] ub, String[] name)
        {
            INumVar [] result = NumVarArray(cols.GetSize(), lb, ub, name);
            cols.Install(result);
            return result;
        }
    
        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IIntVar IntVar(Column column, int lb, int ub)
        {
            // Same Int32 extreme mapping for a variable built from a column.
            double LB = lb <= -System.Int32.MaxValue ? System.Double.MinValue : lb;
            double UB = ub >= System.Int32.MaxValue ? System.Double.MaxValue : ub;
            return (CpxNumVar) NumVar(column, LB, UB, NumVarType.Int);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IIntVar IntVar(Column column, int lb, int ub, String name)
        {
            double LB = lb <= -System.Int32.MaxValue ? System.Double.MinValue : lb;
            double UB = ub >= System.Int32.MaxValue ? System.Double.MaxValue : ub;
            return (CpxNumVar) NumVar(column, LB, UB, NumVarType.Int, name);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IIntVar[] IntVarArray(ColumnArray cols, int lb, int ub,
                                             String[] name)
        {
            IIntVar [] result = IntVarArray(cols.GetSize(), lb, ub, name);
            cols.Install(result);
            return result;
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IIntVar[] IntVarArray(ColumnArray cols, int[] lb, int[] ub,
                                             String[] name)
        {
            IIntVar [] result = IntVarArray(cols.GetSize(), lb, ub, name);
            cols.Install(result);
            return result;
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IIntVar[] IntVarArray(ColumnArray cols, int lb, int ub)
        {
            IIntVar [] result = IntVarArray(cols.GetSize(), lb, ub);
            cols.Install(result);
            return result;
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IIntVar[] IntVarArray(ColumnArray cols, int[] lb, int[] ub)
        {
            IIntVar [] result = IntVarArray(cols.GetSize(), lb, ub);
            cols.Install(result);
            return result;
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IIntVar BoolVar(Column column, String name)
        {
            return (CpxNumVar) NumVar(column, 0.0, 1.0, NumVarType.Bool, name);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IIntVar BoolVar(Column column)
        {
            return (CpxNumVar) NumVar(column, 0.0, 1.0, NumVarType.Bool);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IIntVar[] BoolVarArray(ColumnArray cols)
        {
            // cols.GetSize() sets how many Boolean variables are created before they are
            // installed.
            IIntVar [] result = BoolVarArray(cols.GetSize());
            cols.Install(result);
            return result;
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IIntVar[] BoolVarArray(ColumnArray cols, String[] name)
        {
            IIntVar [] result = BoolVarArray(cols.GetSize(), name);
            cols.Install(result);
            return result;
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual INumExpr PiecewiseLinear(INumExpr expr, double []points,
                                                double []slopes, double a, double fa)
        {
            // Uses the whole points array with both start offsets 0.
            return PiecewiseLinear(expr, points, 0, points.Length, slopes, 0,
                                   a, fa);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual INumExpr PiecewiseLinear(INumExpr expr, 
                                                double []points,
                                                int startPoints,
                                                int num,
                                                double []slopes,
                                                int startSlopes,
                                                double a,
                                                double fa)
        {
            // Slope form: slopes are read from startSlopes, and a with fa gives one known point of
            // the curve. The breakpoint overload passes num + 1 slopes in this position.
            return new CpxPWLVar((CpxNumExpr) expr, points, startPoints, num,
                                 slopes, startSlopes, a, fa, null);
        }

        /// <summary>
        /// Converts a breakpoint description into the slope form CpxPWLVar takes. The input is a
        /// list of points with the function value at each, plus the slope before the first point
        /// and the slope after the last. The output is one slope per segment and an anchor point a
        /// with its value fa. Example: points {0, 2, 2, 5}, values {1, 3, 4, 10}, first slope 0.5
        /// and last slope 1 give slope {0.5, 1, 1, 2, 1}, a = 1 and fa = 2.
        /// </summary>
        internal sealed class PWLBreaks2Slopes
        {
            /// <summary>
            /// The anchor point and the function value there. Together with the slopes they pin the
            /// curve to one known position.
            /// </summary>
            internal double a, fa;
            /// <summary>
            /// Holds num + 1 entries: firstSlope, then one entry for each gap between neighbouring
            /// points, then lastSlope.
            /// </summary>
            internal double []slope;

            /// <summary>
            /// startSlopes indexes values, not slopes. Values are read in step with points from
            /// their own offset.
            /// </summary>
            public PWLBreaks2Slopes(double firstSlope,
                                    double []points,
                                    int startPoints,
                                    int num,
                                    double []values, 
                                    int startSlopes,
                                    double lastSlope)
            {
                int i;

                // A single point is its own anchor, so no midpoint has to be chosen.
                if (num == 1) {
                    a = points[startPoints];
                    fa = values[startSlopes];
                }
                else {
                    // Double.MaxValue means no anchor has been picked yet. The first segment
                    // midpoint with a finite magnitude always passes the test below. With num 0
                    // nothing replaces it, and fa stays 0.
                    a = System.Double.MaxValue;
                    fa = 0.0;
                }
                // One more slot than there are points, because there is one slope before the first
                // point and one after the last.
                slope = new double[num + 1];
                slope[0] = firstSlope;
                // i names the right-hand point of each pair, so slope[i] belongs to the gap
                // between points i - 1 and i.
                for (i = 1; i < num; i++) {
                    // Equal neighbouring points mark a jump rather than a segment, and the exact
                    // comparison decides which case applies. For distinct points the slope is rise
                    // over run: values 1 and 3 at points 0 and 2 give (3 - 1) / (2 - 0) = 1.
                    if (points[startPoints + i] != points[startPoints + i - 1]) {

                        // Compute potential a.
                        double p = 0.5 * (points[startPoints + i - 1] + points[startPoints + i]);
                        // Same as |p| < a. A midpoint is taken only when its magnitude is below
                        // the current a. With points {0, 2, 2, 5}, the midpoint 1 is taken, the
                        // equal pair is skipped, and the midpoint 3.5 is rejected because 3.5 is
                        // not below 1.
                        if (p < a && -p < a) {
                            a = p;
                            // On a straight segment, the value at the midpoint is the average of
                            // the two end values, so (a, fa) lies on the curve. Values 1 and 3 at
                            // points 0 and 2 give fa = 2 at a = 1.
                            fa = 0.5 * (values[startSlopes + i - 1] + values[startSlopes + i]);
                        }

                        // Compute slope.
                        slope[i] = (values[startSlopes + i] - values[startSlopes + i - 1])
                            / (points[startPoints + i] - points[startPoints + i - 1]);
                    }
                    else {
                        // For equal points the entry holds the height of the jump itself, not a
                        // slope; dividing would be by a zero width. Values 3 and 4 at the double
                        // point 2 give 1.
                        slope[i] = values[startSlopes + i] - values[startSlopes + i - 1];
                    }
                }
                // The last entry is the slope to the right of the last point.
                slope[num] = lastSlope;
                // Reached only when num > 1 and every neighbouring pair is equal, so no segment
                // midpoint exists. The anchor is then placed one unit left of the first point, on
                // the first slope. Points {3, 3}, values {5, 7} and first slope 2 give a = 2 and
                // fa = 3.
                if (num > 1 && a == System.Double.MaxValue) {
                    // Only steps: a on the first slope, left of the first point.
                    a = points[startPoints] - 1.0;
                    // One unit back along firstSlope from the first value.
                    fa = values[startSlopes] - firstSlope;
                }
            }
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual INumExpr PiecewiseLinear(INumExpr expr, double firstSlope,
                                         double []points, double []values, double lastSlope)
        {
            // Values run in step with points from index 0, so values needs at least points.Length
            // entries.
            return PiecewiseLinear(expr, firstSlope, points, 0, points.Length,
                                   values, 0, lastSlope);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual INumExpr PiecewiseLinear(INumExpr expr, double firstSlope,
                                                double []points,
                                                int startPoints,
                                                int num,
                                                double []values, 
                                                int startSlopes,
                                                double lastSlope)
        {
            // The breakpoint form is turned into slope form first. br.slope is a fresh array, so
            // its start index is 0, while points keep startPoints.
            PWLBreaks2Slopes br =
                new PWLBreaks2Slopes(firstSlope, points, startPoints, num, values, startSlopes, lastSlope);

            return new CpxPWLVar((CpxNumExpr) expr, points, startPoints, num,
                                 br.slope, 0, br.a, br.fa, null);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual INumExpr Abs(INumExpr expr)
        {
            return new CpxAbsExpr(expr, null);
        }
        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IIntExpr Abs(IIntExpr expr)
        {
            return new CpxAbsExpr(expr, null);
        }
        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual INumExpr Max(INumExpr expr1, INumExpr expr2)
        {
            // Double.MinValue as the constant term leaves the maximum of the expressions
            // unchanged.
            return new CpxMaxExpr(
                            new INumExpr[] {expr1, expr2}
                            , System.Double.MinValue, null);
        }
        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual INumExpr Max(INumExpr expr1, double expr2)
        {
            // The number goes in as the constant term, not as an expression.
            return new CpxMaxExpr(
                            new INumExpr[] {expr1}
                            , expr2, null);
        }
        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual INumExpr Max(double expr2, INumExpr expr1)
        {
            // Arguments are swapped to reuse the other overload; a maximum does not depend on
            // order.
            return Max(expr1, expr2);
        }
        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual INumExpr Max(INumExpr[] exprs)
        {
            return new CpxMaxExpr(exprs, System.Double.MinValue, null);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IIntExpr Max(IIntExpr expr1, IIntExpr expr2)
        {
            return new CpxMaxExpr(
                            new INumExpr[] {expr1, expr2}
                            , System.Double.MinValue, null);
        }
        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IIntExpr Max(IIntExpr expr1, int expr2)
        {
            return new CpxMaxExpr(
                new INumExpr[] {expr1}
                ,(double) expr2, null);
        }
        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IIntExpr Max(int expr1, IIntExpr expr2)
        {
            return Max(expr2, expr1);
        }
        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IIntExpr Max(IIntExpr[] exprs)
        {
            // Array covariance, no copy of exprs.
            INumExpr[] tmp = exprs;
            return new CpxMaxExpr(tmp, System.Double.MinValue, null);
        }
        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual INumExpr Min(INumExpr expr1, INumExpr expr2)
        {
            // Double.MaxValue as the constant term leaves the minimum of the expressions
            // unchanged.
            return new CpxMinExpr(
                                new INumExpr[] {expr1, expr2}
                                , System.Double.MaxValue, null);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual INumExpr Min(INumExpr expr1, double expr2)
        {
            // The number goes in as the constant term.
            return new CpxMinExpr(
                            new INumExpr[] {expr1}
                            ,expr2, null);
        }
        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual INumExpr Min(double expr2, INumExpr expr1)
        {
            return Min(expr1, expr2);
        }
        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual INumExpr Min(INumExpr[] exprs)
        {
            return new CpxMinExpr(exprs, System.Double.MaxValue, null);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IIntExpr Min(IIntExpr expr1, IIntExpr expr2)
        {
            return new CpxMinExpr(new INumExpr[] {expr1, expr2}, System.Double.MaxValue, null);
        }
        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IIntExpr Min(IIntExpr expr1, int expr2)
        {
            return new CpxMinExpr(
                                new INumExpr[] {expr1}
                                ,expr2, null);
        }
        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IIntExpr Min(int expr1, IIntExpr expr2)
        {
            return Min(expr2, expr1);
        }
        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IIntExpr Min(IIntExpr[] exprs)
        {
            // Array covariance, no copy of exprs.
            INumExpr[] tmp = exprs;
            return new CpxMinExpr(tmp, System.Double.MaxValue, null);
        }
        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual void AddToExpr(IObjective obj, INumExpr expr)
        {
            CpxAbstractObjective impl = (CpxAbstractObjective) obj;

            // Only a single CpxObjective accepts these edits. A multi-criterion or other
            // CpxAbstractObjective gets NotSupportedException. An IObjective that is not a
            // CpxAbstractObjective already fails on the cast with InvalidCastException.
            if (impl is CpxObjective)
                ((CpxObjective) impl).AddToExpr(expr);
            else
                throw new System.NotSupportedException();
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual void SetLinearCoef(IObjective obj, double val, INumVar var)
        {
            // Same rule: only a CpxObjective accepts coefficient changes.
            CpxAbstractObjective impl = (CpxAbstractObjective) obj;

            if (impl is CpxObjective)
                ((CpxObjective) impl).SetLinearCoef(val, var);
            else
                throw new System.NotSupportedException();
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual void SetLinearCoef(IObjective obj, INumVar var, double val)
        {
            CpxAbstractObjective impl = (CpxAbstractObjective) obj;

            if (impl is CpxObjective)
                ((CpxObjective) impl).SetLinearCoef(var, val);
            else
                throw new System.NotSupportedException();
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual void SetLinearCoefs(IObjective obj, double[] val,
                                           INumVar[] var)
        {
            CpxAbstractObjective impl = (CpxAbstractObjective) obj;

            if (impl is CpxObjective)
                ((CpxObjective) impl).SetLinearCoefs(val, var);
            else
                throw new System.NotSupportedException();
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual void SetLinearCoefs(IObjective obj, INumVar[] var,
                                           double[] val)
        {
            CpxAbstractObjective impl = (CpxAbstractObjective) obj;

            if (impl is CpxObjective)
                ((CpxObjective) impl).SetLinearCoefs(var, val);
            else
                throw new System.NotSupportedException();
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual void SetLinearCoefs(IObjective obj, double[] val, INumVar[] var,
                                    int start, int num)
        {
            CpxAbstractObjective impl = (CpxAbstractObjective) obj;

            if (impl is CpxObjective)
                ((CpxObjective) impl).SetLinearCoefs(val, var, start, num);
            else
                throw new System.NotSupportedException();
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual void SetLinearCoefs(IObjective obj, INumVar[] var, double[] val,
                                           int start, int num)
        {
            CpxAbstractObjective impl = (CpxAbstractObjective) obj;

            if (impl is CpxObjective)
                ((CpxObjective) impl).SetLinearCoefs(var, val, start, num);
            else
                throw new System.NotSupportedException();
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual ISemiContVar SemiContVar(double lb, double ub, NumVarType type, String name)
        {
            return SemiContVar(null, lb, ub, type, name);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual ISemiContVar SemiContVar(double lb, double ub, NumVarType type)
        {
            return SemiContVar(null, lb, ub, type, null);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual ISemiContVar SemiContVar(Column column,
                                                double lb, double ub,
                                                NumVarType type, String name)
        {
            byte t;
            // Float maps to the semi-continuous code; Int and Bool share the semi-integer code.
            if (type == NumVarType.Float)
                t = CpxVariable.CPX_SEMICONT;
            else {
                t = CpxVariable.CPX_SEMIINT;
                // Bool caps ub at 1, so ub 5 becomes 1. lb is kept as given.
                if (type == NumVarType.Bool) {
                    if (ub > 1.0)
                        ub = 1.0;
                }
            }
            
            // The column may be null, as the overloads without a column pass.
            return new CpxSemiContVar(column, lb, ub, t, name);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual ISemiContVar SemiContVar(Column column,
                                                double lb, double ub, NumVarType type)
        {
            return SemiContVar(column, lb, ub, type, null);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual ISemiContVar[] SemiContVarArray(int n, double lb, double ub,
                                                       NumVarType type)
        {
            ISemiContVar [] result = new ISemiContVar[n];
            for (int i = 0; i < n; ++i)
                result[i] = SemiContVar(lb, ub, type);
            return result;
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual ISemiContVar[] SemiContVarArray(int n, double[] lb, double[] ub,
                                                       NumVarType[] type)
        {
            ISemiContVar [] result = new ISemiContVar[n];
            for (int i = 0; i < n; ++i)
                result[i] = SemiContVar(lb[i], ub[i], type[i]);
            return result;
        }
        
        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual ISemiContVar[] SemiContVarArray(int n, double lb, double ub,
                                                       NumVarType type, String[] name)
        {
            ISemiContVar [] result = new ISemiContVar[n];
            for (int i = 0; i < n; ++i)
                result[i] = SemiContVar(lb, ub, type, name[i]);
            return result;
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual ISemiContVar[] SemiContVarArray(int n, double[] lb, double[] ub, 
                                                NumVarType[] type, String[] name)
        {
            ISemiContVar [] result = new ISemiContVar[n];
            for (int i = 0; i < n; ++i)
                result[i] = SemiContVar(lb[i], ub[i], type[i], name[i]);
            return result;
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual ISemiContVar[] SemiContVarArray(ColumnArray cols, double lb,
                                                       double ub, NumVarType type) 
        {
            ISemiContVar [] result;

            // Created at cols.GetSize(), then installed through cols.
            result = SemiContVarArray(cols.GetSize(), lb, ub, type);
            cols.Install(result);
            return result;
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual ISemiContVar[] SemiContVarArray(ColumnArray cols, double[] lb,
                                                double[] ub, NumVarType[] type) 
        {
            ISemiContVar [] result;

            result = SemiContVarArray(cols.GetSize(), lb, ub, type);
            cols.Install(result);
            return result;
        }
        
        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual ISemiContVar[] SemiContVarArray(ColumnArray cols, double lb, 
                                                       double ub, NumVarType type, 
                                                String[] name) 
        {
            ISemiContVar [] result;

            result = SemiContVarArray(cols.GetSize(), lb, ub, type, name);
            cols.Install(result);
            return result;
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual ISemiContVar[] SemiContVarArray(ColumnArray cols, double[] lb, 
                                       double[] ub, NumVarType[] type, 
                                       String[] name) 
        {
            ISemiContVar [] result;

            result = SemiContVarArray(cols.GetSize(), lb, ub, type, name);
            cols.Install(result);
            return result;
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IObjective Minimize()
        {
            // An objective with no expression; terms can be added later through AddToExpr.
            return Minimize((INumExpr) null, null);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IObjective Maximize()
        {
            return Maximize((INumExpr) null, null);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IObjective Minimize(String name)
        {
            return Minimize((INumExpr) null, name);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IObjective Maximize(String name)
        {
            return Maximize((INumExpr) null, name);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IObjective Objective(ObjectiveSense sense)
        {
            return Objective(sense, null, null);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IObjective Objective(ObjectiveSense sense, String name)
        {
            return Objective(sense, null, name);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IObjective AddMinimize(INumExpr expr, String name)
        {
            return AddObjective(ObjectiveSense.Minimize, expr, name);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IObjective AddMaximize(INumExpr expr, String name)
        {
            return AddObjective(ObjectiveSense.Maximize, expr, name);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IObjective AddMinimize()
        {
            return AddObjective(ObjectiveSense.Minimize, null, null);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IObjective AddMaximize()
        {
            return AddObjective(ObjectiveSense.Maximize, null, null);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IObjective AddObjective(ObjectiveSense sense)
        {
            return AddObjective(sense, null, null);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IObjective AddMinimize(String name)
        {
            return AddObjective(ObjectiveSense.Minimize, null, name);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IObjective AddMaximize(String name)
        {
            return AddObjective(ObjectiveSense.Maximize, null, name);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IObjective AddObjective(ObjectiveSense sense, String name)
        {
            return AddObjective(sense, null, name);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IConversion Conversion(INumVar var, NumVarType type, String name)
        {
            return new CpxConversion((CpxNumVar) var, type, name);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IConversion Conversion(INumVar var, NumVarType type)
        {
            return new CpxConversion((CpxNumVar) var, type, null);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IConversion Conversion(INumVar[] ilovar, NumVarType type,
                                       String name)
        {
            // Copies the references into a CpxNumVar array. An element of another type throws
            // InvalidCastException.
            int num = ilovar.Length;
            CpxNumVar[] cpxvar = new CpxNumVar[num];

            for (int i = 0; i < num; i++)
                cpxvar[i] = (CpxNumVar) ilovar[i];
            return new CpxConversion(num, cpxvar, type, name);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IConversion Conversion(INumVar[] ilovar, NumVarType type)
        {
            return Conversion(ilovar, type, null);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IConversion Conversion(INumVar[] ilovar, NumVarType[] type,
                                       String name)
        {
            // Same copy; type gives one target type per variable.
            int num = ilovar.Length;
            CpxNumVar[] cpxvar = new CpxNumVar[num];

            for (int i = 0; i < num; i++)
                cpxvar[i] = (CpxNumVar) ilovar[i];
            return new CpxConversion(num, cpxvar, type, name);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IConversion Conversion(INumVar[] ilovar, NumVarType[] type)
        {
            return Conversion(ilovar, type, null);
        }
   
        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual ILPMatrix AddLPMatrix(String name)
        {
            // Tied to the current solver interface and passed through the virtual Add. LPMatrix
            // instead builds one with a null interface and does not add it.
            return (ILPMatrix) Add(new CpxLPMatrix(GetSelvatoI(), name));
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual ILPMatrix AddLPMatrix()
        {
            return AddLPMatrix(null);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual ILPMatrix LPMatrix(String name)
        {
            return new CpxLPMatrix(null, name);
        }
   
        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual ILPMatrix LPMatrix()
        {
            return LPMatrix(null);
        }

        /// <summary>
        /// Builds a range and adds it to no model list. The public Range, Eq, Ge and Le pass a null
        /// interface.
        /// </summary>
        private IRange MakeRange(SelvatoI cpxi, double lb, INumExpr expr, double ub, String name)
        {
            CpxRange result;

            if (expr == null)
                result = new CpxRange(cpxi, lb, ub, name);
            else 
                result = new CpxRange(cpxi, lb, (CpxNumExpr) expr, ub, name);
            return result;
        }

        // Common method to add range constraints
        private IRange AddRange(SelvatoI cpxi, double lb, INumExpr expr, double ub, String name)
        {
            // Without an expression the range is built from its two bounds alone.
            CpxRange result;

            if (expr == null)
                result = new CpxRange(cpxi, lb, ub, name);
            else
                result = new CpxRange(cpxi, lb, (CpxNumExpr) expr, ub, name);
            // The range is listed in _model._range only when no interface is attached or the
            // interface's _registerAdd is -1. In every other case it is returned without being
            // listed there.
            if (_model.GetSelvatoI() == null || _model.GetSelvatoI()._registerAdd == -1)
                _model._range.Add(result);
            return result;
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IRange AddRange(double lb, INumExpr expr, double ub, String name)
        {
            return AddRange(GetSelvatoI(), lb, expr, ub, name);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IRange AddRange(double lb, INumExpr expr, double ub)
        {
            return AddRange(GetSelvatoI(), lb, expr, ub, null);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IRange AddRange(double lb, double ub, String name)
        {
            return AddRange(GetSelvatoI(), lb, null, ub, name);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IRange AddRange(double lb, double ub)
        {
            return AddRange(GetSelvatoI(), lb, null, ub, null);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IRange AddEq(INumExpr e, double v)
        {
            // Equality is a range with v as both bounds.
            return AddRange(GetSelvatoI(), v, e, v, null);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IRange AddEq(INumExpr e, double v, String name)
        {
            return AddRange(GetSelvatoI(), v, e, v, name);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IConstraint AddEq(INumExpr e1, INumExpr e2)
        {
            // e1 = e2 becomes 0 <= e1 - e2 <= 0.
            return AddRange(GetSelvatoI(), 0.0, Diff(e1, e2), 0.0, null);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IConstraint AddEq(INumExpr e1, INumExpr e2, String name)
        {
            return AddRange(GetSelvatoI(), 0.0, Diff(e1, e2), 0.0, name);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IRange AddEq(double v, INumExpr e)
        {
            return AddRange(GetSelvatoI(), v, e, v, null);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IRange AddEq(double v, INumExpr e, String name)
        {
            return AddRange(GetSelvatoI(), v, e, v, name);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IRange AddGe(INumExpr e, double v)
        {
            // Double.MaxValue stands for no upper bound: e >= v becomes v <= e <= MaxValue.
            return AddRange(GetSelvatoI(), v, e, Double.MaxValue, null);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IRange AddGe(INumExpr e, double v, String name)
        {
            return AddRange(GetSelvatoI(), v, e, Double.MaxValue, name);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IConstraint AddGe(INumExpr e1, INumExpr e2)
        {
            // e1 >= e2 becomes 0 <= e1 - e2 with no upper bound.
            return AddRange(GetSelvatoI(), 0.0, Diff(e1, e2), Double.MaxValue, null);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IConstraint AddGe(INumExpr e1, INumExpr e2, String name)
        {
            return AddRange(GetSelvatoI(), 0.0, Diff(e1, e2), Double.MaxValue, name);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IRange AddGe(double v, INumExpr e)
        {
            // Reads as v >= e, so v is the upper bound: AddGe(5, x) gives MinValue <= x <= 5.
            return AddRange(GetSelvatoI(), Double.MinValue, e, v, null);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IRange AddGe(double v, INumExpr e, String name)
        {
            return AddRange(GetSelvatoI(), Double.MinValue, e, v, name);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IRange AddLe(INumExpr e, double v)
        {
            // e <= v, with Double.MinValue standing for no lower bound.
            return AddRange(GetSelvatoI(), Double.MinValue, e, v, null);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IRange AddLe(INumExpr e, double v, String name)
        {
            return AddRange(GetSelvatoI(), Double.MinValue, e, v, name);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IConstraint AddLe(INumExpr e1, INumExpr e2)
        {
            // e1 <= e2 becomes e1 - e2 <= 0.
            return AddRange(GetSelvatoI(), Double.MinValue, Diff(e1, e2), 0.0, null);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IConstraint AddLe(INumExpr e1, INumExpr e2, String name)
        {
            return AddRange(GetSelvatoI(), Double.MinValue, Diff(e1, e2), 0.0, name);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IRange AddLe(double v, INumExpr e)
        {
            // Reads as v <= e, so v is the lower bound and there is no upper bound.
            return AddRange(GetSelvatoI(), v, e, Double.MaxValue, null);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IRange AddLe(double v, INumExpr e, String name)
        {
            return AddRange(GetSelvatoI(), v, e, Double.MaxValue, name);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IRange Range(double lb, INumExpr expr, double ub, String name)
        {
            return MakeRange(null, lb, expr, ub, name);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IRange Range(double lb, INumExpr expr, double ub)
        {
            return MakeRange(null, lb, expr, ub, null);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IRange Range(double lb, double ub, String name)
        {
            return MakeRange(null, lb, null, ub, name);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IRange Range(double lb, double ub)
        {
            return MakeRange(null, lb, null, ub, null);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IRange Eq(INumExpr e, double v)
        {
            // Same range shapes as the Add forms, built without an interface and not added.
            return MakeRange(null, v, e, v, null);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IRange Eq(INumExpr e, double v, String name)
        {
            return MakeRange(null, v, e, v, name);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IConstraint Eq(INumExpr e1, INumExpr e2)
        {
            return MakeRange(null, 0.0, Diff(e1, e2), 0.0, null);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IConstraint Eq(INumExpr e1, INumExpr e2, String name)
        {
            return MakeRange(null, 0.0, Diff(e1, e2), 0.0, name);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IRange Eq(double v, INumExpr e)
        {
            return MakeRange(null, v, e, v, null);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IRange Eq(double v, INumExpr e, String name)
        {
            return MakeRange(null, v, e, v, name);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IRange Ge(INumExpr e, double v)
        {
            return MakeRange(null, v, e, Double.MaxValue, null);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IRange Ge(INumExpr e, double v, String name)
        {
            return MakeRange(null, v, e, Double.MaxValue, name);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IConstraint Ge(INumExpr e1, INumExpr e2)
        {
            return MakeRange(null, 0.0, Diff(e1, e2), Double.MaxValue, null);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IConstraint Ge(INumExpr e1, INumExpr e2, String name)
        {
            return MakeRange(null, 0.0, Diff(e1, e2), Double.MaxValue, name);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IRange Ge(double v, INumExpr e)
        {
            // v >= e: v is the upper bound.
            return MakeRange(null, Double.MinValue, e, v, null);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IRange Ge(double v, INumExpr e, String name)
        {
            return MakeRange(null, Double.MinValue, e, v, name);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IRange Le(INumExpr e, double v)
        {
            return MakeRange(null, Double.MinValue, e, v, null);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IRange Le(INumExpr e, double v, String name)
        {
            return MakeRange(null, Double.MinValue, e, v, name);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IConstraint Le(INumExpr e1, INumExpr e2)
        {
            return MakeRange(null, Double.MinValue, Diff(e1, e2), 0.0, null);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IConstraint Le(INumExpr e1, INumExpr e2, String name)
        {
            return MakeRange(null, Double.MinValue, Diff(e1, e2), 0.0, name);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IRange Le(double v, INumExpr e)
        {
            // v <= e: v is the lower bound.
            return MakeRange(null, v, e, Double.MaxValue, null);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual IRange Le(double v, INumExpr e, String name)
        {
            return MakeRange(null, v, e, Double.MaxValue, name);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual void AddToExpr(IRange rng, INumExpr expr)
        {
            ((CpxRange) rng).AddToExpr(expr);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual void SetLinearCoef(IRange rng, double val, INumVar var)
        {
            ((CpxRange) rng).SetLinearCoef(val, var);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual void SetLinearCoef(IRange rng, INumVar var, double val)
        {
            ((CpxRange) rng).SetLinearCoef(var, val);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual void SetLinearCoefs(IRange rng, double[] val, INumVar[] var)
        {
            ((CpxRange) rng).SetLinearCoefs(val, var);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual void SetLinearCoefs(IRange rng, INumVar[] var, double[] val)
        {
            ((CpxRange) rng).SetLinearCoefs(var, val);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual void SetLinearCoefs(IRange rng, 
                                    double[]val, INumVar[] var,
                                    int start, int num)
        {
            ((CpxRange) rng).SetLinearCoefs(val, var, start, num);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual void SetLinearCoefs(IRange rng, 
                                    INumVar[] var, double[] val,
                                    int start, int num)
        {
            ((CpxRange) rng).SetLinearCoefs(var, val, start, num);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual void SetQuadCoef(IObjective obj, double val, INumVar var1,
                                        INumVar var2)
        {
            CpxAbstractObjective impl = (CpxAbstractObjective) obj;

            // Quadratic coefficients follow the same rule, and both variables must be CpxNumVar.
            if (impl is CpxObjective)
                ((CpxObjective) impl).SetQuadCoef(val, (CpxNumVar) var1,
                                                 (CpxNumVar) var2);
            else
                throw new System.NotSupportedException();
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual void SetQuadCoef(IObjective obj, INumVar var1, INumVar var2,
                                        double val)
        {
            CpxAbstractObjective impl = (CpxAbstractObjective) obj;

            if (impl is CpxObjective)
                ((CpxObjective) impl).SetQuadCoef(val, (CpxNumVar) var1,
                                                 (CpxNumVar) var2);
            else
                throw new System.NotSupportedException();
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual ISOS1 AddSOS1(INumVar[] var, double[] val)
        {
            return AddSOS1(var, val, 0, var.Length, null);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual ISOS1 AddSOS1(INumVar[] var, double[] val, int start, int num)
        {
            return AddSOS1(var, val, start, num, null);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual ISOS1 AddSOS1(INumVar[] var, double[] val, String name)
        {
            return AddSOS1(var, val, 0, var.Length, name);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual ISOS1 AddSOS1(INumVar[] var, double[] val, int start, 
                                     int num, String name)
        {
            // cpxvar is sized start + num and filled only from start, so slot i lines up with
            // var[i] and val[i]. Start 2 and num 3 give length 5, with slots 2 to 4 set and slots
            // 0 and 1 left null.
            int end = start + num;
            CpxNumVar[] cpxvar = new CpxNumVar[end];

            for (int i = start; i < end; i++)
            {
                cpxvar[i] = (CpxNumVar) var[i];
            }

            // Built with the current solver interface, which may be null.
            CpxSOS1 result = new CpxSOS1(GetSelvatoI(), cpxvar, val, start, num, name);
            // Goes straight to _model.Add, so an override of this class's Add is not called here,
            // unlike AddObjective and AddLPMatrix.
            _model.Add(result);
            return result;
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual ISOS1 SOS1(INumVar[] var, double[] val)
        {
            return SOS1(var, val, 0, var.Length, null);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual ISOS1 SOS1(INumVar[] var, double[] val, int start, int num)
        {
            return SOS1(var, val, start, num, null);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual ISOS1 SOS1(INumVar[] var, double[] val, String name)
        {
            return SOS1(var, val, 0, var.Length, name);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual ISOS1 SOS1(INumVar[] var, double[] val, int start, 
                                     int num, String name)
        {
            // Same layout as AddSOS1: the array is sized start + num and only slots from start on
            // are set.
            int end = start + num;
            CpxNumVar[] cpxvar = new CpxNumVar[end];

            for (int i = start; i < end; i++)
            {
                cpxvar[i] = (CpxNumVar) var[i];
            }

            // Not added to the model, and the interface argument is null.
            return new CpxSOS1(null, cpxvar, val, start, num, name);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual ISOS2 AddSOS2(INumVar[] var, double[] val)
        {
            return AddSOS2(var, val, 0, var.Length, null);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual ISOS2 AddSOS2(INumVar[] var, double[] val, int start, int num)
        {
            return AddSOS2(var, val, start, num, null);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual ISOS2 AddSOS2(INumVar[] var, double[] val, String name)
        {
            return AddSOS2(var, val, 0, var.Length, name);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual ISOS2 AddSOS2(INumVar[] var, double[] val, int start, 
                                     int num, String name)
        {
            int end = start + num;

            // Slots before start stay null, so indexes match var and val.
            CpxNumVar[] cpxvar = new CpxNumVar[end];
            for (int i = start; i < end; i++)
            {
                cpxvar[i] = (CpxNumVar) var[i];
            }

            CpxSOS2 result = new CpxSOS2(GetSelvatoI(), cpxvar, val, start, num, name);
            // Added through _model directly, as with AddSOS1.
            _model.Add(result);
            return result;
        }
        
        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual ISOS2 SOS2(INumVar[] var, double[] val)
        {
            return SOS2(var, val, 0, var.Length, null);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual ISOS2 SOS2(INumVar[] var, double[] val, int start, int num)
        {
            return SOS2(var, val, start, num, null);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual ISOS2 SOS2(INumVar[] var, double[] val, String name)
        {
            return SOS2(var, val, 0, var.Length, name);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual ISOS2 SOS2(INumVar[] var, double[] val, int start, 
                                     int num, String name)
        {
            int end = start + num;

            // Same layout as AddSOS2, for an SOS2 that is not added.
            CpxNumVar[] cpxvar = new CpxNumVar[end];
            for (int i = start; i < end; i++)
            {
                cpxvar[i] = (CpxNumVar) var[i];
            }

            return new CpxSOS2(null, cpxvar, val, start, num, name);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual Column Column(IRange rng, double val)
        {
            // The range must be a CpxRange, or the cast throws InvalidCastException.
            return ((CpxRange) rng).MakeColumn(val);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual ColumnArray ColumnArray(IRange rng, double[] val)
        {
            return ColumnArray(rng, val, 0, val.Length);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual ColumnArray ColumnArray(IRange rng, double[] val, int start,
                                       int num)
        {
            return ((CpxRange) rng).MakeColumnArray(val, start, num);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual Column Column(IObjective obj, double val)
        {
            CpxAbstractObjective impl = (CpxAbstractObjective) obj;

            // Columns can be made only from a single CpxObjective.
            if (impl is CpxObjective)
                return ((CpxObjective) impl).MakeColumn(val);
            else
                throw new System.NotSupportedException();
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual ColumnArray ColumnArray(IObjective obj, double[] val)
        {
            return ColumnArray(obj, val, 0, val.Length);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual ColumnArray ColumnArray(IObjective obj, double[] val,
                                        int start, int num)
        {
            CpxAbstractObjective impl = (CpxAbstractObjective) obj;

            // Column arrays can be made only from a single CpxObjective.
            if (impl is CpxObjective)
                return ((CpxObjective) impl).MakeColumnArray(val, start, num);
            else
                throw new System.NotSupportedException();
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual Column Column(ILPMatrix lp)
        {
            return ((CpxLPMatrix) lp).MakeColumn();
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual Column Column(ILPMatrix lp, int[] ind, double[] val)
        {
            // ind.Length fixes the count, so val needs that many entries.
            return Column(lp, ind, val, 0, ind.Length);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual Column Column(ILPMatrix lp, int[] ind, double[] val,
                              int start, int num)
        {
            return ((CpxLPMatrix) lp).MakeColumn(ind, val, start, num);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual ColumnArray ColumnArray(ILPMatrix lp, int num, int[][] ind,
                                        double[][] val)
        {
            return ((CpxLPMatrix) lp).MakeColumnArray(num, ind, val);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual ColumnArray ColumnArray(ILPMatrix lp, int num)
        {
            // A column array with no row data: ind and val are passed as null.
            return ColumnArray(lp, num, null, null);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual void Delete(ICopyable obj)
        {
            // A single object goes through the array path with beg 0 and num 1.
            ICopyable [] objs = {obj};
            Delete(objs, 0, 1);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual void Delete(ICopyable[] obj)
        {
            // A null array throws on Length before anything is deleted.
            Delete(obj, 0, obj.Length);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in IModeler.
        /// </summary>
        public virtual void Delete(ICopyable[] obj, int beg, int num)
        {
            // Splits obj[beg] to obj[beg + num - 1] into variables to drop, in-use ranges, and
            // extractables to remove. No group can exceed num entries, so each scratch array is
            // sized num, and nvar, nrng and next count the filled slots.
            CpxNumVar[] vars = new CpxNumVar[num];
            CpxRange[] ranges = new CpxRange[num];
            CpxExtractable[] exts = new CpxExtractable[num];
            int nvar = 0, nrng = 0, next = 0;

            // end is one past the last index read, so obj must hold at least beg + num entries.
            for (int i = beg, end = num + beg; i < end; i++)
            {
                // A CpxRange is never put on the variable list, even if it is also a CpxNumVar.
                if (obj[i] is CpxNumVar && !(obj[i] is CpxRange))
                {
                    CpxNumVar var = (CpxNumVar) obj[i];

                    // With a solver interface attached, only variables that already carry an index
                    // are deleted from the columns. Without one, every variable is listed.
                    if (GetSelvatoI() == null || var.GetVarIndex() != null)
                    {
                        vars[nvar++] = var;
                    }
                }

                // The same object can land both on the variable list and in exts.
                if (obj[i] is CpxExtractable)
                {
                    if (obj[i] is CpxRange)
                    {
                        // Only ranges with a positive use count are collected for row deletion.
                        // Their count is forced to 1 before the model removal below.
                        if (((CpxRange) obj[i])._conUseCnt > 0)
                        {
                            ((CpxRange) obj[i])._conUseCnt = 1;
                            ranges[nrng++] = (CpxRange) obj[i];
                        }
                    }
                    // Every extractable is removed from the model, whether or not it was also
                    // collected as a range.
                    exts[next++] = (CpxExtractable) obj[i];
                }
            }

            // Model removal happens before any row or column cleanup in the LP matrices.
            if (next > 0)
            {
                Remove(exts, 0, next);

                if (nrng > 0)
                {
                    // Each collected range gets -11, the same value then passed to DeleteRows.
                    // Each LP matrix therefore drops exactly the rows of these ranges, and both
                    // places must keep using one value.
                    for (int i = 0; i < nrng; ++i)
                    {
                        ranges[i]._conUseCnt = -11;
                    }

                    // Every LP matrix in the model is visited, since any of them may hold rows for
                    // these ranges.
                    IEnumerator lp_it =  GetLPMatrixEnumerator();
                    while (lp_it.MoveNext())
                    {
                        ((CpxLPMatrix)lp_it.Current).DeleteRows(-11);
                    }

                    // The counts drop to 0 afterwards, so the marker does not stay on the deleted
                    // ranges.
                    for(int i = 0; i < nrng; ++i)
                    {
                        ranges[i]._conUseCnt = 0;
                    }

                }
            }

            // Variable cleanup runs after the extractables are gone from the model.
            if (nvar > 0)
            {
                // DelColumns runs while the variables still hold their own indices. They are
                // overwritten with ix only after this call.
                if (GetSelvatoI() != null) GetSelvatoI().DelColumns(vars, 0, nvar);
                // One shared index object with value -1 is given to every deleted variable. The
                // same object is passed to each container's RemoveVars below.
                SelvatoIndex ix = new SelvatoIndex(-1);
                for (int i = 0; i < nvar; i++)
                {
                    vars[i]._varIndex = ix;
                }
                // With an interface attached, every container that can refer to variables is told
                // about ix: LP matrices, conversions, the objective, the _gc list and
                // sub-variables.
                if (GetSelvatoI() != null)
                {
                    IEnumerator lp_it = GetLPMatrixEnumerator();
                    while (lp_it.MoveNext()) {
                        ((CpxLPMatrix)lp_it.Current).RemoveVars(ix);
                    }

                    IEnumerator conv_it = GetConversionEnumerator();
                    while (conv_it.MoveNext()) {
                        ((CpxConversion)conv_it.Current).RemoveVars(ix);
                    }

                    // The objective must be single or multi-criterion. Any other kind throws
                    // CpxRuntimeException, and at that point the columns have already been
                    // deleted.
                    if (GetObjective() != null)
                    {
                        IObjective tmp = (IObjective) GetObjective();
                        if (tmp is CpxObjective)
                            ((CpxObjective)tmp).RemoveVars(ix);
                        else if (tmp is CpxMultiObjective)
                            ((CpxMultiObjective)tmp).RemoveVars(ix);
                        else
                            throw new CpxRuntimeException();
                    }

                    // Items of the model's _gc list also drop the marked variables.
                    IEnumerator gc_it = GcIterator();
                    while (gc_it.MoveNext()) {
                        ((CpxGC)gc_it.Current).RemoveVars(ix);
                    }

                    // Scans every column, because any CpxSubVar may refer to a deleted variable.
                    // GetNcols is read again on each pass.
                    for(int i = 0; i< GetSelvatoI().GetNcols(); ++i)
                    {
                        if (GetSelvatoI().GetVariable(i) is CpxSubVar)
                            ((CpxSubVar)GetSelvatoI().GetVariable(i)).RemoveVarsFromSubVar(ix);
                    }
                }
                else
                {
                    // Without a solver interface, the model alone drops the marked variables.
                    _model.RemoveVars(ix);
                }
                // The index is cleared last, so deleted variables no longer carry the shared
                // marker.
                for (int i = 0; i < nvar; i++)
                {
                    vars[i]._varIndex = null;
                }
            }
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in 
        /// IMPModeler.
        /// </summary>
        public virtual ILinearNumExpr ScalProd(int[] vals, INumVar[] vars,
                                               int start, int num)
        {
            // Integer coefficients into a numeric linear expression, starting from constant 0.
            CpxLinearNumExpr expr = new CpxLinearNumExpr(null, null, 0, 0, 0.0);
            expr.AddTerms(vals, vars, start, num);
            return expr;
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in 
        /// IMPModeler.
        /// </summary>
        public virtual ILinearNumExpr ScalProd(INumVar[] vars, int[] vals,
                                               int start, int num)
        {
            return ScalProd(vals, vars, start, num);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in 
        /// IMPModeler.
        /// </summary>
        public virtual INumExpr ScalProd(INumVar[] vars1, INumVar[] vars2)
        {
            return ScalProd(vars1, vars2, 0, vars1.Length);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in 
        /// IMPModeler.
        /// </summary>
        public virtual INumExpr ScalProd(INumVar[] vars1, INumVar[] vars2,
                                         int start, int num)
        {
            // No pairs gives the numeric zero; otherwise the products are chained as in the
            // integer version.
            if (num <= 0)
                return NumExpr();
            INumExpr result = Prod(vars1[start], vars2[start]);
            for (int i = start + 1; i < start + num; ++i)
                result = Sum(result, Prod(vars1[i], vars2[i]));
            return result;
        }
        
        /// <summary>
        /// Provides the functionality of the corresponding method in 
        /// IMPModeler.
        /// </summary>
        public virtual ILinearIntExpr LinearIntExpr()
        {
            return new CpxLinearIntExpr(null, null, 0, 0, 0.0);
        }
        
        /// <summary>
        /// Provides the functionality of the corresponding method in 
        /// IMPModeler.
        /// </summary>
        public virtual IQuadNumExpr QuadNumExpr()
        {
            return new CpxQuadNumExpr(null, null, null, 0, 0);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in 
        /// IMPModeler.
        /// </summary>
        public virtual IQuadIntExpr QuadIntExpr()
        {
            return new CpxQuadIntExpr(null, null, null, 0, 0);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in 
        /// IMPModeler.
        /// </summary>
        public virtual ILQNumExpr LqNumExpr()
        {
            return new CpxQLNumExpr();
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in 
        /// IMPModeler.
        /// </summary>
        public virtual ILQIntExpr LqIntExpr()
        {
            return new CpxQLIntExpr();
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in 
        /// IMPModeler.
        /// </summary>
        public virtual INumExpr Sum(INumExpr[] expr, int start, int num)
        {
            // No terms gives the constant 0, so the caller always receives an expression.
            if (num == 0)
                return Constant(0.0);
            // A single term is returned as is, not copied, so the caller gets the same object
            // back.
            if (num == 1)
                return expr[start];
            // Two terms go through the pairwise sum, which can yield a CpxQLNumExpr.
            if (num == 2)
                return Sum(expr[start], expr[start + 1]);

            // From three terms on, the rest are appended to the list made from the first pair.
            // That list is new or cloned, so the array elements are not extended.
            CpxLinkedExpr result = (CpxLinkedExpr) Sum(expr[start],
                                                               expr[start + 1]);
            // i counts past the start offset: start 4 with num 5 appends expr[6], expr[7] and
            // expr[8].
            for (int i = 2; i < num; i++)
                result.Add((CpxNumExpr) expr[start + i]);
            return result;
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in 
        /// IMPModeler.
        /// </summary>
        public virtual INumExpr Sum(INumExpr[] expr)
        {
            return Sum(expr, 0, expr.Length);
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in 
        /// IMPModeler.
        /// </summary>
        public virtual IIntExpr Sum(IIntExpr[] expr, int start, int num)
        {
            // Integer version of the same rules, with the integer constant 0 for no terms.
            if (num == 0)
                return Constant(0);
            if (num == 1)
                return expr[start];
            if (num == 2)
                return Sum(expr[start], expr[start + 1]);

            CpxLinkedExpr result = (CpxLinkedExpr) Sum(expr[start],
                                                       expr[start + 1]);
            for (int i = 2; i < num; ++i)
                result.Add((CpxNumExpr) expr[start + i]);
            return result;
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in 
        /// IMPModeler.
        /// </summary>
        public virtual IIntExpr Sum(IIntExpr[] expr)
        {
            // INumExpr[] tmp = expr uses array covariance and makes no copy. Nothing is written
            // through tmp, so no ArrayTypeMismatchException can arise. The numeric sum is cast
            // back to IIntExpr.
            SelvatoModeler cpx = this;
            INumExpr[] tmp = expr;
            return (IIntExpr) cpx.Sum(tmp);
        }

        // ------------------------------------------------------------

        /// <summary>
        /// Provides the functionality of the corresponding method in 
        /// IModel.
        /// </summary>
        public virtual System.Collections.IEnumerator GetLPMatrixEnumerator()
        {
            // A fresh wrapper on each call, so every walk starts at the head of the list.
            return new SelvatoEnumerator(_model._lp.GetListEnumerator());
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in 
        /// IModel.
        /// </summary>
        public virtual System.Collections.IEnumerator GetRangeEnumerator()
        {
            return new SelvatoEnumerator(_model._range.GetListEnumerator());
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in 
        /// IModel.
        /// </summary>
        public virtual System.Collections.IEnumerator GetConversionEnumerator()
        {
            return new SelvatoEnumerator(_model._conv.GetListEnumerator());
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in 
        /// IModel.
        /// </summary>
        public virtual System.Collections.IEnumerator GetSOS1Enumerator()
        {
            return new SelvatoEnumerator(_model._sos1.GetListEnumerator());
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in 
        /// IModel.
        /// </summary>
        public virtual System.Collections.IEnumerator GetSOS2Enumerator()
        {
            return new SelvatoEnumerator(_model._sos2.GetListEnumerator());
        }

        private System.Collections.IEnumerator GcIterator()
        {
            return new SelvatoEnumerator(_model._gc.GetListEnumerator());
        }

        // ------------------------------------------------------------

        /// <summary>
        /// Provides the functionality of the corresponding method in 
        /// IModel.
        /// </summary>
        public virtual IObjective GetObjective()
        {
            // Returns the model's objective field as it stands; Delete tests it for null.
            return _model._obj;
        }

        // ------------------------------------------------------------

        /// <summary>
        /// Provides the functionality of the corresponding method in 
        /// ICopyable.
        /// </summary>
        public void VisitChildren(ICopyableVisitor visitor)
        {
        }

        /// <summary>
        /// Provides the functionality of the corresponding method in 
        /// ICloneable.
        /// </summary>
        public virtual ICopyable MakeClone(CloneManager copy)
        {
            // Cloning a modeler is not supported and always throws.
            throw new System.NotSupportedException();
        }

        // ------------------------------------------------------------

        /// <summary>
        /// The exception class for exceptions thrown by SelvatoModeler.
        /// </summary>
        [Serializable]
        public class Exception : ILOG.Concert.Exception
        {
            private int _status;

            /// <summary>
            /// Keeps a status code alongside the message, for GetStatus.
            /// </summary>
            internal Exception(int status, String msg)
                : base(msg)
            {
                _status = status;
            }

            /// <summary>
            /// Returns the status code of this instance.
            /// </summary>
            public virtual int GetStatus()
            {
                return _status;
            }
        }

        /// <summary>
        /// Wraps a model ListEnumerator so the model's lists can be walked as
        /// System.Collections.IEnumerator.
        /// </summary>
        private class SelvatoEnumerator : System.Collections.IEnumerator
        {
            protected ListEnumerator _ite;
            /// <summary>
            /// Set only by Next. Current reads the inner enumerator and ignores it.
            /// </summary>
            protected Object _object;

            public SelvatoEnumerator(ListEnumerator ite)
            {
                _ite = ite;
                _object = null;
            }

            public virtual Object Next()
            {
                _object = _ite.Next();
                return _object;
            }

            public virtual bool HasNext()
            {
                return _ite.HasNext();
            }

            public virtual Object Current
            {
                get { return _ite.Current; }
            }

            public virtual bool MoveNext()
            {
                return _ite.MoveNext();
            }

            public virtual void Reset()
            {
                _ite.Reset();
            }

            public virtual void Remove()
            {
                try
                {
                    // The current element is uninstalled before its link is removed. If
                    // uninstalling throws a Concert exception, it surfaces as
                    // InvalidOperationException and the element stays in the list.
                    _ite.link._obj.UninstallCon();
                }
                catch (ILOG.Concert.Exception)
                {
                    throw new System.InvalidOperationException();
                }
                _ite.Remove();
            }
        }
    }
}
