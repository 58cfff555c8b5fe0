/*
 * Holds the outcome of expanding file references: the graph of files and their reference edges,
 * whether a project file is required and which one, and localized error messages. The graph and
 * the errors are required and throw ArgumentNullException when null; the project file may be null,
 * as the shared empty result shows.
 */
using System;
using System.Collections.Generic;
using Autodesk.Common.IO;

namespace Melvitia.Applications.Tray.Dialogs.DataIngestion
{
    internal sealed class ExpandFileReferencesResult : IExpandFileReferencesResult
    {
        public ExpandFileReferencesResult(ILocalFileGraph filesGraph, bool isInventorProjectFileRequired, FilePath inventorProjectFile, IEnumerable<string> localizedErrors)
        {
            FilesGraph = filesGraph ?? throw new ArgumentNullException(nameof(filesGraph));
            IsInventorProjectFileRequired = isInventorProjectFileRequired;
            InventorProjectFile = inventorProjectFile;
            LocalizedErrors = localizedErrors ?? throw new ArgumentNullException(nameof(localizedErrors));
        }

        public ILocalFileGraph FilesGraph { get; }

        public bool IsInventorProjectFileRequired { get; }

        public FilePath InventorProjectFile { get; }

        public IEnumerable<string> LocalizedErrors { get; }
    }
}
