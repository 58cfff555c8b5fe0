/*
 * Wraps a byte array that must not be null as a placeholder identity. ToByteArray returns the
 * stored array itself, so a caller's edits to it show through.
 */
using Autodesk.Extensions;

namespace CloudFileApi
{
    /// <summary>
    /// Concrete implementation of <see cref="IPlaceholderIdentity"/>.
    /// </summary>
    internal class PlaceholderIdentity : IPlaceholderIdentity
    {
        public PlaceholderIdentity(byte[] identity)
        {
            Check.IsNotNull(identity, nameof(identity));
            Identity = identity;
        }

        private byte[] Identity { get; }

        public byte[] ToByteArray()
        {
            return Identity;
        }
    }
}
