using System.Collections.Generic;

namespace Melvitia.API.Internal.Contracts.FileService.Request
{
    /// <summary>The files to lock (or unlock), one result each.</summary>
    public interface ILockFilesRequest
    {
        IReadOnlyList<string> FilePaths { get; }
    }
}
