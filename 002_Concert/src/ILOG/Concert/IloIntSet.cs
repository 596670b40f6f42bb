/*
 * Declares a mutable integer set with add, remove, count and membership test.
 */
namespace ILOG.Concert {
    
  public interface IloIntSet {
    void Add(int element);
    void Add(int[] elements);
    void Remove(int element);
    void Remove(int[] elements);
    int Size();
    bool Contains(int element);
  }
}
