/*
 * Info callback that reports the FractionalCutInfo type; GetProgress returns double info item 116.
 */
namespace ILOG.SELVATO
{
	internal class CpxFractionalCutInfoCallback : CpxMIPInfoCallback
	{
		internal CpxFractionalCutInfoCallback(Selvato.Callback usercb) : base(usercb)
		{
		}

		internal override int GetCBType()
		{
			return Type.FractionalCutInfo;
		}

		internal double GetProgress()
		{
			return GetDoubleInfo(116);
		}
	}
}
