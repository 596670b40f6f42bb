namespace ILOG.Concert
{
	public interface ILinearIntExpr : IIntExpr, INumExpr, ICopyable
	{
		int Constant
		{
			set;
			get;
		}

		void AddTerm(int coef, IIntVar var);
		void AddTerm(IIntVar var, int coef);
		void AddTerms(int[] coef, IIntVar[] var, int start, int num);
		void AddTerms(IIntVar[] var, int[] coef, int start, int num);
		void AddTerms(int[] coef, IIntVar[] var);
		void AddTerms(IIntVar[] var, int[] coef);
		void Add(ILinearIntExpr sc);
		void Clear();
		void Remove(IIntVar var);
		void Remove(IIntVar[] var, int start, int num);
		void Remove(IIntVar[] var);
		ILinearIntExprEnumerator GetLinearEnumerator();
	}
}
