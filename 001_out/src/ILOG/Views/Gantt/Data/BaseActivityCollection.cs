using System;
using System.Collections;

namespace ILOG.Views.Gantt.Data {

  /// <summary>
  /// Base implementation of an activity collection.
  /// <p>
  /// The <c>BaseActivityCollection</c> class is the default implementation for the
  /// collection returned by the <c>IActivity.ChildActivities</c> property, or
  /// the <c>IGanttModel.Activities</c> property.
  /// </p>
  /// </summary>
  public class BaseActivityCollection : Util.Collections.SimpleCollectionBase, IActivityCollection {

    /// <summary>
    /// Holds the pending change between each On* hook and its matching On*Complete hook. It is
    /// non-null only while a modification is in progress.
    /// </summary>
    BaseActivity _activity;
    BaseGanttModel _model;
    ActivitiesChangeEventArgs _event;

    /// <summary>
    /// Initialize.
    /// </summary>
    /// <param name="activity">the activity that created this.</param>
    protected internal BaseActivityCollection(BaseActivity activity) {
      _activity = activity;
      // The model is read once, here. The explicit cast throws if the owner's model is not a
      // BaseGanttModel.
      _model = (BaseGanttModel) _activity.GanttModel;
    }

    /// <summary>
    /// Initialize.
    /// </summary>
    /// <param name="model">the model that created this.</param>
    protected internal BaseActivityCollection(BaseGanttModel model) {
      _activity = null;
      _model = model;
    }

    /// <summary>
    /// Gets the internal list of child activities. 
    /// </summary>
    /// <exclude/>
    protected internal new ArrayList InnerList {
      get { return base.InnerList; }
    }

