namespace ILOG.Concert
{
	public interface IIntVar : IIntExpr, INumVar, IIntCollectionVar
	{
		int Min
		{
			set;
			get;
		}

		int Max
		{
			set;
			get;
		}
	}
}
