/*
 * Logical constraint over a list of member constraints kept in an ExternalLogical stored in
 * _index. Each Add or Remove overload locks the instance, uninstalls from the current solver
 * instance, edits the list, and reinstalls, so the solver sees only complete lists. MakeRange
 * turns the members into a linear range whose sum must reach a lower bound. For an And of three
 * members the bound is 3, and for an Or it stays 1. Serialization writes only _index and rederives
 * the And/Or flag from the runtime type.
 */
namespace ILOG.SELVATO
{
   using System;
   using System.Runtime.CompilerServices;
   using System.Text;
   using System.Collections;
   using ILOG.Concert;

   [Serializable]
   public abstract class CpxLogical : CpxGC
   {
      /// <summary>
      /// Only the branch without a solver instance creates the member list here.
      /// </summary>
      public CpxLogical(SelvatoI cpxi, string name, bool isAnd) : base(name)
      {
	 _isAnd = isAnd;
	 if (cpxi != null) {
	    SetSelvatoI(cpxi);
	 }
	 else {
	    _index = new CpxLogical.ExternalLogical();
	 }
      }

      /// <summary>
      /// Synchronized locks on this instance, so concurrent edits of the same logical constraint
      /// are serialized.
      /// </summary>
      [MethodImpl(MethodImplOptions.Synchronized)]
      public virtual IConstraint Add(IConstraint object_renamed)
      {
	 SelvatoI cpx = GetSelvatoI();
	 if (cpx!=null) UninstallGC();
	 ((ExternalLogical)_index).Add((IAddable)object_renamed);
	 if (cpx!=null) InstallGC(cpx);
	 return object_renamed;
      }

      [MethodImpl(MethodImplOptions.Synchronized)]
      public virtual IConstraint[] Add(IConstraint[] objects)
      {
	 SelvatoI cpx = GetSelvatoI();
	 if (cpx!=null) UninstallGC();
	 for (int i = 0; i < objects.Length; i++) {
	    ((ExternalLogical)_index).Add((IAddable)objects[i]);
	 }
	 if (cpx!=null) InstallGC(cpx);
	 return objects;
      }

      [MethodImpl(MethodImplOptions.Synchronized)]
      public virtual IConstraint[] Add(IConstraint[] objects, int start, int num)
      {
	 SelvatoI cpx = GetSelvatoI();
	 if (cpx!=null) UninstallGC();
	 for (int i = start; i < start+num; i++) {
	    ((ExternalLogical)_index).Add((IAddable)objects[i]);
	 }
	 if (cpx!=null) InstallGC(cpx);
	 return objects;
      }

      [MethodImpl(MethodImplOptions.Synchronized)]
      public virtual IConstraint Remove(IConstraint element)
      {
	 SelvatoI cpx = GetSelvatoI();
	 if (cpx!=null) UninstallGC();
	 ((ExternalLogical)_index).Remove((IAddable)element);
	 if (cpx!=null) InstallGC(cpx);
	 return element;
      }

      [MethodImpl(MethodImplOptions.Synchronized)]
      public virtual IConstraint[] Remove(IConstraint[] objects)
      {
	 SelvatoI cpx = GetSelvatoI();
	 if (cpx!=null) UninstallGC();
	 for (int i = 0; i < objects.Length; i++) {
	    ((ExternalLogical)_index).Remove((IAddable)objects[i]);
	 }
	 if (cpx!=null) InstallGC(cpx);
	 return objects;
      }

      [MethodImpl(MethodImplOptions.Synchronized)]
      public virtual IConstraint[] Remove(IConstraint[] objects, int start, int num)
      {
	 SelvatoI cpx = GetSelvatoI();
	 if (cpx!=null) UninstallGC();
	 for (int i = start; i < start+num; i++) {
	    ((ExternalLogical)_index).Remove((IAddable)objects[i]);
	 }
	 if (cpx!=null) InstallGC(cpx);
	 return objects;
      }

      public virtual IEnumerator GetEnumerator()
      {
	 return ((ExternalLogical)_index).GetEnumerator();
      }

      /// <summary>
      /// Requires every member to be a CpxSubVar, or the casts throw. An empty list yields null
      /// instead of a range.
      /// </summary>
      internal override CpxRange MakeRange(SelvatoI cm)
      {
	 IEnumerator e = ((ExternalLogical)_index).GetEnumerator();
	 CpxLinkedExpr weightSum = null;
	 if (e.MoveNext()) {
	    weightSum = new CpxLinkedExpr((CpxNumExpr)(CpxSubVar)e.Current);
	 }
	 else {
	    return null;
	 }
	 // Starts at 1 for the first member and grows once per extra member only when this is an And,
	 // so an And needs all members and an Or needs at least one.
	 int constant = 1;
	 while (e.MoveNext()) {
	    weightSum.Add((CpxSubVar)e.Current);
	    if (_isAnd) constant++;
	 }
	 // Upper bound double.MaxValue leaves the range open above; the range then takes this object's
	 // solver instance and variable index.
	 CpxRange result = new CpxRange((SelvatoI)null, (double)constant, (CpxNumExpr)weightSum, double.MaxValue, GetName());
	 result.SetSelvatoI(GetSelvatoI());
	 result._varIndex = _varIndex;
	 return result;
      }

