/*
 * Adds visitor dispatch through Accept to the Concert expression and copy interfaces.
 */
namespace ILOG.SELVATO {
    public interface CpxNumExpr : ILOG.Concert.INumExpr, ILOG.Concert.ICopyable, ILOG.Concert.IIntExpr, CpxCopyable {
        object Accept(CpxExprVisitor v);
    }
}
