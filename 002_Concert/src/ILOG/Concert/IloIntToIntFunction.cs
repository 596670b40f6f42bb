/*
 * Declares a callback that maps one integer to an integer value.
 */
namespace ILOG.Concert {
 
  public interface IloIntToIntFunction {
    int Value(int element);
  }
  
}
