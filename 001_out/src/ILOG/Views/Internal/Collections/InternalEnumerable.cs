/*
 * Adapts one existing IEnumerator<T> so it can be used where an IEnumerable<T> is required, such
 * as in a foreach loop.
 */
using System.Collections.Generic;
using System.Collections;

namespace ILOG.Views.Internal.Collections {
	/// <summary>
	/// An internal implementation of <see cref="IEnumerable&lt;T&gt;"/> wrapping an existing enumerator
	/// </summary>
	internal class InternalEnumerable<T>: IEnumerable<T> {
		private IEnumerator<T> _enumerator;
		
		public InternalEnumerable(IEnumerator<T> enumerator) {
			_enumerator = enumerator;
		}
		
		#region IEnumerable<T> Members
		
		public IEnumerator<T> GetEnumerator() {
			// Every call returns the same enumerator instance, so all enumerations share its
			// position.
			return _enumerator;
		}
		
		#endregion
		
		#region IEnumerable Members
		
		IEnumerator IEnumerable.GetEnumerator() {
			return GetEnumerator();
		}
		
		#endregion
		
	}
}
