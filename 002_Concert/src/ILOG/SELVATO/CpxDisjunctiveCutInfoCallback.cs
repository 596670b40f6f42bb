/*
 * Info callback that reports the DisjunctiveCutInfo type; GetProgress returns double info item
 * 118.
 */
namespace ILOG.SELVATO
{
	internal class CpxDisjunctiveCutInfoCallback : CpxMIPInfoCallback
	{
		internal CpxDisjunctiveCutInfoCallback(Selvato.Callback usercb) : base(usercb)
		{
		}

		internal override int GetCBType()
		{
			return Type.DisjunctiveCutInfo;
		}

		internal double GetProgress()
		{
			return GetDoubleInfo(118);
		}
	}
}
