/*
 * Models an integer set variable as a possible set and a required set, both CpxIntSet objects held
 * by reference, plus a cardinality variable created on demand. The mutators change the stored set
 * and, once the variable is installed, report the change through ChangeSetVar. Installing
 * registers the variable through AddSetVar. The cardinality variable installs its set variable
 * before linking to that handle through AddSetVarCard.
 */
using System;
using System.Text;

using ILOG.Concert;

namespace ILOG.SELVATO {
  public class CpxIntSetVar : CpxGC, IloIntSetVar {
    internal CpxIntSet    _possible;
    internal CpxIntSet    _required;
    internal CpxIntSetCardVar _card;

    internal SelvatoIndex _gcIndex = null;

    /// <summary>
    /// The required set starts as a new empty CpxIntSet. The possible set is stored without
    /// copying, so later changes to it show up in this variable.
    /// </summary>
    internal CpxIntSetVar(CpxIntSet possible, String name)
         : base(name) {
      _possible = possible;
      _required = new CpxIntSet();
      _card     = null;
    }
    internal CpxIntSetVar(CpxIntSet possible, CpxIntSet required, String name)
         : base(name) {
      _possible = possible;
      _required = required;
      _card     = null;
    }

    /// <summary>
    /// Creates the cardinality variable on the first call and returns the same instance afterwards.
    /// </summary>
    public virtual CpxIntSetCardVar GetCardVar() {
      if (_card == null) {
        _card = new CpxIntSetCardVar(this, null);
      }
      return _card;
    }

    public virtual bool IsPossible(int element) {
      return (_possible.Contains(element));
    }
    internal virtual int GetPossibleSize() {
      return _possible.Size();
    }
    public virtual void AddPossible(int element) {
      _possible.Add(element);
      if (IsInstalledCon()) { 
        GetSelvatoI().ChangeSetVar(this);
      }
    }
    public virtual void RemovePossible(int element) {
      _possible.Remove(element);
      if (IsInstalledCon()) { 
        GetSelvatoI().ChangeSetVar(this);
      }
    }

    public virtual bool IsRequired(int element) {
      return ((_required != null) && (_required.Contains(element)));
    }
    /// <summary>
    /// Updates only _required; the element is not added to _possible.
    /// </summary>
    public virtual void AddRequired(int element) {
      _required.Add(element);
      if (IsInstalledCon()) { 
        GetSelvatoI().ChangeSetVar(this);
      }
    }
    public virtual void RemoveRequired(int element) {
      _required.Remove(element);
      if (IsInstalledCon()) { 
        GetSelvatoI().ChangeSetVar(this);
      }
     }

    internal virtual int GetRequiredSize() {
      return _required.Size();
    }

    /// <summary>
    /// Appends each set's own ToString: possible {1, 2} and required {1} give "SetVar ( Set ( 1, 2
    /// ) Set ( 1 )  ) ".
    /// </summary>
    public override String ToString() {
      StringBuilder buf = new StringBuilder();
      buf.Append("SetVar ( ");
      buf.Append(_possible);
      if (_required != null) {
        buf.Append(_required);
      }
      buf.Append(" ) ");
      return buf.ToString();
    }

    internal virtual int[] GetPossibleArray() {
      return _possible.ToArray();
    }
    internal virtual int[] GetRequiredArray() {
      return _required.ToArray();
    }

    /// <summary>
    /// Remove variables of the constraint
    /// </summary>
    override
    internal void RemoveVars(SelvatoIndex mark) {
    }
 
    override
    internal void UninstallGC() {
      GetSelvatoI().DeleteGC(_gcIndex, 12);
      _gcIndex = null;
    }

    override
    internal void InstallGC(SelvatoI cpx) {
      _gcIndex = GetSelvatoI().AddSetVar(this, GetName());
    }

    override
    internal SelvatoIndex GetGCIndex() {
      return _gcIndex;
    }

    override
    internal int GetGCExtractedType() {
      return 12;
    }

    override
    public ICopyable MakeClone(CloneManager copy) {
      throw new NotSupportedException("Copies of setvar not supported");
    }
  }

  public class CpxIntSetCardVar : CpxSubVar {
    private CpxIntSetVar _setvar;
    internal SelvatoIndex _gcIndex = null;
    
    /// <summary>
    /// Integer variable bounded from 0 to Double.MaxValue; GetCardVar creates it with no name.
    /// </summary>
    protected internal CpxIntSetCardVar(CpxIntSetVar   setvar, 
                              String  name) 
        : base(0.0, Double.MaxValue, NumVarType.Int, name) {
      _setvar = setvar;
    }

    internal override void RemoveVarsFromSubVar(SelvatoIndex mark) { }

    /// <summary>
    /// Installs the set variable first so that its _gcIndex exists when AddSetVarCard links it to
    /// this variable's index.
    /// </summary>
    internal override void InstallVar(SelvatoModeler cm) {
      _setvar.InstallCon(((Selvato) cm).GetSelvatoI());

      _gcIndex = GetSelvatoI().AddSetVarCard(this, 
                                           GetVarIndex(), 
                                           _setvar._gcIndex, 
                                           GetName());
    }
    /// <summary>
    /// Undoes InstallVar by releasing the set variable's install and deleting the cardinality
    /// handle.
    /// </summary>
    internal override void UninstallVar(SelvatoModeler cm) { 
      _setvar.UninstallCon();
      GetSelvatoI().DeleteGC(_gcIndex, 14);
      _gcIndex = null;
    }
    override
      public ICopyable MakeClone(CloneManager copy) {
      throw new NotSupportedException("Copies of abs not supported");
    }

    public override String ToString() {
      StringBuilder buf = new StringBuilder();
      buf.Append("card ( ");
      buf.Append(_setvar);
      buf.Append(" ) ");
      return buf.ToString();
    }
  }
}
