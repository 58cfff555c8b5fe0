/*
 * Immutable record pairing a found sync object with its relative path.
 */
using Autodesk.Common.IO;

namespace SyncEngine.Model
{
    public record LookupSyncObjectResult(
        ISyncObject SyncObject,
        IRelativePath RelativePath) : ILookupSyncObjectResult;
}
