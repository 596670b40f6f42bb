namespace ILOG.Concert
{
	public interface ILinearIntExprEnumerator : System.Collections.IEnumerator
	{
		IIntVar IntVar
		{
			set;
			get;
		}

		int Value
		{
			set;
			get;
		}
	}
}
