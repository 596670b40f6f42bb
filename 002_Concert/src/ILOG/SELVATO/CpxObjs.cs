/*
 * Implements derived modeling constructs that are installed into a SelvatoI as extra variables or
 * general constraints. CpxIfThen links two constraint variables either as an implication or,
 * through MakeRange, as the linear range right - left >= 0. CpxAbsExpr and the max/min expressions
 * are variables whose InstallVar wraps each operand in a CpxSubExpr, installs those helpers, and
 * adds an abs, max or min constraint tying this variable's index to theirs. CpxSubExpr is the
 * helper variable; its install adds an equality range between itself and its operand. Each
 * UninstallVar or UninstallCon undoes the helper use and deletes the constraint it added.
 */
using System;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;
using ILOG.Concert;

namespace ILOG.SELVATO
{
   /// <summary>
   /// 
   /// <para>
   /// Class representing an if-then expression that belongs to the SELVATO
   /// constraint language.
   /// </para>
   /// 
   /// <para>
   /// An object of this class must be created via a factory method as
   /// obtained in the modeling API.
   /// </para>
   /// </summary>
   ///
   [Serializable]
   public class CpxIfThen : CpxGC
   {
      /// <summary>
      /// The casts in the constructor require both constraints to be CpxSubVar; any other
      /// IConstraint throws InvalidCastException there.
      /// </summary>
      internal CpxSubVar _left;
      internal CpxSubVar _right;
      /// <summary>
      /// Install count: only the first install creates the implication, and only the matching last
      /// uninstall removes it.
      /// </summary>
      internal int       _extrCnt;

      /// <summary>
      /// Index returned by AddImplication; UninstallCon passes it to DeleteGC and GetGCIndex
      /// exposes it.
      /// </summary>
      internal SelvatoIndex _indicator;

      public CpxIfThen(SelvatoI cpxi, IConstraint left, IConstraint right,
                       String name)
         : base(name)
      {
         _left  = (CpxSubVar)left;
         _right = (CpxSubVar)right;
      }

      internal override CpxRange MakeRange(SelvatoI cpxi)
      {
         // Builds right - left >= 0 with no upper limit. Example: if left is 1, then right must be
         // at least 1; if left is 0, right is free within its own bounds.
         CpxLinearNumExpr lin = new CpxLinearNumExpr((double[])null, (CpxNumVar[])null, 0, 0, 0.0);
         // Unnamed operands of a named constraint get "_if" and "_then" suffixes. Names already
         // set are kept.
         if (GetName() != null) {
            if (_left.GetName() == null) {
               _left.SetName(GetName()+"_if");
            }
            if (_right.GetName() == null) {
               _right.SetName(GetName()+"_then");
            }
         }
         // lin >= 0 where lin is then_expr - if_expr
         // ==> then_expr >= if_expr:  we model "left => right" as "right >= left"
         lin.AddTerm(_right, 1.0);
         lin.AddTerm(_left, -1.0);
         CpxRange r = new CpxRange(null, 0, lin, double.MaxValue, GetName());
         r.SetSelvatoI(GetSelvatoI());
         // The range reuses this constraint's variable index and SelvatoI.
         r._varIndex = _varIndex;
         return r;
      }

      internal override void InstallCon(SelvatoI cpx)
      {
         // CheckSelvatoI runs on every install, while variable use and the implication are set up
         // only on the first.
         _extrCnt++;
         cpx.CheckSelvatoI(this);
         if ( 1 == _extrCnt ) {
            double[] vals = new double[1] { 1.0 };
            CpxNumVar[] vars = new CpxNumVar[1] { _right };
            SetSelvatoI(cpx);
            cpx.UseVar(_left, /*install*/ true);
            cpx.UseVar(_right, /*install*/ true);
            // The implication is keyed on _left's variable index, with a one-term row over _right
            // whose coefficient is 1.0. Both variables are marked used first, so their indices
            // exist.
            _indicator = cpx.AddImplication(this, _left.GetVarIndex(), /*pos*/ 1,
                                            vals, vars, 'E', 1, GetName());
         }
      }

      internal override void UninstallCon()
      {
         _extrCnt--;
         if ( 0 == _extrCnt )
         {
            // Passes the same type code that GetGCExtractedType returns. The variables are then
            // released in the reverse order of InstallCon.
            GetSelvatoI().DeleteGC(_indicator, 6);
            GetSelvatoI().UnUseVar(_right);
            GetSelvatoI().UnUseVar(_left);
            SetSelvatoI(null);
         }
      }
      
      internal override int GetGCExtractedType()
      {
         return 6;
      }

      internal override SelvatoIndex GetGCIndex()
      {
         return _indicator;
      }

      internal override void RemoveVars(SelvatoIndex mark)
      {
         _left.RemoveVars(mark);
         _right.RemoveVars(mark);
      }
	  
