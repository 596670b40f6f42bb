/*
 * Exception with code -3 that stores the variables it was given. The single-variable constructor
 * wraps its argument in a one-element array, so GetNumVars returns an array in both cases.
 */
namespace ILOG.SELVATO
{
public class MultipleConversionException : CpxException {
    internal ILOG.Concert.INumVar[] _vars;

    public MultipleConversionException(ILOG.Concert.INumVar[] vars)
  : base(-3, "SELVATO Error: multiple type conversions on a variable")
    {
        _vars = vars;
    }

    public MultipleConversionException(ILOG.Concert.INumVar var)
  : base(-3, "SELVATO Error: multiple type conversions on a variable")
    {
        _vars = new ILOG.Concert.INumVar[1];
        _vars[0] = var;
    }

    public virtual ILOG.Concert.INumVar[] GetNumVars() 
    {
        return _vars;
    }
    
 } // class MultipleConversionException
  
} // namespace 
