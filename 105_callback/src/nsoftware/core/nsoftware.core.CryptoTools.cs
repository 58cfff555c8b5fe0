/*
 * Stub helpers: SetKey does nothing, and both factory methods return null, so callers receive no
 * algorithm object.
 */
using System.Security;
using System.Security.Cryptography;

namespace nsoftware.core
{
    internal class CryptoTools
    {
		public static void SetKey(KeyedHashAlgorithm sa, byte[] rgbKey)
        {
        }

		public static HashAlgorithm CreateHash(string algorithm)
        {
			return null;
        }

		public static KeyedHashAlgorithm CreateHMAC(string algorithm)
        {
			return null;
        }
    }
}
