/*
 * Holds a plain integer set and the constraint objects that tie integer set variables to the
 * solver engine. CpxIntSet keeps unique ints in insertion order; constraints use it as constant
 * data and pass it on as a fresh array from ToArray. Each constraint stores its CpxIntSetVar
 * operands. On InstallGC it installs them first, then registers itself through one SelvatoI Add
 * call and keeps the returned handle in _gcIndex. UninstallGC releases the operands, deletes that
 * handle with the type code GetGCExtractedType reports, and clears it. Max, Min and Sum turn the
 * possible elements into a weight array at install, and every constraint's MakeClone throws
 * NotSupportedException.
 */
using System;
using System.Collections;
using System.Text;

using ILOG.Concert;

namespace ILOG.SELVATO {

  /// <summary>
  /// Set of ints backed by an ArrayList of boxed values. Add keeps the values unique, and iteration
  /// and ToArray follow insertion order: adding 5, 2, 5 gives [5, 2]. Membership checks scan the
  /// list, so each Add or Contains costs time linear in the set's size.
  /// </summary>
  public class CpxIntSet : IloIntSet {
    private ArrayList _elements;

    internal CpxIntSet() {
      _elements = new ArrayList();
    }
    /// <summary>
    /// Adds every integer from min to max inclusive, so (2, 4) gives {2, 3, 4} and min greater than
    /// max leaves the set empty. Each value goes through Add's duplicate scan, so building a range
    /// of n values takes quadratic time.
    /// </summary>
    internal CpxIntSet(int min, int max) {
      _elements = new ArrayList();
      for (int i = min; i <= max; i++) {
        Add(i);
      }
    }
    /// <summary>
    /// Duplicates within values are dropped, and the first occurrence keeps its position: {4, 1, 4}
    /// becomes [4, 1]. A null array throws NullReferenceException when Add reads its Length.
    /// </summary>
    internal CpxIntSet(int[] values) {
      _elements = new ArrayList();
      Add(values);
    }
    /// <summary>
    /// Skipping values already present keeps the list free of duplicates. Size depends on this to
    /// count distinct values, and Remove depends on it to drop a value completely.
    /// </summary>
    public virtual void Add(int element) {
      if (!_elements.Contains(element))
        _elements.Add(element);
    }
    /// <summary>
    /// Adds in array order through the single-value Add, so values already present or repeated in
    /// the array are skipped. A null array throws NullReferenceException.
    /// </summary>
    public virtual void Add(int[] elements) {
      for (int i = 0; i < elements.Length; i++) {
        Add(elements[i]);
      }
    }
    /// <summary>
    /// ArrayList.Remove compares the boxed int by value and removes only its first occurrence.
    /// Because Add allows no duplicates, that removes the element entirely. Removing an absent
    /// value changes nothing.
    /// </summary>
    public virtual void Remove(int element) {
      _elements.Remove(element);
    }
    /// <summary>
    /// Removes each listed value in turn; values not in the set are ignored, and a null array
    /// throws NullReferenceException.
    /// </summary>
    public virtual void Remove(int[] elements) {
      for (int i = 0; i < elements.Length; i++) {
        Remove(elements[i]);
      }
    }
    public virtual bool Contains(int element) {
      return _elements.Contains(element);
    }
    /// <summary>
    /// Subset test that returns true when every element of set is also in this one, so an empty
    /// argument always yields true. For example, {1, 2, 3} contains {2, 3} but not {2, 4}. The cost
    /// is the product of the two sizes, because each element is looked up with a linear scan.
    /// </summary>
    public virtual bool Contains(CpxIntSet set) {
      IEnumerator it = set._elements.GetEnumerator();
      while (it.MoveNext()) {
        if (!Contains((int) it.Current))
          return false;
      }
      return true;
    }
    /// <summary>
    /// Counts distinct values only, since Add rejects repeats: adding {1, 1, 2} gives 2.
    /// </summary>
    public virtual int Size() {
      return _elements.Count;
    }
    /// <summary>
    /// Yields boxed ints in insertion order. An ArrayList enumerator throws
    /// InvalidOperationException on its next MoveNext if the set is changed during enumeration.
    /// </summary>
    public virtual IEnumerator GetEnumerator() {
      return _elements.GetEnumerator();
    }
    /// <summary>
    /// Copies the elements into a new array in insertion order. The constraint classes hand this
    /// fresh array to the engine, so changing the set later does not alter an array already passed
    /// on.
    /// </summary>
    public virtual int[] ToArray() {
      int[] values = new int[Size()];
      int i = 0;
      IEnumerator it = _elements.GetEnumerator();
      while (it.MoveNext()) {
        values[i] = (int)it.Current;
        i++;
      }
      return values;
    }

    /// <summary>
    /// Renders {1, 2, 3} as "Set ( 1, 2, 3 ) " with a trailing space; an empty set renders as "Set
    /// (  ) ".
    /// </summary>
    public override String ToString() {
      StringBuilder buf = new StringBuilder();
      buf.Append("Set ( ");
      buf.Append(String.Join(", ", ToArray()));
      buf.Append(" ) ");
      return buf.ToString();
    }
  }

