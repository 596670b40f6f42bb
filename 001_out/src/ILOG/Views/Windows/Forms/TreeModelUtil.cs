using System;

namespace ILOG.Views.Windows.Forms
{
	using System.Runtime.InteropServices;
	using ILOG.Views.Internal.Collections;

    #region --------------------  TreeModelUtil  --------------------
    /// <summary>
	/// TreeModelUtil.
	/// </summary>
	/// <remarks>
	/// This class is a collection of utilities method
	/// useful to work with an instance of ITreeModel.
	/// </remarks>
	/// <seealso cref="ITreeModel"/>
	/// <seealso cref="TreePathUtil"/>
	public sealed class TreeModelUtil 
	{
		#region Constructors

		/// <summary>
		/// Prevents instances to be created.
		/// </summary>
		private TreeModelUtil()
		{
		}
		#endregion

		#region Queries

		/// <summary>
		/// Returns the depth of the specified node 
		/// relatively to the specified model.
		/// </summary>
		/// <remarks>
		/// <para>If the node is the root node of the model, the value will be 0.</para>
		/// <para>If the node is a child of the root node, the value will be 1,
		/// and so on.
		/// </para>
		/// </remarks>
		public static int GetDepth (ITreeModel model, Object node)
		{
			// This counts parent links until GetParent returns null, so the root gives 0. The
			// model's parent chain must end in null for the loop to stop.
			int result = 0;
			Object parent = model.GetParent (node);
			while (parent != null)
			{
				node = parent;
				result++;
				parent = model.GetParent (node);
			}
			return result;
		}


		/// <summary>
		/// Returns the sibling node of the specified node in the specified model.
		/// </summary>
		/// <remarks>
		/// The result is the node in the same parent which comes just after a 
		/// node in the parent's children list. If the specified node is the last
		/// child of its parent, then the method returns null.
		/// <para>In the following example, the sibling of node A is node b, because
		/// in the children collection which contains A and b, A comes after b. 
		/// The sibling node of D and c is null.
		/// </para>
		/// </remarks>
		/// <example>
		/// <code source="..\..\..\src\cs\snippets\gantt\net\TreeModelSample.cs" region="GetSibling" lang="CS"/>
		/// </example>
		public static Object GetSibling(ITreeModel model, Object node)
		{
			// The node is expected to have a parent in the model.
			Object parent = model.GetParent (node);

			int index = model.GetIndexOfChild (parent, node);

			// When index + 1 reaches the child count, the node is the last child.
			if (index + 1 >= model.GetChildCount (parent))
				return null;

			return model.GetChild (parent, index + 1);
		}

		/// <summary>
		/// Returns the up sibling of the specified node.
		/// </summary>
		/// <remarks>
		/// The result is the node in the same parent which comes just before a node 
		/// in the parent's children list. If the specified node is the first 
		/// child of its parent then the method returns null.
		/// <para>In the following example, the up sibling of node b is node  A,
		/// because in the children collection which contains A and b, 
		/// A comes before b. The up sibling node of C and a is null.
		/// </para>
		/// </remarks>
		/// <example>
		/// <code source="..\..\..\src\cs\snippets\gantt\net\TreeModelSample.cs" region="GetUpSibling" lang="CS"/>
		/// </example>
		public static Object GetUpSibling(ITreeModel model, Object node)
		{
			Object parent = model.GetParent (node);

			int index = model.GetIndexOfChild (parent, node);

			// Only the first position is tested here. Any other index reads the previous child.
			if (index == 0)
				return null;

			return model.GetChild (parent, index - 1);
		}

		/// <summary>
		/// Returns the last child of a node.
		/// </summary>
		/// <remarks>
		/// If the node does not have any child, the method returns null.
		/// </remarks>
		public static Object GetLastChild(ITreeModel model, Object node)
		{
			int count = model.GetChildCount (node);

			if (count == 0)
				return null;

			return model.GetChild (node, count - 1);
		}

