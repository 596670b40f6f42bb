/*
 * Cut callback that reports the FractionalCut type; GetProgress returns double info item 116.
 */
namespace ILOG.SELVATO
{
	internal class CpxFractionalCutCallback : CpxMIPCallback
	{
		internal CpxFractionalCutCallback(Selvato.Callback usercb) : base(usercb)
		{
		}

		internal override int GetCBType()
		{
			return Type.FractionalCut;
		}

		internal double GetProgress()
		{
			return GetDoubleInfo(116);
		}
	}
}
