namespace ILOG.CONCERT
{
	public interface ICopyable
	{
		void VisitChildren(ICopyableVisitor visitor);
		ICopyable MakeClone(CloneManager copy);
	}
}
