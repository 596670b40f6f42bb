/*
 * Cut callback that reports the DisjunctiveCut type; GetProgress returns double info item 118.
 */
namespace ILOG.SELVATO
{
	internal class CpxDisjunctiveCutCallback : CpxMIPCallback
	{
		internal CpxDisjunctiveCutCallback(Selvato.Callback usercb) : base(usercb)
		{
		}

		internal override int GetCBType()
		{
			return Type.DisjunctiveCut;
		}

		internal double GetProgress()
		{
			return GetDoubleInfo(118);
		}
	}
}
