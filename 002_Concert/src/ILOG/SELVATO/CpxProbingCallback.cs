/*
 * Callback that reports the Probing type; GetPhase and GetProgress read info items 113 and 114.
 */
namespace ILOG.SELVATO
{
	internal class CpxProbingCallback : CpxMIPCallback
	{
		internal CpxProbingCallback(Selvato.Callback usercb) : base(usercb)
		{
		}

		internal override int GetCBType()
		{
			return Type.Probing;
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
