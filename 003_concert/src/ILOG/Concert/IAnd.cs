namespace ILOG.Concert
{
	public interface IAnd : IConstraint
	{
	}
}
