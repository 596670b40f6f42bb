namespace ILOG.Concert
{
	public interface ILinearNumExprEnumerator : System.Collections.IEnumerator
	{
		INumVar NumVar
		{
			set;
			get;
		}

		double Value
		{
			set;
			get;
		}
	}
}
