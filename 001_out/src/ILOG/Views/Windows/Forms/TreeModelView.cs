namespace ILOG.Views.Windows.Forms {
  using System;
  using System.Collections;
  using System.ComponentModel;
  using System.Diagnostics;
  using ILOG.Views;
  using ILOG.Views.Internal;
  using ILOG.Views.Internal.Collections;

  /// <summary>
  /// This class represents the predefined implementation of the
  /// <see cref="ITreeModel"/> interface.
  /// </summary>
  /// <remarks>
  /// This class encapsulates the real tree model to which is applied a filter, a sort
  /// and/or a group. In this implementation, the view creates new tree nodes objects
  /// to build an internal tree structure which maps to the internal model.
  /// <para>
  /// In addition, this class provides several query method to determine whether part of
  /// the external model has really been changed.
  /// </para>
  /// </remarks>
  public class TreeModelView :
    ITreeModel
  {
    //
    // events
    //
    private QueryNodeIndexEventHandler _queryNodeIndex;
    private TreeModelChangeEventHandler _treeModelChanged;

    private ITreeModel _model;
    private bool _needsMapping;
    private bool _forceMapping;
    private Tree _tree = new Tree();
    private Hashtable _preferredIndex = new Hashtable();
    private Hashtable _groupIDs = new Hashtable();
    private HashSet _groups = new HashSet();
    private QueryNodeIndexEventArgs _queryNodeIndexArgs = new QueryNodeIndexEventArgs();

    /// <summary>
    /// Constructs an empty tree model view with the specified model.
    /// </summary>
    /// <param name="model">The tree model that provides the data to display.</param>
    public TreeModelView(ITreeModel model)
      : this(model, null, null) {
    }

    /// <summary>
    /// Constructs an empty tree model view with the specified model and the specified filter.
    /// </summary>
    /// <param name="model">The tree model that provides the data to display.</param>
    /// <param name="filter">The filter that determines the displayed data.</param>
    public TreeModelView(ITreeModel model, IRowFilter filter)
      : this(model, null, filter) {
    }

    /// <summary>
    /// Constructs an empty tree model view with the specified model and the specified grouping.
    /// </summary>
    /// <param name="model">The tree model that provides the data to display.</param>
    /// <param name="group">The group strategy to apply.</param>
    public TreeModelView(ITreeModel model, IRowGroup group)
      : this(model, group, null) {
    }

    /// <summary>
    /// Constructs an empty tree model view with the specified model, the specified grouping and
    /// the specified filter.
    /// </summary>
    /// <param name="model">The tree model that provides the data to display.</param>
    /// <param name="group">The group strategy to apply.</param>
    /// <param name="filter">The filter that determines the displayed data.</param>
    public TreeModelView(ITreeModel model, IRowGroup group, IRowFilter filter) {
      if (group != null) {
        RowGroup = group;
      }
      if (filter != null) {
        RowFilter = filter;
      }
      TreeModel = model;
    }

    /// <summary>
    /// Adds or removes a listener for the <see cref="QueryNodeIndex"/> event.
    /// </summary>
    public event QueryNodeIndexEventHandler QueryNodeIndex {
      add {
        lock (this) {
          _queryNodeIndex += value;
        }
      }
      remove {
        lock (this) {
          _queryNodeIndex -= value;
        }
      }
    }


    /// <summary>
    /// Gets or sets the tree model.
    /// </summary>
    /// <remarks>
    /// Assigning a new tree model updates the internal tree and invalidate the view
    /// if needed.
    /// </remarks>
    public ITreeModel TreeModel {
      get {
        return _model;
      }
      set {
        if (_model == null || _model != value) {
          if (_model is IComponent) {
            ((IComponent)_model).Disposed -= new EventHandler(DetachTreeModel);
          }
          if (_model != null) {
            _model.TreeModelChanged -= new TreeModelChangeEventHandler(TreeModelHasChanged);
          }
          if (value == null) {
            value = new DefaultTreeModel();
          }
          _model = value;
          if (_model is IComponent) {
            ((IComponent)_model).Disposed += new EventHandler(DetachTreeModel);
          }
          _model.TreeModelChanged += new TreeModelChangeEventHandler(TreeModelHasChanged);
          InvalidateView();
        }
      }
    }

    private void DetachTreeModel(Object sender, EventArgs e) {
      TreeModel = null;
    }

    // -----------------------------------------------------------------

    /// <summary>
    /// Notifies listeners on this tree model that a change has occurred in the tree model.
    /// </summary>
    /// <remarks>
    /// Any valid tree model MUST call this method with an appropriated event argument
    /// whenever the view has changed from the view deduced from the model.
    /// </remarks>
    /// <param name="e">The associated event argument.</param>
    protected virtual void OnTreeModelChanged(TreeModelChangeEventArgs e) {
      if (_treeModelChanged != null) {
        _treeModelChanged(this, e);
      }
    }


    //
    // for filter
    //

    /// <summary>
    /// Gets or sets the row filter used to filter the row.
    /// </summary>
    public IRowFilter RowFilter {
      get {
        return _filter;
      }

      set {
        if (_filter == value) {
          return;
        }
        if (_filter != null) {
          _filter.RowFilterChanged -= new EventHandler(RowFilterChanged);
        }
        _filter = value;
        if (_filter != null) {
          _filter.RowFilterChanged += new EventHandler(RowFilterChanged);
        }
        InvalidateView(true);
      }
    }

    private IRowFilter _filter;


    //
    // other methods
    //

    /// <summary>
    /// Gets or sets the row group used to group the rows.
    /// </summary>
    public IRowGroup RowGroup {
      get {
        return _group;
      }

      set {
        if (_group == value) {
          return;
        }
        if (_group != null) {
          _group.RowGroupChanged -= new EventHandler(RowGroupChanged);
        }
        _group = value;
        if (_group != null) {
          _group.RowGroupChanged += new EventHandler(RowGroupChanged);
        }
        InvalidateView(true);
      }
    }

    private IRowGroup _group;

    /// <summary>
    /// Returns the Boolean determining if the view needs a mapping.
    /// </summary>
    /// <seealso cref="ResetView"/>
    public bool NeedsMapping {
      get {
        return _forceMapping | _needsMapping;
      }
    }

    private void RowFilterChanged(object sender, EventArgs e) {
      _forceMapping = true;
      OnTreeModelChanged(new TreeModelChangeEventArgs());
    }

    private void RowGroupChanged(object sender, EventArgs e) {
      _forceMapping = true;
      OnTreeModelChanged(new TreeModelChangeEventArgs());
    }

    /// <summary>
    /// Resets the view as if there was no view, the tree model is exactly mapped to the view.
    /// </summary>
    /// <seealso cref="NeedsMapping"/>
    public void ResetView() {
      if (NeedsMapping) {
        if (_filter != null) {
          _filter.RowFilterChanged -= new EventHandler(RowFilterChanged);
          _filter = null;
        }
        if (_group != null) {
          _group.RowGroupChanged -= new EventHandler(RowGroupChanged);
          _group = null;
        }
        _forceMapping = false;
        _needsMapping = false;
        ClearNodes();
        _groupIDs.Clear();
        _groups.Clear();
      }
      OnTreeModelChanged(new TreeModelChangeEventArgs());
    }

    /// <summary>
    /// Forces the view to reflect the internal model's changes.
    /// </summary>
    public void InvalidateView() {
      InvalidateView(NeedsMapping);
    }

    /// <summary>
    /// Forces the view to reflect the internal model's changes.
    /// </summary>
    public void InvalidateView(bool forceMapping) {
      if (forceMapping) {
        _forceMapping = true;
        _groupIDs.Clear();
        _groups.Clear();
      }
      OnTreeModelChanged(new TreeModelChangeEventArgs());
    }

    /// <summary>
    /// Moves the specified node to be at the specified index.
    /// </summary>
    /// <param name="node">The node to move.</param>
    /// <param name="newIndex">The new index.</param>
    public void MoveNode(Object node, int newIndex) {
      if (!NeedsMapping) {
        RefreshView();
      }
      Node n = _tree.GetNode(node);
      if (n != null) {
        System.Collections.Generic.List<Node> l = n.Parent.Subnodes;
        if (l == null) {
          throw new ArgumentException("No child to move under the specified node !");
        }
        int oldIndex = l.IndexOf(n);
        if (oldIndex == newIndex) {
          return;
        }
        l.RemoveAt(oldIndex);
        l.Insert(newIndex, n);
        OnTreeModelChanged(new TreeModelChangeEventArgs(node,
                                                        n.Parent.Value, oldIndex,
                                                        n.Parent.Value, newIndex));
      } else {
        _preferredIndex[node] = newIndex;
      }
    }

    /// <summary>
    /// Sort the subnodes of the specified node using the specified mapping name
    /// and ordering.
    /// </summary>
    /// <param name="node">The node to reorder.</param>
    /// <param name="mappingName">The mapping name.</param>
    /// <param name="ascending">Whether it is ascending order.</param>
    /// <param name="depth">Whether the node children should be reordered as well.</param>
    /// <seealso cref="SortRows(Object, IComparer, int)"/> 
    public void SortRows(Object node, String mappingName, bool ascending, int depth) {
      if (GetChildCount(node) == 0) {
        return;
      }
      IComparer comparer = new MappingNameComparer(mappingName, ascending);
      SortRows(node, comparer, depth);
    }

    /// <summary>
    /// Sort the subnodes of the specified node using the specified <see cref="IComparer"/>
    /// </summary>
    /// <param name="node">The node to reorder.</param>
    /// <param name="comparer">The comparer used to reorder.</param>
    /// <param name="depth">Whether the node children should be reordered as well.</param>
    /// <seealso cref="SortRows(Object, String, bool, int)"/> 
    public void SortRows(Object node, IComparer comparer, int depth) {
      SortRows(node, new NodeComparer(comparer), depth, true);
    }

    private void SortRows(Object node, System.Collections.Generic.IComparer<Node> comparer,
                          int depth, bool notify) {
      int n = GetChildCount(node);
      if (n == 0) {
        return;
      }
      if (notify && !NeedsMapping) {
        RefreshView();
      }
      System.Collections.Generic.List<Node> l = _tree.GetChildNodes(node);
      if (l != null) {
        l.Sort(comparer);
        if (depth != 0) {
          foreach (Node child in l) {
            SortRows(child.Value, comparer,
                     depth < 0 ? depth : depth - 1, false);
          }
        }
      }
      if (notify) {
        OnTreeModelChanged(new TreeModelChangeEventArgs(node));
      }
    }

    private int AddNode(Object parent, Object child) {
      if (parent != null && !_tree.Contains(parent)) {
        AddNode(GetGroup(parent), parent);
      }
      return InternalAddNode(parent, child);
    }

    private int InternalAddNode(Object parent, Object child) {
      Node pNode = _tree.GetNode(parent);
      ICollection l = pNode.Subnodes;
      Object o = _preferredIndex[child];
      int index = o != null ? (int)o : -1;
      if (index < 0) {
        index = l != null ? l.Count : 0;
      }
      if (o != null) {
        _preferredIndex.Remove(child);
      }
      _queryNodeIndexArgs.Initialize(parent, child, index);
      OnQueryNodeIndex(_queryNodeIndexArgs);
      index = _queryNodeIndexArgs.Index;
      if (index < 0) {
        index = l != null ? l.Count : 0;
      }
      _queryNodeIndexArgs.Clean();
      _tree.AddNode(pNode, index, new Node(child));
      return index;
    }

    /// <summary>
    /// Notifies listeners on this view that it needs to query the index of the given node.
    /// </summary>
    /// <remarks>
    /// Any valid, editable view should call this method to know the desired index
    /// of the specified added node. This can happen for example if the application
    /// moved the node beforehand.
    /// </remarks>
    /// <param name="e">The associated event argument.</param>
    protected virtual void OnQueryNodeIndex(QueryNodeIndexEventArgs e) {
      if (_queryNodeIndex != null) {
        _queryNodeIndex(this, e);
      }
    }

    private void ClearNodes() {
      _tree.Clear();
    }

    private void ClearNode(Object o) {
      if (o == null) {
        _tree.Clear();
        return;
      }
      Node n = _tree.GetNode(o);
      _tree.RemoveNode(n);
    }

    private void PopulateNode(Object node) {
      if (node != null && FilterRow(node)) {
        AddNode(GetGroup(node), node);
      }
      int n = _model.GetChildCount(node);
      for (int i = 0; i < n; i++) {
        PopulateNode(_model.GetChild(node, i));
      }
    }

    private IndicesComparer StoreIndices(Object node) {
      Hashtable indices = new Hashtable();
      StoreIndices(node, indices);
      return new IndicesComparer(indices);
    }

    private void StoreIndices(Object node, Hashtable indices) {
      int n = GetChildCount(node);
      for (int i = 0; i < n; i++) {
        Object child = GetChild(node, i);
        indices.Add(child, i);
        StoreIndices(child, indices);
      }
    }

    private void RefreshNode(Object node) {
      IndicesComparer comparer = StoreIndices(node);
      ClearNode(node);
      PopulateNode(node);
      SortRows(node, new NodeComparer(comparer), -1, false);
      comparer.Clean();
    }

    private void RefreshView() {
      // The rows keep the order they had before the view maps them (the
      // model's on the first mapping): the indices are read before mapping.
      IndicesComparer comparer = StoreIndices(null);
      _needsMapping = true;
      ClearNode(null);
      PopulateNode(null);
      SortRows(null, new NodeComparer(comparer), -1, false);
      comparer.Clean();
    }

    private void ValidateView() {
      if (_forceMapping) {
        _forceMapping = false;
        RefreshView();
      }
    }

    private Node GetFirstVisibleParent(Object o) {
      Object parent = GetGroup(o);
      while (parent != null) {
        Node n = _tree.GetNode(parent);
        if (n != null) {
          return n;
        }
        parent = GetGroup(parent);
      }
      return _tree.Root;
    }

    private Node GetFirstFilteredParent(Object o) {
      Node n = _tree.GetParentNode(o);
      while (n != _tree.Root && n.Subnodes != null && n.Subnodes.Count == 1 &&
        (!_model.Contains(n.Value) || !FilterRow(n.Value))) {
        n = n.Parent;
      }
      return n;
    }

    private void NodesReset(TreeModelChangeEventArgs e) {
      if (e.Node == null /* root node */ || _group != null) {
        InvalidateView();
        return;
      }
      Debug.Assert(e.Nodes == null);

      bool wasShown = _tree.Contains(e.Node);
      Node previousParent = wasShown ? null : GetFirstVisibleParent(e.Node);
      RefreshNode(e.Node);
      bool isShown = _tree.Contains(e.Node);
      if (wasShown) {
        if (isShown) {
          OnTreeModelChanged(e);
        } else {
          previousParent = GetFirstVisibleParent(e.Node);
          OnTreeModelChanged(new TreeModelChangeEventArgs(previousParent.Value));
        }
      } else {
        if (isShown) {
          OnTreeModelChanged(new TreeModelChangeEventArgs(previousParent.Value));
        }
      }
    }

    private void NodesChanged(TreeModelChangeEventArgs e) {
      if (e.Nodes == null /* was root node */) {
        InvalidateView();
        return;
      }
      Debug.Assert(e.Node == null);
      ArrayList l = new ArrayList();
      foreach (Object o in e.Nodes) {
        bool displayed = _tree.Contains(o);
        bool displayNode = FilterRow(o);
        if (displayed != displayNode) {
          if (displayNode) {
            // Need to add the new node to the view
            Node parentNode = GetFirstVisibleParent(o);
            int index = AddNode(GetGroup(o), o);
            Node node = _tree.GetNode(o);
            Node parent = node.Parent;
            Node realNode;
            if (parentNode != parent) {
              realNode = _tree.GetNodeInParentHierarchy(parentNode, parent);
              index = parentNode.Subnodes.IndexOf(realNode);
            } else {
              realNode = node;
            }
            OnTreeModelChanged(new TreeModelChangeEventArgs(TreeModelAction.Add,
                                                            parentNode.Value, index,
                                                            new Object[] { realNode.Value }));
          } else {
            // Need to remove the node from the view
            Node realNode = _tree.GetNode(o);
            System.Collections.Generic.List<Node> subnodes = realNode.Subnodes;
            if (subnodes == null || subnodes.Count == 0) {
              // Changed(Delete) events are not sent if there are children;
              // this behavior is used for visual representation of the tree model,
              // where it is needed that groups are represented even if they were
              // filtered !
              Node parentNode = GetFirstFilteredParent(o);
              Node parent = _tree.GetNodeInParentHierarchy(parentNode, realNode);
              int index = parentNode.Subnodes.IndexOf(parent);
              _tree.RemoveNode(parent);
              OnTreeModelChanged(new TreeModelChangeEventArgs(TreeModelAction.Delete,
                                                              parentNode.Value, index,
                                                              new Object[] { parent.Value }));
            }
          }
        } else {
          // The node is shown or filtered
          if (displayed) {
            // Must check whether the node is displayed at the right place,
            // i.e. in its associated group
            if (_group != null) {
              Node htRealNode = _tree.GetNode(o);
              Node htParentNode = htRealNode.Parent;
              Object newParent = GetGroup(o);
              Node htNewParentNode = _tree.GetNode(newParent);
              if (htParentNode != htNewParentNode) {
                // The node is not in the good group, remove it first
                Node filteredParent = GetFirstFilteredParent(o);
                Node oldParent = _tree.GetNodeInParentHierarchy(filteredParent, htRealNode);
                int index = filteredParent.Subnodes.IndexOf(oldParent);
                _tree.RemoveNode(oldParent);
                OnTreeModelChanged(new TreeModelChangeEventArgs(TreeModelAction.Delete,
                                                                filteredParent.Value, index,
                                                                new Object[] { oldParent.Value }));
                // Then re-add it to its good group
                Node visibleParent = GetFirstVisibleParent(o);
                index = AddNode(newParent, o);
                htRealNode = _tree.GetNode(o);
                htNewParentNode = htRealNode.Parent;
                Node realNode;
                if (visibleParent != htNewParentNode) {
                  realNode = _tree.GetNodeInParentHierarchy(visibleParent, htNewParentNode);
                  index = visibleParent.Subnodes.IndexOf(realNode);
                } else {
                  realNode = htRealNode;
                }
                OnTreeModelChanged(new TreeModelChangeEventArgs(TreeModelAction.Add,
                                                                visibleParent.Value, index,
                                                                new Object[] { realNode.Value }));
              } else {
                // The node is well displayed
                l.Add(o);
              }
            } else {
              l.Add(o);
            }
          }
        }
      }
      if (l.Count != 0) {
        OnTreeModelChanged(new TreeModelChangeEventArgs(l.ToArray(), e.Property));
      }
    }

    private void NodesAdded(TreeModelChangeEventArgs e) {
      if (e.Children.Length == 0) {
        return;
      }
      if (_group != null) {
        foreach (Object o in e.Children) {
          if (_model.GetChildCount(o) != 0) {
            InvalidateView();
            return;
          }
        }
        foreach (Object o in e.Children) {
          Node parentNode = GetFirstVisibleParent(o);
          PopulateNode(o);
          Node n = _tree.GetNode(o);
          if (n != null) {
            Node realNode = parentNode != n.Parent ? 
              _tree.GetNodeInParentHierarchy(parentNode, n.Parent) : n;
            int index = realNode.Parent.Subnodes.IndexOf(realNode);
            OnTreeModelChanged(new TreeModelChangeEventArgs(TreeModelAction.Add,
                                                            parentNode.Value, index,
                                                            new Object[] { realNode.Value }));
          }
        }
      } else {
        Node parent = _tree.GetNode(e.Node);
        if (parent == null) {
          Node previousParentNode = GetFirstVisibleParent(e.Children[0]);
          foreach (Object child in e.Children) {
            PopulateNode(child);
          }
          parent = _tree.GetNode(e.Node);
          if (parent == null) {
            return;
          }
          Node realNode = _tree.GetNodeInParentHierarchy(previousParentNode, parent);
          int index = previousParentNode.Subnodes.IndexOf(realNode);
          OnTreeModelChanged(new TreeModelChangeEventArgs(TreeModelAction.Add,
                                                          previousParentNode.Value,
                                                          index,
                                                          new Object[] { realNode.Value }));
        } else {
          if (e.Children.Length <= 5) {
            foreach (Object child in e.Children) {
              PopulateNode(child);
              Node node = _tree.GetNode(child);
              if (node != null) {
                int index = parent.Subnodes.IndexOf(node);
                OnTreeModelChanged(new TreeModelChangeEventArgs(TreeModelAction.Add,
                                                                e.Node, index,
                                                                new Object[] { child }));
              }
            }
          } else {
            foreach (Object child in e.Children) {
              PopulateNode(child);
            }
            OnTreeModelChanged(new TreeModelChangeEventArgs(e.Node));
          }
        }
      }
    }

    private void NodesDeleted(TreeModelChangeEventArgs e) {
      if (e.Children.Length == 0) {
        return;
      }
      if (_group != null) {
        InvalidateView();
        return;
      }
      // If the node is not there, do nothing,
      // there is nothing to know about this modification !

      Node n = _tree.GetNode(e.Node);
      if (n == null || n.Subnodes == null) {
        return;
      }
      ArrayList l = new ArrayList(e.Children.Length);
      for (int i = 0; i < e.Children.Length; i++) {
        Node child = _tree.GetNode(e.Children[i]);
        if (child != null && child.Parent == n) {
          l.Add(child);
        }
      }
      if (l.Count == 0) {
        return;
      }
      if (n.Subnodes.Count == l.Count) {
        if (e.Node == null || FilterRow(e.Node)) {
          Object[] removed = n.SubnodeValues;
          foreach (Node child in l) {
            _tree.RemoveNode(child);
          }
          OnTreeModelChanged(new TreeModelChangeEventArgs(TreeModelAction.Delete,
                                                          e.Node, 0, removed));
        } else {
          Node parentNode = GetFirstFilteredParent(e.Node);
          Node node = _tree.GetNodeInParentHierarchy(parentNode, n);
          int index = parentNode.Subnodes.IndexOf(node);
          _tree.RemoveNode(node);
          OnTreeModelChanged(new TreeModelChangeEventArgs(TreeModelAction.Delete,
                                                          parentNode.Value,
                                                          index, new Object[] { node.Value }));
        }
      } else {
        if (l.Count <= 5) {
          foreach (Node child in l) {
            int index = n.Subnodes.IndexOf(child);
            _tree.RemoveNode(child);
            OnTreeModelChanged(new TreeModelChangeEventArgs(TreeModelAction.Delete,
                                                            e.Node, index,
                                                            new Object[] { child.Value }));
          }
        } else {
          foreach (Node child in l) {
            _tree.RemoveNode(child);
          }
          OnTreeModelChanged(new TreeModelChangeEventArgs(e.Node));
        }
      }
    }

    private void NodesMoved(TreeModelChangeEventArgs e) {
      if (e.OldParent != e.NewParent) {
        if (_group != null) {
          InvalidateView();
          return;
        }
        Node n = _tree.GetNode(e.Node);
        bool nodeVisible = (n != null);
        if (nodeVisible) {
          Node oldParentNode = _tree.GetNode(e.OldParent);
          int oldIndex = oldParentNode.Subnodes.IndexOf(n);
          _tree.RemoveNode(n);
          bool reportDelete = false;
          if (e.OldParent != null && GetChildCount(e.OldParent) == 0 &&
              !FilterRow(e.OldParent)) {
            Node parentNode = GetFirstFilteredParent(e.OldParent);
            Node parent = _tree.GetNodeInParentHierarchy(parentNode, oldParentNode);
            int index = parentNode.Subnodes.IndexOf(parent);
            _tree.RemoveNode(parent);
            OnTreeModelChanged(new TreeModelChangeEventArgs(TreeModelAction.Delete,
                                                            parentNode.Value, index,
                                                            new Object[] { parent.Value }));
            reportDelete = true;
          }
          Node visibleParent = GetFirstVisibleParent(e.Node);
          PopulateNode(e.Node);
          n = _tree.GetNode(e.Node);
          nodeVisible = (n != null);
          if (nodeVisible) {
            Node parent = _tree.GetNode(e.NewParent);
            if (reportDelete) {
              // We have a remove/add instead of a move
              Node realNode = _tree.GetNodeInParentHierarchy(visibleParent, n);
              int index = visibleParent.Subnodes.IndexOf(realNode);
              OnTreeModelChanged(new TreeModelChangeEventArgs(TreeModelAction.Add,
                                                              visibleParent.Value,
                                                              index,
                                                              new Object[] { realNode.Value }));
            } else if (visibleParent != parent) {
              OnTreeModelChanged(new TreeModelChangeEventArgs()); // Invalidate all nodes
            } else {
              int index = parent.Subnodes.IndexOf(n);
              OnTreeModelChanged(new TreeModelChangeEventArgs(e.Node, e.OldParent, oldIndex,
                                                              e.NewParent, index));
            }
          } else {
            if (!reportDelete) {
              OnTreeModelChanged(new TreeModelChangeEventArgs(TreeModelAction.Delete,
                                                              e.OldParent, oldIndex,
                                                              new Object[] { e.Node }));
            }
          }
        } else {
          Node parentNode = GetFirstVisibleParent(e.Node);
          PopulateNode(e.Node);
          n = _tree.GetNode(e.Node);
          bool nodeWillBeVisible = (n != null);
          if (nodeWillBeVisible) {
            Node parent = _tree.GetNode(e.NewParent);
            Node realNode = (parentNode != parent) ?
              _tree.GetNodeInParentHierarchy(parentNode, n) : n;
            int index = parentNode.Subnodes.IndexOf(realNode);
            OnTreeModelChanged(new TreeModelChangeEventArgs(TreeModelAction.Add,
                                                            parentNode.Value, index,
                                                            new Object[] { realNode.Value }));
          }
        }
      }
    }

    private void TreeModelHasChanged(object sender, TreeModelChangeEventArgs e) {
      if (!NeedsMapping) {
        OnTreeModelChanged(e);
        return;
      }
      ValidateView();
      switch (e.Action) {
      default:
        return;
      case TreeModelAction.Reset:
        NodesReset(e);
        break;
      case TreeModelAction.PropertyChange:
        NodesChanged(e);
        break;
      case TreeModelAction.Add:
        NodesAdded(e);
        break;
      case TreeModelAction.Delete:
        NodesDeleted(e);
        break;
      case TreeModelAction.Move:
        NodesMoved(e);
        break;
      }
    }

    /// <summary>
    /// Determines whether the specified row is displayed by the view.
    /// </summary>
    /// <param name="row">The row to test.</param>
    /// <returns><c>true</c> if the row passes the filter, <c>false</c> otherwise.</returns>
    protected virtual bool FilterRow(object row) {
      return _filter == null || row == null || _filter.FilterRow(this, row);
    }

    protected virtual Object GetGroup(Object row) {
      if (_group == null) {
        return _model.GetParent(row);
      }
      Object group = _group.GetGroup(this, row);
      if (group != null) {
        if (!_groups.Contains(group)) {
          String id = PropertyDescriptorUtil.GetGroupID(group);
          if (id != null) {
            _groupIDs[id] = group;
          }
          _groups.Add(group);
        }
      }
      return group;
    }

    /// <summary>
    /// Finds a group object based on its computed ID.
    /// </summary>
    /// <param name="id">The ID of the group.</param>
    /// <returns>The group object.</returns>
    public Object FindGroup(String id) {
      return _groupIDs[id];
    }

    /// <summary>
    /// Adds or removes a listener for the <see cref="TreeModelChanged"/> event.
    /// </summary>
    public event TreeModelChangeEventHandler TreeModelChanged {
      add {
        lock (this) {
          _treeModelChanged += value;
        }
      }
      remove {
        lock (this) {
          _treeModelChanged -= value;
        }
      }
    }

    /// <summary>
    /// Provides the nth child of the specified node.
    /// </summary>
    /// <param name="node">The node to get the child from.</param>
    /// <param name="index">The index of the child asked.</param>
    /// <returns>The specified child.</returns>
    public Object GetChild(Object node, int index) {
      if (!NeedsMapping) {
        return _model.GetChild(node, index);
      }
      ValidateView();
      System.Collections.Generic.List<Node> l = _tree.GetChildNodes(node);
      if (l == null || (index >= l.Count)) {
        throw new IndexOutOfRangeException("No child at this index !");
      }
      return l[index].Value;
    }

    /// <summary>
    /// Provides the child count of the specified node.
    /// </summary>
    /// <param name="node">The node to get the child count from.</param>
    /// <returns>The specified child count.</returns>
    public int GetChildCount(Object node) {
      if (!NeedsMapping) {
        return _model.GetChildCount(node);
      }
      ValidateView();
      System.Collections.Generic.List<Node> l = _tree.GetChildNodes(node);
      return l != null ? l.Count : 0;
    }

    /// <summary>
    /// Tells whether the specified node is a leaf.
    /// </summary>
    /// <param name="node">The node to test.</param>
    /// <returns><c>true</c> if the node is a leaf, <c>false</c> otherwise.</returns>
    public bool IsLeaf(Object node) {
      if (!NeedsMapping) {
        return _model.IsLeaf(node);
      }
      ValidateView();
      System.Collections.Generic.List<Node> l = _tree.GetChildNodes(node);
      return l == null || l.Count == 0;
    }

    /// <summary>
    /// Retrieves the index of the specified child in the specified parent node.
    /// </summary>
    /// <param name="parent">The parent node.</param>
    /// <param name="child">The child node.</param>
    /// <returns>The index of the child or <c>-1</c> if the node cannot be found.</returns>
    public int GetIndexOfChild(Object parent, Object child) {
      if (!NeedsMapping) {
        return _model.GetIndexOfChild(parent, child);
      }
      ValidateView();
      System.Collections.Generic.List<Node> l = _tree.GetChildNodes(parent);
      if (l == null) {
        return -1;
      }
      Node n = _tree.GetNode(child);
      return l.IndexOf(n);
    }

    /// <summary>
    /// Retrieves the parent of the specified node.
    /// </summary>
    /// <param name="node">The node to get the parent from.</param>
    /// <returns>The the parent of the specified node.</returns>
    public Object GetParent(Object node) {
      if (!NeedsMapping) {
        return _model.GetParent(node);
      }
      ValidateView();
      Node n = _tree.GetNode(node);
      if (n == null) {
        return null;
      }
      if (n.Parent == null) {
        return null;
      }
      return n.Parent.Value;
    }

    /// <summary>
    /// Checks whether the specified node is a child under this tree model.
    /// </summary>
    /// <param name="node">the node to be tested.</param>
    /// <returns><c>true</c> if the specified node is a child under this model,
    /// <c>false</c> otherwise.</returns>
    public bool Contains(Object node) {
      if (!NeedsMapping) {
        return _model.Contains(node);
      }
      ValidateView();
      return _tree.Contains(node);
    }

    // -----------------------------------------------------------------
    // Inner classes
    // -----------------------------------------------------------------

    private class Node {
      public Node(Object value) {
        _value = value;
      }

      public Object Value {
        get {
          return _value;
        }
      }

      public System.Collections.Generic.List<Node> Subnodes {
        get {
          return _subnodes;
        }
      }

      public Object[] SubnodeValues {
        get {
          if (_subnodes == null) {
            return null;
          }
          Object[] ret = new Object[_subnodes.Count];
          for (int i = 0; i < _subnodes.Count; i++) {
            ret[i] = _subnodes[i].Value;
          }
          return ret;
        }
      }

      public Node Parent {
        get {
          return _parent;
        }
      }

      public void AddChild(int index, Node node) {
        if (_subnodes == null) {
          _subnodes = new System.Collections.Generic.List<Node>();
        }
        if (index >= _subnodes.Count) {
          _subnodes.Add(node);
        } else {
          _subnodes.Insert(index, node);
        }
        node._parent = this;
      }

      public void RemoveChildAt(int index) {
        if (_subnodes != null) {
          _subnodes.RemoveAt(index);
          if (_subnodes.Count == 0) {
            _subnodes = null;
          }
        }
      }

      public void RemoveChild(Node node) {
        if (_subnodes != null) {
          _subnodes.Remove(node);
          if (_subnodes.Count == 0) {
            _subnodes = null;
          }
        }
      }

      private System.Collections.Generic.List<Node> _subnodes;
      private Node _parent;
      private Object _value;
    }

    private class Tree {
      public Tree() {
      }

      public Node Root {
        get {
          return _root;
        }
      }

      public bool Contains(Object o) {
        return _hash.ContainsKey(o);
      }

      public Node GetNode(Object o) {
        if (o == null) {
          return _root;
        }
        return _hash[o] as Node;
      }

      public Node GetParentNode(Object o) {
        Node n = GetNode(o);
        if (n == null) {
          return null;
        }
        return n.Parent;
      }

      public System.Collections.Generic.List<Node> GetChildNodes(Object o) {
        Node n = GetNode(o);
        if (n == null) {
          return null;
        }
        return n.Subnodes;
      }

      public void AddNode(Node parent, int index, Node child) {
        if (parent == null) {
          parent = _root;
        }
        parent.AddChild(index, child);
        _hash[child.Value] = child;
      }

      public void Clear() {
        _root = new Node(null);
        _hash.Clear();
      }

      private void ClearNode(Node node) {
        _hash.Remove(node.Value);
        System.Collections.Generic.List<Node> l = node.Subnodes;
        if (l != null) {
          foreach (Node n in l) {
            ClearNode(n);
          }
        }
      }

      public void RemoveNode(Node node) {
        if (node == null) {
          throw new ArgumentNullException("node");
        }
        ClearNode(node);
        node.Parent.RemoveChild(node);
      }

      public Node GetNodeInParentHierarchy(Node parent, Node node) {
        while (node != null && node.Parent != parent) {
          node = node.Parent;
        }
        return node;
      }

      public int GetIndexInParentHierarchy(Node parent, Node node) {
        Node n = GetNodeInParentHierarchy(parent, node);
        if (n == null) {
          return -1;
        }
        System.Collections.Generic.List<Node> l = parent.Subnodes;
        return l != null? l.IndexOf(n) : -1;
      }

      private Node _root = new Node(null);
      private Hashtable _hash = new Hashtable();
    }

    private class NodeComparer :
      System.Collections.Generic.IComparer<Node> {
      public NodeComparer(IComparer comparer) {
        _comparer = comparer;
      }
      public int Compare(Node x, Node y) {
        int res = _comparer.Compare(x.Value, y.Value);
        if (res == 0) {
          res = x.Value.GetHashCode().CompareTo(y.Value.GetHashCode());
        }
        return res;
      }
      private IComparer _comparer;
    }

    private class MappingNameComparer : IComparer {
      public MappingNameComparer(string mappingName, bool ascending) {
        _mappingName = mappingName;
        _ascending = ascending;
      }

      public int Compare(Object x, Object y) {
        if (x.GetType() != y.GetType()) {
          throw new InvalidCastException("Cannot compare objects of different types !");
        }
        if (_type != null && _type != x.GetType()) {
          _type = null;
        }
        if (_type == null) {
          _pd = TypeDescriptor.GetProperties(x)[_mappingName];
          _type = x.GetType();
        }
        Object xObj = _pd != null ? _pd.GetValue(x) : x;
        Object yObj = _pd != null ? _pd.GetValue(y) : y;
        int ret;
        if (xObj == null) {
          ret = yObj == null ? 0 : -1;
        } else if (yObj == null) {
          ret = 1;
        } else if (xObj is IComparable && xObj.GetType() == yObj.GetType()) {
          ret = ((IComparable)xObj).CompareTo(yObj);
        } else {
          String xStr = xObj.ToString();
          String yStr = yObj.ToString();
          ret = xStr.CompareTo(yStr);
        }
        return _ascending ? ret : -ret;
      }

      private String _mappingName;
      private PropertyDescriptor _pd;
      private bool _ascending;
      private Type _type;
    }

    private class IndicesComparer : IComparer {
      public IndicesComparer(Hashtable indices) {
        _indices = indices;
      }

      public int Compare(Object x, Object y) {
        Object xx = _indices[x];
        int xIndex = (xx != null) ? (int)xx : int.MaxValue;
        Object yy = _indices[y];
        int yIndex = (yy != null) ? (int)yy : int.MaxValue;
        return xIndex.CompareTo(yIndex);
      }

      public void Clean() {
        _indices.Clear();
      }

      private Hashtable _indices;
    }
  } // TreeModelView
}
