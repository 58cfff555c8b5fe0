using Melvitia.Common.Contracts.FileSystem.Common;

namespace CloudFileApi
{
    /// <summary>
    /// Factory class for <see cref="IPlaceholderIdentity"/>
    /// </summary>
    public class PlaceholderIdentityFactory : IPlaceholderIdentityFactory
    {
        /// <summary>
        /// Creates a <see cref="IPlaceholderIdentity"/>
        /// </summary>
        /// <param name="identity">An identity</param>
        /// <returns>A new <see cref="IPlaceholderIdentity"/></returns>
        public IPlaceholderIdentity CreatePlaceholderIdentity(byte[] identity)
        {
            // The byte array is passed through unchanged. This method does no validation of its
            // own.
            return new PlaceholderIdentity(identity);
        }
    }
}
