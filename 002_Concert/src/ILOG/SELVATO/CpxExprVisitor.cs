/*
 * Declares a visitor with one method per concrete expression kind, each returning object, so a
 * caller can dispatch on the expression kind through CpxNumExpr.Accept.
 */
namespace ILOG.SELVATO {
    public interface CpxExprVisitor {
        object VisitNumVar(CpxNumVar @var);
        object VisitLinearExpr(CpxLinearExpr scalprod);
        object VisitNegative(CpxNegative neg);
        object VisitLinkedExpr(CpxLinkedExpr link);
        object VisitMult(CpxMult neg);
        object VisitQTerm(CpxQTerm neg);
        object VisitConst(CpxConstExpr neg);
        object VisitQExpr(CpxQExpr qe);
        object VisitQLExpr(CpxQLExpr ql);
    }
}
