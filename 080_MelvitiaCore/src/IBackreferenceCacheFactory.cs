/*
 * Creates and deletes backreference caches, each identified by a drive type and a store key.
 */
namespace Melvitia.Core
{
    internal interface IBackreferenceCacheFactory
    {
        IBackreferenceCache CreateBackreferenceCache(string driveType, string storeKey);

        void DeleteBackReferenceCache(string driveType, string storeKey);
    }
}
