/*
 * Exception with code -5 and a fixed message; it keeps the unsupported expression so callers can
 * read it back through GetExpr.
 */
namespace ILOG.SELVATO
{
public class UnsupportedExpressionException : CpxException {
    internal ILOG.Concert.INumExpr _expr;
    
    public UnsupportedExpressionException(ILOG.Concert.INumExpr expr)
  : base(-5, "SELVATO Error: Unsupported expression")
    {
        _expr = expr;
    }

    public virtual ILOG.Concert.INumExpr GetExpr()
    {
        return _expr;
    }
} // class UnsupportedExpressionException
  
} // namespace