    /// <summary>
    /// Gets the activity that created this.
    /// <p></p>
    /// If this collection corresponds to the values of the
    ///  <c>IGanttModel.Activities</c> property, <code>null</code> is returned.
    /// </summary>
    public IActivity Activity {
      get {
        return _activity;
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
    /// <param name="index">index of an activity in this collection.</param>
    /// <returns>the activity at index <c>index</c>.</returns>
    public IActivity this[int index] { get { return (IActivity) List[index]; } }


    /// <summary>
    /// Adds an activity to this collection.
    /// </summary>
    /// <param name="activity">the activity added.</param>
    /// <returns>the index where the activity was added.</returns>
    public int Add(IActivity activity) { return List.Add(activity); }
    /// <summary>
    /// Determines whether an activity is in this collection.
    /// </summary>
    /// <param name="activity">the activity to find.</param>
    /// <returns>true if  <c>activity</c> is in this collection.</returns>
    public bool Contains(IActivity activity) { return List.Contains(activity); }
    /// <summary>
    /// Returns the index of an activity.
    /// </summary>
    /// <param name="activity">the activity to find.</param>
    /// <returns> the index of <c>activity</c>, or <c>-1</c> if <c>activity</c> is not in this collection.</returns>
    public int IndexOf(IActivity activity) { return List.IndexOf(activity); }

    /// <summary>
    /// Insert an activity at the specified index.
    /// </summary>
    /// <param name="index">index where to insert the activity.</param>
    /// <param name="activity">the activity.</param>
    public void Insert(int index, IActivity activity) { List.Insert(index, activity); }
    /// <summary>
    /// Remove an activity from this collection.
    /// </summary>
    /// <param name="activity">the activity to remove.</param>
    public void Remove(IActivity activity) { List.Remove(activity); }
    /// <summary>
    /// Insert several activities at the specified index.
    /// </summary>
    /// <param name="activities">activities to add.</param>
    /// <param name="index">index where to insert.</param>
    /// <seealso cref="System.Collections.IList.Insert"/>
    public void InsertRange(int index, IActivity[] activities) {
      base.InsertRange(index, activities);
    }
    /// <summary>
    /// Adds activities to this collection.
    /// </summary>
    /// <param name="activities">the activities added.</param>
    /// <seealso cref="System.Collections.IList.Add"/>
    public void AddRange(IActivity[] activities) {
      base.AddRange(activities);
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
    /// of activity IDs separated by a coma.<br></br>
    /// Any other format will just call regular <c>ToString()</c>.
    /// </summary>
    /// <param name="format">format.</param>
    /// <param name="formatProvider">format provider.</param>
    /// <returns>a string representation of this collection.</returns>
    public string ToString(string format, IFormatProvider formatProvider) {
      // Both "i" and "I" select IDs. Any other format, including null, uses each activity's
      // ToString(). An empty collection gives an empty string.
      bool idformat = (format != null && format == "i" || format == "I");
      System.Text.StringBuilder builder = new System.Text.StringBuilder();
      bool first = true;
      foreach (IActivity activity in this) {
        if (!first) builder.Append(",");
        else first = false;
        builder.Append(idformat ? activity.ID : activity.ToString());
      }
      return builder.ToString();
    }

 
    /// <summary>
    ///  Check if another collection modification has not been started on this object.
    /// </summary>
    private void CheckNestedModification() {
      // A non-null _event means a Changing listener is modifying this same collection. The outer
      // change's state would be overwritten, so this is rejected.
      if (_event != null) {
        throw new NotSupportedException("Nested modifications on a BaseActivity collection are not supported");
      }
    }

    #region Protected generic methods

    /// <summary>
    /// Checks that all inserted objects are of the correct type before
    /// there insertion.
    /// </summary>
    /// <param name="value">an object to validate.</param>
    protected override void OnValidate(object value) {
      // Only BaseActivity is accepted because the Complete hooks cast every element to
      // BaseActivity to call SetParent.
      if (!(value is BaseActivity))
        throw new InvalidCastException("Not a BaseActivity !");
    }

    #endregion

    #region Protected collection modification methods
    /// <exclude/>
    protected override void OnClear() {
      CheckNestedModification();
      // The children are copied before the clear empties the list. OnClearComplete needs them to
      // restore the list on cancel or to reset their parents.
      IActivity[] elements = new IActivity[Count];
      InnerList.CopyTo(elements);
      _event = new ActivitiesChangeEventArgs(ActivitiesAction.Delete, _activity, 0,
        elements); 

      try {
        OnActivityCollectionChanging(_event);
      }
      catch (System.Exception) {
        // Clears the pending state so the collection can be modified again after a listener
        // throws. The rethrow passes the exception to the caller.
        _event = null;
        throw;
      }
    }
    /// <exclude/>
    protected override void OnClearComplete() {
      try {
        // By this point the list is already empty. Cancel puts the saved children back at 0
        // through InnerList. Going through List would hit CheckNestedModification, because _event
        // is still set.
        if (_event.Cancel)
          InnerList.InsertRange(0, _event.Children);
        else {
          // Update parent of all children
          BaseActivity activity;
          // Parents are reset before the Changed event, so listeners see detached children.
          foreach (IActivity child in _event.Children) {
            activity = (BaseActivity) child;
            activity.SetParent(null);
          }
          base.OnClearComplete();
          OnActivityCollectionChanged(_event);
        }

      }
      finally {
        // Runs even if a Changed listener throws, so one failure does not block later
        // modifications.
        _event = null;
      }
    }
    /// <exclude/>
    protected override void OnInsert(int index, Object value) {
      CheckNestedModification();
      _event = new ActivitiesChangeEventArgs(ActivitiesAction.Add, _activity, index,
        new IActivity[] {value as IActivity});

      try {
        OnActivityCollectionChanging(_event);
      }
      catch (System.Exception) {
        _event = null;
        throw;
      }
    }
    /// <exclude/>
    protected override void OnInsertComplete(int index, Object value) {
      try {
        // Cancel undoes the insert that has already happened by removing the element at the same
        // index.
        if (_event.Cancel)
          InnerList.RemoveAt(index);
        else {
          (value as BaseActivity).SetParent(_activity);
          base.OnInsertComplete(index, value);
          OnActivityCollectionChanged(_event);
        }
      }
      finally {
        _event = null;
      }
    }
    /// <exclude/>
    protected override void OnRemove(int index, Object value) {
      CheckNestedModification();
      _event = new ActivitiesChangeEventArgs(ActivitiesAction.Delete, _activity, index,
        new IActivity[] {value as IActivity});

      try {
        OnActivityCollectionChanging(_event);
      }
      catch (System.Exception) {
        _event = null;
        throw;
      }
    }
    /// <exclude/>
    protected override void OnRemoveComplete(int index, Object value) {
      try {
        // Cancel puts the removed element back at its old index.
        if (_event.Cancel)
          InnerList.Insert(index, value);
        else {
          (value as BaseActivity).SetParent(null);
          base.OnRemoveComplete(index, value);
          OnActivityCollectionChanged(_event);
        }
      }
      finally {
        _event = null;
      }
    }
    /// <exclude/>
    protected override void OnInsertRange(int index, ICollection value) {
      CheckNestedModification();
      // The incoming items are copied into an array because the event arguments take an
      // IActivity[].
      IActivity[] activities = new IActivity[value.Count];
      value.CopyTo(activities, 0);
      _event = new ActivitiesChangeEventArgs(ActivitiesAction.Add, _activity, index,
                                             activities);
      try {
        OnActivityCollectionChanging(_event);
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

          foreach (BaseActivity activity in value) {
            activity.SetParent(_activity);
          }
          base.OnInsertRangeComplete(index, value);
          OnActivityCollectionChanged(_event);
        }
      }
      finally {
        _event = null;
      }
    }
    /// <exclude/>
    protected override void OnRemoveRange(int index, ICollection value) {
      CheckNestedModification();
      IActivity[] activities = new IActivity[value.Count];
      value.CopyTo(activities, 0);
      _event = new ActivitiesChangeEventArgs(ActivitiesAction.Delete, _activity, index,
                                             activities);

      try {
        OnActivityCollectionChanging(_event);
      }
      catch (System.Exception) {
        _event = null;
        throw;
      }
    }
    /// <exclude/>
    protected override void OnRemoveRangeComplete(int index, ICollection value) {
      try {
        // Cancel reinserts the removed block at its original index.
        if (_event.Cancel)
          InnerList.InsertRange(index, value);
        else {

          foreach (BaseActivity activity in value) {
            activity.SetParent(null);
          }
          base.OnRemoveRangeComplete(index, value);
          OnActivityCollectionChanged(_event);
        }
      }
      finally {
        _event = null;
      }
    }
    /// <exclude/>
    protected override void OnMove(int oldIndex, int newIndex) {
      CheckNestedModification();
      // this[oldIndex] is read before the move takes place, so it is the element being moved. Old
      // and new parent are both _activity.
      _event = new ActivitiesChangeEventArgs(this[oldIndex], _activity, oldIndex,
                                             _activity, newIndex);
      try {
        OnActivityCollectionChanging(_event);
      }
      catch (System.Exception) {
        _event = null;
        throw;
      }
    }
    /// <exclude/>
    protected override void OnMoveComplete(int oldIndex, int newIndex) {
      try {
        // The element now sits at newIndex. For a move from 1 to 3, it is removed at 3 and
        // inserted back at 1.
        if (_event.Cancel) {
          Object tmp = InnerList[newIndex];
          InnerList.RemoveAt(newIndex);
          InnerList.Insert(oldIndex, tmp);
        }
        else {
          // A move within the same collection leaves parents unchanged, so SetParent is not
          // called.
          base.OnMoveComplete(oldIndex, newIndex);
          OnActivityCollectionChanged(_event);
        }
      }
      finally {
        _event = null;
      }
    }
    #endregion

    #region Activity change stuff
    /// <exclude/>
    protected virtual void OnActivityCollectionChanging(ActivitiesChangeEventArgs e) {
      // The model hears about changes only for the top-level collection or for an activity already
      // in the model. Changes to a detached subtree raise no model event.
      if (_activity == null || _activity.IsInModel)
        _model.OnActivitiesChanging(e);
    }
    /// <exclude/>
    protected virtual void OnActivityCollectionChanged(ActivitiesChangeEventArgs e) {
      if (_activity == null || _activity.IsInModel)
        _model.OnActivitiesChanged(e);
      // The owning activity is told of every add and delete, even when it is not in the model.
      // Moves are excluded because they keep the same set of children.
      if (_activity != null && e.Action != ActivitiesAction.Move)
        _activity.OnActivityCollectionChanged();
    }

    #endregion


    #region Implements System.Collections.Generic.ICollection<IActivity>

    void System.Collections.Generic.ICollection<IActivity>.Add(IActivity item)
    {
      Add (item);
    }

    void System.Collections.Generic.ICollection<IActivity>.CopyTo(IActivity[] array, int index)
    {
      InnerList.CopyTo (array, index);
    }

    bool System.Collections.Generic.ICollection<IActivity>.IsReadOnly {
      get { return false; }
    }

    bool System.Collections.Generic.ICollection<IActivity>.Remove(IActivity item)
    {
      // Contains is checked first so the return value tells whether the item was present before
      // removal.
      bool contains = Contains (item);
      Remove (item);
      return contains;
    }

    #endregion

    #region Implements System.Collections.Generic.IEnumerable<IActivity>
    System.Collections.Generic.IEnumerator<IActivity>
    System.Collections.Generic.IEnumerable<IActivity>.GetEnumerator()
    {
      // Enumeration reads InnerList lazily. Changing the collection while enumerating makes the
      // ArrayList enumerator throw.
      foreach (IActivity a in InnerList)
        yield return a;
    }
    #endregion

  }
}
