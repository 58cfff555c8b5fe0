using System.Collections.Generic;
using Autodesk.Common.IO;

namespace Melvitia.Common.Contracts.Interfaces;

/// <summary>A drive could not be mounted because these items are in its folder.</summary>
public interface IDriveMountFailedDueToUnexpectedItemsArgs
{
    IEnumerable<FileSystemPath> UnexpectedPaths { get; }
}
