using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing.Design;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ILOG.Views.Gantt.Data {
/// <summary>
/// A set of utility methods for the Gantt model.
/// </summary>
public sealed class GanttModelUtil {

  /// <summary>
  /// This class is not instantiable: all methods are static.
  /// </summary>
  GanttModelUtil(){}

  /// <summary>
  /// This will return an interval from the earliest activity begin 
  /// to the latest activity end in time.
  /// </summary>
  /// <param name="activities">the activities</param>
  /// <returns>the computed interval</returns>
  internal static DateTimeInterval ComputeActivityCollectionInterval(IActivityCollection activities){
    if (activities.Count == 0){
      return DateTimeInterval.Empty;
    }
    DateTime minTime = DateTime.MaxValue;
    DateTime maxTime = DateTime.MinValue;
    foreach (IActivity act in activities){
      DateTimeInterval actInt = act.TimeInterval;
      if (!act.IsSummary && act.ChildActivities.Count != 0) {
	DateTimeInterval childInt = ComputeActivityCollectionInterval(act.ChildActivities);
	actInt.Union(childInt);
      }
      if (actInt.Start < minTime){
	minTime = actInt.Start;
      }
      if (actInt.End > maxTime){
	maxTime = actInt.End;
      }
    }
    return new DateTimeInterval(minTime, maxTime);
  }


  /// <summary>
  /// This returns the union of the intervals of those activities
  /// </summary>
  /// <param name="activities">the activities</param>
  /// <returns>the union of the intervals of those activities</returns>
  internal static DateTimeInterval MergeActivityIntervals(IActivity[] activities){
    bool first = true;
    DateTimeInterval ret = DateTimeInterval.Empty;
    foreach (IActivity act in activities){
      if (first){
	first = false;
	ret = act.TimeInterval;
      }else{
	ret.Union(act.TimeInterval);
      }
    }
    return ret;
  }

  /// <summary>
  /// This returns the union of the time intervals of those reservations.
  /// The reservations that have a null resource (unassigned) are not
  /// taken into account.
  /// </summary>
  /// <param name="reservations">the reservations</param>
  /// <returns>the union of the intervals of those reservations</returns>
  internal static DateTimeInterval MergeReservationIntervals(ICollection<IReservation> reservations) {
    DateTimeInterval ret = DateTimeInterval.Empty;
    bool first = true;
    foreach (IReservation res in reservations){
      if (res.Resource != null){
	if (first){
	  first = false;
	  ret = res.Activity.TimeInterval;
	}else{
	  ret.Union(res.Activity.TimeInterval);
	}
      }
    }
    return ret;
  }

  /// <summary>
  /// This returns the union of the time intervals of the activities
  /// reserved by this resource.
  /// </summary>
  /// <param name="resource">the resource</param>
  /// <returns>the union of the intervals of the activities reserved by this resource</returns>
  internal static DateTimeInterval MergeResourceIntervals(IResource resource)
  {
    DateTimeInterval ret = DateTimeInterval.Empty;
    bool first = true;
    foreach (IReservation res in resource.Reservations)
    {
      if ((object) res.Resource == (object) resource)
      {
        if (first)
        {
          first = false;
          ret = res.Activity.TimeInterval;
        }
        else
        {
          ret.Union(res.Activity.TimeInterval);
        }
      }
    }
    return ret;
  }


  /// <summary>
  /// Compute all the reservation a resource has on a user provided number of
  /// reservations.
  /// This method is useful to iterate faster on a resource reservations in
  /// scrolling or drag and drop interactions.
  /// </summary>
  /// <param name="reservations">the user provided reservations</param>
  /// <param name="resource">the resource</param>
  /// <returns>an array of reservations held by that resource on the provided reservations</returns>
  internal static IReservation[] GetReservations(IReservation[] reservations, IResource resource)
  {
    List<IReservation> ret = new List<IReservation>();
    foreach (IReservation res in reservations)
    {
      if ((object) res.Resource == (object) resource)
      {
        ret.Add(res);
      }
    }
    return ret.ToArray();
  } 

  /// <summary>
  /// This returns all the constraints that not not respected given this
  /// activity arrangement.
  /// </summary>
  /// <param name="activity">the activity to test</param>
  /// <param name="from">true to return the violated from constraints, false to return the violated 
  /// to constraints</param>
  /// <returns>an array of constraints</returns>
  internal static IConstraint[] GetViolatedConstraints(IActivity activity, bool from) {
    ICollection arrows = from ? activity.FromConstraints : activity.ToConstraints;
    List<IConstraint> ret = new List<IConstraint>();
    foreach (IConstraint arrow in arrows){
      switch(arrow.Type){
      case ConstraintType.EndToStart:
	if (arrow is SchedulingConstraint) {
	  SchedulingConstraint scArrow = (SchedulingConstraint) arrow;
	  if (arrow.ToActivity.StartTime < scArrow.AddLag(arrow.FromActivity.EndTime)) {
	    ret.Add(arrow);
	  }
	} else if (arrow.ToActivity.StartTime < arrow.FromActivity.EndTime){
	  ret.Add(arrow);
	}
	break;
      case ConstraintType.StartToStart:
	if (arrow is SchedulingConstraint) {
	  SchedulingConstraint scArrow = (SchedulingConstraint) arrow;
	  if (arrow.ToActivity.StartTime < scArrow.AddLag(arrow.FromActivity.StartTime)) {
	    ret.Add(arrow);
	  }
	} else if (arrow.ToActivity.StartTime < arrow.FromActivity.StartTime){
	  ret.Add(arrow);
	}
	break;
      case ConstraintType.EndToEnd:
	if (arrow is SchedulingConstraint) {
	  SchedulingConstraint scArrow = (SchedulingConstraint) arrow;
	  if (arrow.ToActivity.EndTime < scArrow.AddLag(arrow.FromActivity.EndTime)) {
	    ret.Add(arrow);
	  }
	} else if (arrow.ToActivity.EndTime < arrow.FromActivity.EndTime){
	  ret.Add(arrow);
	}
	break;
      case ConstraintType.StartToEnd:
	if (arrow is SchedulingConstraint) {
	  SchedulingConstraint scArrow = (SchedulingConstraint) arrow;
	  if (arrow.ToActivity.EndTime < scArrow.AddLag(arrow.FromActivity.StartTime)) {
	    ret.Add(arrow);
	  }
	} else if (arrow.ToActivity.EndTime < arrow.FromActivity.StartTime){
	  ret.Add(arrow);
	}
	break;
      default:
	break;
      }
    }
    return ret.ToArray();
  }

  /// <summary>
  /// This returns all the constraints that not not respected given this
  /// activity arrangement.
  /// </summary>
  /// <param name="activity">the activity to test</param>
  /// <returns>an array of constraints</returns>
  public static IConstraint[] GetViolatedConstraints(IActivity activity)
  {
    IConstraint[] fromArrows = GetViolatedConstraints(activity, true);
    IConstraint[] toArrows = GetViolatedConstraints(activity, false);
    IConstraint[] ret = new IConstraint[fromArrows.Length + toArrows.Length];
    fromArrows.CopyTo(ret, 0);
    toArrows.CopyTo(ret, fromArrows.Length);
    return ret;
  }

  /// <summary>
  /// A recursive function that helps computing the constraints of all 
  /// activities.
  /// </summary>
  /// <param name="activity">the current activity</param>
  /// <param name="activities">the activities set</param>
  /// <param name="from">the from constraints</param>
  /// <param name="to">the to constraints</param>
  private static void AddConstraint(IActivity activity, ILOG.Views.Internal.Collections.HashSet activities, 
				    ILOG.Views.Internal.Collections.HashSet from, ILOG.Views.Internal.Collections.HashSet to){
      if (activities.Contains(activity)){ return; }
      activities.Add(activity);
      foreach (IConstraint cons in activity.FromConstraints) { 
	from.Add(cons);
      }
      foreach (IConstraint cons in activity.ToConstraints) { 
	to.Add(cons); 
      }
      foreach (IActivity act in activity.ChildActivities) {
	AddConstraint(act, activities, from, to);
      }
  }
  
  /// <summary>
  /// This method computes all the constraints between those activities.
  /// </summary>
  /// <param name="activities">the activities</param>
  /// <returns>the constraints between those activities</returns>
  internal static IConstraint[] GetConstraints(IActivity[] activities){
    ILOG.Views.Internal.Collections.HashSet from = new ILOG.Views.Internal.Collections.HashSet();  
    ILOG.Views.Internal.Collections.HashSet to   = new ILOG.Views.Internal.Collections.HashSet();  
    ILOG.Views.Internal.Collections.HashSet acts = new ILOG.Views.Internal.Collections.HashSet();  
    foreach (IActivity act in activities){
        AddConstraint(act, acts, from, to);
    }
    List<IConstraint> ret = new List<IConstraint>();
    foreach (IConstraint cons in from) {
      if (to.Contains(cons)) {
	ret.Add(cons);
      }
    }
    return ret.ToArray();
  }

  /// <summary>
  /// This method tells if a given node is a child of the parent resource
  /// or of one of its children.
  /// </summary>
  /// <param name="parent">the parent </param>
  /// <param name="node">the possible child</param>
  /// <returns>true if the parent describes an ancestor of the node </returns>
  public static bool IsAnAncestorResource(IResource parent, IResource node){
    if (parent == null || node == null){ return false; }
    node = node.Parent;
    if (parent == node){ return true; }
    while (node != null){
      node = node.Parent;
      if (node == parent){
	return true;
      }
    }
    return false;
  }

  /// <summary>
  /// This method tells if a given node is a child of the parent activity
  /// or of one of its children.
  /// </summary>
  /// <param name="parent">the parent </param>
  /// <param name="node">the possible child</param>
  /// <returns>true if the parent describes an ancestor of the node </returns>
  public static bool IsAnAncestorActivity(IActivity parent, IActivity node){
    if (parent == null || node == null){ return false; }
    node = node.Parent;
    if (parent == node){ return true; }
    while (node != null){
      node = node.Parent;
      if (node == parent){
	return true;
      }
    }
    return false;
  }

  private static void RemoveResources(IResource[] resources){
    foreach (IResource res in resources){
      if (res.IsInModel){
	IResourceCollection col = res.Parent == null ? res.GanttModel.Resources : res.Parent.ChildResources;
	col.Remove(res);
      }
    }
  }

  /// <summary>
  /// This function breaks a selection into a multi-collection set of lists
  /// of resources to be removed
  /// </summary>
  /// <param name="resources">the selected resources</param>
  /// <returns>a table giving for each collection the matching resources to be removed</returns>
  private static Hashtable BreakSelectedResources(IResource[] resources){
    Hashtable ret = new Hashtable();
    IResource previous = null;
    foreach (IResource res in resources){
      if (res.IsInModel){
	if (previous == null || !IsAnAncestorResource(previous, res)){
	  IResource par = res.Parent;
	  IResourceCollection col = par == null ? res.GanttModel.Resources: par.ChildResources;
	  ArrayList cc = ret[col] as ArrayList;
	  if (cc == null){
	    cc = new ArrayList();
	    ret[col] = cc;
	  }
	  cc.Add(res);
	  previous = res;
	}
      }
    }
    return ret;
  }

  /// <summary>
  /// This applies new resources to the model, and tries to remove elements
  /// by block.
  /// If there is only one resource to remove, it is directly removed to
  /// avoid useless processing.
  /// The resources once diminished (child resources being removed), it 
  /// resorts the remaining resources and remove them by block.
  /// </summary>
  /// <param name="resources">the resources to remove</param>
  /// <param name="isASelection">true if the resources have been selected from panels</param>
  /// <param name="sorted">if the resources are a selection, this should be true if the selected 
  /// resources are sorted</param>
  internal static void RemoveResources(IResource[] resources, bool isASelection, bool sorted){
    if (resources.Length == 0){ return; }
    if (!isASelection || resources.Length == 1){
      RemoveResources(resources);
      return;
    }
    Hashtable removals = BreakSelectedResources(resources);
    foreach (DictionaryEntry entry in removals){
      ArrayList cur = entry.Value as ArrayList;
      IResourceCollection col= entry.Key as IResourceCollection;
      if (!sorted){
	cur.Sort(new CollectionIndexComparer(col as ICollection));
      }
      int index1 = -1, index2 = -1;
      bool first = true;
      foreach (IResource res in cur){
	if (!first){
	  if ((index2 + 1) < col.Count && col[index2 + 1] == res){
	    ++index2;
	    continue;
	  }
	  else{
	    col.RemoveRange(index1, index2 - index1 + 1);
	    first = true;
	  }
	}
	if (first) {
	  first = false;
	  index2 = index1 = col.IndexOf(res);
	  if (index1 == -1){
	    throw new System.InvalidOperationException("Unable to locate a child !");
	  }
	}
      }
      if (!first){
	col.RemoveRange(index1, index2 - index1 + 1);
      }
    }
  }

  private static void RemoveActivities(IActivity[] activities){
    foreach (IActivity act in activities){
      if (act.IsInModel){
	IActivityCollection col = act.Parent == null ? act.GanttModel.Activities : act.Parent.ChildActivities;
	col.Remove(act);
      }
    }
  }

  /// <summary>
  /// This function breaks a selection into a multi-collection set of lists
  /// of activities to be removed
  /// </summary>
  /// <param name="activities">the selected activities</param>
  /// <returns>a table giving for each collection the matching activities to be removed</returns>
  private static Hashtable BreakSelectedActivities(IActivity[] activities){
    Hashtable ret = new Hashtable();
    IActivity previous = null;
    foreach (IActivity act in activities){
      if (act.IsInModel){
	if (previous == null || !IsAnAncestorActivity(previous, act)){
	  IActivity par = act.Parent;
	  IActivityCollection col = par == null ? act.GanttModel.Activities: par.ChildActivities;
	  ArrayList cc = ret[col] as ArrayList;
	  if (cc == null){
	    cc = new ArrayList();
	    ret[col] = cc;
	  }
	  cc.Add(act);
	  previous = act;
	}
      }
    }
    return ret;
  }

  /// <summary>
  /// This applies new activities to the model, and tries to remove elements
  /// by block.
  /// If there is only one activity to remove, it is directly removed to
  /// avoid useless processing.
  /// The activities once diminished (child activities being removed), it 
  /// resorts the remaining activities and remove them by block.
  /// </summary>
  /// <param name="activities">the activities to remove</param>
  /// <param name="isASelection">true if the activities have been selected from panels</param>
  /// <param name="sorted">if the activities are a selection, this should be true if the selected 
  /// activities are sorted</param>
  internal static void RemoveActivities(IActivity[] activities, bool isASelection, bool sorted){
    if (activities.Length == 0){ return; }
    if (!isASelection || activities.Length == 1){
      RemoveActivities(activities);
      return;
    }
    Hashtable removals = BreakSelectedActivities(activities);
    foreach (DictionaryEntry entry in removals){
      ArrayList cur = entry.Value as ArrayList;
      IActivityCollection col= entry.Key as IActivityCollection;
      if (!sorted){
	cur.Sort(new CollectionIndexComparer(col as ICollection));
      }
      int index1 = -1, index2 = -1;
      bool first = true;
      foreach (IActivity act in cur){
	if (!first){
	  if ((index2 + 1) < col.Count && col[index2 + 1] == act){
	    ++index2;
	    continue;
	  }
	  else{
	    col.RemoveRange(index1, index2 - index1 + 1);
	    first = true;
	  }
	}
	if (first) {
	  first = false;
	  index2 = index1 = col.IndexOf(act);
	  if (index1 == -1){
	    throw new System.InvalidOperationException("Unable to locate a child !");
	  }
	}
      }
      if (!first){
	col.RemoveRange(index1, index2 - index1 + 1);
      }
    }
  }

  /// <summary>
  /// A comparer used to sort a collection of resources given their
  /// index in a collection.
  /// </summary>
  private class CollectionIndexComparer : IComparer {
    ICollection _collection;
    Hashtable _indexes = new Hashtable();
    public CollectionIndexComparer(ICollection collection){
      this._collection = collection;
      int idx = 0;
      foreach (object ob in collection){
	_indexes[ob] = idx++;
      }
    }

    public int Compare(object o1, object o2){
      int idx1 = (int) _indexes[o1];
      int idx2 = (int) _indexes[o2];
      return idx1.CompareTo(idx2);
    }
  }


  /// <summary>
  /// This comparator is used by the sort activities and sort
  /// resources to compare using a property descriptor.
  /// </summary>
  class PropertyDescriptorComparer : IComparer {
    PropertyDescriptor _pd;
    bool _ascending;
    public PropertyDescriptorComparer(PropertyDescriptor pd, bool ascending) {
      this._pd = pd;
      this._ascending = ascending;
    }
    public int Compare(object x, object y) {
      object cx = _pd.GetValue(x);
      object cy = _pd.GetValue(y);
      if (cx == null || cy == null) {
        int n = (cx == null ? 0 : 1) - (cy == null ? 0 : 1);
        return _ascending ? n : -n;
      }
      if (cx is IComparable && cy.GetType() == cx.GetType()) {
        int ret = ((IComparable) cx).CompareTo(cy);
        return _ascending ? ret : -ret;
      } else {
        throw new InvalidCastException("Cannot compare objects of different types !");
      }      
    }
  }


  /// <summary>
  /// This class implements an enumerator of the activities of a gantt model.
  /// </summary>
  public class ActivitiesEnumerator : System.Collections.Generic.IEnumerator<IActivity> {

    private IGanttModel _model;
    private bool _started;
    private bool _finished;
    private bool _modifiedDuringEnumeration;
    private System.Collections.Stack _indices;
    private int _index;
    private IActivityCollection _activities;

    public ActivitiesEnumerator(IGanttModel model){
      this._model = model;
    }

    /// <summary>
    /// The associated gantt model
    /// </summary>
    public IGanttModel GanttModel {
      get { return _model; }
    }

    /// <summary>
    /// Resets the enumerator to the begining.
    /// </summary>
    public void Reset() {
      if (_started) {
        _started = false;
        if (!_finished) {
            _model.ActivitiesChanged -= new ActivitiesChangeEventHandler(_model_ActivitiesChanged);                    
        } else {
            _finished = false;
        }
        _modifiedDuringEnumeration = false;
      }
    }

    /// <summary>
    /// This holds the current treated activity for this enumerator.
    /// Only valid if the enumerator is started and not finished.
    /// </summary>
    public object Current {
      get {
        if (!_started) {
          throw new InvalidOperationException("Enumerator not started !");
        }

        if (_finished) {
          throw new InvalidOperationException("Enumerator is over !");
        }
        return _activities[_index];
      }
    }

    /// <summary>
    /// Moves the index to the next element.
    /// </summary>
    /// <returns>true if the current index is valid</returns>
    public bool MoveNext() {

      // check enumeration end
      if (_finished) {
        throw new InvalidOperationException("Enumerator is over !");
      }

      // check if already begun
      if (!_started) {
        // we start the enumeration
        _started = true;

        _activities = _model.Activities;
        _indices = new System.Collections.Stack();
        _index = 0;
        _model.ActivitiesChanged += new ActivitiesChangeEventHandler(_model_ActivitiesChanged);
      } else {

        // check collection modification during enumeration
        if (_modifiedDuringEnumeration) {
          throw new InvalidOperationException("Collection was modified during its enumeration !");
        }
        
        // try to select a child collection
        IActivity act = _activities[_index];
        IActivityCollection children = act.ChildActivities;
        if (children.Count != 0) {
          // child contains activities
          _indices.Push(_index);
          _activities = children;
          _index = 0;
        } else {
          // no child activities

          // step up the parent pile until we find a sibling or we reach top of the model
          while (_index + 1 >= _activities.Count && _indices.Count != 0) {
            // we have to go up the hierarchy in order to know father collection
            if (_activities.Activity != null && _activities.Activity.Parent != null) {
              _activities = _activities.Activity.Parent.ChildActivities;
            } else {
              _activities = _model.Activities;
            }
            _index = (int) _indices.Pop();
          }
          ++_index;
        }
      }
      
      // end condition
      if (_index >= _activities.Count) {
        _finished = true;
        _model.ActivitiesChanged -= new ActivitiesChangeEventHandler(_model_ActivitiesChanged);
        return false;
      }

      return true;
    
    }

    /// <summary>
    /// This is called when the gantt model changes so that we can break the
    /// enumeration if a collection has been modified.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void _model_ActivitiesChanged(object sender, ActivitiesChangeEventArgs e) {
      if (e.Action != ActivitiesAction.PropertyChange) {
        _modifiedDuringEnumeration = true;
      }
    }

    /// <summary>
    /// Disposes this enumerator releasing the event registration handling.
    /// </summary>
    public void Dispose() {
        if (_started && !_finished) {
            _model.ActivitiesChanged -= new ActivitiesChangeEventHandler(_model_ActivitiesChanged);
        }
        _model = null;
    }

   IActivity System.Collections.Generic.IEnumerator<IActivity>.Current {
      get { return this.Current as IActivity; }
    }

  }


  /// <summary>
  /// This class implements an enumerator of the resources in a gantt model.
  /// </summary>
  public class ResourcesEnumerator : System.Collections.Generic.IEnumerator<IResource> {

    private IGanttModel _model;
    private bool _started;
    private bool _finished;
    private bool _modifiedDuringEnumeration;
    private System.Collections.Stack _indices;
    private int _index;
    private IResourceCollection _resources;

    public ResourcesEnumerator(IGanttModel model){
      this._model = model;
    }

    /// <summary>
    /// The enumerated gantt model
    /// </summary>
    public IGanttModel GanttModel{
      get { return _model; }
    }

    /// <summary>
    /// Resets the enumerator to the begining.
    /// </summary>
    public void Reset() {
      if (_started) {
        _started = false;
        if (!_finished) {
            _model.ResourcesChanged -= new ResourcesChangeEventHandler(_model_ResourcesChanged);                    
        } else {
            _finished = false;
        }
        _modifiedDuringEnumeration = false;
      }
    }

    /// <summary>
    /// This holds the current treated resource for this enumerator.
    /// Only valid if the enumerator is started and not finished.
    /// </summary>
    public object Current {
      get {
        if (!_started) {
          throw new InvalidOperationException("Enumerator not started !");
        }

        if (_finished) {
          throw new InvalidOperationException("Enumerator is over !");
        }
        return _resources[_index];
      }
    }

    /// <summary>
    /// Moves the index to the next element.
    /// </summary>
    /// <returns>true if the current index is valid</returns>
    public bool MoveNext() {

      // check enumeration end
      if (_finished) {
        throw new InvalidOperationException("Enumerator is over !");
      }

      // check if already begun
      if (!_started) {
        // we start the enumeration
        _started = true;

        _resources = _model.Resources;
        _indices = new System.Collections.Stack();
        _index = 0;
        _model.ResourcesChanged += new ResourcesChangeEventHandler(_model_ResourcesChanged);
      } else {

        // check collection modification during enumeration
        if (_modifiedDuringEnumeration) {
          throw new InvalidOperationException("Collection was modified during its enumeration !");
        }
        
        // try to select a child collection
        IResource res = _resources[_index];
        IResourceCollection children = res.ChildResources;
        if (children.Count != 0) {
          // child contains resources
          _indices.Push(_index);
          _resources = children;
          _index = 0;
        } else {
          // no child resources

          // step up the parent pile until we find a sibling or we reach
          // top of the model
          while (_index + 1 >= _resources.Count && _indices.Count != 0) {
            // we have to go up the hierarchy in order to know father collection
            if (_resources.Resource != null && _resources.Resource.Parent != null) {
              _resources = _resources.Resource.Parent.ChildResources;
            } else {
              _resources = _model.Resources;
            }
            _index = (int) _indices.Pop();
          }
          ++_index;
        }
      }
      
      // end condition
      if (_index >= _resources.Count) {
        _finished = true;
        _model.ResourcesChanged -= new ResourcesChangeEventHandler(_model_ResourcesChanged);
        return false;
      }

      return true;
    
    }

    /// <summary>
    /// This is called when the gantt model changes so that we can break the
    /// enumeration if a collection has been modified.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void _model_ResourcesChanged(object sender, ResourcesChangeEventArgs e) {
      if (e.Action != ResourcesAction.PropertyChange) {
        _modifiedDuringEnumeration = true;
      }
    }

    /// <summary>
    /// Disposes this enumerator releasing the event registration handling.
    /// </summary>
    public void Dispose() {
        if (_started && !_finished) {
            _model.ResourcesChanged -= new ResourcesChangeEventHandler(_model_ResourcesChanged);
        }
        _model = null;
    }

    IResource System.Collections.Generic.IEnumerator<IResource>.Current{
      get { return this.Current as IResource; }
    }
  }

 /// <summary>
  /// Collects all the resources of a gantt model, parents before their children.
  /// </summary>
  /// <param name="model">the gantt model</param>
  /// <returns>all the resources of the model</returns>
  public static IResource[] GetResources(IGanttModel model){
    List<IResource> ret = new List<IResource>(2048);
    GetResources(model.Resources, ret);
    return ret.ToArray();
  }

  /// <summary>
  /// Helper function to collect all resources from a collection.
  /// </summary>
  /// <param name="resources">the resources</param>
  /// <param name="list">the collected list</param>
  private static void GetResources(IResourceCollection resources, List<IResource> list){
    if (resources.Count > 0){
      foreach (IResource res in resources){
        list.Add(res);
        GetResources(res.ChildResources, list);
      }
    }
  }
  
  /// <summary>
  /// Collects all the activities of a gantt model, parents before their children.
  /// </summary>
  /// <param name="model">the gantt model</param>
  /// <returns>all the activities of the model</returns>
  public static IActivity[] GetActivities(IGanttModel model){
    List<IActivity> ret = new List<IActivity>(2048);
    GetActivities(model.Activities, ret);
    return ret.ToArray();
  }

  /// <summary>
  /// Helper function to collect all activities from a collection.
  /// </summary>
  /// <param name="activities">the activities</param>
  /// <param name="list">the collected list</param>
  private static void GetActivities(IActivityCollection activities, List<IActivity> list){
    if (activities.Count > 0){
      foreach (IActivity act in activities){
        list.Add(act);
        GetActivities(act.ChildActivities, list);
      }
    }
  }

  /// <summary>
  /// This method sorts the activites recursively. This will apply a change in the model with
  /// respect to the reordering. The activities located in the sub-collections may be included,
  /// but not their parents.
  /// </summary>
  /// <param name="activities">the parent collection to sort</param>
  /// <param name="comparer">the comparer</param>
  /// <param name="depth">the depth down which the sorting will be performed, negative for all</param>
  public static void SortActivities(IActivityCollection activities, System.Collections.IComparer comparer, int depth){
    if (activities.Count == 0){ return; }
    IGanttModel model = activities.GanttModel;
    IActivity[] sorted = new IActivity[activities.Count];
    activities.CopyTo(sorted, 0);
    System.Array.Sort(sorted, comparer);
    int idx = 0;
    foreach (IActivity act in sorted){
      if (act != activities[idx]){
        model.MoveActivity(act ,act.Parent, idx);  
      }
      idx++;
    }
    if (depth != 0){
      foreach (IActivity act in sorted){
        SortActivities(act.ChildActivities, comparer, depth < 0 ? depth : depth - 1);
      }
    }
  }

  /// <summary>
  /// This method sorts the activites recursively. This will apply a change in the model with
  /// respect to the reordering. The activities located in the sub-collections may be included,
  /// but not their parents.
  /// </summary>
  /// <param name="activities">the parent collection to sort</param>
  /// <param name="mappingName">the mapping name to use as a way to sort</param>
  /// <param name="ascending">if the sort is ascending</param>
  /// <param name="depth">the depth down which the sorting will be performed, negative for all</param>
  public static void SortActivities(IActivityCollection activities, string mappingName, bool ascending, int depth){
    if (activities.Count == 0){ return;}
    PropertyDescriptorCollection col = GanttDescriptor.GetBrowsableProperties(activities[0]);
    PropertyDescriptor pd = col[mappingName];
    if (pd != null && typeof(IComparable).IsAssignableFrom(pd.PropertyType)){
      PropertyDescriptorComparer comparer = new PropertyDescriptorComparer(pd, ascending);
      SortActivities(activities, comparer, depth);
      return;
    }
    throw new System.ArgumentException("Cannot sort on " + mappingName + " ! ", "mappingName");
  }

  /// <summary>
  /// This method sorts the resoures recursively. This will apply a change in the model with
  /// respect to the reordering. The resources located in the sub-collections may be included,
  /// but not their parents.
  /// </summary>
  /// <param name="resources">the parent collection to sort</param>
  /// <param name="comparer">the comparer</param>
  /// <param name="depth">the depth down which the sorting will be performed, negative for all</param>
  public static void SortResources(IResourceCollection resources, System.Collections.IComparer comparer, int depth){
    if (resources.Count == 0){ return; }
    IGanttModel model = resources.GanttModel;
    IResource[] sorted = new IResource[resources.Count];
    resources.CopyTo(sorted, 0);
    System.Array.Sort(sorted, comparer);
    int idx = 0;
    foreach (IResource res in sorted){
      if (res != resources[idx]){
        model.MoveResource(res ,res.Parent, idx); 
      }
      idx++;
    }
    if (depth != 0){
      foreach (IResource res in sorted){
        SortResources(res.ChildResources, comparer, depth < 0 ? depth : depth - 1);
      }
    }
  }
  
 /// <summary>
  /// This method sorts the resources recursively. This will apply a change in the model with
  /// respect to the reordering. The resources located in the sub-collections may be included,
  /// but not their parents.
  /// </summary>
  /// <param name="resources">the parent collection to sort</param>
  /// <param name="mappingName">the mapping name to use as a way to sort</param>
  /// <param name="ascending">if the sort is ascending</param>
  /// <param name="depth">the depth down which the sorting will be performed, negative for all</param>
  public static void SortResources(IResourceCollection resources, string mappingName, bool ascending, int depth){
    if (resources.Count == 0){ return;}
    PropertyDescriptorCollection col = GanttDescriptor.GetBrowsableProperties(resources[0]);
    PropertyDescriptor pd = col[mappingName];
    if (pd != null && typeof(IComparable).IsAssignableFrom(pd.PropertyType)){
      PropertyDescriptorComparer comparer = new PropertyDescriptorComparer(pd, ascending);
      SortResources(resources, comparer, depth);
      return;
    }
    throw new System.ArgumentException("Cannot sort on " + mappingName + " ! ", "mappingName");
  }

}
}
namespace ILOG.Views.Gantt {
using System;

public interface ITimeIterator {
  System.DateTime GetPreviousTime(System.DateTime time);
  System.DateTime GetNextTime(System.DateTime time);
  event EventHandler TimeIteratorChanged;
}
  
/// <summary>
/// A time line interface that represents an ordered time axis on which we
/// will be able to place events that stretch horizontally through time.
/// </summary>
public interface ITimeLine {
  /// <summary>
  /// Time line changing interceptor.
  /// </summary>
  event TimeLineChangeEventHandler TimeLineChanging;

