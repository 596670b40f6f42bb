/*
 * Declares a constraint that pairs one INumVar with a NumVarBoundType.
 */
namespace ILOG.Concert {
    public interface INumVarBound : IConstraint, IIntExpr, INumExpr, ICopyable, IAddable {
        NumVarBoundType Type {
            get;
        }
        INumVar Var {
            get;
        }
    }
}
