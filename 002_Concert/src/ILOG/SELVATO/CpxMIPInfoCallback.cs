/*
 * Read-only view of MIP search statistics inside an informational callback. Node, sequence,
 * incumbent and count queries go through native calls that write into shared one-element aux
 * arrays (_intAux, _longAux, _doubleAux, _objectAux). Each getter reads element 0 right after its
 * call, because later calls reuse the same buffers. Cut and quality selectors are translated into
 * native info codes before reading.
 */
using System;

namespace ILOG.SELVATO
{
	internal class CpxMIPInfoCallback : CpxOptimizationCallback
	{
		protected internal CpxMIPInfoCallback(Selvato.Callback usercb) : base(usercb)
		{
		}

		internal override int GetCBType()
		{
			return Type.MIPInfo;
		}

		internal virtual int GetIntNodeInfo(int which, long node)
		{
			// The native call fills _intAux, and element 0 is passed through SelvatoI.TruncateLong
			// to give the int result.
			CALL(SelvatoStubs.CPXSgetcallbacknodeinfo(GetEnv(), GetCBdata(), GetWherefrom(), node, which, _intAux));
			return SelvatoI.TruncateLong(_intAux[0]);
		}

		internal virtual long GetLongNodeInfo(int which, long node)
		{
			CALL(SelvatoStubs.CPXSgetcallbacknodeinfo(GetEnv(), GetCBdata(), GetWherefrom(), node, which, _longAux));
			return _longAux[0];
		}

		internal virtual int GetIntSeqInfo(int which, long node)
		{
			CALL(SelvatoStubs.CPXSgetcallbackseqinfo(GetEnv(), GetCBdata(), GetWherefrom(), node, which, _intAux));
			return SelvatoI.TruncateLong(_intAux[0]);
		}

		internal virtual long GetLongSeqInfo(int which, long node)
		{
			CALL(SelvatoStubs.CPXSgetcallbackseqinfo(GetEnv(), GetCBdata(), GetWherefrom(), node, which, _longAux));
			return _longAux[0];
		}

		internal virtual object GetObjectNodeInfo(int which, long node)
		{
			// Cleared first so that a call which writes nothing returns null instead of an earlier
			// call's object.
			_objectAux[0] = null;
			CALL(SelvatoStubs.CPXSgetcallbacknodeinfo(GetEnv(), GetCBdata(), GetWherefrom(), node, which, _objectAux));
			return _objectAux[0];
		}

		internal virtual object GetObjectSeqInfo(int which, long node)
		{
			_objectAux[0] = null;
			CALL(SelvatoStubs.CPXSgetcallbackseqinfo(GetEnv(), GetCBdata(), GetWherefrom(), node, which, _objectAux));
			return _objectAux[0];
		}

		internal int GetMyThreadNum()
		{
			return GetIntInfo(123);
		}

		internal bool HasIncumbent()
		{
			return GetIntInfo(109) == 1;
		}

		internal double GetBestObjValue()
		{
			return GetDoubleInfo(102);
		}

		internal double GetMIPRelativeGap()
		{
			return GetDoubleInfo(125);
		}

		internal double GetCutoff()
		{
			return GetDoubleInfo(106);
		}

		internal double GetIncumbentObjValue()
		{
			return GetDoubleInfo(101);
		}

		internal double GetIncumbentValue(int col)
		{
			CALL(SelvatoStubs.CPXgetcallbackincumbent(GetEnv(), GetCBdata(), GetWherefrom(), _doubleAux, col, col));
			return _doubleAux[0];
		}

