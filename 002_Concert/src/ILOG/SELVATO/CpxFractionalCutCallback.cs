namespace ILOG.SELVATO
{
	internal class CpxFractionalCutCallback : CpxMIPCallback
	{
		internal CpxFractionalCutCallback(Selvato.Callback usercb) : base(usercb)
		{
		}

		internal override int GetCBType()
		{
			return 7;
		}

		internal double GetProgress()
		{
			return GetDoubleInfo(116);
		}
	}
}
