using System;
using System.Collections;

namespace ILOG.Views.Gantt.Data {

  /// <summary>
  /// Base implementation of a resource collection.
  /// <p>
  /// The <c>BaseResourceCollection</c> class is the default implementation for the
  /// collection returned by the <c>IResource.ChildResources</c> property, or
  /// the <c>IGanttModel.Resources</c> property.
  /// </p>
  /// </summary>
  public class BaseResourceCollection : Util.Collections.SimpleCollectionBase, IResourceCollection {

    BaseResource _resource;
    BaseGanttModel _model;
    /// <summary>
    /// Holds the pending change between an On* hook and its On*Complete counterpart. It is null
    /// when no modification is underway.
    /// </summary>
    ResourcesChangeEventArgs _event;

    /// <summary>
    /// Initialize.
    /// </summary>
    /// <param name="resource">the resource that created this.</param>
    protected internal BaseResourceCollection(BaseResource resource) {
      _resource = resource;
      // The model is captured once. Because of `as`, _model is null when the resource's model is
      // not a BaseGanttModel.
      _model = _resource.GanttModel as BaseGanttModel;
    }

    /// <summary>
    /// Initialize.
    /// </summary>
    /// <param name="model">the model that created this.</param>
    protected internal BaseResourceCollection(BaseGanttModel model) {
      _resource = null;
      _model = model;
    }


    /// <summary>
    /// Gets the internal list of child resources. 
    /// </summary>
    /// <exclude/>
    protected internal new ArrayList InnerList {
      get { return base.InnerList; }
    }

    /// <summary>
    /// Gets the resource that created this.<p></p>If this collection corresponds to the values
    /// of the <c>IGanttModel.Resources</c> property, <code>null</code> is returned.
    /// </summary>
    public IResource Resource {
      get {
        return _resource;
      }
    }
    /// <summary>
    /// Gets the model this collection belongs to.
    /// </summary>
    public IGanttModel GanttModel {
      get {
        return _model;
      }
    }

    /// <summary>
    /// Indexer.
    /// </summary>
    /// <param name="index">index of a resource in this collection.</param>
    /// <returns>the resource at index <c>index</c>.</returns>
    public IResource this[int index] { get { return (IResource) List[index]; } }


    /// <summary>
    /// Adds a resource to this collection.
    /// </summary>
    /// <param name="resource">the resource added.</param>
    /// <returns>the index where the resource was added.</returns>
    public int Add(IResource resource) { return List.Add(resource); }
    /// <summary>
    /// Determines whether a resource is in this collection.
    /// </summary>
    /// <param name="resource">the resource to find.</param>
    /// <returns>true if  <c>resource</c> is in this collection.</returns>
    public bool Contains(IResource resource) { return List.Contains(resource); }
    /// <summary>
    /// Returns the index of a resource.
    /// </summary>
    /// <param name="resource">the resource to find.</param>
    /// <returns> the index of <c>resource</c>, or <c>-1</c> if <c>resource</c> is not in this collection.</returns>
    public int IndexOf(IResource resource) { return List.IndexOf(resource); }

    /// <summary>
    /// Insert a resource at the specified index.
    /// </summary>
    /// <param name="index">index where to insert the resource.</param>
    /// <param name="resource">the resource.</param>
    public void Insert(int index, IResource resource) { List.Insert(index, resource); }
    /// <summary>
    /// Remove a resource from this collection.
    /// </summary>
    /// <param name="resource">the resource to remove.</param>
    public void Remove(IResource resource) { List.Remove(resource); }
    /// <summary>
    /// Insert several resources at the specified index.
    /// </summary>
    /// <param name="resources">resources to add.</param>
    /// <param name="index">index where to insert.</param>
    /// <seealso cref="System.Collections.IList.Insert"/>
    public void InsertRange(int index, IResource[] resources) {
      base.InsertRange(index, resources);
    }
    /// <summary>
    /// Adds resources to this collection.
    /// </summary>
    /// <param name="resources">the resources added.</param>
    /// <seealso cref="System.Collections.IList.Add"/>
    public void AddRange(IResource[] resources) {
      base.AddRange(resources);
    }

