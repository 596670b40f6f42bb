/*
 * Walks a LinkedList by a single cursor link shared by Next/HasNext and the IEnumerator members; a
 * link holding a null object marks the end.
 */
using System;
using System.Collections;

namespace ILOG.SELVATO
{
    class ListEnumerator : IEnumerator
    {
        internal LinkedList.Link init;
        internal LinkedList.Link link;

        internal ListEnumerator(LinkedList l)
        {
            link = init = l._link;
        }

        public bool HasNext()
        {
            // The end is reached when the following link's object is null, not when the link
            // itself is null.
            return link != null && link._next._obj != null;
        }

        public object Next()
        {
            if (!HasNext())
                throw new IndexOutOfRangeException();
            link = link._next;
            return link._obj;
        }

        #region IEnumerator Members

        public virtual bool MoveNext()
        {
            // Advances without checking, and returns false on landing on a null-object link.
            link = link._next;
            return (link._obj != null);
        }

        public virtual object Current
        {
            get
            {
                return link._obj;
            }
        }

        public virtual void Reset()
        {
            link = init;
        }
        #endregion
        public void Remove()
        {
            LinkedList.Link tmp = link._prev;
            link._prev._next = link._next;
            link._next._prev = link._prev;
            // Stepping back lets the following Next or MoveNext return the element after the
            // removed one.
            link = tmp;
        }
    }
}
