namespace ILOG.SELVATO
{
	internal class CpxDisjunctiveCutCallback : CpxMIPCallback
	{
		internal CpxDisjunctiveCutCallback(Selvato.Callback usercb) : base(usercb)
		{
		}

		internal override int GetCBType()
		{
			return 8;
		}

		internal double GetProgress()
		{
			return GetDoubleInfo(118);
		}
	}
}
