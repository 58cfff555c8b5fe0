/*
 * ComputeHash ignores the stream and returns null instead of a digest.
 */
using nsoftware.core.j2cs;

namespace nsoftware.core
{
    internal abstract class HashAlgorithm
    {
		internal byte[] ComputeHash(CoreStream stream)
        {
			return null;
        }
	}
}
