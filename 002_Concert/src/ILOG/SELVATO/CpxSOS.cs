namespace ILOG.SELVATO {
   using ILOG.Concert;
   using System;
   using System.IO;
   using System.Runtime.Serialization;
   
   // Special ordered sets
   
   [System.Serializable]
   internal abstract class CpxSOS : CpxExtractable, ISerializable {
      internal        SelvatoIndex _index;
      internal        abstract byte GetSOSType();
      
      public void GetObjectData(SerializationInfo serInfo, StreamingContext streamContext) {
         if (IsInstalledExt()) {
            SelvatoIndex saveIndex = _index;
            try {
               try {
                  // temporarily replace _index with the external _index
                  _index = new ExternalSOS(GetSOSType(), GetCpxNumVars(), GetValues());
               } catch (ILOG.Concert.Exception ex) {
                  throw new IOException(ex.Message, ex);
               }
               serInfo.AddValue("_index", _index);
            } finally {
               _index = saveIndex;
            }
         } else {
            serInfo.AddValue("_index", _index);
         }
      }
      
      public CpxSOS(SerializationInfo info, StreamingContext ctxt) {
         _index = (SelvatoIndex)info.GetValue("_index", typeof(SelvatoIndex));
      }
      
      internal CpxSOS() {}
      // creates row for given _lp.
      protected internal CpxSOS(SelvatoI cpxi, SelvatoIndex index, String name) : base(name) {
         SetSelvatoI(cpxi);
         _index = index;
      }
      
      // external version
      protected internal CpxSOS(SelvatoI cpxi, byte type, CpxNumVar[] var, double[] val,
                                int start, int num, String name)
         : base(name) {
         if (cpxi != null) {
            SetSelvatoI(cpxi);
            cpxi.UseVars(var, start, num, true);
            _index = cpxi.AddSOS(
               this, type, start, num, var, val, _name);
         } else {
            double[] cval = new double[num];
            CpxNumVar[] cvar = new CpxNumVar[num];
            Array.Copy(val, start, cval, 0, num);
            Array.Copy(var, start, cvar, 0, num);
            _index = new ExternalSOS(type, cvar, cval);
         }
      }
      
      public override ICopyable MakeClone(CloneManager copy) {
         if (copy.Modeler is IMPModeler) {
            IMPModeler m = (IMPModeler)copy.Modeler;
            INumVar[] vars = GetNumVars();
            INumVar[] cvars = new INumVar[vars.Length];
            for (int i = 0; i < vars.Length; ++i) {
               cvars[i] = ((INumVar)copy.GetClone(vars[i]));
            }
            
            if (GetSOSType() == SOS1)
               return m.SOS1(cvars, GetValues(), GetName());
            else
               return m.SOS2(cvars, GetValues(), GetName());
         } else {
            throw new System.NotSupportedException();
         }
      }
      internal virtual CpxNumVar[] GetCpxNumVars() {
         if (IsInstalledExt()) {
            CpxNumVar[][] evar = new CpxNumVar[1][];
            byte[] etype = new byte[1];
            GetSelvatoI().GetCpxSOSs(_index.GetIndex(),
                                   _index.GetIndex(),
                                   etype, evar, null);
            return evar[0];
         } else {
            return (CpxNumVar[])((ExternalSOS)_index)._var.Clone();
         }
      }
      
      /// <summary>
      /// Get the copy of the variables that are contained in the constraint.
      /// </summary>
      /// <returns>A copy of the variables that are contained in the constraint</returns>
      public virtual INumVar[] GetNumVars() {
         return GetCpxNumVars();
      }
      
      /// <summary>
      /// Get the copy of the values of the linear terms.
      /// </summary>
      /// <value>A copy of the values of the linear terms</value>
      public virtual double[] GetValues() {
         if (IsInstalledExt()) {
            double[][] evar = new double[1][];
            byte[] etype = new byte[1];
            GetSelvatoI().GetCpxSOSs(_index.GetIndex(),
                                   _index.GetIndex(),
                                   etype,
                                   null,
                                   evar);
            return evar[0];
         } else {
            return (double[])((ExternalSOS)_index)._val.Clone();
         }
      }
      
      /// <summary>
      /// Get the copy of the variables that are contained in the constraint.
      /// </summary>
      public INumVar[] NumVars
      {
         get { return GetNumVars(); }
      }
      
      /// <summary>
      /// Get the copy of the values of the linear terms.
      /// </summary>
      public double[] Values
      {
         get { return GetValues(); }
      }
      
      /// <summary>
      /// Sets the name of this set; if it is installed, the name is also
      /// passed on to the installed model.
      /// </summary>
      /// <param name="str">The new name for this set.</param>
      public override void SetName(String str) {
         base.SetName(str);
         if (IsInstalledExt()) {
            GetSelvatoI().SetSOSname(_index, str);
         }
      }
      
      // Change an installed SOS into an uninstalled one
      internal override void UninstallCon() {
         if (IsInstalledExt()) {
            SelvatoIndex[] del = new SelvatoIndex[1];
            del[0] = _index;
            CpxNumVar[] var = GetCpxNumVars();
            ExternalSOS newindex = new ExternalSOS(GetSOSType(), var, GetValues());
            GetSelvatoI().DelSOSs(del, 0, 1);
            _index = newindex;
            GetSelvatoI().UnUseVars(var, 0, var.Length);
            SetSelvatoI(null);
         }
      }
      internal override void End() {
         if (IsInstalledExt()) {
            SelvatoIndex[] index = { _index };
            GetSelvatoI().DelSOSs(index, 0, 1);
         }
         base.End();
      }
      internal override void InstallCon(SelvatoI cpx) {
         cpx.CheckSelvatoI(this);
         if (!IsInstalledExt()) {
            ExternalSOS ind = ((ExternalSOS)_index);
            cpx.UseVars(ind._var, 0, ind._var.Length, true);
            _index = cpx.AddSOS(this, ind._type, 0, ind._var.Length, ind._var, ind._val, _name);
            SetSelvatoI(cpx);
         }
      }
      // Remove all occurrences of an scalar variable
      internal virtual void RemoveVars(SelvatoIndex mark) {
         SelvatoI cpx = GetSelvatoI();
         if (cpx != null) {
            // If this sos is installed, uninstall it.
            UninstallCon();
         }
         ExternalSOS ind = ((ExternalSOS)_index);
         int size = ind._var.Length;
         int i, j;
      
         // process variables
         for (i = j = 0; i < size; ++i) {
            if (ind._var[i]._varIndex != mark) {
               if (j< i) {
                   ind._var[j] = ind._var[i];
                   ind._val[j] = ind._val[i];
               }
               j++;
            }
         }
      
         // If some of the variables are removed, this sos should have different
         // set of variables. We need to uninstall it and install it again with
         // modified data if this SOS was installed one. This step is necessary
         // because of limited subclass supports in SELVATO API and CpxSOS structure.
         if (j < size) { // Actual variable removal
            CpxNumVar[] newVar = new CpxNumVar[j];
            double[] newVal = new double[j];
            Array.Copy(ind._var, 0, newVar, 0, j);
            Array.Copy(ind._val, 0, newVal, 0, j);
            ind._var = newVar;
            ind._val = newVal;
         }
         // Re-install if this sos was installed
         if (cpx != null) {
            InstallCon(cpx);
         }
      }
      
      /// <summary>
      ///  the reference number given by SELVATO
      /// </summary>
      internal virtual int GetIndexValue() {
         return _index._index;
      }
      public override String ToString() {
         System.Text.StringBuilder buf = new System.Text.StringBuilder();
         buf.Append("IloSOS");
         if (GetSOSType() == SOS1) {
            buf.Append("1");
         } else {
            buf.Append("2");
         }
         if (GetName() != null) {
            buf.Append(" " + GetName() + " [");
         } else {
            buf.Append("_" + base.ToString() + " [");
         }
         try {
            CpxNumVar[] var = GetCpxNumVars();
            double[] val = GetValues();
            
            for (int i = 0; i < var.Length; ++i) {
               buf.Append(var[i]);
               buf.Append(":");
               buf.Append(val[i]);
               if (i < var.Length - 1) {
                  buf.Append(",\n               ");
               }
            }
         } catch (System.Exception) {}
         buf.Append("]");
         return buf.ToString();
      }
      
      protected static readonly byte SOS1 = (byte)'1';
      protected static readonly byte SOS2 = (byte)'2';
      
      [System.Serializable]
      internal class ExternalSOS : SelvatoIndex {
         internal        byte _type;
         internal        CpxNumVar[] _var;
         internal        double[] _val;
         
         internal ExternalSOS(byte type, CpxNumVar[] var, double[] val) : base(-1) {
            _type = type;
            _var = var;
            _val = val;
         }
      }
   }
}
