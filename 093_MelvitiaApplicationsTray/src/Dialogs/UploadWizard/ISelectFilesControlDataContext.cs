/*
 * Data context for the file selection control. It holds the candidate nodes, a
 * NonConcurrentAsyncCommand to browse for a project file, and that file's path and visibility. It
 * also holds flags for missing references and for showing only the files that have issues.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Melvitia.Applications.Tray.Dialogs.UploadWizard.UploadNodes;
using Melvitia.Wpf.Commands;

namespace Melvitia.Applications.Tray.Dialogs.UploadWizard
{
    internal interface ISelectFilesControlDataContext : ISelectControlDataContextBase, INotifyPropertyChanged
    {
        IReadOnlyCollection<ISelectUploadNode> SelectCandidateNodes { get; }
        NonConcurrentAsyncCommand BrowseForInventorProjectFileCommand { get; }
        bool IsInventorProjectFilePathVisible { get; }
        string InventorProjectFilePath { get; }
        bool HasMissingReferences { get; }
        bool ShowOnlyFilesWithIssues { get; }
    }
}
