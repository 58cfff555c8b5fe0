using System;
using System.Collections.Generic;
using Autodesk.Common.Exceptions;
using Autodesk.Common.IO;
using Autodesk.Extensions;
using Melvitia.Common.Contracts;
using Melvitia.Common.Contracts.Currency;

namespace Melvitia.Common.Contracts.Interfaces;

public interface ICopyService
{
    event Action<Exception>? CopyErrorOccurred;

    event Action? UnsupportedFileTypeEncountered;

    event Action? DifferentParentFolderEncountered;

    event Action<ILocationValidationResult>? LocationErrorEncountered;

    void CopyFiles( IEnumerable<IFileSystemPath> sourcePaths, FolderPath destinationPath, IExpandSourcePathsResult expandSourcePathsResult, bool deleteSourceAfterCopy);

    bool ValidateDestinationPath(FolderPath destinationPath, bool notifyOnError = true);

    IExpandSourcePathsResult ExpandSourcePathsAndCheckAnyReferenceSupportedFiles(IEnumerable<IFileSystemPath> sourcePaths);

    bool SourcePathsHaveSameParentFolder(IEnumerable<IFileSystemPath> sourcePaths);

    bool ValidateSourcePathsHaveSameParentFolder(IEnumerable<IFileSystemPath> sourcePaths);
}
