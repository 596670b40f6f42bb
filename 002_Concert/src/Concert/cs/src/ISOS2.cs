/*
 * Constraint expression exposing its numeric variables and a matching array of double values.
 */
namespace ILOG.CONCERT {
    public interface ISOS2 : IConstraint, IIntExpr, INumExpr, IAddable, ICopyable {
        INumVar[] NumVars { get; }
        double[] Values { get; }
    }
}