  /// <summary>
  /// Time line changed interceptor.
  /// </summary>
  event TimeLineChangeEventHandler TimeLineChanged;

  /// <summary>
  /// Property to set/get the start of the visible sub-interval.
  /// </summary>
  System.DateTime FirstVisibleTime {
    get;
    set;
  }

  /// <summary>
  /// Property to check wether all updates occur within a batch operation.
  /// </summary>
  bool Adjusting {
    get;
    set;
  }

  /// <summary>
  /// Computes the number of units between the given times.
  /// </summary>
  /// <param name="startTime">The start time.</param>
  /// <param name="endTime">The end time.</param>
  /// <returns>The number of units.</returns>
  double GetUnits(System.DateTime startTime, System.DateTime endTime);
  
  /// <summary>
  /// Computes the absolute time from the given (backward/forward) time offset.
  /// </summary>
  /// <param name="reference">the reference time</param>
  /// <param name="units">the unit offset</param>
  /// <returns>the absolute time from the given (backward/forward) time offset</returns>
  System.DateTime GetTime(System.DateTime reference, double units);

  /// <summary>
  /// Updates the time line visible area to the given times with the given
  /// pixels width.
  /// </summary>
  /// <param name="startTime">The start time.</param>
  /// <param name="endTime">The end time</param>
  /// <param name="width">The width in bounds.</param>
  void SetTimeInterval(System.DateTime startTime, System.DateTime endTime, float width);

