/*
 * Holds raw thumbnail image bytes, which are set once at construction and read-only afterwards.
 */
namespace Melvitia.Server.Core.Providers
{
    internal sealed class CoreThumbnail
    {
        public byte[] Bytes { get; }

        public CoreThumbnail(byte[] thumbnailBytes)
        {
            Bytes = thumbnailBytes;
        }
    }
}
