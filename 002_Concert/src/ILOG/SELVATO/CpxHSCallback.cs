/*
 * Base for callbacks that work on the current node LP. It queries feasibility and status and can
 * re-solve the LP with a chosen algorithm.
 */
namespace ILOG.SELVATO
{
	internal abstract class CpxHSCallback : CpxControlCallback
	{
		internal CpxHSCallback(Selvato.Callback usercb) : base(usercb)
		{
		}

		internal bool IsPfeas()
		{
			// A nonzero return from the query counts as not feasible; otherwise the flag written
			// into _intAux[0] decides.
			if (SelvatoStubs.CPXsolninfo(GetEnv(), GetNodeLP(), null, null, null, _intAux) != 0)
			{
				return false;
			}
			return _intAux[0] == 1;
		}

		internal bool IsDfeas()
		{
			if (SelvatoStubs.CPXsolninfo(GetEnv(), GetNodeLP(), null, null, _intAux, null) != 0)
			{
				return false;
			}
			return _intAux[0] == 1;
		}

		internal int GetSelvatoStatus()
		{
			return SelvatoStubs.CPXgetstat(GetEnv(), GetNodeLP());
		}

		internal void SolveAlg(int alg)
		{
			int status = 0;
			// Codes 1, 4 and 3 pick specific optimizers. Any other value, 0 included, falls back
			// to the dual optimizer.
			switch (alg)
			{
				case 1:
					status = SelvatoStubs.CPXprimopt(GetEnv(), GetNodeLP());
					break;
				case 4:
					status = SelvatoStubs.CPXhybbaropt(GetEnv(), GetNodeLP(), 0);
					break;
				case 3:
					status = SelvatoStubs.CPXhybnetopt(GetEnv(), GetNodeLP(), 100);
					break;
				default:
					status = SelvatoStubs.CPXdualopt(GetEnv(), GetNodeLP());
					break;
			}

			// CPXERR_PRESLV_INForUNBD is accepted like success, so it does not throw. Every other
			// nonzero status raises a CpxException.
			switch (status)
			{
				case SelvatoStubs.CPXERR_PRESLV_INForUNBD:
				case 0:
					break;
				default:
					throw new CpxException(status, GetSelvatoI().GetErrorMessage(status));
			}
		}
	}
}
