/*
 * Abstract numeric expression that holds two operand subexpressions, set once by the internal
 * constructor and returned by the getters. Subclasses supply cloning and visitor dispatch.
 * VisitChildren does nothing, so it does not traverse the operands.
 */
namespace ILOG.SELVATO
{
   using System;
   using ILOG.Concert;

   [Serializable]
   public abstract class CpxBinaryExpr : CpxNumExpr
   {
      public abstract ICopyable MakeClone(CloneManager copy);

      public abstract Object Accept(CpxExprVisitor v);

      internal CpxBinaryExpr(CpxNumExpr left, CpxNumExpr right)
      {
	 _left= left;
	 _right= right;
      }

      public void VisitChildren(ICopyableVisitor visitor)
      {
	 // Empty
      }

      public virtual CpxNumExpr GetLeft()
      {
	 return _left;
      }

      public virtual CpxNumExpr GetRight()
      {
	 return _right;
      }

      internal CpxNumExpr _left;
      internal CpxNumExpr _right;
   }
}
