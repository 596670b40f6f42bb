namespace ILOG.Concert
{
	public interface IRange : IConstraint, IIntExpr, INumExpr, IAddable
	{

		double LB
		{
			set;
			get;
		}

		double UB
		{
			set;
			get;
		}

		void SetBounds(double lb, double ub);

		INumExpr Expr
		{
			set;
			get;
		}

		void ClearExpr();
	}
}