      internal override int GetGCExtractedType()
      {
	 return 3;
      }

      /// <summary>
      /// Casts each member to CpxRange and forwards the mark so each member drops the marked
      /// variables itself.
      /// </summary>
      internal override void RemoveVars(SelvatoIndex mark)
      {
	 IEnumerator e = GetEnumerator();
	 while (e.MoveNext()) {
	    CpxRange constraint = (CpxRange)e.Current;
	    constraint.RemoveVars(mark);
	 }
      }

      public override string ToString()
      {
	 StringBuilder buf = new StringBuilder();
	 // Prints an IloAnd or IloOr header, the optional name, then each member on its own line
	 // inside braces.
	 String tmp = (_isAnd) ? "IloAnd" : "IloOr";
	 buf.Append(tmp + " ");
	 if (GetName() != null) buf.Append(GetName());
	 buf.Append(" {\n");
	 IEnumerator e = GetEnumerator();
	 while (e.MoveNext()) {
	    buf.Append(e.Current);
	    buf.Append('\n');
	 }
	 buf.Append("\n}");
	 return buf.ToString();
      }

      /// <summary>
      /// Collects the members in enumeration order into an array sized by the list count and hands
      /// them to the modeler's And factory.
      /// </summary>
      public override ICopyable MakeClone(CloneManager copy)
      {
	 IModeler modeler = copy.Modeler;
	 int count=0;
	 IConstraint[] constraints = new IConstraint[((ExternalLogical)_index).Size()];
	 IEnumerator e = GetEnumerator();
	 while ( e.MoveNext() ) {
	    constraints[count++]=(IConstraint)(e.Current);
	 }
	 return (IAnd)modeler.And(constraints);
      }

      internal SelvatoIndex _index;
      readonly bool _isAnd;

      internal override void DoSerialization(System.Runtime.Serialization.SerializationInfo serInfo, System.Runtime.Serialization.StreamingContext streamContext)
      {
	 serInfo.AddValue("_index", _index);
      }
      /// <summary>
      /// Rebuilds _index from the stream and recomputes _isAnd from whether this instance
      /// implements IAnd, since only _index is written.
      /// </summary>
      public CpxLogical(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt):base(info, ctxt)
      {
	 _index = (SelvatoIndex)info.GetValue("_index", typeof(SelvatoIndex));
	 _isAnd = this is IAnd;
      }

      [Serializable]
      internal class ExternalLogical : SelvatoIndex
      {
	 /// <summary>
	 /// Wraps the list enumerator; MoveNext, Current and Reset forward to it, and Next also records
	 /// the returned element in _object.
	 /// </summary>
	 private class LogicalEnumerator : IEnumerator
	 {
	    public LogicalEnumerator(ListEnumerator ite)
	    {
	       _ite = ite;
	       _object = null;
	    }

	    public virtual Object Next()
	    {
	       _object = _ite.Next();
	       return _object;
	    }

	    public virtual Boolean HasNext()
	    {
	       return _ite.HasNext();
	    }

	    public virtual Object Current
	    {
	       get
	       {
		  return _ite.Current;
	       }
	    }

	    public virtual Boolean MoveNext()
	    {
	       return _ite.MoveNext();
	    }

	    public virtual void Reset()
	    {
	       _ite.Reset();
	    }

	    /// <summary>
	    /// Uninstalls the element at the current link before unlinking it, turning a
	    /// Concert.Exception into InvalidOperationException so the list is left untouched on
	    /// failure.
	    /// </summary>
	    public virtual void Remove()
	    {
	       try{
		  ((CpxExtractable)(_ite.link._obj)).UninstallCon();
	       }
	       catch(Concert.Exception){
		  throw new System.InvalidOperationException();
	       }
	       _ite.Remove();
	    }

	    protected ListEnumerator _ite;
	    protected Object _object;

	 }

	 internal virtual int Size()
	 {
	    return _elements.Size();
	 }

	 internal ExternalLogical() : base(-1)
	 {
	    _elements = new LinkedList();
	 }

	 [MethodImpl(MethodImplOptions.Synchronized)]
	 public virtual IAddable Add(IAddable object_renamed)
	 {
	    _elements.Add((CpxExtractable)object_renamed);
	    return object_renamed;
	 }

	 [MethodImpl(MethodImplOptions.Synchronized)]
	 public virtual IAddable[] Add(IAddable[] objects)
	 {
	    for (int i = 0; i < objects.Length; i++) {
	       Add(objects[i]);
	    }
	    return objects;
	 }

	 [MethodImpl(MethodImplOptions.Synchronized)]
	 public virtual IAddable Remove(IAddable element)
	 {
	    _elements.Remove((CpxExtractable)element);
	    return element;
	 }

	 [MethodImpl(MethodImplOptions.Synchronized)]
	 public virtual IAddable[] Remove(IAddable[] objects, int start, int num)
	 {
	    for (int i = start; i < start+num; i++) {
	       Remove(objects[i]);
	    }
	    return objects;
	 }

	 public virtual IEnumerator GetEnumerator()
	 {
	    return new LogicalEnumerator(_elements.GetListEnumerator());
	 }
	 private LinkedList  _elements;
      }
   }
}
