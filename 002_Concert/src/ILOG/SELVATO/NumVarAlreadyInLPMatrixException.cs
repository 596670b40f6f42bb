/*
 * Exception that holds the variable it was built with, readable through GetNumVar; outside this
 * assembly it can be caught but not constructed.
 */
using System;

namespace ILOG.SELVATO
{


using System;

public class NumVarAlreadyInLPMatrixException : ILOG.Concert.Exception 
{
    private ILOG.Concert.INumVar _var;
        
    private NumVarAlreadyInLPMatrixException()
    {}
    
    internal NumVarAlreadyInLPMatrixException(ILOG.Concert.INumVar v) 
    {
        _var = v;
    } 

    public virtual ILOG.Concert.INumVar GetNumVar()
    {
        return _var;
    }

} // class NumVarAlreadyInLPMatrixException
  
} // namespace
