namespace ILOG.SELVATO
{
	internal class CpxFractionalCutInfoCallback : CpxMIPInfoCallback
	{
		internal CpxFractionalCutInfoCallback(Selvato.Callback usercb) : base(usercb)
		{
		}

		internal override int GetCBType()
		{
			return 19;
		}

		internal double GetProgress()
		{
			return GetDoubleInfo(116);
		}
	}
}