  /// <summary>
  /// Determines if the time to position or position to time mappings are linear functions.
  /// </summary>
  /// <returns>True if it is a linear mapping.</returns>
  bool IsLinear { get;}
  
  /// <summary>
  /// Computes the size (width) of a duration on a time line. This function is necessary to offset activities.
  /// </summary>
  /// <param name="duration">the duration</param>
  /// <returns>a size in bounds for this time line that fits that duration</returns>
  double GetSizeOf(System.TimeSpan duration);
  
  /// <summary>
  /// Gets the next time a time related element like tick or unit is supposed to be placed relatively to a given time.
  /// </summary>
  /// <param name="time">the time</param>
  /// <returns>the next time</returns>
  System.DateTime GetNextTime(System.DateTime time);

    /// <summary>
  /// Gets the previous time a time related element like tick or unit is supposed to be placed relatively to a given time.
  /// </summary>
  /// <param name="time">the time</param>
  /// <returns>the previous time</returns>
  System.DateTime GetPreviousTime(System.DateTime time);



}

/// <summary>
/// A time range interface that can be plugged to a time scale chopper
/// </summary>
public interface ITimeRange {
  /// <summary>
  /// Property to get/set the start time of the range
  /// </summary>
  System.DateTime StartTime { get; set; }
    
