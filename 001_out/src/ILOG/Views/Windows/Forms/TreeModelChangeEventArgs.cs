using System;

namespace ILOG.Views.Windows.Forms
{
	using System.Runtime.CompilerServices;

	/// <summary>
	/// TreeModelChangeEventArgs.
	/// </summary>
	/// <exclude/>
	public class TreeModelChangeEventArgs : EventArgs 
	{
		/// <summary>
		/// Each constructor sets only some fields, and the rest keep their defaults of null or 0.
		/// Which properties carry meaning depends on Action.
		/// </summary>
		private TreeModelAction _action;
		private Object          _node;
		private int             _index;
		private int             _oldIndex;
		private Object[]        _children;
		private string          _property;
		private Object          _value;

		/// <summary>
		/// Returns the action reset
		/// </summary>
		public TreeModelChangeEventArgs()
		{
			_action = TreeModelAction.Reset;
		}

		/// <summary>
		/// Returns the node
		/// </summary>
		/// <param name="node"></param>
		public TreeModelChangeEventArgs(Object node)
		{
			_action = TreeModelAction.Reset;
			_node = node;
		}

		/// <summary>
		/// Returns the node, the index and the children
		/// </summary>
		/// <param name="action"></param>
		/// <param name="node"></param>
		/// <param name="index"></param>
		/// <param name="children"></param>
		public TreeModelChangeEventArgs(TreeModelAction action, Object node, 
			int index, Object[] children)
		{
			_action = action;
			_node = node;
			_index = index;
			_children = children;
		}

		/// <summary>
		/// Returns the node
		/// </summary>
		/// <param name="node"></param>
		/// <param name="propertyName"></param>
		/// <param name="value"></param>
		public TreeModelChangeEventArgs(Object node, string propertyName, Object value)
		{
			_action = TreeModelAction.PropertyChange;
			// The single node of a property change goes into the children array, not into _node.
			// Node stays null, and the node is read from Nodes or Children.
			_children = new Object[] { node };
			_property = propertyName;
			_value = value;
		}

		/// <summary>
		/// Returns the node and the property name
		/// </summary>
		/// <param name="nodes"></param>
		/// <param name="propertyName"></param>
		public TreeModelChangeEventArgs(Object[] nodes, string propertyName)
		{
			_action = TreeModelAction.PropertyChange;
			_children = nodes;
			_property = propertyName;
		}

		/// <summary>
		/// Returns the property name
		/// </summary>
		/// <param name="propertyName"></param>
		public TreeModelChangeEventArgs(string propertyName)
		{
			// Neither a node nor children are set here, so Node and Nodes return null.
			_action = TreeModelAction.PropertyChange;
			_property = propertyName;
		}
		
		/// <summary>
		/// Returns the node, the oldParent, the oldIndex, the newParent and the index
		/// </summary>
		/// <param name="node"></param>
		/// <param name="oldParent"></param>
		/// <param name="oldIndex"></param>
		/// <param name="newParent"></param>
		/// <param name="index"></param>
		public TreeModelChangeEventArgs(Object node, Object oldParent, int oldIndex, 
			Object newParent, int index)
		{
			_action = TreeModelAction.Move;
			_node = node;
			_index = index;
			_oldIndex = oldIndex;
			// Move packs both parents into the children array, with the old parent at index 0 and
			// the new one at index 1. OldParent and NewParent depend on this layout.
			_children = new Object[] { oldParent, newParent };
		}

		/// <summary>
		/// Returns the node
		/// </summary>
		public Object Node
		{
			get
			{
				return _node;
			}
		}

		/// <summary>
		/// Returns the nodes
		/// </summary>
		public Object[] Nodes
		{
			get
			{
				// Nodes and Children return the same array instance.
				return _children;
			}
		}

		/// <summary>
		/// Returns the index
		/// </summary>
		public int Index
		{
			get
			{
				return _index;
			}
		}

		/// <summary>
		/// Returns the oldIndex
		/// </summary>
		public int OldIndex
		{
			get
			{
				return _oldIndex;
			}
		}

		/// <summary>
		/// Returns the children
		/// </summary>
		public Object[] Children
		{
			get
			{
				return _children;
			}
		}

		/// <summary>
		/// Returns the action
		/// </summary>
		public TreeModelAction Action
		{
			get
			{
				return _action;
			}
		}

		/// <summary>
		/// Returns the property
		/// </summary>
		public string Property
		{
			get
			{
				return _property;
			}
		}

		/// <summary>
		/// Returns the value
		/// </summary>
		public Object Value
		{
			get
			{
				return _value;
			}
		}

		/// <summary>
		/// Returns the oldParent
		/// </summary>
		public Object OldParent
		{
			get
			{
				// This only holds a parent for Move. For other actions _children may be null or
				// may hold the changed nodes.
				return _children[0];
			}
		}

		/// <summary>
		/// Returns the newParent
		/// </summary>
		public Object NewParent
		{
			get
			{
				return _children[1];
			}
		}
	}
}
