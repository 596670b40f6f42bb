/*
 * Defines a variable whose value is a piecewise-linear function of an expression, stored as
 * breakpoints, slopes and a point (a, fa). SetPWL checks the input and copies it. InstallVar runs
 * through CpxSubVar's reference counting: it wraps the expression in a CpxSubExpr, registers that
 * with the engine and adds the piecewise constraint, keeping its index in _gcIndex. UninstallVar
 * undoes both steps.
 */
namespace ILOG.SELVATO {
	using System;

	using ILOG.Concert;

	[Serializable]
	public class CpxPWLVar : CpxSubVar {
		private CpxNumExpr _base;
		private double[]  _point;
		private double[]  _slope;
		private double    _a;
		private double    _fa;
		private string    _conName;

		// the modeling gcIndex of the piecewise variable
		internal SelvatoIndex _gcIndex;
		// the sub-expression for the columns that I depend on
		internal CpxSubExpr _subExpr;

		public CpxPWLVar(double lb, double ub, NumVarType type, string name)
			: base(lb, ub, type, name) {}


		public CpxPWLVar(CpxNumExpr expr, double[]  point, int startPoints,
			int num, double[]  slope, int startSlopes, double a, double fa,
			string name)
			: base(-Double.MaxValue, Double.MaxValue, NumVarType.Float, name) {
			SetPWL(expr, point, startPoints, num, slope, startSlopes, a, fa, null);
		}


		internal virtual void SetPWL(CpxNumExpr expr, double[]  point,
			int startPoints, int num, double[]  slope, int startSlopes, double a,
			double fa, string conName) {
			// Fields are cleared before the checks, so a rejected call leaves the variable with no
			// function data.
			_base = null;
			_point = null;
			_slope = null;
			_a = Double.NaN;
			_fa = Double.NaN;
			_conName = null;
			// Needs num points and num + 1 slopes starting at the given offsets.
			if (startPoints + num > point.Length) {
				throw new IndexOutOfRangeException(Convert.ToString(startPoints + num));
			}
			if (startSlopes + num + 1 > slope.Length) {
				throw new IndexOutOfRangeException(Convert.ToString(startSlopes + num + 1));
			}
			// Two extra point slots follow the breakpoints, and MakeClone and InstallVar strip
			// them again. For example, num = 2 with points {0, 5} and slopes {1, 2, 3} gives
			// _point {0, 5, -1, 1} and _slope {1, 2, 3}.
			_point = new double[num + 2];
			_slope = new double[num + 1];
			for (int i = 0; i < _point.Length - 2; ++i) {
				_point[i] = point[i + startPoints];
				_slope[i] = slope[i + startSlopes];
				// Breakpoints must be non-decreasing; equal neighbours are accepted.
				if (i >= 1 && _point[i - 1] > _point[i]) {
					throw new ILOG.Concert.Exception(
						"Points in piecewiseLinear must be ordered");
				}
			}
			_slope[num] = slope[startSlopes + num];
			_point[num] = - 1;
			_point[num + 1] = 1;
			_base = expr;
			_a = a;
			_fa = fa;
			_conName = conName;
		}

		public override ICopyable MakeClone(CloneManager copy) {
			double[]  lp = new double[_point.Length - 2];
			Array.Copy(_point, 0, lp, 0, lp.Length);
			return ((IMPModeler) copy.Modeler).PiecewiseLinear(
				(INumExpr) copy.GetClone((ICopyable) _base), lp,
				_slope, _a, _fa);
		}

		// inherit javadoc
		internal override void RemoveVarsFromSubVar(SelvatoIndex mark) {
			// _base is wrapped in an array so the helper can replace it with a zero constant when
			// it is the marked variable.
			CpxNumExpr[] bases = { _base };
			RemoveVarsFromSubExpr(bases, mark);
			_base = bases[0];
		}

		// InstallVar
		internal override void InstallVar(SelvatoModeler selvato) {
			double[]  lp = new double[_point.Length - 2];
			Array.Copy(_point, 0, lp, 0, lp.Length);
			_subExpr = new CpxSubExpr(_base, null);
			CpxNumVar[]  cnv = new CpxNumVar[] { _subExpr };
			// The sub-expression is registered with the engine before AddPWL uses its index.
			GetSelvatoI().UseVars(cnv, 0, 1, true);
			_gcIndex = GetSelvatoI().AddPWL(this, _varIndex, lp, _slope, _a, _fa,
				_subExpr.GetVarIndex(),
				(_conName != null) ? _conName : GetName());
		}

		// uninstallVar
		internal override void UninstallVar(SelvatoModeler selvato) {
			GetSelvatoI().UnUseVar(_subExpr);
			_subExpr = null;
			GetSelvatoI().DeleteGC(_gcIndex, 7);
			_gcIndex = null;
		}

		public override object Accept(CpxExprVisitor v) {
			return v.VisitNumVar(this);
		}
	}
}