  /// <summary>
  /// Property to get/set the end time of the range
  /// </summary>
  System.DateTime EndTime { get; set; }
  
  /// <summary>
  /// Property to set/get the time interval of this time range.
  /// </summary>
  DateTimeInterval TimeInterval {get; set;}

  /// <summary>
  /// Event raised before the time range interval changes
  /// </summary>
  event TimeRangeChangeEventHandler TimeRangeChanging;

  /// <summary>
  /// Event raised when the time range interval changes
  /// </summary>
  event TimeRangeChangeEventHandler TimeRangeChanged;
}

/// <summary>
/// It is a time line that you can scroll by changing its view, it will have a radius
/// in visible units (sized).
/// </summary>
public interface ITimeScrollable : ITimeLine {
  /// <summary>
  /// Property that retrieves the current visible width.
  /// </summary>
  int VisibleWidth { get; }
  /// <summary>
  /// This event is fired when the visible size changes.
  /// </summary>
  event System.EventHandler VisibleWidthChanged;        
}

/// <summary>
/// This is provides a context to the time line to let it immediately
/// apply a bounds to time conversion
/// </summary>
public delegate void TimeLineChangeEventHandler(object sender, TimeLineChangeEventArgs e);
public enum TimeLineEventType {FirstVisibleTimeChanged, ConversionChanged};

/// <summary>
/// This delegate is called when a time range changes
/// </summary>
public delegate void TimeRangeChangeEventHandler(object sender, TimeRangeChangeEventArgs e);
/// <summary>
/// This is the units for the time scale, begining at the highest scale
/// </summary>
public enum TimeUnit{
  Century, Decade, Year, HalfYear, Quarter, Month, Week, Day, HalfDay, Hour, Minute, Second, Millisecond, None
}

}
namespace ILOG.Views.Gantt.Data {
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

/// <summary>
/// This enumeration lists the actions that activity collections may experience.
/// </summary>
public enum ActivitiesAction{
  Add, Delete, PropertyChange, Move, Reset
}
/// <summary>
/// This delegate is called when activities change.
/// </summary>
public delegate void ActivitiesChangeEventHandler(object sender, ActivitiesChangeEventArgs e);
/// <summary>
/// This enum represents the constraint type in MS-project activities
/// </summary>
public enum ActivityConstraintType{
  /// <summary>The constraint of a new activity: as soon as possible (declared first, so that
  /// the name of the value stays AsSoonAsPossible).</summary>
  Default,
  AsSoonAsPossible = Default,
  AsLateAsPossible,
  FinishNoLaterThan,
  FinishNoEarlierThan,
  StartNoEarlierThan,
  StartNoLaterThan,
  FinishOn,
  StartOn
}
/// <summary>
/// This enumerates the current constraint types between activities
/// </summary>
public enum ConstraintType{
  StartToStart,
  StartToEnd,
  EndToStart,
  EndToEnd
}
/// <summary>
/// This enumerates the way constraints within the scheduling system may experience
/// changes.
/// </summary>
public enum ConstraintsAction{
  Add, Delete, PropertyChange, Reset
}
/// <summary>
/// This delegate is called when a constraints changes.
/// </summary>
public delegate void ConstraintsChangeEventHandler(object sender, ConstraintsChangeEventArgs e);

/// <summary>
/// A change event delegate for GanttModelAdapter
/// </summary>
public delegate void GanttModelAdapterEventHandler(object sender, GanttModelAdapterEventArgs e);
/// <summary>
/// The activity is a given task that one will schedule. This interface
/// defines all methods and properties by which one can access to activity
/// properties.
/// </summary>
public interface IActivity{

