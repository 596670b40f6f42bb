using System;
using System.ComponentModel;
using Microsoft.Win32;

namespace ILOG.Views.Internal {

	/// <summary>
	/// The licence provider of the ILOG components.
	/// </summary>
	/// <remarks>
	/// At run time the licence key is the one the licence context saved for the component
	/// (compiled into the application from its licenses.licx file); at design time it is the
	/// key that the product registers under <see cref="RegistryPath"/>, which is then saved in
	/// the licence context. A licence is granted only for a key that decrypts
	/// (<see cref="CryptUtil.DecryptKey"/>) and has not expired.
	/// </remarks>
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal abstract class ILOGLicenseProvider : LicenseProvider {
		private const string LicenseKeyValue = "LicenseKey";

		// The registry key, under HKEY_LOCAL_MACHINE, where the product registers its licence key.
		protected abstract string RegistryPath {
			get;
		}

		public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions) {
			string licenseKey = null;
			if (context != null) {
				if (context.UsageMode == LicenseUsageMode.Runtime) {
					licenseKey = context.GetSavedLicenseKey(type, null);
				} else {
					licenseKey = RegistryUtil.GetRegistryValueAsString(Registry.LocalMachine, RegistryPath, LicenseKeyValue);
				}
			}
			Key key = GetValidKey(licenseKey);
			if (key != null) {
				if (context.UsageMode == LicenseUsageMode.Designtime) {
					context.SetSavedLicenseKey(type, licenseKey);
				}
				return new ILOGLicense(this, licenseKey, key);
			}
			if (allowExceptions) {
				throw new LicenseException(type, instance, "No valid license key was found for " + type.Name + ".");
			}
			return null;
		}

		private static Key GetValidKey(string licenseKey) {
			if (licenseKey == null || licenseKey.Length == 0) {
				return null;
			}
			Key key;
			try {
				key = CryptUtil.DecryptKey(licenseKey);
			} catch (Exception) {
				return null;
			}
			return key.ExpirationDate < DateTime.Now ? null : key;
		}
	}
}
