using System.ComponentModel;
using System;

namespace ILOG.Views.Internal {
	
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal sealed class ILOGLicense : License {
		private ILOGLicenseProvider _owner;
		private string _cryptedKey;
		private Key _key;
		
		internal ILOGLicense(ILOGLicenseProvider owner, string licenseKey, Key key) {
			_owner = owner;
			_cryptedKey = licenseKey;
			_key = key;
			try {
				// The decrypted result is not kept. The call only checks that the key decrypts,
				// and any exception leaves Key null.
				CryptUtil.DecryptKey(licenseKey);
			} catch (Exception) {
				// if any error occurrs during decryption, license key is invalid
				_key = null;
			}
		}
		// Returns the license key for the licensed component.
		public Key Key {
			get {
				return _key;
			}
		}
		/// <summary>
		/// IsEval and ExpirationDate read through the key, so they need Key to be non-null.
		/// </summary>
		public bool IsEval {
			get {
				return _key.IsEvaluation;
			}
		}
		public DateTime ExpirationDate {
			get {
				return _key.ExpirationDate;
			}
		}
		// Returns the license key for the licensed component.
		public override string LicenseKey {
			get {
				return _cryptedKey;
			}
		}
		// Frees all resources allocated outside the managed context.
		public override void Dispose() {
		}
	}
}