  /// <summary>
  /// access to the model
  /// </summary>
  IGanttModel GanttModel {
    get;
  }

  /// <summary>
  /// if the activity is within a model
  /// </summary>
  bool IsInModel {get;}

  /// <summary>
  /// The parents of this activity in the hierarchy
  /// </summary>
  IActivity Parent {get;}

  /// <summary>
  /// ID of the activity
  /// </summary>
  string ID {get;set;}

  /// <summary>
  /// Additional information that is shown as tooltip.
  /// </summary>
  string Info {get;set;}

  /// <summary>
  /// Gets if this activity is a summary activity, that is, it contains child activities.
  /// </summary>
  bool IsSummary {get;}

  /// <summary>
  /// true if the activity has zero time slot and duration
  /// </summary>
  bool Milestone {get;set;}

  /// <summary>
  /// If the activity is adjusting now.
  /// </summary>
  bool Adjusting {get;set;}

  /// <summary>
  /// Name of the activity
  /// </summary>
  string Name {get;set;}

  /// <summary>
  /// The start time of the activity
  /// </summary>
  DateTime StartTime {get;set;}

  /// <summary>
  /// The end time of the activity
  /// </summary>
  DateTime EndTime {get;set;}

  /// <summary>
  /// The time interval of the activity
  /// </summary>
  DateTimeInterval TimeInterval {get;set;}