    /// <summary>
    /// Returns a string representation of this collection.
    /// </summary>
    /// <returns>a string representation of this collection.</returns>
    public override String ToString() {
      return ToString(null, null);
    }
    /// <summary>
    /// Returns a formatted string representation of this collection.
    /// </summary>
    /// <param name="format">format.</param>
    /// <returns>a formatted string representation of this collection.</returns>
    public string ToString(string format) {
      return ToString(format, null);
    }
    /// <summary>
    /// Returns a string representation of this collection.
    /// </summary>
    /// <param name="formatProvider">format provider.</param>
    /// <returns>a string representation of this collection.</returns>
    public string ToString(IFormatProvider formatProvider) {
      return ToString(null, formatProvider);
    }
    /// <summary>
    /// Return a formatted string representation of this collection.
    /// <p></p>
    /// The only supported format is "i", which outputs the list
    /// of resource IDs separated by a coma.<br></br>
    /// Any other format will just call regular <c>ToString()</c>.
    /// </summary>
    /// <param name="format">format.</param>
    /// <param name="formatProvider">format provider.</param>
    /// <returns>a string representation of this collection.</returns>
    public string ToString(string format, IFormatProvider formatProvider) {
      // "i" and "I" both print resource IDs. Other formats, or null, print each resource's
      // ToString(). An empty collection yields "".
      bool idformat = (format != null && format == "i" || format == "I");
      System.Text.StringBuilder builder = new System.Text.StringBuilder();
      bool first = true;
      foreach (IResource resource in this) {
        if (!first) builder.Append(",");
        else first = false;
        builder.Append(idformat ? resource.ID : resource.ToString());
      }
      return builder.ToString();
    }
 
    /// <summary>
    ///  Check if another collection modification has not been started on this object.
    /// </summary>
    private void CheckNestedModification() {
      // Reached when a Changing listener modifies this collection again. A second change would
      // replace _event before the first completes.
      if (_event != null) {
        throw new NotSupportedException("Nested modifications on a BaseResource collection are not supported");
      }
    }

    #region Protected generic methods

    /// <summary>
    /// Checks that all inserted objects are of the correct type before
    /// there insertion.
    /// </summary>
    /// <param name="value">an object to validate.</param>
    protected override void OnValidate(object value) {
      // Only BaseResource is accepted because the Complete hooks cast elements to BaseResource to
      // call SetParent.
      if (!(value is BaseResource))
        throw new InvalidCastException("Not a BaseResource !");
    }

    #endregion