  /// <summary>
  /// SetVar contraint "equality" = {==}
  /// </summary>
  public class CpxIntSetEq : CpxGC {
    internal CpxIntSetVar _setvar1;
    internal CpxIntSetVar _setvar2;
    /// <summary>
    /// Constant operand. Null selects the two-variable form, every install, uninstall and type
    /// method branches on it, and the constructors leave _setvar2 null whenever this is given.
    /// </summary>
    internal CpxIntSet    _set;
    /// <summary>
    /// Engine handle returned by the Add call during InstallGC; it is null before install and again
    /// after UninstallGC.
    /// </summary>
    internal SelvatoIndex   _gcIndex = null;

    /// <summary>
    ///
    /// Constructor
    ///
    /// </summary>
    internal CpxIntSetEq(CpxIntSetVar setvar1, 
                         CpxIntSetVar setvar2, 
                         String name) 
          : base(name) {
      _setvar1 = setvar1;
      _setvar2 = setvar2;
      _set     = null;
    }
    
    /// <summary>
    /// Constant form: the variable goes into _setvar1 and the set is stored by reference, not
    /// copied, until InstallGC turns it into an array.
    /// </summary>
    internal CpxIntSetEq(CpxIntSetVar setvar, 
                         CpxIntSet    set, 
                         String name) 
          : base(name) {
      _setvar1 = setvar;
      _setvar2 = null;
      _set     = set;
    }

      /// <summary>
    /// Remove variables of the constraint
    /// </summary>
    override
    internal void RemoveVars(SelvatoIndex mark) {
    }
 
    /// <summary>
    /// Mirrors the branch in InstallGC. _setvar2 is uninstalled only in the two-variable form,
    /// because it is null in the constant form. DeleteGC receives the same code that
    /// GetGCExtractedType returns for the branch taken.
    /// </summary>
    override
    internal void UninstallGC() {
      _setvar1.UninstallCon();
      if (_set == null) {
        _setvar2.UninstallCon();
        GetSelvatoI().DeleteGC(_gcIndex, 24);
      }
      else {
        GetSelvatoI().DeleteGC(_gcIndex, 19);
      }
      _gcIndex = null;
    }

    /// <summary>
    /// The operands are installed before their _gcIndex is read, because a CpxIntSetVar gets that
    /// handle in its own InstallGC. The constant form uses AddSetVarDomain with a fresh array from
    /// the set and both of the first two flags true. CpxIntSetSubset makes the same call but sets
    /// only one of those two flags, chosen by the direction of the subset.
    /// </summary>
    override
    internal void InstallGC(SelvatoI cpx) {
      _setvar1.InstallCon(cpx);
      if (_set == null) {
        _setvar2.InstallCon(cpx);
        _gcIndex = GetSelvatoI().AddSetVarEq(this, 
                                           _setvar1._gcIndex, 
                                           _setvar2._gcIndex, 
                                           GetName());
      }
      else {
        _gcIndex = GetSelvatoI().AddSetVarDomain(this, 
                                               _setvar1._gcIndex, 
                                               _set.ToArray(), 
                                               true, true,false,false,
                                               GetName());
      }
    }

    override
    internal SelvatoIndex GetGCIndex() {
      return _gcIndex;
    }

    /// <summary>
    /// The two forms report different codes. The constant form shares its code with the constant
    /// forms of CpxIntSetSubset, which also register through AddSetVarDomain.
    /// </summary>
    override
    internal int GetGCExtractedType() {
      if (_set == null) {
        return 24;
      }
      return 19;
    }

    override
    public ICopyable MakeClone(CloneManager copy) {
      throw new NotSupportedException("Copies of setvar constraintsnot supported");
    }
  }

  /// <summary>
  /// SetVar contraint "intersection" = {==}
  /// </summary>
  public class CpxIntSetEqIntersection : CpxGC {
    /// <summary>
    /// Result operand, passed to AddSetVarIntersection ahead of the two operands _setvar1 and
    /// _setvar2.
    /// </summary>
    internal CpxIntSetVar _setvar;
    internal CpxIntSetVar _setvar1;
    internal CpxIntSetVar _setvar2;
    internal SelvatoIndex   _gcIndex = null;

    /// <summary>
    ///
    /// Constructor
    ///
    /// </summary>
    internal CpxIntSetEqIntersection(CpxIntSetVar setvar, 
                                     CpxIntSetVar setvar1, 
                                     CpxIntSetVar setvar2, 
                                     String name) 
          : base(name) {
      _setvar  = setvar;
      _setvar1 = setvar1;
      _setvar2 = setvar2;
    }

      /// <summary>
    /// Remove variables of the constraint
    /// </summary>
    override
    internal void RemoveVars(SelvatoIndex mark) {
    }
 
