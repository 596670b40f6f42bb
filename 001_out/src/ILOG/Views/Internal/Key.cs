using System;
using System.ComponentModel;

namespace ILOG.Views.Internal {

	/// <summary>
	/// The content of a decrypted licence key.
	/// </summary>
	/// <seealso cref="CryptUtil.DecryptKey"/>
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal sealed class Key {
		private bool _isEvaluation;
		private DateTime _expirationDate;

		internal Key(bool isEvaluation, DateTime expirationDate) {
			_isEvaluation = isEvaluation;
			_expirationDate = expirationDate;
		}
		// True for an evaluation key.
		public bool IsEvaluation {
			get {
				return _isEvaluation;
			}
		}
		// The time after which the key is no longer valid (DateTime.MaxValue for a key that does not expire).
		public DateTime ExpirationDate {
			get {
				return _expirationDate;
			}
		}
	}
}
