namespace ILOG.Concert
{
	public interface IObjective : IAddable
	{
		ObjectiveSense Sense
		{
			set;
			get;
		}

		INumExpr Expr
		{
			set;
			get;
		}

		void ClearExpr();
	}
}