    /// <summary>
    /// Releases all three variables that InstallGC installed, then deletes the handle with the code
    /// GetGCExtractedType reports.
    /// </summary>
    override
    internal void UninstallGC() {
      _setvar.UninstallCon();
      _setvar1.UninstallCon();
      _setvar2.UninstallCon();

      GetSelvatoI().DeleteGC(_gcIndex, 21);
      _gcIndex = null;
    }

    /// <summary>
    /// Installs the result and both operands so that each _gcIndex is in place before the three
    /// handles are passed, result first, to AddSetVarIntersection.
    /// </summary>
    override
    internal void InstallGC(SelvatoI cpx) {
      _setvar.InstallCon(cpx);
      _setvar1.InstallCon(cpx);
      _setvar2.InstallCon(cpx);

      _gcIndex = GetSelvatoI().AddSetVarIntersection(this, 
                                     _setvar._gcIndex, 
                                     _setvar1._gcIndex, 
                                           _setvar2._gcIndex, 
                                           GetName());
    }

    override
    internal SelvatoIndex GetGCIndex() {
      return _gcIndex;
    }

    override
    internal int GetGCExtractedType() {
      return 21;
    }

    override
    public ICopyable MakeClone(CloneManager copy) {
      throw new NotSupportedException("Copies of setvar constraintsnot supported");
    }
  }

  /// <summary>
  /// SetVar contraint "var = max_{I in set} set(i)}"
  /// </summary>
  public class CpxIntSetEqMax : CpxGC {
    internal CpxIntSetVar   _setvar;
    internal CpxNumVar      _var;
    /// <summary>
    /// Optional weight mappings, and no constructor sets more than one of them. InstallGC tests
    /// _intFunction first, then _numFunction, and otherwise uses the element value itself.
    /// </summary>
    internal IloIntToIntFunction _intFunction;
    internal IloIntToNumFunction _numFunction;
    internal SelvatoIndex     _gcIndex = null;

    /// <summary>
    ///
    /// Constructor
    ///
    /// </summary>
    internal CpxIntSetEqMax(CpxIntSetVar setvar, 
                            CpxNumVar    var, 
                            String       name) 
          : base(name) {
      
      // Neither mapping is given here, so InstallGC weighs each element by its own value.
      _setvar      = setvar;
      _var         = var;
      _intFunction = null;
    }
    internal CpxIntSetEqMax(CpxIntSetVar setvar, 
                            CpxNumVar    var, 
                            IloIntToIntFunction intFunction, 
                            String       name) 
          : base(name) {
      _setvar      = setvar;
      _var         = var;
      _intFunction = intFunction;
    }
    internal CpxIntSetEqMax(CpxIntSetVar setvar, 
                            CpxNumVar    var, 
                            IloIntToNumFunction numFunction, 
                            String       name) 
          : base(name) {
      _setvar      = setvar;
      _var         = var;
      _numFunction = numFunction;
    }

    /// <summary>
    /// Remove variables of the constraint
    /// </summary>
    override
    internal void RemoveVars(SelvatoIndex mark) {
    }
 
    /// <summary>
    /// Releases the numeric variable registered by UseVar and then the set variable, before
    /// deleting the engine handle.
    /// </summary>
    override
    internal void UninstallGC() {
      GetSelvatoI().UnUseVar(_var);
      _setvar.UninstallCon();
        
      GetSelvatoI().DeleteGC(_gcIndex, 17);
      _gcIndex = null;
    }

    /// <summary>
    /// Builds one weight per possible element, in the order GetPossibleArray returns them, and
    /// passes the array to AddSetVarMax with the set and numeric variable handles. For example,
    /// possible {3, 7} with an int function x*2 gives weights {6.0, 14.0}; with no function it
    /// gives {3.0, 7.0}. The weights are computed only here, during install.
    /// </summary>
    override
    internal void InstallGC(SelvatoI cpx) {
      _setvar.InstallCon(cpx);
      cpx.UseVar(_var, true);

      // size, the weight array length and the elms length all come from the same possible set, so
      // every index in the loop is in range for both arrays.
      int    size   = _setvar.GetPossibleSize();
      double[] wght = new double[_setvar.GetPossibleSize()];
       
      int[] elms    = _setvar.GetPossibleArray();
    
      for (int i = 0; i < size; i++) {
        // The choice of mapping is re-tested for each element. An int result widens to double when
        // stored.
        if (_intFunction != null) {
          wght[i] = _intFunction.Value(elms[i]);
        }
        else if (_numFunction != null) {
          wght[i] = _numFunction.Value(elms[i]);
        }
        else {
          wght[i] = elms[i];
        }
      }

      // _var.GetVarIndex() is read only after UseVar has registered the variable above.
      _gcIndex = GetSelvatoI().AddSetVarMax(this, 
                                          _setvar._gcIndex, 
                                          _var.GetVarIndex(), 
                                          wght, 
                                          GetName());
        
    }

