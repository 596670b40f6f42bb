/*
 * Declares an integer set variable described by possible and required elements, each adjustable.
 */
namespace ILOG.Concert {
  
  public interface IloIntSetVar {
    bool IsPossible(int element);
    void AddPossible(int element);
    void RemovePossible(int element);
    bool IsRequired(int element);
    void AddRequired(int element);
    void RemoveRequired(int element);
  }
}
