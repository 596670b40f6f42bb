/*
 * Declares an addable, copyable conversion that reports the NumVarType of a given INumVar.
 */
namespace ILOG.Concert {
    public interface IConversion : IAddable, ICopyable {
        NumVarType GetType(INumVar @var);
    }
}
