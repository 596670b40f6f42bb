/*
 * Declares an INumVar with a settable SemiContLB double bound.
 */
namespace ILOG.Concert {
    public interface ISemiContVar : INumVar, INumExpr, ICopyable, IAddable {
        double SemiContLB {
            get;
            set;
        }
    }
}
