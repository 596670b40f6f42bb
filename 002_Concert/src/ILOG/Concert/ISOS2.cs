/*
 * Has the same members as ISOS1: INumVar objects with a double array.
 */
namespace ILOG.Concert {
    public interface ISOS2 : IConstraint, IIntExpr, INumExpr, ICopyable, IAddable {
        INumVar[] NumVars {
            get;
        }
        double[] Values {
            get;
        }
    }
}
