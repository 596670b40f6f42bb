namespace ILOG.Concert
{
	public interface ICopyable
	{
		void VisitChildren(ICopyableVisitor visitor);
		ICopyable MakeClone(CloneManager copy);
	}
}
