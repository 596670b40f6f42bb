/*
 * Declares a constraint holding INumVar objects alongside a double array of values.
 */
namespace ILOG.Concert {
    public interface ISOS1 : IConstraint, IIntExpr, INumExpr, ICopyable, IAddable {
        INumVar[] NumVars {
            get;
        }
        double[] Values {
            get;
        }
    }
}
