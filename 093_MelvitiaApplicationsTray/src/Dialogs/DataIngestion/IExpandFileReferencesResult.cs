/*
 * Result of following file references: the file graph, whether a project file is required and
 * which one, and localized errors.
 */
using Autodesk.Common.IO;
using System.Collections.Generic;

namespace Melvitia.Applications.Tray.Dialogs.DataIngestion
{
    internal interface IExpandFileReferencesResult
    {
        ILocalFileGraph FilesGraph { get; }
        bool IsInventorProjectFileRequired { get; }
        FilePath InventorProjectFile { get; }
        IEnumerable<string> LocalizedErrors { get; }
    }
}