    #region Protected collection modification methods
    /// <exclude/>
    protected override void OnClear() {
      CheckNestedModification();
      // The contents are saved before the clear. OnClearComplete uses them either to restore the
      // list or to detach each child.
      IResource[] elements = new IResource[Count];
      InnerList.CopyTo(elements);
      _event = new ResourcesChangeEventArgs(ResourcesAction.Delete, _resource, 0,
        elements); 

      try {
        OnResourceCollectionChanging(_event);
      }
      catch (System.Exception) {
        // Resets the pending state so a throwing listener does not leave the collection refusing
        // every later change.
        _event = null;
        throw;
      }
    }
    /// <exclude/>
    protected override void OnClearComplete() {
      try {
        // Restores through InnerList. Using List here would fail CheckNestedModification, since
        // _event is still non-null.
        if (_event.Cancel)
          InnerList.InsertRange(0, _event.Children);
        else {
          // Update parent of all children
          BaseResource resource;
          foreach (IResource child in _event.Children) {
            resource = (BaseResource) child;
            resource.SetParent(null);
          }
          base.OnClearComplete();
          OnResourceCollectionChanged(_event);
        }

      }
      finally {
        // The finally block ensures _event is cleared even when a Changed listener throws.
        _event = null;
      }
    }
    /// <exclude/>
    protected override void OnInsert(int index, Object value) {
      CheckNestedModification();
      _event = new ResourcesChangeEventArgs(ResourcesAction.Add, _resource, index,
        new IResource[] {value as IResource});

      try {
        OnResourceCollectionChanging(_event);
      }
      catch (System.Exception) {
        _event = null;
        throw;
      }
    }
    /// <exclude/>
    protected override void OnInsertComplete(int index, Object value) {
      try {
        // The insert has already happened. Cancel reverses it at the same index.
        if (_event.Cancel)
          InnerList.RemoveAt(index);
        else {
          (value as BaseResource).SetParent(_resource);
          base.OnInsertComplete(index, value);
          OnResourceCollectionChanged(_event);
        }
      }
      finally {
        _event = null;
      }
    }
    /// <exclude/>
    protected override void OnRemove(int index, Object value) {
      CheckNestedModification();
      _event = new ResourcesChangeEventArgs(ResourcesAction.Delete, _resource, index,
        new IResource[] {value as IResource});

      try {
        OnResourceCollectionChanging(_event);
      }
      catch (System.Exception) {
        _event = null;
        throw;
      }
    }
    /// <exclude/>
    protected override void OnRemoveComplete(int index, Object value) {
      try {
        // Cancel reinserts the removed resource where it was.
        if (_event.Cancel)
          InnerList.Insert(index, value);
        else {
          (value as BaseResource).SetParent(null);
          base.OnRemoveComplete(index, value);
          OnResourceCollectionChanged(_event);
        }
      }
      finally {
        _event = null;
      }
    }
    /// <exclude/>
    protected override void OnInsertRange(int index, ICollection value) {
      CheckNestedModification();
      // The items are copied into an IResource[] for the event arguments.
      IResource[] resources = new IResource[value.Count];
      value.CopyTo(resources, 0);
      _event = new ResourcesChangeEventArgs(ResourcesAction.Add, _resource, index,
                                             resources);
      try {
        OnResourceCollectionChanging(_event);
      }
      catch (System.Exception) {
        _event = null;
        throw;
      }
    }
    /// <exclude/>
    protected override void OnInsertRangeComplete(int index, ICollection value) {
      try {
        if (_event.Cancel)
          InnerList.RemoveRange(index, value.Count);
        else {

          foreach (BaseResource resource in value) {
            resource.SetParent(_resource);
          }
          base.OnInsertRangeComplete(index, value);
          OnResourceCollectionChanged(_event);
        }
      }
      finally {
        _event = null;
      }
    }
    /// <exclude/>
    protected override void OnRemoveRange(int index, ICollection value) {
      CheckNestedModification();
      IResource[] resources = new IResource[value.Count];
      value.CopyTo(resources, 0);
      _event = new ResourcesChangeEventArgs(ResourcesAction.Delete, _resource, index,
                                             resources);

      try {
        OnResourceCollectionChanging(_event);
      }
      catch (System.Exception) {
        _event = null;
        throw;
      }
    }
    /// <exclude/>
    protected override void OnRemoveRangeComplete(int index, ICollection value) {
      try {
        // Reinserts the removed block at its original position.
        if (_event.Cancel)
          InnerList.InsertRange(index, value);
        else {

          foreach (BaseResource resource in value) {
            resource.SetParent(null);
          }
          base.OnRemoveRangeComplete(index, value);
          OnResourceCollectionChanged(_event);
        }
      }
      finally {
        _event = null;
      }
    }
    /// <exclude/>
    protected override void OnMove(int oldIndex, int newIndex) {
      CheckNestedModification();
      // Read before the move, so this is the resource being moved. Source and target parent are
      // the same.
      _event = new ResourcesChangeEventArgs(this[oldIndex], _resource, oldIndex,
                                             _resource, newIndex);
      try {
        OnResourceCollectionChanging(_event);
      }
      catch (System.Exception) {
        _event = null;
        throw;
      }
    }
    /// <exclude/>
    protected override void OnMoveComplete(int oldIndex, int newIndex) {
      try {
        // Undoes the move: the element at newIndex goes back to oldIndex, for example from 3 back
        // to 1.
        if (_event.Cancel) {
          Object tmp = InnerList[newIndex];
          InnerList.RemoveAt(newIndex);
          InnerList.Insert(oldIndex, tmp);
        }
        else {
          // Parents are unchanged by a move within one collection.
          base.OnMoveComplete(oldIndex, newIndex);
          OnResourceCollectionChanged(_event);
        }
      }
      finally {
        _event = null;
      }
    }
    #endregion

    #region Resource change stuff
    /// <exclude/>
    protected virtual void OnResourceCollectionChanging(ResourcesChangeEventArgs e) {
      // Only the top-level collection, or one owned by a resource in the model, forwards to the
      // model. A detached subtree changes silently.
      if (_resource == null || _resource.IsInModel)
        _model.OnResourcesChanging(e);
    }
    /// <exclude/>
    protected virtual void OnResourceCollectionChanged(ResourcesChangeEventArgs e) {
      // Unlike the activity collection, the owning resource itself gets no notification here.
      if (_resource == null || _resource.IsInModel)
        _model.OnResourcesChanged(e);
    }

    #endregion
    
    
    #region Implements System.Collections.Generic.ICollection<IResource>

    void System.Collections.Generic.ICollection<IResource>.Add(IResource item)
    {
      Add (item);
    }

    void System.Collections.Generic.ICollection<IResource>.CopyTo(IResource[] array, int index)
    {
      InnerList.CopyTo (array, index);
    }

    bool System.Collections.Generic.ICollection<IResource>.IsReadOnly {
      get { return false; }
    }

    bool System.Collections.Generic.ICollection<IResource>.Remove(IResource item)
    {
      // Contains is checked first so the result reports whether the item was present.
      bool contains = Contains (item);
      Remove (item);
      return contains;
    }

    #endregion

    #region Implements System.Collections.Generic.IEnumerable<IResource>
    System.Collections.Generic.IEnumerator<IResource>
    System.Collections.Generic.IEnumerable<IResource>.GetEnumerator()
    {
      // Enumerates InnerList lazily. Modifying the collection during enumeration makes the
      // ArrayList enumerator throw.
      foreach (IResource a in InnerList)
        yield return a;
    }
    #endregion
  }
}
