/*
 * Constraint expression exposing its numeric variables and a matching array of double values.
 */
namespace ILOG.CONCERT {
    public interface ISOS1 : IConstraint, IIntExpr, INumExpr, IAddable, ICopyable {
        INumVar [] NumVars { get; }
        double [] Values { get; }
    }
}
