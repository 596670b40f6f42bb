using System;

namespace ILOG.Views.Windows.Forms
{
	using System.Runtime.CompilerServices;
	using System.Collections;
	using System.ComponentModel;


	#region --------------------  DefaultTreeModel  --------------------

	/// <summary>
	/// Defines a hierarchy of objects to be displayed in a TreeTable.
	/// </summary>
	/// <remarks>
	/// <para>Such a model is a base for the tree in use in a 
	/// TreeTable component.</para> 
	/// <para>Additional features, such as the ability to report changes to the structure of a tree (nodes 
	/// added or removed) are supported by the model.</para> 
	/// <para>When creating a DefaultTreeModel instance with a collection of nodes, you can specify
	/// a child property name which can be used to retrieve children from nodes in the collection.
	/// </para>
	/// </remarks>
	/// <example>
	/// <code source="..\..\..\src\cs\snippets\gantt\net\TreeModelSample.cs" region="DefaultTreeModel" lang="CS" />
	/// </example>
	/// <seealso cref="TreeTable"/>
	[Description("Defines a hierarchy of objects to be displayed in a TreeTable"),
	ToolboxItem(false)]
	public class DefaultTreeModel : MarshalByValueComponent, ITreeModel
	{
#pragma warning disable 864
		/// <summary>
		/// Event identifier for the TreeModelChanged event.
		/// </summary>
		private TreeModelChangeEventHandler treeModelChanged;

		/// <summary>
		/// Occurs if the content of the model has been modified.
		/// </summary>
		public event TreeModelChangeEventHandler TreeModelChanged
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add 
			{
				treeModelChanged = (TreeModelChangeEventHandler)Delegate.Combine (treeModelChanged, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				treeModelChanged = (TreeModelChangeEventHandler)Delegate.Remove (treeModelChanged, value);
			}
		}
#pragma warning restore 864

		#region Attributes

		private Object _root       = new Object();
		private Hashtable _children = new Hashtable();
		private Hashtable _parents = new Hashtable();
		private string _childProperty = "";

		#endregion

		#region Constructors

		/// <summary>
		/// Creates an empty TreeModel.
		/// </summary>
		public DefaultTreeModel()
		{
		}

		/// <summary>
		/// Creates a TreeModel instance with a collection of nodes.
		/// </summary>
		/// <param name="collection">A collection of nodes to insert as children of the root.</param>
		public DefaultTreeModel(ICollection collection) : this (collection, null)
		{
		}

		/// <summary>
		/// Creates a TreeModel instance with a collection of nodes and a child property.
		/// </summary>
		/// <param name="collection">A collection of nodes to insert as children of the root.</param> 
		/// <param name="childProperty">The accessor to the collection of child for a given node in this tree.</param>
		public DefaultTreeModel(ICollection collection, string childProperty)
		{
			_childProperty = childProperty;
			InsertRange (null, collection, 0);
		}

		#endregion

		#region Events support

