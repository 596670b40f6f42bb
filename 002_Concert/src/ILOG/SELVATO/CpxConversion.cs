/*
 * Holds parallel arrays pairing each variable with the type it should be converted to. Installing
 * registers the variables with a solver instance and pushes the types onto them through
 * CpxNumVar.SetConversions; uninstalling pushes null and releases the variables. RemoveVars drops
 * variables whose index equals a mark, uninstalling before the arrays change and reinstalling
 * afterwards, so the solver never sees a half-edited list. Cloning rebuilds the conversion through
 * an IMPModeler.
 */
namespace ILOG.SELVATO
{
   using System;
   using System.Text;
   using ILOG.Concert;

   [Serializable]
   public class CpxConversion : CpxExtractable, IConversion
   {
      /// <summary>
      /// Linear search by reference identity; if a variable appears twice, the first entry's type
      /// wins; returns null when the variable is absent.
      /// </summary>
      public virtual NumVarType GetType(INumVar var)
      {
	 int sz = _var.Length;
	 for (int i = 0; i < sz; i++) {
            if (_var[i] == var)
               return _type[i];
         }
	 return null;
      }

      internal virtual void RemoveVars(SelvatoIndex mark)
      {
	 SelvatoI cpx = GetSelvatoI();
	 if (cpx!=null) UninstallCon();
	 int end = _var.Length;
         int destindex = 0;
	 int i;
         // In-place compaction: for [a,b,c] with b marked, a stays at slot 0, b is skipped, and c
         // moves to slot 1, leaving destindex 2.
         for (i = 0; i < end; i++) {
 	    if ( _var[i]._varIndex != mark ) {
               if ( destindex < i ) {
                  _var[destindex]  = _var[i];
                  _type[destindex] = _type[i];
               }
               destindex++;
            }
         }
         // Reallocates to the compacted length only when at least one entry was dropped; otherwise
         // the arrays are kept as they are.
         if ( destindex < end ) {
            CpxNumVar[] newvar = new CpxNumVar[destindex];
            NumVarType[] newtype = new NumVarType[destindex];
            Array.Copy(_var, 0, newvar, 0, destindex);
            Array.Copy(_type, 0, newtype, 0, destindex);
            _var  = newvar;
            _type = newtype;
         }
	 if (cpx!=null) InstallCon(cpx);
      }

      private void MakeArrays(int size)
      {
		 _var  = new CpxNumVar[size];
		 _type = new NumVarType[size];
      }

      /// <summary>
      /// Copies the first num entries of each array, so both arrays need at least num elements or
      /// Array.Copy throws.
      /// </summary>
      protected internal
      CpxConversion(int num, CpxNumVar[] var, NumVarType[] type, String
		    name) : base(name)
      {
	 MakeArrays(num);
	 Array.Copy(type, 0, _type, 0, num);
	 Array.Copy(var, 0, _var, 0, num);
      }

      protected internal
      CpxConversion(int num, CpxNumVar[] var, NumVarType type, String
		    name) : base(name)
      {
	 MakeArrays(num);
	 for (int i = 0; i < num; i++) {
	    _type[i] = type;
	 }
	 Array.Copy(var, 0, _var, 0, num);
      }

      protected internal
      CpxConversion(CpxNumVar var, NumVarType type, String name) :
	 base(name)
      {
	 MakeArrays(1);
	 _var[0] = var;
	 _type[0] = type;
      }

      /// <summary>
      /// The instance check runs even when already installed; registration happens only on the
      /// first install.
      /// </summary>
      internal override void InstallCon(SelvatoI cpx)
      {
	 cpx.CheckSelvatoI(this);
	 if (!IsInstalledExt()) {
	    SetSelvatoI(cpx);
	    cpx.UseVars(_var, 0, _var.Length, true);
	    CpxNumVar.SetConversions(this, _var, _type);
	 }
      }

      internal override void UninstallCon()
      {
	 if (IsInstalledExt()) {
	    // Passing null instead of the type array tells the variables this conversion no longer
	    // applies, before they are released.
	    CpxNumVar.SetConversions(this, _var, null);
	    GetSelvatoI().UnUseVars(_var, 0, _var.Length);
	    SetSelvatoI(null);
	 }
      }

      public override String ToString()
      {
	 StringBuilder buf = new StringBuilder();
	 buf.Append("IloConversion");
	 if (GetName() != null)
	    buf.Append(" " + GetName() + "[");
	 else
	    buf.Append("_" + base.ToString() + "[");
	 int len = _var.Length;
	 for (int i = 0; i < len; i++) {
	    buf.Append(_var[i]);
	    buf.Append(":");
	    buf.Append(_type[i]);
	    if (i < (len-1) )
	       buf.Append(",\n               ");
	 }
	 buf.Append("]");
	 return buf.ToString();
      }

      public override ICopyable MakeClone(CloneManager copy)
      {
	 IModeler modeler = copy.Modeler;
	 // Only a modeler implementing IMPModeler can build conversions; any other modeler gets
	 // NotSupportedException.
	 if (modeler is IMPModeler) {
	    IMPModeler mpm = (IMPModeler)modeler;
	    INumVar[] var = new INumVar[_var.Length];
	    for (int i = 0; i < var.Length; i++)
	       var[i] = (INumVar)copy.GetClone(_var[i]);
	    return mpm.Conversion(var, _type, GetName());
	 }
	 else {
	    throw new System.NotSupportedException();
	 }
      }

      internal CpxNumVar[]        _var;
      internal NumVarType[]  _type;
   }
}