  /// <summary>
  /// The duration of the activity
  /// </summary>
  TimeSpan Duration{get;set;}

  /// <summary>
  /// A floating point value between 0 and 100 indicating the 
  /// completion level.
  /// </summary>
  float WorkComplete {get;set;}

  /// <summary>
  /// A collection of activities corresponding to the first level
  /// of the hierarchy of activities represented by a hierarchy of nodes
  /// by the user
  /// </summary>
  IActivityCollection ChildActivities {
    get;
  }
  
  /// <summary>
  /// Ordered collection of reservations. 
  /// An ordinary node can only have one reservation.
  /// A summary node can have many reservations.
  /// You can insert or remove reservations in this collection, but this will 
  /// not affect the resources corresponding to the model nodes representing
  /// these reservations.
  /// </summary>
  ICollection Reservations {
    get;
  }

  /// <summary>
  /// Collection of constraints arrows from the activity.
  /// You can insert or remove arrow in this collection, but this will not
  /// affect the nodes and the link representation of the constraints.
  /// </summary>
  ICollection ToConstraints {
    get;
  }
  /// <summary>
  /// Collection of constraints arrows going to the activity.
  /// You can insert or remove arrow in this collection, but this will not
  /// affect the nodes and the link representation of the constraints.
  /// </summary>
  ICollection FromConstraints{
    get;
  }
}

/// <summary>
/// This represents a collection of activities
/// </summary>
public interface IActivityCollection : 
                   System.Collections.Generic.ICollection<IActivity>, System.Collections.Generic.IEnumerable<IActivity> {
  /// <summary>
  /// access to the activity parent
  /// </summary>
  IActivity Activity {
    get;
  }
  /// <summary>
  /// access to the model
  /// </summary>
  IGanttModel GanttModel {
    get;
  }

  /// <summary>
  /// access to the indexed activity
  /// </summary>
  IActivity this[int index] {
    get;
  }

  /// <summary>
  /// This method allows to add an activities to this collection
  /// </summary>
  /// <param name="activities">the new activities</param>
  void AddRange(IActivity[] activities);

  /// <summary>
  /// This method returns the position of the activities in the collection
  /// or -1 if it is not found here.
  /// </summary>
  /// <param name="activity">the activity to find</param>
  /// <returns>the index of the given activity if it is in this collection 
  /// or -1 if it is not</returns>
  int IndexOf(IActivity activity);

  /// <summary>
  /// This method allows you to insert an activity into a given location
  /// in this collection.
  /// </summary>
  /// <param name="index">the activity location</param>
  /// <param name="activity">the activity to insert</param>
  void Insert(int index, IActivity activity);

  /// <summary>
  /// This method allows to insert many activities into a given location
  /// in this colleciton
  /// </summary>
  /// <param name="index">the activities location</param>
  /// <param name="activities">the activities to insert</param>
  void InsertRange(int index, IActivity[] activities);

  /// <summary>
  /// This method allows to remove a range of indices/activities in a collection.
  /// </summary>
  /// <param name="index">the starting index</param>
  /// <param name="count">the number of activities to remove</param>
  void RemoveRange(int index, int count);
}

/// <summary>
/// This interface represents a constraint between two activities
/// </summary>
public interface IConstraint{

