/*
 * Reports a file as online-only when any injected detector claims it; a null path or an empty
 * detector list gives false.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Autodesk.Common.IO;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Core.OnlineOnlyFiles.Detectors;


namespace Melvitia.Core.OnlineOnlyFiles;

/// <inheritdoc/>
internal sealed class OnlineOnlyFileService : IOnlineOnlyFileService
{
    private readonly List<IOnlineOnlyFileDetector> _detectors;

    public OnlineOnlyFileService(
        IEnumerable<IOnlineOnlyFileDetector> detectors)
    {
        // The detector sequence is copied once at construction.
        _detectors = (detectors ?? throw new ArgumentNullException(nameof(detectors))).ToList();
    }
    
    public bool IsOnlineOnlyFile(IFilePath filePath)
    {
        return filePath is not null && _detectors.Exists(detector => detector.IsOnlineOnlyFile(filePath));
    }
}
