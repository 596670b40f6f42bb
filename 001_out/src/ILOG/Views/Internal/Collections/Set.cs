/*
 * Provides non-generic sets built on an IDictionary that stores each element as both key and
 * value, with a hash-table and a sorted-list variant. Null elements are stored under a private
 * sentinel key, and the set hash code is kept as a running sum of key hash codes, updated on each
 * add, remove and clear. Equality compares membership, not order, so a hash set and a sorted set
 * with the same elements compare equal. Clones copy the underlying dictionary.
 */
using System;
using System.Collections;
using System.ComponentModel;

namespace ILOG.Views.Internal.Collections {

    // CATEGORY{Internal}
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal abstract class BaseSet : ICollection {
        /// <summary>
        /// Sentinel key that stands in for null, since Hashtable rejects null keys.
        /// </summary>
        private static readonly Object _NullKey = new Object();
        private IDictionary _dictionary;
        /// <summary>
        /// Running sum of the key hash codes, so it does not depend on insertion order; it stays
        /// correct only while element hash codes do not change while they are in the set.
        /// </summary>
        private int _hashCode;

        protected BaseSet(IDictionary dictionary) {
            _dictionary = dictionary;
            // Seeds the hash from keys already in the dictionary, as happens when building from a
            // cloned dictionary.
            foreach (Object key in dictionary.Keys) {
                _hashCode += key.GetHashCode();
            }
        }

        internal IDictionary Dictionary {
            get {
                return _dictionary;
            }
        }

        public int Count {
            get {
                return _dictionary.Count;
            }
        }

        /// <summary>
        /// Returns false and leaves the set unchanged for an element already present.
        /// </summary>
        public bool Add(Object v) {
            var key = (v==null) ? _NullKey : v;
            if (!_dictionary.Contains(key)) {
                _dictionary.Add(key,v);
                _hashCode += key.GetHashCode();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Removing an absent element does nothing and leaves the hash unchanged.
        /// </summary>
        public void Remove(Object v) {
            var key = (v==null) ? _NullKey : v;
            if (_dictionary.Contains(key)) {
                _dictionary.Remove(key);
                _hashCode -= key.GetHashCode();
            }
        }

        public void Clear() {
            _hashCode = 0;
            _dictionary.Clear();
        }

        public bool Contains(Object v) {
            var key = (v==null) ? _NullKey : v;
            return _dictionary.Contains(key);
        }

        /// <summary>
        /// Enumerates values, not keys, so a stored null comes back as null rather than as the
        /// sentinel.
        /// </summary>
        public IEnumerator GetEnumerator() {
            return _dictionary.Values.GetEnumerator();
        }

        public override int GetHashCode() {
            return _hashCode;
        }

        public bool IsSynchronized {
            get { return false; }
        }

        public Object SyncRoot {
            get { return this; }
        }

        public void CopyTo(Array array, int index) {
            _dictionary.Values.CopyTo(array,index);
        }

        public override bool Equals(Object that) {
            // Equal counts plus every element of the other set being contained here means the two
            // sets hold the same elements.
            if (that is BaseSet && Count == ((BaseSet)that).Count) {
                foreach (Object o in (BaseSet)that) {
                    if (!Contains(o)) {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    internal class HashSet:BaseSet,ICloneable {

        public HashSet():base(new Hashtable()) {}

        public HashSet(int initialCapacity) :
            base(new Hashtable(initialCapacity)) {}

        public HashSet(int initialCapacity, float loadFactor) :
            base(new Hashtable(initialCapacity,loadFactor)) {}

        /// <summary>
        /// Hashtable.Clone is shallow: the new set shares its element objects with the source.
        /// </summary>
        public HashSet(HashSet source) :
            base((IDictionary)((Hashtable)source.Dictionary).Clone()) {}
        
        public object Clone() {
            return new HashSet(this);
        }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    internal class SortedSet:BaseSet,ICloneable {
        public SortedSet():base(new SortedList()) {}

        public SortedSet(IComparer comparer) :
            base(new SortedList(comparer)) {}

        public SortedSet(int initialCapacity) :
            base(new SortedList(initialCapacity)) {}

        public SortedSet(IComparer comparer,int initialCapacity) :
            base(new SortedList(comparer,initialCapacity)) {}

        /// <summary>
        /// The copied SortedList keeps the source's comparer.
        /// </summary>
        public SortedSet(SortedSet source) :
            base((IDictionary)((SortedList)source.Dictionary).Clone()) {}

        public object Clone() {
            return new SortedSet(this);
        }
    }
}
