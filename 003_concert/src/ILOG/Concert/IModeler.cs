using System;

namespace ILOG.Concert
{
	public interface IModeler : IModel
	{

		INumVar NumVar(double lb, double ub, NumVarType type, String name);
		INumVar NumVar(double lb, double ub, NumVarType type);
		INumVar[] NumVarArray(int n, double lb, double ub, NumVarType type);
		INumVar[] NumVarArray(int n, double lb, double ub, NumVarType type, String[] name);
		INumVar[] NumVarArray(int n, double[] lb, double[] ub, NumVarType[] type, String[] name);
		INumVar[] NumVarArray(int n, double[] lb, double[] ub, NumVarType[] type);
		INumVar NumVar(double lb, double ub, String name);
		INumVar NumVar(double lb, double ub);
		INumVar[] NumVarArray(int n, double lb, double ub);
		INumVar[] NumVarArray(int n, double lb, double ub, String[] name);
		INumVar[] NumVarArray(int n, double[] lb, double[] ub, String[] name);
		INumVar[] NumVarArray(int n, double[] lb, double[] ub);

		IIntVar IntVar(int min, int max, String name);
		IIntVar IntVar(int min, int max);
		IIntVar[] IntVarArray(int n, int min, int max);
		IIntVar[] IntVarArray(int n, int min, int max, String[] name);
		IIntVar[] IntVarArray(int n, int[] min, int[] max);
		IIntVar[] IntVarArray(int n, int[] min, int[] max, String[] name);

		IIntVar BoolVar(String name);
		IIntVar BoolVar();
		IIntVar[] BoolVarArray(int n);
		IIntVar[] BoolVarArray(int n, String[] name);

		ILinearNumExpr LinearNumExpr();
		ILinearNumExpr LinearNumExpr(double val);
		ILinearNumExpr ScalProd(INumVar[] vars, double[] coefs);
		ILinearNumExpr ScalProd(INumVar[] vars, double[] coefs, int start, int num);
		ILinearNumExpr ScalProd(double[] coefs, INumVar[] vars);
		ILinearNumExpr ScalProd(double[] coefs, INumVar[] vars, int start, int num);
		ILinearNumExpr ScalProd(INumVar[] vars, int[] coefs);
		ILinearNumExpr ScalProd(int[] coefs, INumVar[] vars);

		INumExpr Negative(INumExpr e);

		INumExpr Sum(INumExpr e, double v);
		INumExpr Sum(double v, INumExpr e);
		INumExpr Sum(INumExpr e1, INumExpr e2);
		INumExpr Sum(INumExpr e1, INumExpr e2, INumExpr e3);
		INumExpr Sum(INumExpr e1, INumExpr e2, INumExpr e3, INumExpr e4);
		INumExpr Sum(INumExpr e1, INumExpr e2, INumExpr e3, INumExpr e4, INumExpr e5);
		INumExpr Sum(INumExpr e1, INumExpr e2, INumExpr e3, INumExpr e4, INumExpr e5, INumExpr e6);
		INumExpr Sum(INumExpr e1, INumExpr e2, INumExpr e3, INumExpr e4, INumExpr e5, INumExpr e6, INumExpr e7);
		INumExpr Sum(INumExpr e1, INumExpr e2, INumExpr e3, INumExpr e4, INumExpr e5, INumExpr e6, INumExpr e7, INumExpr e8);
		INumExpr Sum(INumExpr[] expr, int start, int num);
		INumExpr Sum(INumExpr[] expr);

		INumExpr Diff(INumExpr e, double v);
		INumExpr Diff(INumExpr e1, INumExpr e2);
		INumExpr Diff(double v, INumExpr e1);

		INumExpr Prod(INumExpr e, double v);
		INumExpr Prod(INumExpr expr1, INumExpr expr2);
		INumExpr Prod(double v, INumExpr e1);
		INumExpr Prod(double v, INumVar var1, INumVar var2);

		INumExpr Square(INumExpr e);

		INumExpr Max(INumExpr[] exprs);
		INumExpr Max(INumExpr expr1, double expr2);
		INumExpr Min(INumExpr[] exprs);
		INumExpr Min(INumExpr expr1, double expr2);

		IAnd And(IConstraint[] cons);
		IConstraint IfThen(IConstraint con1, IConstraint con2);

		INumExpr Constant(double x);

		ILinearIntExpr LinearIntExpr();
		ILinearIntExpr LinearIntExpr(int val);
		ILinearIntExpr ScalProd(int[] vals, IIntVar[] vars);
		ILinearIntExpr ScalProd(int[] vals, IIntVar[] vars, int start, int num);
		ILinearIntExpr ScalProd(IIntVar[] vars, int[] vals);
		ILinearIntExpr ScalProd(IIntVar[] vars, int[] vals, int start, int num);

		IIntExpr Negative(IIntExpr e);