  /// <summary>
  /// The associated gantt model
  /// </summary>
  IGanttModel GanttModel {
    get;
  }

  /// <summary>
  /// if the constraint is within a model
  /// </summary>
  bool IsInModel {get;}
  
  /// <summary>
  /// The source activity of the link
  /// </summary>
  IActivity FromActivity {get;}

  /// <summary>
  /// The destination activity of the link
  /// </summary>
  IActivity ToActivity {get;}

  /// <summary>
  /// The arrow constraint type
  /// </summary>
  ConstraintType Type {get;set;}

  /// <summary>
  /// Additional information
  /// </summary>
  string Info {get;set;}
}


/// <summary>
/// This interface provides a collection of constraints.
/// These constraints can be arrows in a PERT diagram.
/// Indexing is made through the constraints.
/// </summary>
public interface IConstraintCollection : 
                   System.Collections.Generic.ICollection<IConstraint>, System.Collections.Generic.IEnumerable<IConstraint> {
  /// <summary>
  /// The associated gantt model
  /// </summary>
  IGanttModel GanttModel {
    get;
  }

  /// <summary>
  /// This method allows to add a range of constraints into this collection.
  /// </summary>
  /// <param name="constraints">the constraints to add</param>
  void AddRange(IConstraint[] constraints);

  /// <summary>
  /// This method allows to remove a range of constraints into this collection.
  /// </summary>
  /// <param name="constraints">the constraints to remove</param>
  void RemoveRange(IConstraint[] constraints);

}


/// <summary>
/// This interface provides a model to customize the data used by gantt
/// charts. There are two concept for contained data:
///   - the activities (tasks) you will schedule
///   - the resources which can be human, material, group or everything
///     you want to schedule activities with
/// This interface implementation provides notifications when these
/// collections are changed.
/// It is also responsible to check for constraints when modifying
/// the activities.
/// This class can also provide basic functionality to schedule
/// arrows in a recursive way: from and to one activity you will propagate
/// a scheduling notification, so that links can act automatically
/// </summary>
public interface IGanttModel{

  /// <summary>
  /// this notifies that group modifications have begun.
  /// </summary>
  void BeginUpdate();

  /// <summary>
  /// This notifies that group modifications are over.
  /// </summary>
  void EndUpdate();

  /// <summary>
  /// Notification of activity states changes
  /// </summary>
  event ActivitiesChangeEventHandler ActivitiesChanging;
  /// <summary>
  /// Notification of activity states changes
  /// </summary>
  event ActivitiesChangeEventHandler ActivitiesChanged;
  /// <summary>
  /// This method returns the root activities collection of this model.
  /// Activities here are ordered so that you can decide which activity
  /// should be scheduled first and which activity is currently considered 
  /// occurring first.
  /// </summary>
  IActivityCollection Activities {
    get;
  }

  /// <summary>
  /// This method allows you to find an activity given its identifier.
  /// It may be null if there is no activity with that identifier.
  /// </summary>
  /// <param name="id">the id of the activity to find</param>
  /// <returns>the corresponding activity or null if none was found</returns>
  IActivity FindActivity(string id);

  /// <summary>
  /// To add a new activity in the model.
  /// </summary>
  /// <returns>the new added activity</returns>
  IActivity NewActivity();

  /// <summary>
  /// This method can be used as a notification that the activity
  /// has been moved in the collection to index.
  /// </summary>
  /// <param name="activity">The activity whose position has changed.</param>
  /// <param name="parent">The new parent.</param>
  /// <param name="index">the new index of the activity</param>
  void MoveActivity (IActivity activity, IActivity parent, int index);

  /// <summary>
  /// Notification of Resources states changes
  /// </summary>
  event ResourcesChangeEventHandler ResourcesChanging;
  /// <summary>
  /// Notification of Resources states changes
  /// </summary>
  event ResourcesChangeEventHandler ResourcesChanged;
  /// <summary>
  /// This method returns the resources collection of this model.
  /// </summary>
  IResourceCollection Resources {
    get;
  }

  /// <summary>
  /// This method allows you to find a resource given its identifier.
  /// It may be null if there is no resource with that identifier.
  /// </summary>
  /// <param name="id">the id of the resource to find</param>
  /// <returns>the corresponding resource or null if none was found</returns>
  IResource FindResource(string id);

  /// <summary>
  /// To add a new resource in the model.
  /// </summary>
  /// <returns>the new added resource</returns>
  IResource NewResource();

  /// <summary>
  /// This method can be used as a notification that the resource
  /// has been moved in the collection to index.
  /// </summary>
  /// <param name="resource">The resource whose position has changed.</param>
  /// <param name="parent">The new parent.</param>
  /// <param name="index">the new index of the resource</param>
  void MoveResource (IResource resource, IResource parent, int index);

  
  /// <summary>
  /// Notification of Constraint states changes
  /// </summary>
  event ConstraintsChangeEventHandler ConstraintsChanging;
  /// <summary>
  /// Notification of Constraint states changes
  /// </summary>
  event ConstraintsChangeEventHandler ConstraintsChanged;
  /// <summary>
  /// This method returns the constraint hierarchy collection of this model.
  /// </summary>
  IConstraintCollection Constraints {
    get;
  }

  /// <summary>
  /// This method allows you to create a new constraint given the 
  /// two activities in the model.
  /// </summary>
  /// <param name="fromActivity">the activity from which the constraint goes</param>
  /// <param name="toActivity">the activity where the constraint goes to</param>
  /// <param name="type">the type of precedence constraint</param>
  /// <returns>the new constraint</returns>
  IConstraint NewConstraint(IActivity fromActivity, IActivity toActivity, ConstraintType type);

  /// <summary>
  /// This method allows you to find a constraint given its identifier.
  /// It may be null if there is no constraint with that identifier.
  /// </summary>
  /// <param name="fromActivityID">the activity ID from which the constraint goes</param>
  /// <param name="toActivityID">the activity ID where the constraint goes to</param>
  /// <returns>the corresponding constraint or null if none was found</returns>
  IConstraint FindConstraint(string fromActivityID, string toActivityID);


  /// <summary>
  /// Notification of Reservation states changes
  /// </summary>
  event ReservationsChangeEventHandler ReservationsChanging;
  /// <summary>
  /// Notification of Reservation states changes
  /// </summary>
  event ReservationsChangeEventHandler ReservationsChanged;
  /// <summary>
  /// This method returns the reservation map of this model.
  /// </summary>
  IReservationCollection Reservations {
    get;
  }

  /// <summary>
  /// This method allows you to create a new reservation given an 
  /// activity and a resource in the model.
  /// </summary>
  /// <param name="activity">the activity to which the reservation is linked</param>
  /// <param name="resource">the resource linked to this reservation</param>
  /// <returns>the new reservation</returns>
  IReservation NewReservation(IActivity activity, IResource resource);

