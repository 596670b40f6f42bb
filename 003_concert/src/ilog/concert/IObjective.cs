namespace ILOG.CONCERT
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