      public override String ToString()
      {
         StringBuilder res = new StringBuilder();
         res.Append("IloIfThen ");
         if (GetName() != null) {
            res.Append(GetName());
         }
         res.Append(" {\n (");
         res.Append(_left);
         res.Append(") => (");
         res.Append(_right);
         res.Append(")\n}");
         return res.ToString();
      }

      public override ICopyable MakeClone(CloneManager copy)
      {
         return copy.Modeler.IfThen((IConstraint)copy.GetClone(_left), (IConstraint)copy.GetClone(_right));
      }

      internal override void DoSerialization(SerializationInfo serInfo, StreamingContext streamContext)
      {
         base.DoSerialization(serInfo, streamContext);
         // Only the two operands are written; the install count and _indicator are not, and the
         // deserializing constructor reads back only these two keys.
         serInfo.AddValue("_left", _left);
         serInfo.AddValue("_right", _right);
      }
      
      public CpxIfThen(SerializationInfo info, StreamingContext ctxt)
         : base(info, ctxt)
      {
         _left = (CpxSubVar) info.GetValue("_left", typeof(CpxSubVar));
         _right = (CpxSubVar) info.GetValue("_right", typeof(CpxSubVar));
      }
   }

   /// <summary> An implementation of the IloAbsExpr interface.
   /// </summary>
   public class CpxAbsExpr : CpxSubVar
   {
      private CpxNumExpr     _base;
      internal SelvatoIndex    _gcIndex;
      internal CpxSubExpr    _subExpr;

      /// <summary>
      /// The variable's lower bound is 0, matching the non-negative range of an absolute value.
      /// </summary>
      protected internal CpxAbsExpr(INumExpr tbase, String name)
         : base(0, double.MaxValue, NumVarType.Float, name) {
         _base = (CpxNumExpr)tbase;
      }
      internal override void RemoveVarsFromSubVar(SelvatoIndex mark)
      {
         // The operand goes through a one-element array because RemoveVarsFromSubExpr works on
         // arrays; the entry is copied back in case it was replaced.
         CpxNumExpr[] a = { _base };
         RemoveVarsFromSubExpr(a, mark);
         _base = a[0];
      }
      internal override void InstallVar(SelvatoModeler cm)
      {
         // A fresh helper is made on each install. Its own InstallVar adds the equality with
         // _base. The abs constraint then links this variable's index to the helper's index.
         _subExpr = new CpxSubExpr(_base, null);
         CpxNumVar[] v = { _subExpr };

         GetSelvatoI().UseVars(v, 0, 1, /* install */ true);

         _gcIndex = GetSelvatoI().AddAbs(this, _varIndex, _subExpr.GetVarIndex(),GetName());
      }
      internal override void UninstallVar(SelvatoModeler cm)
      {
         // Releases the helper before deleting the abs constraint. The deleted code here differs
         // from the one CpxIfThen uses.
         GetSelvatoI().UnUseVar(_subExpr);
         _subExpr = null;
         GetSelvatoI().DeleteGC(_gcIndex, 7);
         _gcIndex = null;
      }

      public override ICopyable MakeClone(CloneManager copy)
      {
         return ((IMPModeler)copy.Modeler).Abs((INumExpr)copy.GetClone(_base));
      }

      public override String ToString()
      {
         StringBuilder buf = new StringBuilder();
         buf.Append("Abs ( ");
         buf.Append(_base);
         buf.Append(" ) ");
         return buf.ToString();
      }
   }

   /// <summary> An implementation of the IloMaxExpr/IloMinExpr interfaces.
   /// </summary>
   public abstract class CpxMaxMinExpr : CpxSubVar
   {
      /// <summary>
      /// Constant passed to AddMax or AddMin as an extra term beside the operands.
      /// </summary>
      protected double          _cst;
      protected CpxNumExpr[]     _bases;
      private readonly bool _isMax;
      internal SelvatoIndex       _gcIndex;
      internal CpxSubExpr[]      _subExprs;
      
      protected internal CpxMaxMinExpr(INumExpr[] bases, double cst, string name, bool isMax)
         : base(-double.MaxValue, double.MaxValue, NumVarType.Float, name) {
         
         _isMax = isMax;
         _bases = new CpxNumExpr[bases.Length];
         for ( int i = 0; i < bases.Length; i++ )
            _bases[i] = (CpxNumExpr)bases[i];
         
         _cst = cst;
      }

      internal override void RemoveVarsFromSubVar(SelvatoIndex mark)
      {
         RemoveVarsFromSubExpr(_bases, mark);
      }

