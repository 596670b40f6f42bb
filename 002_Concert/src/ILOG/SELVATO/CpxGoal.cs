using ILOG.Concert;


namespace ILOG.SELVATO
{
	/// <summary>
	/// Class that represent a goals.
	/// </summary>
	public abstract class CpxGoal: Selvato.Goal
	{
	}
}
