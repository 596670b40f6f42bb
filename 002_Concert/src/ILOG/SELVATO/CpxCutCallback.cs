/*
 * Builds a linear cut from a range constraint and passes it to the native solver as a global or
 * local cut. Cut2lin uses the per-column scratch array _mark, which InitThreads sizes to the
 * column count. MakeClone gives each clone its own _mark array of the same length. AddCut and
 * AddLocalCut make one native add per finite side of the range, and each add is followed by
 * SetUserAction(2). The _lazy flag picks the reported callback type and decides whether GetSource
 * queries the node.
 */
using System;
using ILOG.Concert;

namespace ILOG.SELVATO
{
	internal class CpxCutCallback : CpxControlCallback
	{
		internal int[] _mark;

		internal bool _abortCutLoop;

		internal override CpxCallback MakeClone()
		{
			CpxCutCallback cpxCutCallback = (CpxCutCallback)base.MakeClone();
			cpxCutCallback._mark = new int[_mark.Length];
			return cpxCutCallback;
		}

		internal bool _lazy = true;

		internal CpxCutCallback(Selvato.Callback usercb, bool lazy) : base(usercb)
		{
			_lazy = lazy;
		}

		internal int GetSource()
		{
			// Only lazy callbacks query the node. A library exception here is swallowed, so the
			// result falls back to -1, the same value that non-lazy callbacks get.
			if (_lazy)
			{
				try
				{
					return GetIntNodeInfo(143, 0L);
				}
				catch (ILOG.Concert.Exception)
				{
				}
			}

			return -1;
		}

		internal override int GetCBType()
		{
			if (!_lazy)
			{
				return Type.UserCut;
			}

			return Type.LazyConstraint;
		}

		internal override bool InitThreads(int nThreads, int ncols)
		{
			_mark = new int[ncols];
			return base.InitThreads(nThreads, ncols);
		}

		internal static int Cut2lin(CpxRange cut, int[] mark, int[][] ind, double[][] val)
		{
			// Quadratic ranges are rejected before any array is built.
			if (cut.IsQC())
			{
				throw new NotSupportedException("cutting with quadratic constraint");
			}

			CpxQLExpr cpxQLExpr = (CpxQLExpr)cut.GetCpxExpr();
			// This runs before the linear terms are read, with _mark as scratch, so the count,
			// values and variables below are taken after this step.
			cpxQLExpr._lin.RemoveDuplicatesSafe(mark);
			int linearNum = cpxQLExpr.GetLinearNum();
			double[] linearVals = cpxQLExpr.GetLinearVals();
			CpxNumVar[] linearVars = cpxQLExpr.GetLinearVars();
			int[] indices = new int[linearNum];
			for (int i = 0; i < linearNum; i++)
			{
				indices[i] = linearVars[i].GetModelIndex();
			}

			// Results leave through the one-element jagged arrays, and the return value is the
			// nonzero count.
			ind[0] = indices;
			val[0] = linearVals;
			return linearNum;
		}

		internal virtual IRange AddCut(IRange icut, int cutmanagement)
		{
			int[][] ind = new int[1][];
			double[][] val = new double[1][];
			int nzcnt = Cut2lin((CpxRange)icut, _mark, ind, val);
			AddCut(icut.LB, nzcnt, ind[0], val[0], icut.UB, cutmanagement);
			return icut;
		}

		internal virtual IRange AddLocalCut(IRange icut)
		{
			int[][] ind = new int[1][];
			double[][] val = new double[1][];
			int nzcnt = Cut2lin((CpxRange)icut, _mark, ind, val);
			AddLocalCut(icut.LB, nzcnt, ind[0], val[0], icut.UB);
			return icut;
		}

		internal void AddCut(double lb, int num, int[] ind, double[] val, double ub, int cutmanagement)
		{
			// An equality range becomes a single cut with rhs lb. Otherwise each finite side
			// becomes its own cut with a different sense code. For example, 1 <= expr <= 5 yields
			// two cuts that share ind and val, while an infinite lb with ub 5 yields only the ub
			// cut.
			if (lb == ub)
			{
				CALL(SelvatoStubs.CPXcutcallbackadd(GetEnv(), GetCBdata(), GetWherefrom(), num, lb, 69, ind, val, cutmanagement));
				SetUserAction(2);
				return;
			}

			if (ub < SelvatoStubs.CPX_INFBOUND)
			{
				CALL(SelvatoStubs.CPXcutcallbackadd(GetEnv(), GetCBdata(), GetWherefrom(), num, ub, 76, ind, val, cutmanagement));
				SetUserAction(2);
			}

			if (lb > -SelvatoStubs.CPX_INFBOUND)
			{
				CALL(SelvatoStubs.CPXcutcallbackadd(GetEnv(), GetCBdata(), GetWherefrom(), num, lb, 71, ind, val, cutmanagement));
				SetUserAction(2);
			}
		}

		internal void AddLocalCut(double lb, int num, int[] ind, double[] val, double ub)
		{
			if (lb == ub)
			{
				CALL(SelvatoStubs.CPXcutcallbackaddlocal(GetEnv(), GetCBdata(), GetWherefrom(), num, lb, 69, ind, val));
				SetUserAction(2);
				return;
			}

			if (ub < SelvatoStubs.CPX_INFBOUND)
			{
				CALL(SelvatoStubs.CPXcutcallbackaddlocal(GetEnv(), GetCBdata(), GetWherefrom(), num, ub, 76, ind, val));
				SetUserAction(2);
			}

			if (lb > -SelvatoStubs.CPX_INFBOUND)
			{
				CALL(SelvatoStubs.CPXcutcallbackaddlocal(GetEnv(), GetCBdata(), GetWherefrom(), num, lb, 71, ind, val));
				SetUserAction(2);
			}
		}
	}
}