		/// <summary>
		/// Returns the first child of a node.
		/// </summary>
		/// <remarks>
		/// If the node does not have any child, the method returns null.
		/// </remarks>
		public static Object GetFirstChild(ITreeModel model, Object node)
		{
			if (model.GetChildCount (node) == 0)
				return null;

			return model.GetChild (node, 0);
		}

		/// <summary>
		/// Returns true if a specified node (parent) is an ancestor of another node (child).
		/// </summary>
		/// <returns>Returns true if the node (parent) is found among the ancestors of the node (child).</returns>
		/// <remarks>
		/// The node (parent) is an ancestor of a particular node (child) if the child is:
		/// <list type="bullet">
		/// <item>a child of the node (parent).</item>
		/// <item>a child of a child of the node (parent).</item>
		/// <item>and so on (if the nodes are in a parent-child relationship).</item>
		/// </list>
		/// A node is not an ancestor of itself.
		/// </remarks>
		public static bool IsAnAncestor(ITreeModel model, Object parent, Object node)
		{
			if (parent == null || node == null)
				return false;

			// The walk starts at node's parent, so a node is never reported as its own ancestor.
			// Nodes are compared by reference.
			while ((node = model.GetParent(node)) != null)
			{
				if (node == parent)
					return true;
			}
			return false;
		}


		/// <summary>
		/// Returns the number of descendants a node has, 
		/// counting its children and, recursively, their descendants.
		/// </summary>
		public static int GetTotalChildCount (ITreeModel model, Object node)
		{
			int result = model.GetChildCount (node);
			// The child count is read once and recursion goes as deep as the subtree. For example,
			// a node with two children, one of which has three children, gives 2 + 3 = 5.
			for (int i = 0, count = result; i < count; i++)
			{
				Object child  = model.GetChild (node, i);
				result += GetTotalChildCount (model, child);
			}
			return result;
		}

		/// <summary>
		/// Returns the direct common ancestor to both node.
		/// </summary>
		/// <remarks>
		/// The common ancestor is the node with the highest depth (ie, the node which is  
		/// the nearest from the two nodes in the tree) which is contained in the path of
		/// the two specified nodes. If one of the two nodes is null, the returned value is null.
		/// <para>The returned ancestor can be one of the two paths ends.</para>
		/// </remarks>
		/// <example>
		/// In the following example, F is the common ancestor for s1 and s2, 
		/// P is the common ancestor for s1 and r2, and m1 is the common ancestor for 
		/// s1 and m2.
		/// <code source="..\..\..\src\cs\snippets\gantt\net\TreeModelSample.cs" region="GetCommonAncestor" lang="CS"/>
		/// </example>
		public static Object GetCommonAncestor(ITreeModel model, Object node1, Object node2)
		{
			// This check runs before the null test, so the same node passed twice is returned as
			// is, and two nulls give null.
			if (node1 == node2)
			{
				return node1;
			}
			if (node1 == null || node2 == null)
			{
				return null;
			}
			// The first pass records node1 and all its ancestors. If node2 lies on that chain, it
			// is itself the common ancestor and is returned at once.
			HashSet path = new HashSet ();
			
			path.Add (node1);
			node1 = model.GetParent (node1);
			
			while (node1 != null)
			{
				if (node1 == node2)
				{
					return node1;
				}
				path.Add (node1);
				node1 = model.GetParent (node1);
			}

			// node2 itself can be skipped, because it was already tested against every node of
			// node1's chain. For example, with s1 under m1 under F and s2 under m2 under F, the
			// path is {s1, m1, F}, m2 misses, and F is returned.
			node2 = model.GetParent (node2);

			while (node2 != null)
			{
				if (path.Contains (node2))
				{
					return node2;
				}
				node2 = model.GetParent (node2);
			}
			// Nodes whose parent chains never meet return null.
			return null;
		}

		#endregion
	}
    #endregion
}
