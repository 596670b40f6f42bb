/*
 * Exposes a candidate incumbent to user code and lets it reject the candidate or abort. The
 * candidate values (_x), the objective, and the shared _isFeas and _userAction arrays are injected
 * through the setters before use. Reads come from _x, while Reject and Abort write through the
 * shared arrays.
 */
using ILOG.Concert;

namespace ILOG.SELVATO
{
	internal class CpxIncumbentCallback : CpxMIPCallback
	{
		internal double _objVal;
		internal double[] _x;
		internal int[] _isFeas;
		internal int[] _userAction;

		internal void SetObjVal(double objVal)
		{
			_objVal = objVal;
		}

		internal void SetX(double[] x)
		{
			_x = x;
		}

		internal void SetIsFeas(int[] feas)
		{
			_isFeas = feas;
		}

		internal void SetUserAction(int[] act)
		{
			_userAction = act;
		}

		internal void SetUserAction(int uact)
		{
			_userAction[0] = uact;
		}

		internal override void Abort()
		{
			// Abort writes user action 1 into the shared array, distinct from the 2 written by
			// Reject.
			SetUserAction(1);
		}

		internal CpxIncumbentCallback(Selvato.Callback usercb) : base(usercb)
		{
		}

		internal override int GetCBType()
		{
			return Type.Incumbent;
		}

		internal virtual double GetX(INumVar var)
		{
			int[] ind = new int[1] { GetVarIndexValue(var) };
			double[] values = new double[1];
			GetX(values, ind);
			return values[0];
		}

		internal virtual double[] GetX(INumVar[] var, int start, int num)
		{
			int[] ind = new int[num];
			double[] values = new double[num];
			for (int i = 0; i < num; i++)
			{
				ind[i] = GetVarIndexValue(var[i + start]);
			}

			GetX(values, ind);
			return values;
		}

		internal virtual double GetValue(CpxNumExpr expr)
		{
			// values has one entry per model column and receives a copy of _x, so expr is
			// evaluated at the candidate point.
			double[] values = new double[GetSelvatoI().GetNcols()];
			GetX(values);
			EvalVisitor evalVisitor = new EvalVisitor(values);
			expr.Accept(evalVisitor);
			return evalVisitor.GetValue();
		}

		internal double GetObjValue()
		{
			return _objVal;
		}

		internal void GetX(double[] val)
		{
			int count = _x.Length;
			for (int i = 0; i < count; i++)
			{
				val[i] = _x[i];
			}
		}

		internal void GetX(double[] val, int[] ind)
		{
			// The length follows ind, so val must be at least as long. For example, ind {4,1}
			// gives val[0]=_x[4] and val[1]=_x[1].
			int count = ind.Length;
			for (int i = 0; i < count; i++)
			{
				val[i] = _x[ind[i]];
			}
		}

		internal void GetSlacks(double[] slacks, double[] qslacks)
		{
			// Each slack array is filled only when non-null, computed from _x against the model's
			// LP.
			if (slacks != null)
			{
				CALL(
					SelvatoStubs.CPXslackfromx(GetSelvatoI().GetEnv(), GetSelvatoI().GetLP(), _x, slacks));
			}

			if (qslacks != null)
			{
				CALL(
					SelvatoStubs.CPXqconstrslackfromx(GetSelvatoI().GetEnv(), GetSelvatoI().GetLP(), _x, qslacks));
			}
		}

		internal object GetNodeData()
		{
			return GetObjectNodeInfo(210, 0L);
		}

		internal object SetNodeData(object data)
		{
			object outObj = null;
			CALL(
				SelvatoStubs.CPXScallbacksetuserhandle(GetEnv(), GetCBdata(), GetWherefrom(), data, ref outObj));
			return outObj;
		}

		internal int GetNodeId()
		{
			return GetIntNodeInfo(209, 0L);
		}

		internal void Reject()
		{
			// Clears the feasibility flag and sets user action 2.
			_isFeas[0] = 0;
			_userAction[0] = 2;
		}
	}
}
