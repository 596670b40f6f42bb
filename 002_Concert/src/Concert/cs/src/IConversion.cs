/*
 * Addable, copyable object that reports the NumVarType it assigns to a given numeric variable.
 */
namespace ILOG.CONCERT {
    public interface IConversion : IAddable, ICopyable {
        NumVarType GetType (INumVar var);
    }
}
