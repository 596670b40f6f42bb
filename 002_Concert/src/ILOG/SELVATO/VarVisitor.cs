using System;
using ILOG.Concert;


namespace ILOG.SELVATO
{
	/// <summary>
	/// Class <code>VarVisitor</code>.
	/// </summary>
	internal class VarVisitor : CpxExprVisitor 
	{
		// The variables collected from the visited expressions.
		internal System.Collections.ArrayList _vars = new System.Collections.ArrayList();
		
        // Visit method for numeric variables.
		public virtual System.Object VisitNumVar(CpxNumVar var) 
		{
			// Variables are appended in visit order with no duplicate check, so x*x yields x
			// twice.
			_vars.Add(var);
			return null;
		}
		
        // Visit method for linear expressions.
		public virtual System.Object VisitLinearExpr(CpxLinearExpr lin) 
		{
	        CpxLinearExpr.LinEnumerator it = new CpxLinearExpr.LinEnumerator(lin); 
            while (it.HasNext()) 
			{
			   _vars.Add(it.NextCpxVar());
            }
			
			return null;
		}
		
        // Visit method for negative expressions.
		public virtual System.Object VisitNegative(CpxNegative neg) 
		{
			// Negation adds nothing of its own; only the inner expression's variables are
			// collected.
			return neg.GetExpr().Accept(this);
		}
		
        // Visit method for linked expressions
		public virtual System.Object VisitLinkedExpr(CpxLinkedExpr e) {
			for(CpxLinkedExpr.Link link = e.first;
				 link != e.last;
				 link = link.next) {
				link.expr.Accept(this);
			}
			if(e.last != null)
				e.last.expr.Accept(this);
			return null;
		}

        // Visit method for multiplication expressions.
		public  virtual System.Object VisitMult(CpxMult neg) 
		{
			neg.GetLeft().Accept(this);
            neg.GetRight().Accept(this);
			
			return null;
		}
		
		// Visit method for quadratic terms.
		public virtual System.Object VisitQTerm(CpxQTerm q) 
		{
			_vars.Add(q.GetVar1());
			_vars.Add(q.GetVar2());
			return null;
		}
		
		// Visit method for quadratic expression.
		public virtual System.Object VisitQExpr(CpxQExpr q) 
		{
			CpxQExpr.QuadEnumerator quadIt = new CpxQExpr.QuadEnumerator( q );
			while ( quadIt.MoveNext() ) 
			{
				_vars.Add(quadIt.GetCpxVar1());
				_vars.Add(quadIt.GetCpxVar2());
			}
			return null;
		}
		
		// Visit method for expression L + Q
		public virtual System.Object VisitQLExpr(CpxQLExpr ql) 
		{
			VisitLinearExpr(ql._lin);
			VisitQExpr(ql._quad);
			return null;
		}

        // Visit methods for constants.
		public virtual System.Object VisitConst(CpxConstExpr neg) 
		{
			// Constants contribute no variables.
			return null;
		}
		
		// Transform the list into a vector.
		internal virtual CpxNumVar[] GetVars()
		{ 
		    int j = 0;
			int i =0;
			
			CpxNumVar[] vars = new CpxNumVar[_vars.Count];
			
			// Every collected entry must be a CpxNumVar, or the cast throws.
			for ( int sz = _vars.Count; j < sz; j++ )
			    vars[i++] = (CpxNumVar)_vars[j];
			
			return vars;
		}
	}
}
