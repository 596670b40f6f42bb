/*
 * Lets a heuristic callback change bounds on the node LP and propose a candidate solution. Results
 * go back through arrays supplied by SetObjVal, SetX and SetChkFeas, which must be set before
 * SetSolution runs. SetSolution writes values into _x and the objective into _objVal[0], then sets
 * the feasibility-check flag and user action 2. The overloads that take model variables convert
 * them to column indices and delegate to the index-based forms.
 */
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
			return Type.Heuristic;
		}

		internal virtual void SetBounds(INumVar var, double lb, double ub)
		{
			int[] ind = new int[1] { GetVarIndexValue(var) };
			double[] lbs = new double[1] { lb };
			double[] ubs = new double[1] { ub };
			SetBounds(ind, lbs, ubs, 1);
		}

		internal virtual void SetBounds(INumVar[] var, double[] lb, double[] ub, int start, int num)
		{
			int[] ind = new int[num];
			for (int i = 0; i < num; i++)
			{
				ind[i] = GetVarIndexValue(var[i + start]);
			}

			// With start 0, the caller's arrays are passed unchanged. Otherwise the slice [start,
			// start+num) is copied so that lb[0] lines up with ind[0].
			if (start == 0)
			{
				SetBounds(ind, lb, ub, num);
				return;
			}

			double[] lbPart = new double[num];
			double[] ubPart = new double[num];
			Array.Copy(lb, start, lbPart, 0, num);
			Array.Copy(ub, start, ubPart, 0, num);
			SetBounds(ind, lbPart, ubPart, num);
		}

		internal virtual void SetSolution(INumVar[] vars, double[] vals, int start, int num)
		{
			// Passes an obj of 0.0, then overwrites _objVal[0] with the objective computed from
			// the filled _x.
			SetSolution(vars, vals, start, num, 0.0);
			_objVal[0] = GetSelvatoI().ObjFromX(_x);
		}

		internal virtual void SetSolution(INumVar[] vars, double[] vals, int start, int num, double obj)
		{
			int end = start + num;
			// ind is sized start+num and filled only from start, so it stays aligned with vals for
			// the index overload.
			int[] ind = new int[end];
			for (int i = start; i < end; i++)
			{
				ind[i] = GetVarIndexValue(vars[i]);
			}

			SetSolution(ind, vals, start, num, obj);
		}

		internal void GetSolnInfo(int[] info)
		{
		}

		internal void SetBounds(int[] var, double[] lb, double[] ub, int num)
		{
			int[] ind = new int[num];
			// When GetRedLP is non-null, model column indices are mapped through pcstat; for
			// example, pcstat[7]=3 sends column 7 to 3. A negative entry means the column has no
			// counterpart, and error 1201 is thrown.
			if (GetRedLP() != IntPtr.Zero)
			{
				int[] pcstat = new int[GetNcols()];
				CALL(
					SelvatoStubs.CPXgetprestat(GetSelvatoI().GetEnv(), GetSelvatoI().GetLP(), null, pcstat, null, null, null));
				for (int i = 0; i < num; i++)
				{
					int reducedIndex = pcstat[var[i]];
					if (reducedIndex >= 0)
					{
						ind[i] = reducedIndex;
						continue;
					}
					throw new CpxException(1201, GetSelvatoI().GetErrorMessage(1201));
				}
			}
			else
			{
				for (int i = 0; i < num; i++)
				{
					ind[i] = var[i];
				}
			}

			byte[] boundTypes = new byte[num];
			for (int i = 0; i < num; i++)
			{
				boundTypes[i] = 76;
			}

			// Lower and upper bounds are set in two calls over the same indices, each with its own
			// bound-type code.
			CALL(SelvatoStubs.CPXchgbds(GetEnv(), GetNodeLP(), num, ind, boundTypes, lb));
			for (int i = 0; i < num; i++)
			{
				boundTypes[i] = 85;
			}

			CALL(SelvatoStubs.CPXchgbds(GetEnv(), GetNodeLP(), num, ind, boundTypes, ub));
		}

		internal void SetSolution(int[] vars, double[] vals, int start, int num, double obj)
		{
			int ncols = GetNcols();
			// _x is first filled with the node's values for all columns, so entries outside
			// [start, start+num) keep those values.
			CALL(
				SelvatoStubs.CPXgetcallbacknodex(GetEnv(), GetCBdata(), GetWherefrom(), _x, 0, ncols - 1));
			int end = start + num;
			for (int i = start; i < end; i++)
			{
				_x[vars[i]] = vals[i];
			}

			_objVal[0] = obj;
			_checkFeas[0] = 1;
			_userAction[0] = 2;
		}
	}
}
