using Autodesk.Common.IO;

namespace SyncEngine.Model
{
    /// <summary>A sync object found by path, with the path it was found at.</summary>
    public interface ILookupSyncObjectResult
    {
        ISyncObject SyncObject { get; }

        IRelativePath RelativePath { get; }
    }
}
