/*
 * Declares a callback that maps one integer to a double value.
 */
namespace ILOG.Concert {
  
  public interface IloIntToNumFunction {
    double Value(int element);
  }
  
}