      internal override void InstallVar(SelvatoModeler cm)
      {
         // Each operand gets its own helper, with position k and coefficient 1. Example: three
         // operands give indices {0, 1, 2} and coeffs {1, 1, 1}.
         int count = _bases.Length;
         int[] indices = new int[count];
         double[] coeffs = new double[count];

         _subExprs = new CpxSubExpr[count];

         for ( int k = 0; k < _bases.Length; ++k ) {
            indices[k] = k;
            coeffs[k] = 1;
            _subExprs[k] = new CpxSubExpr(_bases[k], null);
         }
         GetSelvatoI().UseVars(_subExprs, 0, count, /* install */ true);

         if (_isMax) {
             _gcIndex = GetSelvatoI().AddMax(this, _varIndex, _cst, count, indices, coeffs, _subExprs, GetName());
         }
         else {
             _gcIndex = GetSelvatoI().AddMin(this, _varIndex, _cst, count, indices, coeffs, _subExprs, GetName());
         }
      }

      internal override void UninstallVar(SelvatoModeler cm)
      {
         GetSelvatoI().UnUseVars(_subExprs, 0, _subExprs.Length);
         _subExprs = null;
         // The deletion code depends on _isMax, so max and min constraints are removed with
         // different codes.
         int gcType = _isMax ? 9 : 8;
         GetSelvatoI().DeleteGC(_gcIndex, gcType);
         _gcIndex = null;
      }

      // MakeClone added to this abstract class since both subclasses
      // do exactly the same thing, just invoking different modeler factory methods
      public override ICopyable MakeClone(ILOG.Concert.CloneManager copy)
      {
         IMPModeler rcv = (IMPModeler) copy.Modeler;

         // With several operands, the clone uses the array overload and passes no _cst. With one
         // operand, it uses the single-expression overload together with _cst.
         if (_bases.Length > 1) { // Max(INumExpr[]) or Min(INumExpr[])
            INumExpr[] clonedExprs = new INumExpr[_bases.Length];

            for ( int k = 0; k < _bases.Length; ++k )
               clonedExprs[k] = (INumExpr) copy.GetClone(_bases[k]);

            return _isMax
               ? (INumExpr)rcv.Max(clonedExprs)
               : (INumExpr)rcv.Min(clonedExprs);
         }
         else // Max(INumExpr) or Min(INumExpr)
            return _isMax 
               ? (INumExpr)rcv.Max((INumExpr) copy.GetClone(_bases[0]), _cst)
               : (INumExpr) rcv.Min((INumExpr) copy.GetClone(_bases[0]), _cst);
      }

      public override String ToString()
      {
         StringBuilder buf = new StringBuilder();
         // Operands are printed comma-separated after "max" or "min" and the optional name. _cst
         // is not printed.
         string maxmin = _isMax ? "max" : "min";
         buf.Append(maxmin + " ");
         if (GetName() != null) {
            buf.Append(GetName());
         }
         buf.Append(" (");
         for ( int k = 0; k < _bases.Length; ++k ) {
            buf.Append(_bases[k]);
            if ( k < _bases.Length - 1 )
               buf.Append(",");
         }
         buf.Append(")");
         return buf.ToString();
      }
   }

   /// <summary> An implementation of the IloMaxExpr interface.
   /// </summary>
   public class CpxMaxExpr : CpxMaxMinExpr
   {
      protected internal CpxMaxExpr(INumExpr[] bases, double cst, String name)
         : base(bases, cst, name, true) {
      }
   }

   /// <summary> An implementation of the IloMinExpr interface.
   /// </summary>
   public class CpxMinExpr : CpxMaxMinExpr
   {
      protected internal CpxMinExpr(INumExpr[] bases, double cst, String name)
         : base(bases, cst, name, false) {
      }
   }

   /// <summary> Implementation of internal SELVATO IloNumVar class used internally by
   /// CpxAbsExpr
   ///
   /// </summary>
   public class CpxSubExpr : CpxSubVar
   {
      private CpxNumExpr   _base;
      internal SelvatoIndex   _eqIndex;

      protected internal CpxSubExpr(INumExpr tbase, String name)
         : base(-double.MaxValue, double.MaxValue, NumVarType.Float, name) {
         // The operand is cast to CpxNumExpr, so other INumExpr types throw InvalidCastException.
         _base = (CpxNumExpr)tbase;
      }
      internal override void RemoveVarsFromSubVar(SelvatoIndex mark)
      {
         CpxNumExpr[] a = { _base };
         RemoveVarsFromSubExpr(a, mark);
         _base = a[0];
      }
      internal override void InstallVar(SelvatoModeler selvato)
      {
         // Builds an equality between this variable and its operand. The modeler result must be a
         // CpxRange, and it is installed in this variable's own SelvatoI.
         CpxRange r = (CpxRange) selvato.Eq(this, _base);
         r.InstallCon(GetSelvatoI());
         // The range index is kept so UninstallVar can look the range up again.
         _eqIndex = r.GetIndex();
      }
      internal override void UninstallVar(SelvatoModeler selvato)
      {
         // Finds the equality range by its stored index value and uninstalls it.
         GetSelvatoI().GetRange(_eqIndex.GetValue()).UninstallCon();
      }
      public override Object Accept(CpxExprVisitor v)
      {
         // Visitors see this helper as a plain numeric variable rather than as the expression it
         // stands for.
         return v.VisitNumVar(this);
      }
   }
}
