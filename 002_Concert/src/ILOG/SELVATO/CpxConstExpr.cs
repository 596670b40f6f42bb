/*
 * Numeric expression that wraps a fixed double, exposed through GetValue, printed by ToString and
 * dispatched to the visitor's VisitConst.
 */
namespace ILOG.SELVATO
{
   using System;
   using ILOG.Concert;

   [Serializable]
   public class CpxConstExpr : CpxNumExpr
   {
      public void VisitChildren(ICopyableVisitor visitor)
      {
	 return;
      }

      public virtual ICopyable MakeClone(CloneManager copy) 
      {
	 // The truncating cast tests whether the value is integral: 3.0 becomes 3 and compares equal,
	 // so an int constant is built; 2.5 becomes 2, which is unequal, so the double overload is
	 // used.
	 int intValue=(int)GetValue();
	 if(intValue==GetValue())
	    return copy.Modeler.Constant(intValue);
	 else
	    return copy.Modeler.Constant(GetValue());
      }
      internal CpxConstExpr(double cnst)
      {
	 _cnst = cnst;
      }

      public virtual double GetValue()
      {
	 return _cnst;
      }

      public virtual Object Accept(CpxExprVisitor v)
      {
	 return v.VisitConst(this);
      }

      public override String ToString()
      {
	 return GetValue().ToString();
      }

      internal double _cnst;
   }
}