		IIntExpr Sum(IIntExpr e, int v);
		IIntExpr Sum(int v, IIntExpr e);
		IIntExpr Sum(IIntExpr e1, IIntExpr e2);
		IIntExpr Sum(IIntExpr e1, IIntExpr e2, IIntExpr e3);
		IIntExpr Sum(IIntExpr e1, IIntExpr e2, IIntExpr e3, IIntExpr e4);
		IIntExpr Sum(IIntExpr e1, IIntExpr e2, IIntExpr e3, IIntExpr e4, IIntExpr e5);
		IIntExpr Sum(IIntExpr e1, IIntExpr e2, IIntExpr e3, IIntExpr e4, IIntExpr e5, IIntExpr e6);
		IIntExpr Sum(IIntExpr e1, IIntExpr e2, IIntExpr e3, IIntExpr e4, IIntExpr e5, IIntExpr e6, IIntExpr e7);
		IIntExpr Sum(IIntExpr e1, IIntExpr e2, IIntExpr e3, IIntExpr e4, IIntExpr e5, IIntExpr e6, IIntExpr e7, IIntExpr e8);
		IIntExpr Sum(IIntExpr[] expr, int start, int num);
		IIntExpr Sum(IIntExpr[] expr);

		IIntExpr Diff(IIntExpr e, int v);
		IIntExpr Diff(IIntExpr expr1, IIntExpr expr2);
		IIntExpr Diff(int v, IIntExpr e1);

		IIntExpr Prod(IIntExpr e, int v);
		IIntExpr Prod(IIntExpr e1, IIntExpr e2);
		IIntExpr Prod(int v, IIntExpr e);

		IIntExpr Square(IIntExpr e);

		IIntExpr Constant(int x);

		IConstraint Eq(INumExpr e1, INumExpr e2);
		IConstraint Eq(INumExpr e1, INumExpr e2, String name);
		IRange Eq(INumExpr expr, double rhs);
		IRange Eq(INumExpr expr, double rhs, String name);
		IRange Eq(double val, INumExpr expr);
		IRange Eq(double val, INumExpr expr, String name);

		IRange Le(INumExpr expr, double rhs);
		IRange Le(INumExpr expr, double rhs, String name);
		IConstraint Le(INumExpr e1, INumExpr e2);
		IConstraint Le(INumExpr e1, INumExpr e2, String name);
		IRange Le(double val, INumExpr expr);
		IRange Le(double val, INumExpr expr, String name);

		IRange Ge(INumExpr expr, double rhs);
		IRange Ge(INumExpr expr, double rhs, String name);
		IConstraint Ge(INumExpr e1, INumExpr e2);
		IConstraint Ge(INumExpr e1, INumExpr e2, String name);
		IRange Ge(double val, INumExpr expr);
		IRange Ge(double val, INumExpr expr, String name);

		IRange Range(double lb, INumExpr expr, double ub);
		IRange Range(double lb, INumExpr expr, double ub, String name);

		IRange AddEq(INumExpr expr, double rhs);
		IRange AddEq(INumExpr expr, double rhs, String name);
		IConstraint AddEq(INumExpr e1, INumExpr e2);
		IConstraint AddEq(INumExpr e1, INumExpr e2, String name);
		IRange AddEq(double val, INumExpr expr);
		IRange AddEq(double val, INumExpr expr, String name);

		IRange AddLe(INumExpr expr, double rhs);
		IRange AddLe(INumExpr expr, double rhs, String name);
		IConstraint AddLe(INumExpr e1, INumExpr e2);
		IConstraint AddLe(INumExpr e1, INumExpr e2, String name);
		IRange AddLe(double val, INumExpr expr);
		IRange AddLe(double val, INumExpr expr, String name);

		IRange AddGe(INumExpr expr, double rhs);
		IRange AddGe(INumExpr expr, double rhs, String name);
		IConstraint AddGe(INumExpr e1, INumExpr e2);
		IConstraint AddGe(INumExpr e1, INumExpr e2, String name);
		IRange AddGe(double val, INumExpr expr);
		IRange AddGe(double val, INumExpr expr, String name);

		IRange AddRange(double lb, INumExpr expr, double ub);
		IRange AddRange(double lb, INumExpr expr, double ub, String name);

		IObjective Maximize(INumExpr expr);
		IObjective Maximize(INumExpr expr, String name);
		IObjective Minimize(INumExpr expr);
		IObjective Minimize(INumExpr expr, String name);
		IObjective Objective(ObjectiveSense sense, INumExpr expr);
		IObjective Objective(ObjectiveSense sense, INumExpr expr, String name);

		IObjective AddMaximize(INumExpr expr);
		IObjective AddMaximize(INumExpr expr, String name);
		IObjective AddMinimize(INumExpr expr);
		IObjective AddMinimize(INumExpr expr, String name);
		IObjective AddObjective(ObjectiveSense sense, INumExpr expr);
		IObjective AddObjective(ObjectiveSense sense, INumExpr expr, String name);
	}
}
