namespace ILOG.Concert
{
	public interface ILinearNumExpr : INumExpr, ICopyable
	{
		double Constant
		{
			set;
			get;
		}

		void AddTerm(double coef, INumVar var);
		void AddTerm(INumVar var, double coef);
		void AddTerms(double[] coef, INumVar[] var, int start, int num);
		void AddTerms(INumVar[] var, double[] coef, int start, int num);
		void AddTerms(double[] coef, INumVar[] var);
		void AddTerms(INumVar[] var, double[] coef);
		void Add(ILinearNumExpr sc);
		void Clear();
		void Remove(INumVar var);
		void Remove(INumVar[] var, int start, int num);
		void Remove(INumVar[] var);
		ILinearNumExprEnumerator GetLinearEnumerator();
	}
}