		/// <summary>
		/// Raises an event of type TreeModelChanged.
		/// </summary>
		protected virtual void OnModelChanged (TreeModelChangeEventArgs e)
		{
			if (treeModelChanged != null)
			{
				treeModelChanged (this, e);
			}
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the property used to retrieve the collection of child for a node.
		/// </summary>
		[Description("The property used to retrieve the children of a node."), 
		DefaultValue("")]
		public string ChildProperty 
		{
			set
			{
				if (_childProperty != value)
				{
					string earlierChildProperty = _childProperty;
					_childProperty = value;
					ArrayList children = _children[_root] as ArrayList;
					if (children != null)
					{
						Hashtable backedUpParents = (Hashtable)_parents.Clone ();
						Hashtable backedUpChildren = (Hashtable)_children.Clone ();
						_parents.Clear ();
						_children.Clear ();
						try 
						{
							InsertRangeInternal (null, children, 0);
						}
						catch (Exception)
						{
							_childProperty = earlierChildProperty;
							_parents = backedUpParents;
							_children = backedUpChildren;
							throw;
						}
					}
					OnModelChanged (new TreeModelChangeEventArgs());
				}
			}
			get 
			{
				return _childProperty;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Adds a child at the end of the children list of a parent node.
		/// </summary>
		/// <param name="parent">The node where the new child is to be added.</param>
		/// <param name="child">The object to be added.</param>
		public void Add(Object parent, Object child)
		{
			Insert (parent, child, -1);
		}

		/// <summary>
		/// Adds a child in a parent node's children list.
		/// </summary>
		/// <param name="parent">The node where the new child is to be added.</param>
		/// <param name="child">The object to be added.</param>
		/// <param name="index">the index at which we want to insert the new child. A negative value means insertion at the end of the list.</param>
		public void Insert(Object parent, Object child, int index)
		{
			this.InsertRange (parent, new Object[] {child}, index);
		}

		/// <summary>
		/// Adds a collection of nodes at the end of the children list of a parent node.
		/// </summary>
		/// <param name="parent">The node where the new children are to be added.</param>
		/// <param name="children">The collection of node to be added.</param>
		public void AddRange(Object parent, ICollection children)
		{
			InsertRange (parent, children, -1);
		}

		/// <summary>
		/// Adds a collection of nodes in a parent node's children list.
		/// </summary>
		/// <param name="parent">The node where the new children are to be added.</param>
		/// <param name="children">The collection of node to be added.</param>
		/// <param name="index">the index at which we want to insert the new child. A negative value means insertion at the end of the list.</param>
		public void InsertRange(Object parent, ICollection children, int index)
		{
			InsertRangeInternal (parent, children, index);
			Object[] childArray = new Object [children.Count];
			children.CopyTo (childArray, 0);
			OnModelChanged (new TreeModelChangeEventArgs (TreeModelAction.Add, parent, index, childArray));
		}

		/// <summary>
		/// Removes the specified child from its parent's children list.
		/// </summary>
		/// <param name="parent"></param>
		/// <param name="child"></param>
		public void Remove (Object parent, Object child)
		{
			int index = GetIndexOfChild (parent, child);
			if (index != -1)
			{
				RemoveRange (parent, index, 1);
			}
		}

		/// <summary>
		/// Removes the child node at the specified index.
		/// </summary>
		/// <param name="parent">The node wich children list are to modify.</param>
		/// <param name="index">The index of the child node we want to remove.</param>
		public void RemoveAt (Object parent, int index)
		{
			RemoveRange (parent, index, 1);
		}

		/// <summary>
		/// Removes the children starting at index in parent's collection of children for count objects.
		/// </summary>
		/// <param name="parent">The node wich children list are to modify.</param>
		/// <param name="index">The index of the first child node we want to remove.</param>
		/// <param name="count">The number of children to be removed</param>
		public void RemoveRange(Object parent, int index, int count)
		{
			if (count <= 0)
			{
				return;
			}
			Object root = (parent == null ? _root : parent);
			Object[] removedNodes = new Object [count];
			int i;
			for (i = 0; i < count; i++)
			{
				Object node = GetChild (parent, index + i);
				this.RemoveInternal (node);
				removedNodes[i] = node;
			}
			ArrayList children = _children [root] as ArrayList;
			children.RemoveRange (index, count);
			if (children.Count == 0)
				_children [root] = null;
			OnModelChanged (new TreeModelChangeEventArgs (TreeModelAction.Delete,
				parent, index, removedNodes));
		}

		/// <summary>
		/// Returns the index-th child of the specified node.
		/// </summary>
		/// <remarks>
		/// If you specify null as the node parameter, <code>GetChild</code>
		/// will consider that you are asking for the children of the
		/// root node of the model.
		/// </remarks>
		/// <param name="node">The node we are requesting the child from.</param>
		/// <param name="index">The index of the child we want to extract.</param>
		/// <returns>A System.Object.</returns>
		public virtual Object GetChild(Object node, int index) 
		{
			if (node == null)
			{
				node = _root;
			}
			ArrayList children = _children [node] as ArrayList;
			if (children == null)
				throw new IndexOutOfRangeException ("No child at this index !");
			return children[index];
		}

		/// <summary>
		/// Returns the node's children count.
		/// </summary>
		/// <param name="node">the node we are requesting the child count from.</param>
		/// <returns>An integer representing the result.</returns>
		public virtual int GetChildCount(Object node) 
		{
			if (node == null)
			{
				node = _root;
			}
			ArrayList children = _children [node] as ArrayList;
			return (children == null ? 0 : children.Count);
		}

		/// <summary>
		/// Returns true if the specified object has no children.
		/// </summary>
		/// <param name="node">The node for which we are requesting this information.</param>
		public virtual bool IsLeaf(Object node) 
		{
 			ArrayList children = _children [node] as ArrayList;
			return (children == null || children.Count == 0);
		}

		/// <summary>
		/// Returns the child index of the child in the children list of its parent node.
		/// </summary>
		public virtual int GetIndexOfChild(Object parent, Object child) 
		{
			if (parent == null)
			{
				parent = _root;
			}
			ArrayList children = _children [parent] as ArrayList;
			return (children == null ? -1 : children.IndexOf (child));
		}

		/// <summary>
		/// Returns the parent of the specified node.
		/// </summary>
		/// <param name="node">The node we want the parent from.</param>
		/// <returns>A System.Object.</returns>
		public virtual Object GetParent(Object node) 
		{
			return _parents [node];
		}

		/// <summary>
		/// Returns true if the specified node is contained in the model.
		/// </summary>
		/// <param name="node">The node we are looking for in the model.</param>
		public virtual bool Contains (Object node)
		{
			return _parents.Contains (node);
		}

		private Object GetPropertyChild (Object obj)
		{
			if (ChildProperty != null && ChildProperty.Length != 0)
			{
				PropertyDescriptorCollection propertyDescriptors = 
					TypeDescriptor.GetProperties (obj);
				PropertyDescriptor descriptor = propertyDescriptors [ChildProperty];
				if (descriptor != null)
				{
					return descriptor.GetValue (obj);
				}
			}
			return null;
		}

		private void InsertInternal(Object parent, Object child)
		{
			if (parent != null && parent.GetType() != child.GetType() &&
					child.GetType().IsSubclassOf (parent.GetType()) == false)
			{
				throw new NotSupportedException("DefaultTreeModel : object of the tree model must have the same type !");
			}
			_parents [child] = parent;
			Object childProperty = GetPropertyChild (child);
			if (childProperty != null)
			{
				if (childProperty is ICollection)
				{	
					InsertRangeInternal (child, childProperty as ICollection, 0);
				}
				else 
				{
					InsertRangeInternal (child, new Object[] {childProperty}, 0);
				}
			}
		}

		private void InsertRangeInternal(Object parent, ICollection children, int index)
		{
			Object key = parent == null ? _root : parent;
			ArrayList childrenList = _children [key] as ArrayList;
			if (childrenList == null)
			{
				childrenList = new ArrayList ();
				_children [key] = childrenList;
			}
			if (index < 0)
			{
				index = childrenList.Count;
			}
			childrenList.InsertRange (index, children);
			foreach (Object child in children)
			{
				InsertInternal (parent, child);
			}
		}

		private void RemoveInternal (Object node)
		{
			_parents.Remove (node);
			int count = GetChildCount (node);
			for (int i = 0; i < count; i++)
			{
				RemoveInternal (GetChild (node, i));
			}
			_children [node] = null;
		}

		#endregion
	}

	#endregion
}
