using System;
using System.Collections;
using ILOG.Concert;
using ILOG.SELVATO;

namespace ILOG.SELVATO
{
	//
	//  Because of limitations of .NET Serialization,
	//  the _link field cannot be serialized and must be nullified
	//  in LinkedList.  The _link field is only used as a termination
	//  marker and is *not* an actual element of the LinkedList.
	//
	/// <summary> <B>Purpose:</B>
	/// A doubly-linked list of extractables.
	/// 
	/// </summary>
	[Serializable]
	internal class LinkedList :System.Runtime.Serialization.ISerializable
	{
        [NonSerialized]
        internal LinkedList.Link _link = new LinkedList.Link(null);
        
        [NonSerialized]
        internal int  _num;
		
			
		/// <summary> Add the specified object to this list.</summary>
		internal bool Add(CpxExtractable o)
		{
			LinkedList.Link newLink = new LinkedList.Link(o, _link, _link._prev);
			newLink._next._prev = newLink;
			newLink._prev._next = newLink;
			_num++;
			return true;
		}
		
		/// <summary> 
		/// Remove a object from this list. This method forwards the request to 
		/// the ListEnumerator implementation.
		/// </summary>
		internal bool Remove(CpxExtractable o)
		{
			ListEnumerator iterator = new ListEnumerator(this);
			while (iterator.HasNext())
			{
				// Matches by reference and removes only the first occurrence; false when absent.
				if (iterator.Next() == o)
				{
					iterator.Remove();
					_num--;
					return true;
				}
			}
			return false;
		}

		/// <summary> 
		/// Returns the number of elements in this list.
		/// </summary>
		internal int Size()
		{
            return _num;
		}
		
		
		/// <summary> 
		/// Returns the linked list enumerator that allows to enumerate all 
		/// elements in this list.
		/// </summary>
		internal ListEnumerator GetListEnumerator()
		{
            return new ListEnumerator(this);
		}
		
		/// <summary> 
		/// Returns the IEnumerator interface that allows to enumerate all 
		/// elements in this list.
		/// </summary>
		internal IEnumerator GetEnumerator()
		{
            return new ListEnumerator(this);
		}
		
		[Serializable]
		internal class Link
		{
			internal Link _next;
			internal Link _prev;
			internal CpxExtractable _obj;

			internal Link(CpxExtractable o)
			{
				_obj  = o;
				_next = _prev = this;
			}
		
			internal Link(CpxExtractable o, Link n, Link p)
			{
				_obj  = o;
				_next = n;
				_prev = p;
			}
		}

		public LinkedList() { }

		public LinkedList(System.Runtime.Serialization.SerializationInfo info,
				System.Runtime.Serialization.StreamingContext ctxt)
		{
			// Entries are re-added in saved order; _link and _num come from the field initializer
			// and Add, not the stream.
			int l = (int) info.GetValue("_num", typeof(int));
			for (int i = 0; i < l; i++)
			{
				Add((CpxExtractable) info.GetValue("_obj" + i, typeof(CpxExtractable)));
			}
		}

		public void GetObjectData(System.Runtime.Serialization.SerializationInfo serInfo, System.Runtime.Serialization.StreamingContext streamContext)
		{
			// Keys "_num" and "_obj0" up to "_obj" plus count minus one must match those read by
			// the deserializing constructor.
			serInfo.AddValue("_num", _num);
			int i = 0;
			ListEnumerator it = GetListEnumerator();
			while (it.HasNext())
			{
				serInfo.AddValue("_obj" + i, it.Next());
				i++;
			}
		}

	}
}
