namespace ILOG.Concert
{
	public interface IMultiCriterionExpr
	{
	}
}