		internal void GetIncumbentValues(double[] val, int[] vars)
		{
			// vars must be non-empty, since vars[0] is read unconditionally. One contiguous block
			// from the smallest to the largest requested column is fetched, then entries are
			// picked out. For example, vars {5,2,9} fetches columns 2..9 into an 8-slot buffer and
			// gives val[0]=incumbent[3], val[1]=incumbent[0] and val[2]=incumbent[7].
			int max = vars[0];
			int min = vars[0];
			int count = vars.Length;
			for (int i = 1; i < count; i++)
			{
				if (vars[i] > max)
				{
					max = vars[i];
				}
				else if (vars[i] < min)
				{
					min = vars[i];
				}
			}

			double[] incumbent = new double[max - min + 1];
			CALL(
				SelvatoStubs.CPXgetcallbackincumbent(GetEnv(), GetCBdata(), GetWherefrom(), incumbent, min, max));
			for (int i = 0; i < count; i++)
			{
				val[i] = incumbent[vars[i] - min];
			}
		}

		internal virtual double[] GetIncumbentX()
		{
			int ncols = GetNcols();
			// Fetches every column from 0 to ncols-1 into a fresh array.
			double[] incumbent = new double[ncols];
			CALL(
				SelvatoStubs.CPXgetcallbackincumbent(GetEnv(), GetCBdata(), GetWherefrom(), incumbent, 0, ncols - 1));
			return incumbent;
		}

		internal int GetNcuts(int cut)
		{
			int which;
			// Maps a cut-type selector to its info code. Unlisted selectors such as 11-13 or 18-20
			// throw CPXERR_BAD_ARGUMENT. Several codes match the dedicated getters below; for
			// example, selector 0 reads the same item as GetNcovers.
			switch (cut)
			{
				case 0:
					which = 108;
					break;
				case 1:
					which = 111;
					break;
				case 2:
					which = 110;
					break;
				case 3:
					which = 107;
					break;
				case 4:
					which = 115;
					break;
				case 5:
					which = 120;
					break;
				case 6:
					which = 119;
					break;
				case 7:
					which = 117;
					break;
				case 8:
					which = 112;
					break;
				case 9:
					which = 122;
					break;
				case 10:
					which = 126;
					break;
				case 14:
					which = 133;
					break;
				case 15:
					which = 134;
					break;
				case 16:
					which = 135;
					break;
				case 17:
					which = 136;
					break;
				case 21:
					which = 137;
					break;
				default:
					throw new CpxException(SelvatoStubs.CPXERR_BAD_ARGUMENT, "Unsupported cut type in getNcuts()");
			}

			return GetIntInfo(which);
		}

		internal int GetNcliques()
		{
			return GetIntInfo(107);
		}

		internal int GetNcovers()
		{
			return GetIntInfo(108);
		}

		internal int GetNflowCovers()
		{
			return GetIntInfo(110);
		}

		internal int GetNflowPaths()
		{
			return GetIntInfo(119);
		}

		internal int GetNGUBcovers()
		{
			return GetIntInfo(111);
		}

		internal int GetNfractionalCuts()
		{
			return GetIntInfo(115);
		}

		internal int GetNdisjunctiveCuts()
		{
			return GetIntInfo(117);
		}

		internal int GetNMIRs()
		{
			return GetIntInfo(120);
		}

		internal int GetNimpliedBounds()
		{
			return GetIntInfo(112);
		}

		internal int GetNzeroHalfCuts()
		{
			return GetIntInfo(122);
		}

		internal int GetNMCFCuts()
		{
			return GetIntInfo(126);
		}

		internal long GetNnodes()
		{
			return GetLongInfo(140);
		}

		internal long GetNremainingNodes()
		{
			return GetLongInfo(141);
		}

		internal long GetNiterations()
		{
			return GetLongInfo(142);
		}

		internal double GetQuality(int which)
		{
			// Selectors 52-57 map in order to info codes 127-132, and any other selector requests
			// code -1.
			switch (which)
			{
				case 52:
					return GetDoubleInfo(127);
				case 53:
					return GetDoubleInfo(128);
				case 54:
					return GetDoubleInfo(129);
				case 55:
					return GetDoubleInfo(130);
				case 56:
					return GetDoubleInfo(131);
				case 57:
					return GetDoubleInfo(132);
				default:
					return GetDoubleInfo(-1);
			}
		}
	}
}
