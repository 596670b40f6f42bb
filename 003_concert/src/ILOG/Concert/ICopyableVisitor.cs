namespace ILOG.Concert
{
	public interface ICopyableVisitor
	{
		void BeginVisit(ICopyable copyable);
		void VisitChild(ICopyable parent, ICopyable child);
		void EndVisit(ICopyable copyable);
	}
}
