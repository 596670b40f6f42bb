namespace ILOG.Concert
{
	public interface IIntExpr : INumExpr
	{
	}
}