    override
    internal SelvatoIndex GetGCIndex() {
      return _gcIndex;
    }

    override
    internal int GetGCExtractedType() {
      return 17;
    }

    override
    public ICopyable MakeClone(CloneManager copy) {
      throw new NotSupportedException("Copies of setvar constraintsnot supported");
    }
  }

  /// <summary>
  /// SetVar contraint "var = min_{I in set} set(i)}"
  /// </summary>
  public class CpxIntSetEqMin : CpxGC {
    internal CpxIntSetVar   _setvar;
    internal CpxNumVar      _var;
    internal IloIntToIntFunction _intFunction;
    internal IloIntToNumFunction _numFunction;
    internal SelvatoIndex     _gcIndex = null;

    /// <summary>
    ///
    /// Constructor
    ///
    /// </summary>
    internal CpxIntSetEqMin(CpxIntSetVar setvar, 
                                  CpxNumVar    var, 
                                  String       name) 
          : base(name) {
      
      // Neither mapping field is assigned here, so both keep their default null and each element
      // is weighed by its own value.
      _setvar      = setvar;
      _var         = var;
    }
    internal CpxIntSetEqMin(CpxIntSetVar setvar, 
                                  CpxNumVar    var, 
                                  IloIntToIntFunction intFunction, 
                                  String       name) 
          : base(name) {

      _setvar      = setvar;
      _var         = var;
      _intFunction = intFunction;
    }
    internal CpxIntSetEqMin(CpxIntSetVar setvar, 
                                  CpxNumVar    var, 
                                  IloIntToNumFunction numFunction, 
                                  String       name) 
          : base(name) {

      _setvar      = setvar;
      _var         = var;
      _numFunction = numFunction;
    }

      /// <summary>
    /// Remove variables of the constraint
    /// </summary>
    override
    internal void RemoveVars(SelvatoIndex mark) {
    }

    /// <summary>
    /// Releases the numeric variable and the set variable before deleting the handle with the code
    /// GetGCExtractedType reports.
    /// </summary>
    override
    internal void UninstallGC() {
      GetSelvatoI().UnUseVar(_var);
      _setvar.UninstallCon();
        
      GetSelvatoI().DeleteGC(_gcIndex, 16);
      _gcIndex = null;
    }

    /// <summary>
    /// Builds the weights exactly as CpxIntSetEqMax does, then calls AddSetVarMin. For example,
    /// possible {4, 9} with a num function x/2 gives weights {2.0, 4.5}.
    /// </summary>
    override
    internal void InstallGC(SelvatoI cpx) {
      _setvar.InstallCon(cpx);
      cpx.UseVar(_var, true);

      int size = _setvar.GetPossibleSize();
      double[] wght = new double[_setvar.GetPossibleSize()];

      int[] elms    = _setvar.GetPossibleArray();

      for (int i = 0; i < size; i++) {
        if (_intFunction != null) {
          wght[i] = _intFunction.Value(elms[i]);
        }
        else if (_numFunction != null) {
          wght[i] = _numFunction.Value(elms[i]);
        }
        else {
          wght[i] = elms[i];
        }
      }

      _gcIndex = GetSelvatoI().AddSetVarMin(this, 
                                          _setvar._gcIndex, 
                                          _var.GetVarIndex(), 
                                          wght, 
                                          GetName());
    }

    override
    internal SelvatoIndex GetGCIndex() {
      return _gcIndex;
    }

    override
    internal int GetGCExtractedType() {
      return 16;
    }

    override
    public ICopyable MakeClone(CloneManager copy) {
      throw new NotSupportedException("Copies of setvar constraintsnot supported");
    }
  }

  /// <summary>
  /// SetVar contraint "var = sum_{I in set} set(i)}"
  /// </summary>
  public class CpxIntSetEqSum : CpxGC {
    internal CpxIntSetVar   _setvar;
    internal CpxNumVar      _var;
    internal IloIntToIntFunction _intFunction;
    internal IloIntToNumFunction _numFunction;
    internal SelvatoIndex     _gcIndex = null;

    /// <summary>
    ///
    /// Constructor
    ///
    /// </summary>
    internal CpxIntSetEqSum(CpxIntSetVar setvar, 
                            CpxNumVar    var, 
                            String       name) 
          : base(name) {
      
      _setvar      = setvar;
      _var         = var;
      _intFunction = null;
    }
    internal CpxIntSetEqSum(CpxIntSetVar     setvar, 
                            CpxNumVar        var, 
                            IloIntToIntFunction intFunction, 
                            String           name) 
          : base(name) {

      _setvar      = setvar;
      _var         = var;
      _intFunction = intFunction;
    }
    internal CpxIntSetEqSum(CpxIntSetVar     setvar, 
                            CpxNumVar        var, 
                            IloIntToNumFunction numFunction, 
                            String           name) 
          : base(name) {

      _setvar      = setvar;
      _var         = var;
      _numFunction = numFunction;
    }

