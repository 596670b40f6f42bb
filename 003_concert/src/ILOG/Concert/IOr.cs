namespace ILOG.Concert
{
	public interface IOr : IConstraint
	{
	}
}