  /// <summary>
  /// This methods returns the reservation given the activity and the resource ids.
  /// </summary>
  /// <param name="activityID">the activity ID in the reservation</param>
  /// <param name="resourceID">the resource ID in the reservation</param>
  /// <returns>the corresponding unique reservation or null</returns>
  IReservation FindReservation(string activityID, string resourceID);
}

/// <summary>
/// A simple interface that helps libraries gain access to the model
/// </summary>
public interface IGanttModelProvider {
  /// <summary>
  /// The Gantt model
  /// </summary>
  IGanttModel GanttModel {
    get;
  }

}

/// <summary>
/// An interface that helps a given gantt model find attribute by attribute
/// name.
/// </summary>
public interface INamedIndexerProvider{
  /// <summary>
  /// Get or set an value given an attribute name. Basically
  /// a user-data in the form of a string key.
  /// </summary>
  /// <param name="name">the key</param>
  /// <returns>the value or null</returns>
  object this[string name]{
    get;set;
  }

}

/// <summary>
/// Gantt models are required to be able to select properties
/// they will expose in the Gantt chart program - for example they
/// can be browsable or hidden depending on their name and context.
/// This interface describes a service that helps find which
/// properties are exposed. It also helps implement type convertion
/// based on names...
/// </summary>
public interface IPropertyDescriptorProvider{
  /// <summary>
  /// Get the properties for this object. 
  /// </summary>
  /// <param name="baseType">the base type to use</param>
  /// <param name="type">the object type</param>
  /// <param name="attrs">the attributes</param>
  /// <returns>the descriptor collection</returns>
  System.ComponentModel.PropertyDescriptorCollection GetProperties(Type baseType, Type type, Attribute[] attrs);
}

/// <summary>
/// This interface describes a reservation linking one activity and one
/// resource to decribe that a given activity "consumes" that resource.
/// </summary>
public interface IReservation {

  /// <summary>
  /// The associated gantt model
  /// </summary>
  IGanttModel GanttModel {
    get;
  }

  /// <summary>
  /// if the reservation is within a model
  /// </summary>
  bool IsInModel {get;}

  /// <summary>
  /// The activity linked to this reservation.
  /// </summary>
  IActivity Activity { get; }

  /// <summary>
  /// The resource linked to this reservation. You can change and specify
  /// an unit.
  /// </summary>
  IResource Resource {
    get;set;
  }

  /// <summary>
  /// Additional information
  /// </summary>
  string Info {get;set;}

  /// <summary>
  /// The number of units for that activity, defaulted to 1.
  /// </summary>
  float Units {
    get;set;
  }
}

/// <summary>
/// A collection that describes an ordered list of reservation. This collection
/// will be browsable by resource objects or activity objects.
/// </summary>
public interface IReservationCollection : 
                   System.Collections.Generic.ICollection<IReservation>, System.Collections.Generic.IEnumerable<IReservation>{
  /// <summary>
  /// The associated gantt model
  /// </summary>
  IGanttModel GanttModel {
    get;
  }

  /// <summary>
  /// This method allows you to add new reservations to this collection.
  /// </summary>
  /// <param name="reservations">the reservations to add</param>
  void AddRange(IReservation[] reservations);

  /// <summary>
  /// This method allows you to remove reservations to this collection.
  /// </summary>
  /// <param name="reservations">the reservations to remove</param>
  void RemoveRange(IReservation[] reservations);
}
/// <summary>
/// This interface describes a node of the resource hierarchy.
/// A resource node has a set of reservations on activity nodes and
/// can describe many different types of real resources you can schedule
/// activities with.
/// </summary>
public interface IResource{

  /// <summary>
  /// The associated gantt model
  /// </summary>
  IGanttModel GanttModel {
    get;
  }

  /// <summary>
  /// if the resource is within a model
  /// </summary>
  bool IsInModel {get;}
  
  /// <summary>
  /// The parents of this resource in the hierarchy
  /// </summary>
  IResource Parent {get;}

  /// <summary>
  /// The id of the resource
  /// </summary>
  string ID {get;set;}

  /// <summary>
  /// The name of the resource
  /// </summary>
  string Name {get;set;}

  /// <summary>
  /// Some additional information for that resource. 
  /// This attached to the node for example, and is shows as additional
  /// information by the default interactors.
  /// </summary>
  string Info {get;set;}

  /// <summary>
  /// summary resources should have a computed value
  /// </summary>
  float MaxUnits {
      get;set;
  }

  /// <summary>
  /// The collection of hierarchical resources belonging to this node.
  /// </summary>
  IResourceCollection ChildResources {
    get;
  }

  /// <summary>
  /// A collection of reservations for a given resource (task node) -- Backed by activities
  /// </summary>
  ICollection Reservations {
    get;
  }

  /// <summary>
  /// This method returns the collection of reservations linked to a given resource
  /// at a given set of time.
  /// </summary>
  /// <param name="interval">the time interval to find reservations</param>
  /// <returns>the reservations on that resource at that time interval</returns>
  ICollection GetReservations(DateTimeInterval interval);
}

/// <summary>
/// This interface describes a collection of resources hierarchicaly breakdowned.
/// Indexation is made by resources.
/// </summary>
public interface IResourceCollection : 
                   System.Collections.Generic.ICollection<IResource>, System.Collections.Generic.IEnumerable<IResource> {
  /// <summary>
  /// The associated resource to which these resources belong.
  /// </summary>
  IResource Resource {
    get;
  }
  /// <summary>
  /// access to the model
  /// </summary>
  IGanttModel GanttModel {
    get;
  }

  /// <summary>
  /// access to the indexed resource
  /// </summary>
  IResource this[int index] {
    get;
  }

  /// <summary>
  /// This method allows to add an resources to this collection
  /// </summary>
  /// <param name="resources">the new resources</param>
  void AddRange(IResource[] resources);

  /// <summary>
  /// This method returns the position of the resources in the collection
  /// or -1 if it is not found here.
  /// </summary>
  /// <param name="resource">the resource to find</param>
  /// <returns>the index of the given resource if it is in this collection 
  /// or -1 if it is not</returns>
  int IndexOf(IResource resource);

  /// <summary>
  /// This method allows you to insert an resource into a given location
  /// in this collection.
  /// </summary>
  /// <param name="index">the resource location</param>
  /// <param name="resource">the resource to insert</param>
  void Insert(int index, IResource resource);

  /// <summary>
  /// This method allows to insert many resources into a given location
  /// in this colleciton
  /// </summary>
  /// <param name="index">the resources location</param>
  /// <param name="resources">the resources to insert</param>
  void InsertRange(int index, IResource[] resources);

  /// <summary>
  /// This method allows to remove a range of indices/resources in a collection.
  /// </summary>
  /// <param name="index">the starting index</param>
  /// <param name="count">the number of resources to remove</param>
  void RemoveRange(int index, int count);
}

}