      /// <summary>
    /// Remove variables of the constraint
    /// </summary>
    override
    internal void RemoveVars(SelvatoIndex mark) {
    }
 
    /// <summary>
    /// Releases the numeric variable and the set variable before deleting the handle with the code
    /// GetGCExtractedType reports.
    /// </summary>
    override
    internal void UninstallGC() {
      GetSelvatoI().UnUseVar(_var);
      _setvar.UninstallCon();
        
      GetSelvatoI().DeleteGC(_gcIndex, 15);
      _gcIndex = null;
    }

    /// <summary>
    /// Builds the weights as in CpxIntSetEqMax and passes them to AddSetVarSum. With no mapping,
    /// possible {1, 2, 5} gives weights {1.0, 2.0, 5.0}.
    /// </summary>
    override
    internal void InstallGC(SelvatoI cpx) {
      _setvar.InstallCon(cpx);
      cpx.UseVar(_var, true);

      int size = _setvar.GetPossibleSize();
      double[] wght = new double[_setvar.GetPossibleSize()];

      int[] elms    = _setvar.GetPossibleArray();
    
      for (int i = 0; i < size; i++) {
        if (_intFunction != null) {
          wght[i] = _intFunction.Value(elms[i]);
        }
        else if (_numFunction != null) {
          wght[i] = _numFunction.Value(elms[i]);
        }
        else {
          wght[i] = elms[i];
        }
      }

      _gcIndex = GetSelvatoI().AddSetVarSum(this, 
                                          _setvar._gcIndex, 
                                          _var.GetVarIndex(), 
                                          wght, 
                                          GetName());
        
    }

    override
    internal SelvatoIndex GetGCIndex() {
      return _gcIndex;
    }

    override
    internal int GetGCExtractedType() {
      return 15;
    }

    override
    public ICopyable MakeClone(CloneManager copy) {
      throw new NotSupportedException("Copies of setvar constraintsnot supported");
    }
  }

  /// <summary>
  /// SetVar contraint "union" = {==}
  /// </summary>
  public class CpxIntSetEqUnion : CpxGC {
    /// <summary>
    /// Union result, passed to AddSetVarUnion ahead of the two operands _setvar1 and _setvar2.
    /// </summary>
    internal CpxIntSetVar _setvar;
    internal CpxIntSetVar _setvar1;
    internal CpxIntSetVar _setvar2;
    internal SelvatoIndex   _gcIndex = null;

    /// <summary>
    ///
    /// Constructor
    ///
    /// </summary>
    internal CpxIntSetEqUnion(CpxIntSetVar setvar, 
                              CpxIntSetVar setvar1, 
                              CpxIntSetVar setvar2, 
                              String       name) 
          : base(name) {
      _setvar  = setvar;
      _setvar1 = setvar1;
      _setvar2 = setvar2;
    }

      /// <summary>
    /// Remove variables of the constraint
    /// </summary>
    override
    internal void RemoveVars(SelvatoIndex mark) {
    }
 
    /// <summary>
    /// Releases the same three variables that InstallGC installs, then deletes the handle with the
    /// code GetGCExtractedType reports.
    /// </summary>
    override
    internal void UninstallGC() {
      _setvar.UninstallCon();
      _setvar1.UninstallCon();
      _setvar2.UninstallCon();
 
      GetSelvatoI().DeleteGC(_gcIndex, 20);
      _gcIndex = null;
    }

    override
    internal void InstallGC(SelvatoI cpx) {
      _setvar.InstallCon(cpx);
      _setvar1.InstallCon(cpx);
      _setvar2.InstallCon(cpx);

      _gcIndex = GetSelvatoI().AddSetVarUnion(this, 
                                            _setvar._gcIndex, 
                                            _setvar1._gcIndex, 
                                            _setvar2._gcIndex, 
                                            GetName());
    }

    override
    internal SelvatoIndex GetGCIndex() {
      return _gcIndex;
    }

    override
    internal int GetGCExtractedType() {
      return 20;
    }

    override
    public ICopyable MakeClone(CloneManager copy) {
      throw new NotSupportedException("Copies of setvar constraintsnot supported");
    }
  }

  /// <summary>
  /// SetVar contraint "intersection {!=} null}"
  /// </summary>
  public class CpxIntSetIntersect : CpxGC {
    /// <summary>
    /// The two variables passed to AddSetVarIntersect. Both are installed before their handles are
    /// read.
    /// </summary>
    internal CpxIntSetVar _setvar1;
    internal CpxIntSetVar _setvar2;
    internal SelvatoIndex   _gcIndex = null;

    /// <summary>
    ///
    /// Constructor
    ///
    /// </summary>
    internal CpxIntSetIntersect(CpxIntSetVar setvar1, 
                                CpxIntSetVar setvar2, 
                                String       name) 
          : base(name) {
      _setvar1 = setvar1;
      _setvar2 = setvar2;
    }

