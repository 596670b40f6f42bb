namespace ILOG.Views.Windows.Forms
{
    using System;

    /// <summary>
    /// Provides data for the <see cref="TreeModelView.QueryNodeIndex"/> event: the handlers
    /// can change the index at which a node is inserted among the children of its parent.
    /// </summary>
    public class QueryNodeIndexEventArgs : EventArgs
    {
        private object _parent;
        private object _node;
        private int _index;

        internal QueryNodeIndexEventArgs()
        {
        }

        internal void Initialize(object parent, object node, int index)
        {
            _parent = parent;
            _node = node;
            _index = index;
        }

        internal void Clean()
        {
            _parent = null;
            _node = null;
        }

        /// <summary>
        /// Gets the parent of the inserted node (null for the root).
        /// </summary>
        public object Parent
        {
            get { return _parent; }
        }

        /// <summary>
        /// Gets the inserted node.
        /// </summary>
        public object Node
        {
            get { return _node; }
        }

        /// <summary>
        /// Gets or sets the index of the node among the children of its parent;
        /// a negative index appends the node.
        /// </summary>
        public int Index
        {
            get { return _index; }
            set { _index = value; }
        }
    }
}
