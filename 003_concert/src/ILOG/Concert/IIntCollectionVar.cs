namespace ILOG.Concert
{
	public interface IIntCollectionVar
	{
	}
}