      /// <summary>
    /// Remove variables of the constraint
    /// </summary>
    override
    internal void RemoveVars(SelvatoIndex mark) {
    }
 
    override
    internal void UninstallGC() {
      _setvar1.UninstallCon();
      _setvar2.UninstallCon();

      GetSelvatoI().DeleteGC(_gcIndex, 23);
      _gcIndex = null;
    }

    /// <summary>
    /// Installs both operands so that their _gcIndex values exist when AddSetVarIntersect receives
    /// them.
    /// </summary>
    override
    internal void InstallGC(SelvatoI cpx) {
      _setvar1.InstallCon(cpx);
      _setvar2.InstallCon(cpx);

      _gcIndex =  GetSelvatoI().AddSetVarIntersect(this, 
                                                 _setvar1._gcIndex, 
                                                 _setvar2._gcIndex, 
                                                 GetName());
    }

    override
    internal SelvatoIndex GetGCIndex() {
      return _gcIndex;
    }

    override
    internal int GetGCExtractedType() {
      return 23;
    }

    override
    public ICopyable MakeClone(CloneManager copy) {
      throw new NotSupportedException("Copies of setvar constraintsnot supported");
    }
  }

  /// <summary>
  /// SetVar contraint "Member(k, S)"
  /// "k in S"
  /// </summary>
  public class CpxIntSetMember : CpxGC {
    internal CpxIntSetVar _setvar;
    /// <summary>
    /// InstallGC throws ILOG.Concert.Exception when this is non-null, so only the form with an
    /// element and a set variable is extracted.
    /// </summary>
    internal CpxIntSet    _set;
    internal int          _element;
    /// <summary>
    /// Integer variable created on each install, then released and set to null on uninstall.
    /// </summary>
    internal CpxNumVar    _indvar;
    internal SelvatoIndex   _gcIndex = null;

    /// <summary>
    ///
    /// Constructor
    ///
    /// </summary>
    internal CpxIntSetMember(int   element, 
                             CpxIntSetVar setvar,
                             String name) 
          : base(name) {
      _element = element;
      _setvar  = setvar;
      _set     = null;
    }

      /// <summary>
    /// Remove variables of the constraint
    /// </summary>
    override
    internal void RemoveVars(SelvatoIndex mark) {
    }
 
    /// <summary>
    /// Releases the extra variable with UnUseVar before dropping the reference, then releases the
    /// set variable and finally the engine handle.
    /// </summary>
    override
    internal void UninstallGC() {
      GetSelvatoI().UnUseVar(_indvar);
      _indvar = null;

      _setvar.UninstallCon();
      GetSelvatoI().DeleteGC(_gcIndex, 13);
      _gcIndex = null;
    }

    /// <summary>
    /// Membership is passed to AddSetVarMember through a fresh integer variable with both bounds
    /// 1.0, so it can only take the value 1. CpxIntSetNotMember makes the same call with the
    /// variable fixed at 0. The variable is registered with UseVar before its index is read.
    /// </summary>
    override
    internal void InstallGC(SelvatoI cpx) {
      if (_set != null) {
        throw new ILOG.Concert.Exception("Cannot extract this set constraint");
      }
      _setvar.InstallCon(cpx);
      _indvar = new CpxNumVar(null, 1.0, 1.0, ILOG.Concert.NumVarType.Int, null);
      cpx.UseVar(_indvar, true);

      _gcIndex = GetSelvatoI().AddSetVarMember(this, _indvar.GetVarIndex(),
                                    _setvar._gcIndex, _element, GetName());
    }

    override
    internal SelvatoIndex GetGCIndex() {
      return _gcIndex;
    }

    override
    internal int GetGCExtractedType() {
      return 13;
    }

    override
    public ICopyable MakeClone(CloneManager copy) {
      throw new NotSupportedException("Copies of setvar constraintsnot supported");
    }
  }

  /// <summary>
  /// SetVar contraint "Notmember(k, S)"
  /// "k not in S"
  /// </summary>
  public class CpxIntSetNotMember : CpxGC {
    internal CpxIntSetVar _setvar;
    internal CpxIntSet    _set;
    internal int          _element;
    internal CpxNumVar    _indvar;
    internal SelvatoIndex   _gcIndex = null;

    /// <summary>
    ///
    /// Constructor
    ///
    /// </summary>
    internal CpxIntSetNotMember(int   element, 
                                CpxIntSetVar setvar,
                                String name) 
          : base(name) {
      _element = element;
      _setvar  = setvar;
      _set     = null;
    }

      /// <summary>
    /// Remove variables of the constraint
    /// </summary>
    override
    internal void RemoveVars(SelvatoIndex mark) {
    }

    /// <summary>
    /// Uses the same delete code as CpxIntSetMember, since both register through AddSetVarMember.
    /// </summary>
    override
    internal void UninstallGC() {
      GetSelvatoI().UnUseVar(_indvar);
      _indvar = null;

      _setvar.UninstallCon();
      GetSelvatoI().DeleteGC(_gcIndex, 13);
      _gcIndex = null;
    }

