/*
 * Keeps a model as one objective plus seven lists of parts: LP matrices, conversions, SOS1 and
 * SOS2 sets, ranges, GCs and variables. It can push all of them into a SelvatoI and take them back
 * out. Add and Remove pick a typed overload by runtime type. When the model is installed, these
 * overloads install or uninstall the part at once. Most of them touch the lists only when no
 * SelvatoI is set or its _registerAdd is -1. ModelEnumerator walks the objective and then the
 * lists in a fixed order. ToString and serialization are built on that walk and on an
 * uninstall/reinstall pair. The file also holds three expression nodes (product, quadratic term,
 * negation) that dispatch to a CpxExprVisitor and clone themselves through the clone manager's
 * modeler.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using System.Text;
using ILOG.Concert;

namespace ILOG.SELVATO
{
   /// <summary>
   ///  Creates a selvato modeling model.
   ///  <p>
   ///  A CpxModel object is an IModel for SELVATO. CpxModel implements all the function of Extractable in CpxExtractable.
   /// </summary>
   [Serializable()]
   public class CpxModel: CpxExtractable, IModel, ISerializable
   {
      // objective and constraints
      internal CpxAbstractObjective _obj  = null;
      /// <summary>
      /// Each list holds only its own kind of part, and the install, uninstall and enumeration
      /// loops cast every element to that kind. _lp is always appended to by Add; the other lists
      /// may be skipped depending on _registerAdd.
      /// </summary>
      internal LinkedList _lp   = new LinkedList();
      internal LinkedList _conv = new LinkedList();
      internal LinkedList _sos1 = new LinkedList();
      internal LinkedList _sos2 = new LinkedList();
      /// <summary>
      /// Ranges get special handling on removal: linear ones are uninstalled as one batch of rows,
      /// and list entries are found through their index being null.
      /// </summary>
      internal LinkedList _range= new LinkedList();
      internal LinkedList _gc   = new LinkedList();
      /// <summary>
      /// Variables added directly to the model; they are registered with the solver through UseVar
      /// rather than through InstallCon.
      /// </summary>
      internal LinkedList _var  = new LinkedList();

      /// <summary>
      /// A model cannot be cloned through a CloneManager; any attempt throws.
      /// </summary>
      public override ICopyable MakeClone(CloneManager copy)
      {
         throw new NotSupportedException();
      }

      internal override void InstallCon(SelvatoI cpx)
      {
         cpx.CheckSelvatoI(this);
         // If the model is already installed, nothing is installed a second time, so a repeated
         // call does nothing after the check.
         if (! IsInstalledExt()) {
            // The solver is set before any part is installed. The objective is installed first,
            // then LP matrices, SOS1, SOS2, ranges, conversions and GCs, and variables last.
            SetSelvatoI(cpx);
            if (_obj != null)
               _obj.InstallCon(cpx);

            IEnumerator e = _lp.GetEnumerator();
            while ( e.MoveNext() ) {
               CpxLPMatrix lp = (CpxLPMatrix)e.Current;
               lp.InstallCon(cpx);
            }
            e = _sos1.GetEnumerator();
            while ( e.MoveNext() ) {
               CpxSOS sos = (CpxSOS)e.Current;
               sos.InstallCon(cpx);
            }
            e = _sos2.GetEnumerator();
            while ( e.MoveNext() ) {
               CpxSOS sos = (CpxSOS)e.Current;
               sos.InstallCon(cpx);
            }
            ListEnumerator d = _range.GetListEnumerator();
            while ( d.MoveNext() ) {
               CpxRange range = (CpxRange)d.Current;
               range.InstallCon(cpx);
            }
            d = _conv.GetListEnumerator();
            while ( d.MoveNext() ) {
               CpxConversion conv = (CpxConversion)d.Current;
               conv.InstallCon(cpx);
            }
            d = _gc.GetListEnumerator();
            while ( d.MoveNext() ) {
               CpxGC gc = (CpxGC)d.Current;
               gc.InstallCon(cpx);
            }
            d = _var.GetListEnumerator();
            while ( d.MoveNext() ) {
               CpxNumVar var = (CpxNumVar)d.Current;
               // The true flag is passed for every variable listed in the model.
               cpx.UseVar(var, true);
            }
         }
      }

      // --------------------------------------------------------------------------
      internal override void UninstallCon()
      {
         // UninstallAll runs first because it tests IsInstalledExt and uses _cplexi, both of which
         // depend on the solver reference cleared next.
         UninstallAll();
         SetSelvatoI(null);
      }

      /// <summary>
      /// Uninstalls every part but leaves all lists filled, so the same model can be installed
      /// again later. On a model that is not installed it does nothing.
      /// </summary>
      internal virtual void UninstallAll() {
         if (IsInstalledExt()) {
            if (_obj != null)
               _obj.UninstallCon();

            IEnumerator e = _lp.GetEnumerator();
            while ( e.MoveNext() ) {
               CpxLPMatrix lp =  (CpxLPMatrix)e.Current;
               lp.UninstallCon();
            }
            e = _sos1.GetEnumerator();
            while (e.MoveNext()) {
               CpxSOS sos = (CpxSOS)e.Current;
               sos.UninstallCon();
            }
            e = _sos2.GetEnumerator();
            while (e.MoveNext()) {
               CpxSOS sos = (CpxSOS)e.Current;
               sos.UninstallCon();
            }
            // Ranges are split in two. Those with IsQC true are uninstalled one by one. The rest
            // are packed at the front of an array and removed in one UninstallRows call. Example:
            // ranges [QC, linear, linear] give one single uninstall, then k = 2 and a batch of two
            // rows.
            CpxRange[] range = new CpxRange[_range.Size()];
            int k = 0;
            ListEnumerator d = _range.GetListEnumerator();
            while ( d.HasNext() ) {
               CpxRange r = (CpxRange)d.Next();
               if ( r.IsQC() )
                  r.UninstallCon();
               else
                  range[k++] = r;
            }
            // The batch call is skipped when every range was quadratic or the list was empty.
            if ( k > 0 )
               CpxRange.UninstallRows(range, k);
            d = _conv.GetListEnumerator();
            while ( d.HasNext() ) {
               CpxConversion conv = (CpxConversion)d.Next();
               conv.UninstallCon();
            }
            e = _gc.GetEnumerator();
            while (e.MoveNext()) {
               CpxGC gc = (CpxGC)e.Current;
               gc.UninstallCon();
	    }
            // Each listed variable is unused in the solver, and its index is reset to (null,
            // null), so no stale solver index stays on it.
            e = _var.GetEnumerator();
            while (e.MoveNext()) {
               CpxNumVar v = (CpxNumVar)e.Current;
               _cplexi.UnUseVar(v);
               v.SetIndex(null, null);
            }
            // Clearing the solver's model comes last, after every part has been detached.
            _cplexi.ClearModel(); // delete the old model
         }
      }

      // --------------------------------------------------------------------------
      internal virtual void EndObj()
      {
         // Drops the objective reference only; nothing is uninstalled here.
         _obj = null;
      }

      /// <summary>
      /// Resets the model to an empty objective and fresh empty lists without touching any solver.
      /// The default constructor uses it.
      /// </summary>
      internal virtual void EndAll()
      {
         EndObj();
         _lp    = new LinkedList();
         _range = new LinkedList();
         _sos1 = new LinkedList();
         _sos2 = new LinkedList();
         _conv  = new LinkedList();
         _gc    = new LinkedList();
         _var   = new LinkedList();
      }

      // --------------------------------------------------------------------------
      public override void SetName(string str)
      {
         base.SetName(str);
         // The solver's problem name follows the model name only while the model is installed.
         if (IsInstalledExt())
            GetSelvatoI().SetProbName(str);
      }
      // ------------------------------------------------------------
      // STANDARD method for CpxModel --- IAddable -- Add(), Remove()
      // ------------------------------------------------------------
      public virtual IAddable Add(IAddable object_renamed)
      {
         // A null argument is ignored and null is returned.
         if (object_renamed == null)
            return null;
         // An argument that is not a CpxExtractable fails on this cast with InvalidCastException.
         // Later, a CpxExtractable of an unlisted type raises UnsupportedObjectException.
         CpxExtractable o = (CpxExtractable) object_renamed;
         if (o is CpxRange)
            Add((CpxRange)o);
         else if (o is CpxLPMatrix)
            Add((CpxLPMatrix)o);
         else if (o is CpxAbstractObjective)
            Add((CpxAbstractObjective)o);
         else if (o is CpxSOS1)
            Add((CpxSOS1)o);
         else if (o is CpxSOS2)
            Add((CpxSOS2)o);
         else if (o is CpxConversion)
            Add((CpxConversion)o);
         else if (o is CpxGC)
            Add((CpxGC)o);
         else if (o is CpxNumVar)
            Add((CpxNumVar)o);
         else
            throw new Selvato.UnsupportedObjectException(o);
         // Returns the argument itself; the typed overloads' results are not used here.
         return o;
      }

      /// Add an array of objects
      ///
      /// <param name="objects"> an array of IAddable objects
      /// @return an IAddable array with the newly added objects
      /// </returns>
      public virtual IAddable[] Add(IAddable[] objects)
      {
         // Adds the whole array, from index 0 through objects.Length.
         return Add(objects, 0, objects.Length);
      }

      /// Add a selection of the array to the model
      ///
      /// <param name="objects"> the IAddable array to be added to the model
      /// </param>
      /// <param name="start"> the starting position
      /// </param>
      /// <param name="num"> the number of entries to be added, starting at the start
      /// 
      /// @return an array with added IAddable objects, only containing the selection
      /// </returns>
      public virtual IAddable[] Add(IAddable[] objects, int start, int num)
      {
         if (objects == null)
            return null;

         // Every Add in the selection runs inside the scope returned for the current solver. The
         // scope is disposed when the loop ends or throws.
         using (SelvatoI.GetNewReloadPropertyManager(GetSelvatoI())) {
            // last is exclusive. For example, start = 2 and num = 3 process indices 2, 3 and 4.
            int last = start + num;
            for (int i = start; i < last; i++)  {
               IAddable o = Add( objects[i] );
               // If an Add override returns a different object, a new array of length num is
               // built. Example: start = 2, num = 3, and the result differs at i = 3. Then copy[0]
               // = objects[2], copy[1] = the returned object, and copy[2] = Add(objects[4]).
               if ( o != objects[i] ) {  //  copy method
                  IAddable[] copy = new IAddable[num];
                  for (int k = start; k < i; k++)
                     copy[k-start] = objects[k];
                  copy[i-start] = o;
                  // Step past the element just placed, so it is not added a second time.
                  i++;//avoid to copy this last one
                  for (; i < last; i++)  {
                     copy[i-start] = Add( objects[i] );
                  }
                  return copy;
               }
            }
            // When every Add returned its own argument, the caller's full array comes back,
            // including entries outside the selection.
            return objects;
         }
      }

      /// Remove an IAddable object from the model
      ///
      /// <param name="object_renamed"> the IAddable object to be removed
      /// </returns>
      public virtual IAddable Remove(IAddable object_renamed)
      {
         // A null argument is returned unchanged.
         if (object_renamed == null)
            return object_renamed;
         CpxExtractable o = (CpxExtractable) object_renamed;
         // The objective is tested first here, while Add tests ranges first. Unknown types raise
         // CpxRuntimeException instead of UnsupportedObjectException.
         if (o is CpxAbstractObjective)
            Remove((CpxAbstractObjective)o);
         else if (o is CpxRange)
            Remove((CpxRange)o);
         else if (o is CpxLPMatrix)
            Remove((CpxLPMatrix)o);
         else if (o is CpxSOS1)
            Remove((CpxSOS1)o);
         else if (o is CpxSOS2)
            Remove((CpxSOS2)o);
         else if (o is CpxConversion)
            Remove((CpxConversion)o);
         else if (o is CpxGC)
            Remove((CpxGC)o);
         else if (o is CpxNumVar) {
            Remove((CpxNumVar)o);
         }
         else
            throw new CpxRuntimeException();
         // Always returns the argument, whether or not it was found in the model.
         return object_renamed;
      }
      // --------------------------------------------------------------------------

      /// Removes an array of objects from a model
      ///
      /// <param name="obj"> an array of IAddable objects
      /// @return an IAddable array with the removed entries
      /// </returns>
      public virtual IAddable[] Remove(IAddable[] obj)
      {
         // Removes the whole array, from index 0 through obj.Length.
         return Remove(obj, 0, obj.Length);
      }

      /// Remove a selection of the array from the model
      ///
      /// <param name="obj"> the IAddable array to be removed from the model
      /// </param>
      /// <param name="beg"> the starting position
      /// </param>
      /// <param name="num"> the number of entries to be removed, starting at beg
      /// 
      /// @return an array with removed IAddable objects, only containing the selection
      /// </returns>
      public virtual IAddable[] Remove(IAddable[] obj, int beg, int num)
      {
         // Ranges in the selection are gathered for bulk handling. Every other element is passed
         // to Remove(IAddable) one at a time.
         SelvatoI cpx = GetSelvatoI();
         // ary collects ranges installed on this model's solver, for one batch row removal. arind
         // collects every range whose list entry must go. Both are sized num, since at most num
         // ranges can occur.
         CpxRange[] ary = new CpxRange[num];
         CpxRange[] arind = new CpxRange[num];
         int k = 0, cnt = 0;
         using (SelvatoI.GetNewReloadPropertyManager(cpx)) {
            for (int last = num + beg, i = beg; i < last; i++) {
               if ( obj[i] is CpxRange ) {
                  CpxRange rng = (CpxRange) obj[i];
                  // With a solver whose _registerAdd is not -1, a range is neither uninstalled nor
                  // unlinked from _range here.
                  if ( cpx == null || cpx._registerAdd == -1 ) {
                     arind[cnt++] = rng;
                     // Only ranges attached to this same solver are uninstalled. Ranges with no
                     // solver, or another one, are just unlinked.
                     if ( cpx != null && rng.GetSelvatoI() == cpx  )
                        ary[k++] = rng;
                  }
               }
               else
                  Remove(obj[i]);
            }

            // this is to reconstruct the table in the model
            if ( cnt > 0 ) { // all ranges
               // Rows are removed before the indices are read below, so idx holds each range's
               // index as the batch uninstall left it.
               if ( k > 0 )
                  CpxRange.UninstallRows(ary, k);
               // Each range's index is saved, then set to null. The null index is what marks it
               // for removal in the scan below.
               SelvatoIndex[] idx = new SelvatoIndex[cnt];
               int i;
               for (i = 0; i < cnt; i++) {
                  idx[i] = arind[i].GetIndex();
                  arind[i].SetIndex(null);
               }
               //remove existed indice,
               ListEnumerator e = _range.GetListEnumerator();
               // Every range in _range with a null index is unlinked through the enumerator, so
               // the iteration stays valid.
               while (e.HasNext()) {
                  CpxRange r = (CpxRange)e.Next();
                  if (r.GetIndex() == null) {
                     e.Remove();
                     // Setting a non-null index at once means a range listed twice in _range is
                     // unlinked only at its first occurrence.
                     r.SetIndex(idx[0]);
                  }
               }
               // The saved indices are put back, so each removed range leaves with the index
               // recorded before the scan.
               for (int j = 0; j < cnt; j++) {
                  arind[j].SetIndex(null);
                  arind[j].SetIndex(idx[j]);
               }
            }
         }
         // Returns the argument array unchanged, whatever was removed.
         return obj;
      }

      // --------------------------------------------------------------------------

      // delete a variable from all objectives and constraints that contain it
      internal virtual void RemoveVars(SelvatoIndex mark)
      {

         // Each part type prunes the marked variable from itself, the variable list drops matching
         // entries, and the objective is pruned last.
         IEnumerator e;

         e = _range.GetEnumerator();
         while (e.MoveNext())
         {
            CpxRange rng = (CpxRange) e.Current;
            rng.RemoveVars(mark);
         }
         e = _lp.GetEnumerator();
         while (e.MoveNext())
         {
            CpxLPMatrix lp = (CpxLPMatrix) e.Current;
            lp.RemoveVars(mark);
         }
         e = _sos1.GetEnumerator();
         while (e.MoveNext())
         {
            CpxSOS1 sos = (CpxSOS1) e.Current;
            sos.RemoveVars(mark);
         }
         e = _sos2.GetEnumerator();
         while (e.MoveNext())
         {
            CpxSOS2 sos = (CpxSOS2) e.Current;
            sos.RemoveVars(mark);
         }
         e = _conv.GetEnumerator();
         while (e.MoveNext())
         {
            CpxConversion conv = (CpxConversion) e.Current;
            conv.RemoveVars(mark);
         }
         e = _gc.GetEnumerator();
         while (e.MoveNext())
         {
            CpxGC gc = (CpxGC) e.Current;
            gc.RemoveVars(mark);
         }
         ListEnumerator d = _var.GetListEnumerator();
         while ( d.HasNext() ) {
            CpxNumVar v = (CpxNumVar)d.Next();
            // Only variables whose _varIndex compares equal to mark under the != operator are
            // removed.
            if ( v._varIndex != mark )
               continue;
            // call cpx.UnUseVar
            if ( _cplexi != null )
               _cplexi.UnUseVar(v); // remove cplexnumvar if exist
            // Removal goes through the enumerator, so the walk over _var continues correctly.
            d.Remove();
         }
         if ( _obj != null )
            _obj.RemoveVars(mark);
      }

      // --------------------------------------------------------------------------
      // WARNING: do not delete model._obj = null;
      internal virtual void EmptyModel()
      {
         // Parts are uninstalled while the lists still hold them; only then are the lists
         // replaced. Unlike UninstallCon, the solver reference is kept.
         UninstallAll();
         _obj   = null;
         _lp    = new LinkedList();
         _range = new LinkedList();
         _sos1 = new LinkedList();
         _sos2 = new LinkedList();
         _conv  = new LinkedList();
         _gc    = new LinkedList();
         _var   = new LinkedList();
      }

      // --------------------------------------------------------------------------
      public virtual IEnumerator GetEnumerator()
      {
         // Each call returns a fresh enumerator over the model's current lists.
         return new ModelEnumerator(this);
      }

      // --------------------------------------------------------------------------
      public class ModelEnumerator: IEnumerator
      {
         /// <summary>
         /// The model given at construction, kept so Reset can start over from it.
         /// </summary>
         internal readonly CpxModel _init;
         internal CpxModel _model ;
         internal CpxAbstractObjective _obj;
         internal ListEnumerator _lp;
         internal ListEnumerator _range;
         internal ListEnumerator _sos1;
         internal ListEnumerator _sos2;
         internal ListEnumerator _conv;
         internal ListEnumerator _gc     ;
         internal ListEnumerator _var;
         /// <summary>
         /// The element last returned; it is null before the first MoveNext.
         /// </summary>
         internal object _object = null;
         /// <summary>
         /// Tells whether another element remains. It is computed ahead, so HasNext does not need
         /// to advance anything.
         /// </summary>
         internal bool _hasNext;

         internal ModelEnumerator(CpxModel m)
         {
            _init = m;
            Init(m);
         }
         private void Init(CpxModel m)
         {
            _model = m;
            if ( m != null ) {
               _obj   = m._obj;
               _lp    = m._lp.GetListEnumerator();
               _range = m._range.GetListEnumerator();
               _sos1  = m._sos1.GetListEnumerator();
               _sos2  = m._sos2.GetListEnumerator();
               _conv  = m._conv.GetListEnumerator();
               _gc    = m._gc.GetListEnumerator();
               _var   = m._var.GetListEnumerator();
               // True when the model has an objective or any nonempty list. For an empty model it
               // is false, and the first MoveNext returns false.
               _hasNext = _obj != null;
               _hasNext |= _lp.HasNext();
               _hasNext |= _range.HasNext();
               _hasNext |= _sos1.HasNext();
               _hasNext |= _sos2.HasNext();
               _hasNext |= _conv.HasNext();
               _hasNext |= _gc.HasNext();
               _hasNext |= _var.HasNext();
            } else {
               _obj   = null;
               _lp    = null;
               _range = null;
               _sos1  = null;
               _sos2  = null;
               _conv  = null;
               _gc    = null;
               _var   = null;
               _hasNext=false;
            }
         }

         /// <summary>
         /// Returns the objective first, then elements of _lp, _range, _sos1, _sos2, _conv, _gc and
         /// _var in that order. After each step, only the current list and the ones after it are
         /// checked to refresh _hasNext, since earlier ones are already exhausted.
         /// </summary>
         public virtual bool MoveNext()
         {
            if ( _model == null || !_hasNext ) {
               _hasNext = false;
               return false;
            }
            _object = null;
            if ( _obj != null ) {
               // Only the enumerator's copy of the objective is cleared; the model keeps its
               // objective.
               _object = _obj; _obj = null;
               if ( !_lp.HasNext() && !_range.HasNext() && !_sos1.HasNext() && !_sos2.HasNext() &&
                    !_conv.HasNext() && !_gc.HasNext() && !_var.HasNext())
                  _hasNext = false;
            }
            else if ( _lp.HasNext() ) {
               _object = _lp.Next();
               if ( !_lp.HasNext() && !_range.HasNext() && !_sos1.HasNext() && !_sos2.HasNext() &&
                    !_conv.HasNext() && !_gc.HasNext() && !_var.HasNext())
                  _hasNext = false;
            }
            else if ( _range.HasNext() ) {
               _object = _range.Next();
               if ( !_range.HasNext() && !_sos1.HasNext() && !_sos2.HasNext() &&
                    !_conv.HasNext() && !_gc.HasNext() && !_var.HasNext())
                  _hasNext = false;
            }
            else if ( _sos1.HasNext() ) {
               _object = _sos1.Next();
               if ( !_sos1.HasNext() && !_sos2.HasNext() &&
                    !_conv.HasNext() && !_gc.HasNext() && !_var.HasNext())
                  _hasNext = false;
            }
            else if ( _sos2.HasNext() ) {
               _object = _sos2.Next();
               if ( !_sos2.HasNext() && !_conv.HasNext() && !_gc.HasNext() && !_var.HasNext())
                  _hasNext = false;
            }
            else if ( _conv.HasNext() ) {
               _object = _conv.Next();
               if ( !_conv.HasNext() && !_gc.HasNext() && !_var.HasNext())
                  _hasNext = false;
            }
            else if ( _gc.HasNext() ) {
               _object = _gc.Next();
               if ( !_gc.HasNext() && !_var.HasNext())
                  _hasNext = false;
            }
            else if ( _var.HasNext() ) {
               _object = _var.Next();
               if ( !_var.HasNext())
                  _hasNext = false;
            }
            // Reached only when _hasNext was true on entry, so an element was always produced.
            return true;
         }

         /// <summary>
         /// Advances and returns the new element, or throws InvalidOperationException when nothing
         /// is left.
         /// </summary>
         public virtual object Next()
         {
            if ( MoveNext() )
               return this.Current;
            throw new InvalidOperationException();
         }

         public object Current {
            get {return _object;}
         }

         /// <summary>
         /// Rebuilds all list enumerators and rereads the objective from the model, so changes made
         /// since construction are seen.
         /// </summary>
         public virtual void Reset()
         {
            Init(_init);
         }

         public virtual bool HasNext()
         {
            return _hasNext;
         }

         /// <summary>
         /// Removes the element last returned by this enumerator. List entries go through the
         /// matching list enumerator, so iteration can go on, and the element is uninstalled when
         /// the model is installed. The objective is handed to the model's Remove. This path
         /// ignores _registerAdd. Concert exceptions become InvalidOperationException.
         /// </summary>
         public virtual void Remove()
         {
            try {
               if (_object == null)
                  throw new InvalidOperationException();
               if (_object is CpxAbstractObjective)
                  _model.Remove((CpxAbstractObjective) _object);
               else if (_object is CpxLPMatrix) {
                  // LP matrices are tested before ranges, so an object of both kinds would be
                  // taken from _lp.
                  _lp.Remove();
                  if (_model.IsInstalledExt())
                     ((CpxLPMatrix)_object).UninstallCon();
               } else if (_object is CpxRange) {
                  _range.Remove();
                  if (_model.IsInstalledExt())
                     ((CpxRange)_object).UninstallCon();
	       } else if (_object is CpxSOS1) {
                  _sos1.Remove();
                  if (_model.IsInstalledExt())
                     ((CpxSOS1)_object).UninstallCon();
               } else if (_object is CpxSOS2) {
                  _sos2.Remove();
                  if (_model.IsInstalledExt())
                     ((CpxSOS2)_object).UninstallCon();
               } else if (_object is CpxConversion) {
                  _conv.Remove();
                  if (_model.IsInstalledExt())
                     ((CpxConversion)_object).UninstallCon();
               } else if (_object is CpxGC) {
                  _gc.Remove();
                  if (_model.IsInstalledExt())
                     ((CpxGC)_object).UninstallCon();
               } else if (_object is CpxNumVar) {
                  _var.Remove();
                  if (_model.IsInstalledExt())
                     _model.GetSelvatoI().UnUseVar((CpxNumVar)_object);
               }
               else
                  throw new CpxRuntimeException();
            }
            catch (Concert.Exception) {
               throw new InvalidOperationException();
            }

         }

      }

      // --------------------------------------------------------------------------

      //---------------------------STANDARD ADD & REMOVE METHODS---------
      internal virtual CpxLPMatrix Add(CpxLPMatrix matrix)
      {
         // The matrix is installed first when the model is installed, and is always recorded in
         // _lp. A null argument does nothing.
         if (matrix != null) {
            if (IsInstalledExt())
               matrix.InstallCon(GetSelvatoI());
            _lp.Add(matrix);
         }
         return matrix;
      }


      // --------------------------------------------------------------------------

      internal virtual CpxAbstractObjective Add(CpxAbstractObjective obj)
      {
         // A second objective throws, even when the new one is null. Adding null when none is set
         // leaves the model without an objective.
         if (_obj != null)
            throw new MultipleObjectiveException();
         _obj = obj;
         if ( obj != null && IsInstalledExt() )
            obj.InstallCon(GetSelvatoI());
         return _obj;
      }

      // --------------------------------------------------------------------------

      internal virtual CpxConversion Add (CpxConversion conv)
      {
         if (conv != null) {
            if (IsInstalledExt())
               conv.InstallCon(GetSelvatoI());
            // The conversion is recorded only when no solver is set or its _registerAdd is -1. The
            // range, GC, SOS1, SOS2 and variable overloads below follow the same rule.
            if (GetSelvatoI() == null || GetSelvatoI()._registerAdd == -1)
               _conv.Add(conv);
         }
         return conv;
      }

      // --------------------------------------------------------------------------

      internal virtual CpxRange Add(CpxRange rng)
      {
         if (rng != null) {
            if (IsInstalledExt())
               rng.InstallCon(GetSelvatoI());
            if (GetSelvatoI() == null || GetSelvatoI()._registerAdd == -1)
               _range.Add(rng);
         }
         return rng;
      }

      // --------------------------------------------------------------------------

      internal virtual CpxGC Add(CpxGC gc)
      {
         if (gc != null) {
            if (IsInstalledExt())
               gc.InstallCon(GetSelvatoI());
            if (GetSelvatoI() == null || GetSelvatoI()._registerAdd == -1)
               _gc.Add(gc);
         }
         return gc;
      }

      // --------------------------------------------------------------------------

      internal virtual CpxSOS1 Add(CpxSOS1 sos)
      {
         if (sos != null) {
            if (IsInstalledExt())
               sos.InstallCon(GetSelvatoI());
            if (GetSelvatoI() == null || GetSelvatoI()._registerAdd == -1)
               _sos1.Add(sos);
         }
         return sos;
      }

      // --------------------------------------------------------------------------

      internal virtual CpxSOS2 Add(CpxSOS2 sos)
      {
         if (sos != null) {
            if (IsInstalledExt())
               sos.InstallCon(GetSelvatoI());
            if (GetSelvatoI() == null || GetSelvatoI()._registerAdd == -1)
               _sos2.Add(sos);
         }
         return sos;
      }

      // --------------------------------------------------------------------------

      internal virtual INumVar Add(CpxNumVar var)
      {
         if (var != null) {
            // Variables are registered with the solver through UseVar rather than InstallCon.
            if (IsInstalledExt())
               GetSelvatoI().UseVar(var, true);
            if (GetSelvatoI() == null || GetSelvatoI()._registerAdd == -1)
               _var.Add(var);
         }
         return var;
      }


      // --------------------------------------------------------------------------
      internal virtual void Remove(CpxConversion conv)
      {
         // With a solver whose _registerAdd is not -1, the list is not searched and the conversion
         // is uninstalled if the model is installed. Otherwise it is uninstalled only when it was
         // found and removed from _conv. The GC, SOS and variable overloads work the same way.
         if ( (GetSelvatoI() != null && GetSelvatoI()._registerAdd != -1) ||  _conv.Remove(conv) ) {// remove conv from model
            if (IsInstalledExt())
               conv.UninstallCon();
         }
      }


      // --------------------------------------------------------------------------

      internal virtual void Remove(CpxGC gc)
      {
         if ( (GetSelvatoI() != null && GetSelvatoI()._registerAdd != -1) ||  _gc.Remove(gc) ) {// remove gc from model
            if (IsInstalledExt())
               gc.UninstallCon();
         }
      }


      // --------------------------------------------------------------------------
      internal virtual void Remove(CpxSOS1 sos)
      {
         if ( (GetSelvatoI() != null && GetSelvatoI()._registerAdd != -1) ||  _sos1.Remove(sos) ) {// remove sos from model
            if (IsInstalledExt())
               sos.UninstallCon();
         }
      }

      // --------------------------------------------------------------------------
      internal virtual void Remove(CpxSOS2 sos)
      {
         if ( (GetSelvatoI() != null && GetSelvatoI()._registerAdd != -1) ||  _sos2.Remove(sos) ) {// remove sos from model
            if (IsInstalledExt())
               sos.UninstallCon();
         }
      }


      // --------------------------------------------------------------------------

      internal virtual void Remove(CpxRange rng)
      {
         // Goes through the array path so the range's batch uninstall and index bookkeeping are
         // applied.
         Remove(new IAddable[]{rng});
      }

      // --------------------------------------------------------------------------
      internal virtual void Remove(CpxNumVar var)
      {
         if ( (GetSelvatoI() != null && GetSelvatoI()._registerAdd != -1) ||  _var.Remove(var) ) {// remove var from model
            if (IsInstalledExt())
               GetSelvatoI().UnUseVar(var);
         }
      }

      // --------------------------------------------------------------------------

      internal virtual void Remove(CpxAbstractObjective obj)
      {
         // Only the current objective, compared by reference, is removed. Any other argument does
         // nothing.
         if (_obj == obj) {
            _obj = null;
            if (obj != null && IsInstalledExt())
               obj.UninstallCon();
         }
      }
      // --------------------------------------------------------------------------
      // --------------------------------------------------------------------------

      internal virtual void Remove(CpxLPMatrix lp)
      {
         // Uninstalls the matrix only when it was actually found in _lp.
         if ( _lp.Remove(lp)  )
            if (IsInstalledExt())
               lp.UninstallCon();
      }
      // --------------------------------------------------------------------------
      //---------------------------STANDARD ADD & REMOVE METHODS END---------

      override
      public string ToString() {
         // Writes a header with the name, then each element from ModelEnumerator on its own line.
         // Example: a model named m holding one range gives "IloModel m {\n" + range + "\n\n}".
         StringBuilder buf = new StringBuilder();
         buf.Append("IloModel ");
         if ( GetName() != null )
            buf.Append(GetName());
         buf.Append(" {\n");
         // foreach calls GetEnumerator, so the order is the objective first, then the lists in
         // enumerator order.
         foreach (Object x in this)
         {
            buf.Append(x);
            buf.Append('\n');
         }
         buf.Append("\n}");
         return buf.ToString();
      }

      #region ISerializable Members
      /// <summary>
      /// An installed model is detached during the write so the stored state carries no solver
      /// link. It is reinstalled on the same SelvatoI in the finally block. Concert exceptions from
      /// either step are swallowed.
      /// </summary>
      public void GetObjectData(SerializationInfo serInfo, StreamingContext streamContext)
      {
         SelvatoI cplexi = _cplexi;
         if (cplexi != null) {
            try {
               // UninstallCon clears the solver reference, which lets the later InstallCon pass
               // its IsInstalledExt check.
               UninstallCon();
            }
            catch (Concert.Exception) {}
         }
         try {
            serInfo.AddValue("_obj", _obj);
            serInfo.AddValue("_lp", _lp);
            serInfo.AddValue("_conv", _conv);
            serInfo.AddValue("_sos1", _sos1);
            serInfo.AddValue("_sos2", _sos2);
            serInfo.AddValue("_range", _range);
            serInfo.AddValue("_gc", _gc);
            serInfo.AddValue("_var", _var);
         }
         finally {
            if (cplexi != null) {
               try {
                  InstallCon(cplexi);
               }
               catch (Concert.Exception) {}
            }
         }
      }

      /// <summary>
      /// Reads back only the eight stored entries; the rebuilt model has no solver and must be
      /// installed again to be used.
      /// </summary>
      public CpxModel(SerializationInfo info, StreamingContext ctxt)
      {
         _obj   = (CpxAbstractObjective)info.GetValue("_obj", typeof(CpxAbstractObjective));
         _lp    = (LinkedList)info.GetValue("_lp", typeof(LinkedList));
         _conv  = (LinkedList)info.GetValue("_conv", typeof(LinkedList));
         _sos1  = (LinkedList)info.GetValue("_sos1", typeof(LinkedList));
         _sos2  = (LinkedList)info.GetValue("_sos2", typeof(LinkedList));
         _range = (LinkedList)info.GetValue("_range", typeof(LinkedList));
         _gc    = (LinkedList)info.GetValue("_gc", typeof(LinkedList));
         _var   = (LinkedList)info.GetValue("_var", typeof(LinkedList));
      }
      #endregion

      // --------------------------------------------------------------------------

      public CpxModel()
      {
			// Starts the model with no objective and fresh empty lists.
			EndAll();
      }
   }

   // --------------------------------------------------------------------------

   // --------------------------------------------------------------------------
   //---------------------------NUMERICAL EXPRESSIONS-------------
   // --------------------------------------------------------------------------

   /// <summary>
   /// Creates a multiplication expression in selvato modeling.
   ///
   /// </summary>
   [Serializable()]
   public class CpxMult: CpxBinaryExpr
   {
      public override object Accept(CpxExprVisitor v)
      {
         // Double dispatch: the visitor's VisitMult receives this node.
         return v.VisitMult(this);
      }

      // --------------------------------------------------------------------------

      internal CpxMult(CpxNumExpr expr1, CpxNumExpr expr2): base(expr1, expr2)
      {
      }

      public override ICopyable MakeClone(CloneManager copy)
      {
         // Both operands are cloned through the manager and passed to the modeler's Prod. A clone
         // that is not an IIntExpr fails on the cast.
         return copy.Modeler.Prod((IIntExpr)copy.GetClone(GetLeft()), (IIntExpr) copy.GetClone(GetRight()));
      }
      /// <summary>
      /// Fully parenthesized product, for example "(x * y)".
      /// </summary>
      override
      public string ToString() {
         return "(" + GetLeft() + " * " + GetRight() + ")";
      }
   }

   // --------------------------------------------------------------------------

   /// <summary>
   /// Create a quadratic term in selvato modeling.
   ///
   /// </summary>
   [Serializable()]
   public class CpxQTerm: CpxNumExpr, INumExpr, IIntExpr, CpxCopyable
   {
      // <summary>coefficient</summary>
      //
      internal double val;
      // <summary>variable1</summary>
      //
      internal CpxNumVar var1;
      // <summary>variable2</summary>
      //
      internal CpxNumVar var2;

      // <summary> Obtain a coefficient
      // <p>
      // It obtaines the coefficient in this quadratic term.
      // <p>
      // </summary>
      // <returns> Return the coefficient in this quadratic term </returns>
      //
      public double GetVal()
      {
         // The coefficient; the term stands for val times var1 times var2.
         return val;
      }

      // <summary> Obtain a left-hand variable
      // <p>
      // It obtaines the left-hand variable in this quadratic term.
      // <p>
      // </summary>
      // <returns> Return the left-hand variable in this quadratic term. </returns>
      //
      public CpxNumVar GetVar1()
      {
         return var1;
      }

      // <summary> Obtain a right-hand variable
      // <p>
      // It obtaines the right-hand variable in this quadratic term.
      // <p>
      // </summary>
      // <returns> Return the right-hand variable in this quadratic term. </returns>
      //
      public CpxNumVar GetVar2()
      {
         return var2;
      }

      // --------------------------------------------------------------------------

      /// Accept an visitor
      ///
      /// <param name="v"> the visitor
      /// </returns>
      public virtual object Accept(CpxExprVisitor v)
      {
         // Double dispatch: the visitor's VisitQTerm receives this term.
         return v.VisitQTerm(this);
      }

      // --------------------------------------------------------------------------

      internal CpxQTerm(double x, CpxNumVar v1, CpxNumVar v2)
      {
         val  = x;
         var1 = v1;
         var2 = v2;
      }

      // <summary> Make a copy of this quadratic term.
      // <p>
      // The copy is built by the modeler of the clone manager.
      // </summary>
      // <param name="copy"> the clone manager.  </param>
      // <returns> Return the new quadratic term.
      // </returns>
      public virtual ICopyable MakeClone(CloneManager copy)
      {
         // The variables are passed as they are, not through copy.GetClone, so the clone refers to
         // the same variable objects.
         return copy.Modeler.Prod(val, (INumVar)var1, (INumVar)var2);
      }

      // --------------------------------------------------------------------------

      public void VisitChildren(ICopyableVisitor visitor)
      {
         // do nothing
      }
      /// <summary>
      /// Prints the coefficient with default double formatting, then each variable, for example
      /// "2.5 * x * y".
      /// </summary>
      override
      public string ToString() {
         return val + " * " + var1 + " * " + var2;
      }
   }

   // --------------------------------------------------------------------------

   /// <summary>
   /// Create a negative expression in selvato modeling.
   /// 
   /// </summary>
   [Serializable()]
   public class CpxNegative: CpxUnaryExpr
   {
      public override object Accept(CpxExprVisitor v)
      {
         // Double dispatch: the visitor's VisitNegative receives this node.
         return v.VisitNegative(this);
      }

      // --------------------------------------------------------------------------

      internal CpxNegative(CpxNumExpr expr): base(expr)
      {
      }

      public override ICopyable MakeClone(CloneManager copy)
      {
         // The inner expression is cloned through the manager and negated by the modeler. The
         // clone must be an IIntExpr or the cast throws.
         return copy.Modeler.Negative((IIntExpr)copy.GetClone(GetExpr()));
      }
      /// <summary>
      /// Wraps the inner expression as " (-(e))" with a leading space.
      /// </summary>
      override
      public string ToString() {
         return " (-(" + GetExpr() + "))";
      }
   }
}
