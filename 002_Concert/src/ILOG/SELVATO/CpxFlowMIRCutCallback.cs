/*
 * Cut callback that reports the FlowMIRCut type; GetProgress returns double info item 121.
 */
namespace ILOG.SELVATO
{
	internal class CpxFlowMIRCutCallback : CpxMIPCallback
	{
		internal CpxFlowMIRCutCallback(Selvato.Callback usercb) : base(usercb)
		{
		}

		internal override int GetCBType()
		{
			return Type.FlowMIRCut;
		}

		internal double GetProgress()
		{
			return GetDoubleInfo(121);
		}
	}
}
