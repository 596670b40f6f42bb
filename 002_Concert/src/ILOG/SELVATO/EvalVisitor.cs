/*
 * Computes the numeric value of an expression tree for one solution vector. Each visit method
 * writes its result into _val, reading variable values from _vals by each variable's index. Every
 * visit overwrites _val, so compound nodes keep partial results in locals before visiting the next
 * child. GetValue returns the last result and drops the vector, so an instance serves one
 * evaluation.
 */
using System;
using ILOG.Concert;


namespace ILOG.SELVATO
{
	/// <summary>
	/// Class <code>IloEvalVisitor</code>.
	/// </summary>
	internal class EvalVisitor : CpxExprVisitor 
	{
		internal double[] _vals;
	    internal double _val;
		
		
		internal EvalVisitor(double[] vals):base() 
		{
			_vals = vals; _val = 0;
		}
		
		internal double GetValue() 
		{
			_vals = null;
			return _val;
		}

        // Visit method for numeric variables.
		public virtual System.Object VisitNumVar(CpxNumVar var) 
		{
         _val = _vals[var.GetVarIndexValue()];
		
			return null;
		}
		
        // Visit method for linear expressions.
		public virtual System.Object VisitLinearExpr(CpxLinearExpr lin) 
		{
			// Starts from the constant and adds each coefficient times its variable's value. For
			// example, constant 3 with the term 2 * x, where x has value 4, gives 11.
			_val = lin.GetCpxConstant();
	        CpxLinearExpr.LinEnumerator it = new CpxLinearExpr.LinEnumerator(lin); 
            while (it.HasNext()) 
			{
				  _val += _vals[it.NextCpxVar().GetVarIndexValue()] * it.GetCpxValue();
            }
			
			return null;
		}
		
        // Visit method for negative expressions.
		public virtual System.Object VisitNegative(CpxNegative neg) 
		{
			neg.GetExpr().Accept(this);
			_val = -(_val);
			
			return null;
		}
		
        // Visit method for linked expressions.
		public virtual System.Object VisitLinkedExpr(CpxLinkedExpr e)
		{
			double result = 0.0;
			// Sums every link up to but excluding last, then last itself, so each child
			// contributes exactly once.
			for(CpxLinkedExpr.Link link = e.first;
				 link != e.last;
				 link = link.next) {
				link.expr.Accept(this);
				result += _val;
			}
			if(e.last != null) {
				e.last.expr.Accept(this);
				result += _val;
			}
			_val = result;
			return null;
		}

        // Visit method for multiplication expressions.
		public  virtual System.Object VisitMult(CpxMult neg) 
		{
			neg.GetLeft().Accept(this);
			// The left value is saved because visiting the right side overwrites _val.
			double lval = _val;
			neg.GetRight().Accept(this);
			_val = lval*_val;
			
			return null;
		}
		
		// Visit method for quadratic terms.
		public virtual System.Object VisitQTerm(CpxQTerm q) 
		{
			_val = q.GetVal();
			_val*= _vals[q.GetVar1().GetVarIndexValue()];
			_val*= _vals[q.GetVar2().GetVarIndexValue()];
			return null;
		}
		
		// Visit method for quadratic expression.
		public virtual System.Object VisitQExpr(CpxQExpr q) 
		{
			_val = 0.0;
			CpxQExpr.QuadEnumerator quadIt = new CpxQExpr.QuadEnumerator( q );
			while ( quadIt.MoveNext() ) 
			{
				_val += quadIt.GetCpxValue() * _vals[quadIt.GetCpxVar1().GetVarIndexValue()] * _vals[quadIt.GetCpxVar2().GetVarIndexValue()];
			}
			return null;
		}
		
		// Visit method for expression L + Q
		public virtual System.Object VisitQLExpr(CpxQLExpr lq) 
		{
			VisitLinearExpr( lq._lin );
			// The linear part is saved because VisitQExpr resets _val to 0 before summing.
			double valtemp = _val;
			VisitQExpr( lq._quad );
			_val += valtemp;
			return null;
		}

        // Visit methods for constants.
		public virtual System.Object VisitConst(CpxConstExpr neg) 
		{
		    _val = neg.GetValue();
			return null;
		}
	}
}