    /// <summary>
    /// Same as CpxIntSetMember.InstallGC except that the fresh integer variable has both bounds
    /// 0.0, so it can only take the value 0.
    /// </summary>
    override
    internal void InstallGC(SelvatoI cpx) {
      if (_set != null) {
        throw new ILOG.Concert.Exception("Cannot extract this set constraint");
      }
      _setvar.InstallCon(cpx);
      _indvar = new CpxNumVar(null, 0.0, 0.0, ILOG.Concert.NumVarType.Int, null);
      cpx.UseVar(_indvar, true);

      _gcIndex = GetSelvatoI().AddSetVarMember(this, _indvar.GetVarIndex(),
                                    _setvar._gcIndex, _element, GetName());
    }

    override
    internal SelvatoIndex GetGCIndex() {
      return _gcIndex;
    }

    override
    internal int GetGCExtractedType() {
      return 13;
    }

    override
    public ICopyable MakeClone(CloneManager copy) {
      throw new NotSupportedException("Copies of setvar constraintsnot supported");
    }
  }

  /// <summary>
  /// SetVar contraint "!=" 
  /// </summary>
  public class CpxIntSetNEq : CpxGC {
    internal CpxIntSetVar _setvar1;
    internal CpxIntSetVar _setvar2;
    /// <summary>
    /// Constant operand. Null selects the two-variable form, and the constructors leave _setvar2
    /// null whenever this is given.
    /// </summary>
    internal CpxIntSet    _set;
    internal SelvatoIndex   _gcIndex = null;

    /// <summary>
    ///
    /// Constructor
    ///
    /// </summary>
    internal CpxIntSetNEq(CpxIntSetVar setvar1, 
                          CpxIntSetVar setvar2, 
                          String       name) 
          : base(name) {
      _setvar1 = setvar1;
      _setvar2 = setvar2;
      _set     = null;
    }

    internal CpxIntSetNEq(CpxIntSetVar setvar, 
                          CpxIntSet    set, 
                          String       name) 
          : base(name) {
      _setvar1 = setvar;
      _setvar2 = null;
      _set     = set;
    }

      /// <summary>
    /// Remove variables of the constraint
    /// </summary>
    override
    internal void RemoveVars(SelvatoIndex mark) {
    }
 
    /// <summary>
    /// Only the two-variable form releases _setvar2, since it is null otherwise. Each branch
    /// deletes with the code GetGCExtractedType reports for it.
    /// </summary>
    override
    internal void UninstallGC() {
      _setvar1.UninstallCon();
      if (_set == null) {
        _setvar2.UninstallCon();
        GetSelvatoI().DeleteGC(_gcIndex, 25);
      }
      else {
        GetSelvatoI().DeleteGC(_gcIndex, 26);
      }
      _gcIndex = null;
    }

    /// <summary>
    /// The constant form calls AddSetVarNEqCst with a fresh array from the set in place of a second
    /// variable handle.
    /// </summary>
    override
    internal void InstallGC(SelvatoI cpx) {
      _setvar1.InstallCon(cpx);
      if (_set == null) {
        _setvar2.InstallCon(cpx);
        _gcIndex = GetSelvatoI().AddSetVarNEq(this, 
                                            _setvar1._gcIndex, 
                                            _setvar2._gcIndex, 
                                            GetName());
      }
      else {
        _gcIndex = GetSelvatoI().AddSetVarNEqCst(this, 
                                               _setvar1._gcIndex, 
                                               _set.ToArray(), 
                                               GetName());
      }
    }

    override
    internal SelvatoIndex GetGCIndex() {
      return _gcIndex;
    }

    override
    internal int GetGCExtractedType() {
      if (_set == null) {
        return 25;
      }
      return 26;
    }

    override
    public ICopyable MakeClone(CloneManager copy) {
      throw new NotSupportedException("Copies of setvar constraintsnot supported");
    }
  }


  /// <summary>
  /// SetVar contraint "null intersection"
  /// </summary>
  public class CpxIntSetNullIntersect : CpxGC {
    internal CpxIntSetVar _setvar1;
    internal CpxIntSetVar _setvar2;
    internal SelvatoIndex   _gcIndex = null;

    /// <summary>
    ///
    /// Constructor
    ///
    /// </summary>
    internal CpxIntSetNullIntersect(CpxIntSetVar setvar1, 
                                    CpxIntSetVar setvar2, 
                                    String name) 
          : base(name) {
      _setvar1 = setvar1;
      _setvar2 = setvar2;
    }

      /// <summary>
    /// Remove variables of the constraint
    /// </summary>
    override
    internal void RemoveVars(SelvatoIndex mark) {
    }
 
    override
    internal void UninstallGC() {
      _setvar1.UninstallCon();
      _setvar2.UninstallCon();

      GetSelvatoI().DeleteGC(_gcIndex, 
                                22);
      _gcIndex = null;
    }

