using System;
using System.Collections.Generic;
using Autodesk.Common.IO;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IWorkspaceScannerAnalyticsData
{
    DateTime UtcStartTime { get; }

    Guid ScanId { get; }

    bool Success { get; set; }

    Exception Exception { get; set; }

    string ActivityInterruptPath { get; set; }

    FileSystemPath ProjectRootPath { get; set; }

    FileSystemPath TargetScanPath { get; set; }

    int? HintPathCount { get; set; }

    long? FileCount { get; set; }

    long? FolderCount { get; set; }

    string DiagnosticMessage { get; set; }

    WorkspaceScanType ScanType { get; set; }

    IReadOnlyDictionary<TimeStampMarkers, DateTime> TimeStamps { get; }

    void RecordTimeStamp(TimeStampMarkers marker);

    enum WorkspaceScanType
    {
        Startup,
        Manual,
        ScanNowCommand,
        Full,
        FullWorkspaceScan,
        Partial,
    }

    enum TimeStampMarkers
    {
        Start,
        PreScan,
        StoreLock,
        StoreUnlock,
        PostGather,
        ScanRevS1Start,
        ScanRevS2Start,
        ScanRevS2FileHashing,
        ScanRevS4Start,
        ScanRevS5Start,
        ScanRevS6Start,
        DuplicateRemovalStart,
        DuplicateRemovalEnd,
        ProcessScanBroadcastStart,
        ProcessScanBroadcastEnd,
        StartDatabaseAndWorkspaceFileSystemChanges,
        EndDatabaseAndWorkspaceFileSystemChanges,
        DuplicateCheck,
        StoreWriteLoc,
        PostWriteLock,
    }
}
