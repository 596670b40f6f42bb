namespace ILOG.Concert
{
	public interface IConstraint : IIntExpr, IAddable
	{
	}
}
