using System;
using ILOG.Concert;
using static ILOG.SELVATO.SelvatoStubs;

namespace ILOG.SELVATO {
   /// <summary>
   /// A semi-continuous CP-compatible variable attached to an IloSelvato object.
   /// This handle includes the methods for modifying the bounds of the
   /// variable. Semi-continuous variables always have a lower bound of zero
   /// even if the user specifies a nonzero lower bound.
   /// </summary>
   [System.Serializable]
   public class CpxSemiContVar : CpxNumVar, ISemiContVar {
      internal        double _sclb;
      // create a semicontinuous variable for existing modeling object
      protected internal CpxSemiContVar(
         ILOG.Concert.Column col, 
         double     sclb,
         double     ub, 
         byte       type, 
         String     name
         ) : base((ILOG.Concert.Column)null, 0, ub, type, name) {
         _sclb = sclb;
         if (col != null) col.Install(this);
      }

      internal virtual void SetTypeBounds() {
         byte anytype = GetConvType();
         double anylb = GetLB();
         double anysclb = _sclb;
         if (anytype == CPX_SEMIINT || anytype == CPX_SEMICONT) {          
            // Is lb and sclb covers a continuous range?
            if (anylb > 0.0 || anysclb < 0.0) {
               if (anylb < anysclb) {
                  anylb = anysclb;
               }
               if (anytype == CPX_SEMIINT) {
                  anytype = CPX_INTEGER;
               } else {
                  anytype = CPX_CONTINUOUS;
               }
            } else {
               anylb = anysclb;
            }
         }
         GetSelvatoI().SetType(_varIndex, anytype);
         GetSelvatoI().SetLB(_varIndex, anylb);
         return;
      }

      /// <summary>
      /// Get semicontinuous lower bound.
      /// </summary>
      /// <returns>The semicontinuous lower bound of this variable</returns>
      public virtual double GetSemiContLB() {
         return _sclb;
      }
      
      /// <summary>
      /// Set semicontinuous lower bound. The lower bound given is rounded up in case
      /// variable is going to be converted to an integer equivalent type (integer or
      /// semi-integer).
      /// </summary>
      /// <param name="sclb">The new semicontinuous lower bound for variable, greater than 0</param>
      public virtual void SetSemiContLB(double sclb) {
         _sclb = sclb;
         if (GetSelvatoI() != null) SetTypeBounds();
      }

      public double SemiContLB {
         get { return GetSemiContLB(); }
         set { SetSemiContLB(value); }
      }

      //
      // INTERNAL CPX-LEVEL METHODS
      //
      internal override double GetCpxUB() { return GetUB(); }
      internal override double GetCpxLB() {
         byte anytype = GetConvType();
         double anylb = _lb;
         double anysclb = _sclb;
         if (anytype == CPX_SEMIINT || anytype == CPX_SEMICONT) {          
            // Is lb and sclb covers a continuous range?
            if (anylb > 0.0 || anysclb < 0.0) {
               if (anylb < anysclb) return _sclb;
            } else {
               return _sclb;
            }
         }
         return _lb;
      }
      internal override byte GetCpxType() {
         byte anytype = GetConvType();
         double anylb = _lb;
         double anysclb = _sclb;
         if (anytype == CPX_SEMIINT || anytype == CPX_SEMICONT) {
            // Is lb and sclb covers a continuous range?
            if (anylb > 0.0 || anysclb < 0.0) {
               if (anytype == CPX_SEMIINT) return CPX_INTEGER;
               else return CPX_CONTINUOUS;
            }
         }
         return anytype;
      }
      
      /// <summary>
      /// Set lower bound. The lower bound given is rounded up in case
      /// variable is going to be converted to an integer equivalent type
      /// (integer or semi-integer).
      /// </summary>
      /// <param name="lb">The new lower bound for the variable.</param>
      public override void SetLB(double lb) {
         _lb = lb;
         if (GetSelvatoI() != null) SetTypeBounds();
      }
        
      /// <summary>Make a copy of a sub-tree.</summary>
      /// <param name="copy">Copy context to record the copy in.</param>
      /// <returns> The root node of the copy.
      /// </returns>
      public override ICopyable MakeClone(CloneManager copy) {
         return ((IMPModeler)copy.Modeler).SemiContVar(GetSemiContLB(), GetUB(), GetVarType(), GetName());
      }

      /// <summary>Standard method; override ToString().</summary>
      public override String ToString() {  
         if (GetName () == null) {
            return "Ilo" + _type.ToString() + "SemiContVar_" + base.ToString() + 
               "[" + _lb.ToString() + "," + _sclb.ToString() + "," + 
               _ub.ToString() + "]";
         } else {
            return "Ilo" + _type.ToString() + "SemiContVar_" + GetName() +
               "[" + _lb.ToString() + "," + _sclb.ToString() + "," + 
               _ub.ToString() + "]";
         }
      }
   }  // end CpxSemiContVar
}
