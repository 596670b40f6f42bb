/*
 * Info callback that reports the ProbingInfo type; GetPhase and GetProgress read info items 113
 * and 114.
 */
namespace ILOG.SELVATO
{
	internal class CpxProbingInfoCallback : CpxMIPInfoCallback
	{
		internal CpxProbingInfoCallback(Selvato.Callback usercb) : base(usercb)
		{
		}

		internal override int GetCBType()
		{
			return Type.ProbingInfo;
		}

		internal int GetPhase()
		{
			return GetIntInfo(113);
		}

		internal double GetProgress()
		{
			return GetDoubleInfo(114);
		}
	}
}
