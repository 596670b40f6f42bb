namespace ILOG.Concert
{
	public interface INumExpr : ICopyable
	{
	}
}
