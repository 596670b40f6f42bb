using System;

namespace ILOG.Views.Gantt.Data
{
    /// <summary>
    /// Represents the event arguments of the changing and changed events
    /// of the resources of a Gantt model.
    /// </summary>
    public class ResourcesChangeEventArgs : EventArgs
    {
        private ResourcesAction _action;
        private IResource _resource;
        private int _index;
        private int _oldIndex;
        private IResource[] _children;
        private IResource _oldParent;
        private IResource _newParent;
        private string _property;
        private object _value;
        private object _oldValue;
        private bool _cancel;
        private bool _synthetic;

        /// <summary>
        /// Initializes an instance of the
        /// <see cref="ResourcesChangeEventArgs"/> class,
        /// with all properties corresponding to the end of a reset.
        /// </summary>
        public ResourcesChangeEventArgs() {
            _action = ResourcesAction.Reset;
        }

        /// <summary>
        /// Initializes an instance of the
        /// <see cref="ResourcesChangeEventArgs"/> class for children added to
        /// or deleted from a parent.
        /// </summary>
        /// <param name="action">The action on the resources.</param>
        /// <param name="parent">The parent resource, or null for the roots.</param>
        /// <param name="index">The index of the first child involved.</param>
        /// <param name="children">The children involved.</param>
        public ResourcesChangeEventArgs(ResourcesAction action, IResource parent,
                                        int index, IResource[] children) {
            _action   = action;
            _resource = parent;
            _index    = index;
            _children = children;
        }

        /// <summary>
        /// Initializes an instance of the
        /// <see cref="ResourcesChangeEventArgs"/> class for a resource that moves
        /// from one parent to another (or within its parent).
        /// </summary>
        /// <param name="resource">The resource that moves.</param>
        /// <param name="oldParent">The parent before the move.</param>
        /// <param name="oldIndex">The index before the move.</param>
        /// <param name="newParent">The parent after the move.</param>
        /// <param name="newIndex">The index after the move.</param>
        public ResourcesChangeEventArgs(IResource resource, IResource oldParent, int oldIndex,
                                        IResource newParent, int newIndex) {
            _action    = ResourcesAction.Move;
            _resource  = resource;
            _children  = new IResource[] { resource };
            _oldParent = oldParent;
            _oldIndex  = oldIndex;
            _newParent = newParent;
            _index     = newIndex;
        }

        /// <summary>
        /// Initializes an instance of the
        /// <see cref="ResourcesChangeEventArgs"/> class, with
        /// the specified resource, and the name, the value and
        /// the previous value of the resource's property that changed.
        /// </summary>
        /// <param name="resource">The resource involved.</param>
        /// <param name="propertyName">The name of the changed property.</param>
        /// <param name="value">The new value of the changed property.</param>
        /// <param name="oldValue">The old value of the changed property.</param>
        public ResourcesChangeEventArgs(IResource resource, string propertyName,
                                        object value, object oldValue) {
            _action   = ResourcesAction.PropertyChange;
            _resource = resource;
            _children = new IResource[] { resource };
            _property = propertyName;
            _value    = value;
            _oldValue = oldValue;
        }

        /// <summary>
        /// Gets the resource involved: the parent for an addition or a deletion,
        /// the resource that moves or changes otherwise.
        /// </summary>
        public IResource Resource {
            get { return _resource; }
        }

        /// <summary>
        /// Gets the children added or deleted, or the resource that moves or changes.
        /// </summary>
        public IResource[] Children {
            get { return _children; }
        }

        /// <summary>
        /// Gets the action on the resources.
        /// </summary>
        public ResourcesAction Action {
            get { return _action; }
        }

        /// <summary>
        /// Gets the index of the first child added or deleted,
        /// or the new index of the resource that moves.
        /// </summary>
        public int Index {
            get { return _index; }
        }

        /// <summary>
        /// Gets the index of the resource before it moves.
        /// </summary>
        public int OldIndex {
            get { return _oldIndex; }
        }

        /// <summary>
        /// Gets the parent of the resource before it moves.
        /// </summary>
        public IResource OldParent {
            get { return _oldParent; }
        }

        /// <summary>
        /// Gets the parent of the resource after it moves.
        /// </summary>
        public IResource NewParent {
            get { return _newParent; }
        }

        /// <summary>
        /// Gets the name of the resource's property that changed.
        /// </summary>
        public string Property {
            get { return _property; }
        }

        /// <summary>
        /// Gets or sets the value of the resource's property that changed.
        /// </summary>
        public object Value {
            get { return _value; }
            set { _value = value; }
        }

        /// <summary>
        /// Gets the previous value of the resource's property that changed.
        /// </summary>
        public object OldValue {
            get { return _oldValue; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the action must
        /// be canceled. By default, this property is set to false.
        /// </summary>
        public bool Cancel {
            get { return _cancel; }
            set { _cancel = value; }
        }

        /// <summary>
        /// Internal use only.
        /// </summary>
        public bool Synthetic {
            get { return _synthetic; }
            set { _synthetic = value; }
        }
    }
}
