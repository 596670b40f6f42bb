using System;
using ILOG.Concert;

namespace ILOG.SELVATO {
   /// <summary>  Base class of expressions with a single operand.</summary>
   [System.Serializable]
   public abstract class CpxUnaryExpr : CpxNumExpr, IIntExpr, CpxCopyable {
      internal CpxNumExpr _expr; 
      public abstract ICopyable MakeClone(CloneManager copy);
      public abstract object Accept(CpxExprVisitor v);

      internal CpxUnaryExpr(CpxNumExpr expr) { _expr = expr; }
      /// <summary>
      /// Visits nothing: the single operand in _expr is not handed to the visitor.
      /// </summary>
      public void VisitChildren(ICopyableVisitor visitor) { }
      public virtual CpxNumExpr GetExpr() { return _expr; }
   }  // end abstract CpxUnaryExpr
}