    /// <summary>
    /// Both operands are installed before AddSetVarNullIntersect reads their handles.
    /// </summary>
    override
    internal void InstallGC(SelvatoI cpx) {
      _setvar1.InstallCon(cpx);
      _setvar2.InstallCon(cpx);

      _gcIndex = GetSelvatoI().AddSetVarNullIntersect(this, 
                                                    _setvar1._gcIndex, 
                                                    _setvar2._gcIndex, 
                                                    GetName());
    }

    override
    internal SelvatoIndex GetGCIndex() {
      return _gcIndex;
    }

    override
    internal int GetGCExtractedType() {
      return 22;
    }

    override
    public ICopyable MakeClone(CloneManager copy) {
      throw new NotSupportedException("Copies of setvar constraintsnot supported");
    }
  }

  /// <summary>
  /// SetVar contraint "subset"
  /// </summary>
  public class CpxIntSetSubset : CpxGC {
    internal CpxIntSetVar _setvar1;
    internal CpxIntSetVar _setvar2;
    internal CpxIntSet    _set;
    internal bool         _inverse; // {_set, _setvar1} vs. {_setvar1, _set}
    /// <summary>
    /// Passed unchanged as the last argument of both the variable form and the constant forms.
    /// </summary>
    internal bool         _strict;
    internal SelvatoIndex   _gcIndex = null;

    /// <summary>
    ///
    /// Constructor
    ///
    /// </summary>
    internal CpxIntSetSubset(CpxIntSetVar setvar1, 
                                 CpxIntSetVar setvar2, 
                                 bool         strict,
                                 String       name) 
          : base(name) {
      _setvar1 = setvar1;
      _setvar2 = setvar2;
      _set     = null;
      _inverse = false;
      _strict  = strict;
    }

    /// <summary>
    /// Variable-before-set form: the variable goes into _setvar1 with _set, and _inverse is false.
    /// </summary>
    internal CpxIntSetSubset(CpxIntSetVar setvar, 
                                 CpxIntSet    set, 
                                 bool         strict,
                                 String       name) 
          : base(name) {
      _setvar1 = setvar;
      _setvar2 = null;
      _set     = set;
      _inverse = false;
      _strict  = strict;
    }

    /// <summary>
    /// Set-before-variable form. It fills the same fields as the previous constructor and differs
    /// only in setting _inverse to true.
    /// </summary>
    internal CpxIntSetSubset(CpxIntSet    set, 
                                 CpxIntSetVar setvar, 
                                 bool         strict,
                                 String       name) 
          : base(name) {
      _setvar1 = setvar;
      _setvar2 = null;
      _set     = set;
      _inverse = true;
      _strict  = strict;
    }

      /// <summary>
    /// Remove variables of the constraint
    /// </summary>
    override
    internal void RemoveVars(SelvatoIndex mark) {
    }
 
    /// <summary>
    /// Both constant forms, inverse or not, use one delete code, the same one as the constant form
    /// of CpxIntSetEq.
    /// </summary>
    override
    internal void UninstallGC() {
      _setvar1.UninstallCon();
      if (_set == null) {
        _setvar2.UninstallCon();
        GetSelvatoI().DeleteGC(_gcIndex, 18);
      }
      else {
        GetSelvatoI().DeleteGC(_gcIndex, 19);
      }
      _gcIndex = null;
    }

    /// <summary>
    /// Takes one of three paths. With two variables, it calls AddSetVarSubset with _strict. With a
    /// constant set, it calls AddSetVarDomain, passing true, false as the first two flags when the
    /// variable comes first and false, true when the set comes first, with _strict as the last
    /// flag.
    /// </summary>
    override
    internal void InstallGC(SelvatoI cpx) {
      _setvar1.InstallCon(cpx);
      if (_set == null) {
        _setvar2.InstallCon(cpx);
        _gcIndex = GetSelvatoI().AddSetVarSubset(this, 
                                               _setvar1._gcIndex, 
                                               _setvar2._gcIndex, 
                                               _strict,
                                               GetName());
      }
      else {
        if (_inverse) {
          _gcIndex = GetSelvatoI().AddSetVarDomain(this, 
                                                 _setvar1._gcIndex, 
                                                 _set.ToArray(), 
                                                 false, true,false,_strict,
                                                 GetName());
        }
        else {
          _gcIndex = GetSelvatoI().AddSetVarDomain(this, 
                                                 _setvar1._gcIndex, 
                                                 _set.ToArray(), 
                                                 true, false,false,_strict,
                                                 GetName());
        }
      }
    }

    override
    internal SelvatoIndex GetGCIndex() {
      return _gcIndex;
    }

    override
    internal int GetGCExtractedType() {
      if (_set == null) {
        return 18;
      }
      return 19;
    }

    override
    public ICopyable MakeClone(CloneManager copy) {
      throw new NotSupportedException("Copies of setvar constraintsnot supported");
    }
  }


}
