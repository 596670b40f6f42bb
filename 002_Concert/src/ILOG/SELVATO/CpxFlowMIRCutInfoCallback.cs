/*
 * Info callback that reports the FlowMIRCutInfo type; GetProgress returns double info item 121.
 */
namespace ILOG.SELVATO
{
	internal class CpxFlowMIRCutInfoCallback : CpxMIPInfoCallback
	{
		internal CpxFlowMIRCutInfoCallback(Selvato.Callback usercb) : base(usercb)
		{
		}

		internal override int GetCBType()
		{
			return Type.FlowMIRCutInfo;
		}

		internal double GetProgress()
		{
			return GetDoubleInfo(121);
		}
	}
}
