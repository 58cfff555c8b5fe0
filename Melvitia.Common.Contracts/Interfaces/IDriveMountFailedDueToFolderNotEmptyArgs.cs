using Autodesk.Common.IO;

namespace Melvitia.Common.Contracts.Interfaces;

/// <summary>A drive could not be mounted because its folder already holds items.</summary>
public interface IDriveMountFailedDueToFolderNotEmptyArgs
{
    FolderPath FolderPath { get; }
}
