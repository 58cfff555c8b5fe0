/*
 * Placeholder provider API in which every static member throws CoreException with "Not
 * supported.", leaving only GetName for subclasses.
 */
using System;

namespace nsoftware.core
{
    internal abstract class CryptoProvider
    {
		public abstract string GetName();

        public static void SetFIPSMode(bool val)
        {
            throw new CoreException("Not supported.");
        }

		public static void SetProvider(Object provider)
        {
            throw new CoreException("Not supported.");
        }

		public static CryptoProvider GetProvider()
        {
            throw new CoreException("Not supported.");
        }
	}
}
