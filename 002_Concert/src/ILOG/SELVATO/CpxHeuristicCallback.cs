using System;
using ILOG.Concert;
using ILOG.SELVATO;

namespace ILOG.SELVATO
{
	internal class CpxHeuristicCallback : CpxHSCallback
	{
		internal double[] _objVal;

		internal double[] _x;

		internal int[] _checkFeas;

		internal void SetObjVal(double[] objVal)
		{
			_objVal = objVal;
		}

		internal void SetX(double[] x)
		{
			_x = x;
		}

		internal void SetChkFeas(int[] feas)
		{
			_checkFeas = feas;
		}

		internal CpxHeuristicCallback(Selvato.Callback usercb) : base(usercb)
		{
		}

		internal override int GetCBType()
		{
			return 14;
		}

		internal virtual void SetBounds(INumVar var, double lb, double ub)
		{
			int[] array = new int[1] { GetVarIndexValue(var) };
			double[] array2 = new double[1] { lb };
			double[] array3 = new double[1] { ub };
			SetBounds(array, array2, array3, 1);
		}

		internal virtual void SetBounds(INumVar[] var, double[] lb, double[] ub, int start, int num)
		{
			int[] array = new int[num];
			for (int i = 0; i < num; i++)
			{
				array[i] = GetVarIndexValue(var[i + start]);
			}

			if (start == 0)
			{
				SetBounds(array, lb, ub, num);
				return;
			}

			double[] array2 = new double[num];
			double[] array3 = new double[num];
			Array.Copy(lb, start, array2, 0, num);
			Array.Copy(ub, start, array3, 0, num);
			SetBounds(array, array2, array3, num);
		}

		internal virtual void SetSolution(INumVar[] vars, double[] vals, int start, int num)
		{
			SetSolution(vars, vals, start, num, 0.0);
			_objVal[0] = GetSelvatoI().ObjFromX(_x);
		}

		internal virtual void SetSolution(INumVar[] vars, double[] vals, int start, int num, double obj)
		{
			int num2 = start + num;
			int[] array = new int[num2];
			for (int i = start; i < num2; i++)
			{
				array[i] = GetVarIndexValue(vars[i]);
			}

			SetSolution(array, vals, start, num, obj);
		}

		internal void GetSolnInfo(int[] info)
		{
		}

		internal void SetBounds(int[] var, double[] lb, double[] ub, int num)
		{
			int[] array = new int[num];
			if (GetRedLP() != IntPtr.Zero)
			{
				int[] array2 = new int[GetNcols()];
				CALL(
					SelvatoStubs.CPXgetprestat(GetSelvatoI().GetEnv(), GetSelvatoI().GetLP(), null, array2, null, null, null));
				for (int i = 0; i < num; i++)
				{
					int num2 = array2[var[i]];
					if (num2 >= 0)
					{
						array[i] = num2;
						continue;
					}
					throw new CpxException(1201, GetSelvatoI().GetErrorMessage(1201));
				}
			}
			else
			{
				for (int i = 0; i < num; i++)
				{
					array[i] = var[i];
				}
			}

			byte[] array3 = new byte[num];
			for (int i = 0; i < num; i++)
			{
				array3[i] = 76;
			}

			CALL(SelvatoStubs.CPXchgbds(GetEnv(), GetNodeLP(), num, array, array3, lb));
			for (int i = 0; i < num; i++)
			{
				array3[i] = 85;
			}

			CALL(SelvatoStubs.CPXchgbds(GetEnv(), GetNodeLP(), num, array, array3, ub));
		}

		internal void SetSolution(int[] vars, double[] vals, int start, int num, double obj)
		{
			int ncols = GetNcols();
			CALL(
				SelvatoStubs.CPXgetcallbacknodex(GetEnv(), GetCBdata(), GetWherefrom(), _x, 0, ncols - 1));
			int num2 = start + num;
			for (int i = start; i < num2; i++)
			{
				_x[vars[i]] = vals[i];
			}

			_objVal[0] = obj;
			_checkFeas[0] = 1;
			_userAction[0] = 2;
		}
	}
}
