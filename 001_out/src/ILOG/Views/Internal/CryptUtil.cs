using System;
using System.ComponentModel;
using System.Security.Cryptography;

namespace ILOG.Views.Internal {

	/// <summary>
	/// Decrypts licence keys.
	/// </summary>
	/// <remarks>
	/// A licence key is the Base64 text of 9 bytes of content (1 byte of flags, bit 0 set for
	/// an evaluation key, then the expiration date as little-endian DateTime ticks) followed by
	/// the RSA signature (PKCS #1 v1.5, SHA-256) of that content, made with the private half of
	/// the key pair whose public half is below. The private half is not part of this project:
	/// no licence key can be made from its code.
	/// </remarks>
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal sealed class CryptUtil {
		private const int ContentSize = 9;
		private const string PublicKey =
			"<RSAKeyValue><Modulus>5/bkD150N8xqFpXxPqPyzlNLnkPbBTWTsl8ejf2x0aJkVJavkI/Eerv6dNHgYNEKVYJs7C+tov+YJDC2zwtCXWE4j37yE7i60PsE2dKN7r8hLpRslhh3EAEoRQMWV/QsNK/ob4+QZUxgaCQcF7xiBQ+JVuj7Cyo0OhzffnZA/6BYTR9kDt4qgV73IDypNSqRvZa8VuO3e46uSQjy/YScTCFfDDhkw4c3KLrIUXsGYSxSYbaWXaZVQzRXJ0ebC4x+xfYztroQv7ffdcBbXHc1zouekV73sLHcmKoUKnVMVPxEtLaMxmiY/HNxGHTI4m23zdIYX/eHVL4AN/RFhNKZTQ==</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";

		private CryptUtil() {
		}

		// Returns the content of an encrypted licence key; throws an exception if the key
		// is not a licence key signed with the private key.
		public static Key DecryptKey(string licenseKey) {
			byte[] data = Convert.FromBase64String(licenseKey);
			if (data.Length <= ContentSize) {
				throw new CryptographicException("Invalid license key");
			}
			byte[] content = new byte[ContentSize];
			byte[] signature = new byte[data.Length - ContentSize];
			Array.Copy(data, content, ContentSize);
			Array.Copy(data, ContentSize, signature, 0, signature.Length);
			using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider()) {
				rsa.PersistKeyInCsp = false;
				rsa.FromXmlString(PublicKey);
				if (!rsa.VerifyData(content, signature, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1)) {
					throw new CryptographicException("Invalid license key");
				}
			}
			return new Key((content[0] & 1) != 0, new DateTime(BitConverter.ToInt64(content, 1)));
		}
	}
}
