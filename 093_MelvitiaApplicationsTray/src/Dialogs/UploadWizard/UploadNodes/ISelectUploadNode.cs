/*
 * Tree node for the wizard's selection step. Besides the shared path, name, icon and key data, it
 * carries a reference status, missing and supported-type flags, an enabled flag, a nullable check
 * state, a command for replacing its reference, and the paths that reference it.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Media;
using Autodesk.Common.IO;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Common.Utilities.IO;
using Melvitia.Wpf.Commands;

namespace Melvitia.Applications.Tray.Dialogs.UploadWizard.UploadNodes
{
    internal interface ISelectUploadNode : INotifyPropertyChanged
    {
        ReferenceStatus Status { get; }
        bool IsFileMissing { get; }
        bool IsSupportedFileType { get; }
        /// <summary>
        /// Nullable, so the bound check box can show a third, indeterminate state as well as
        /// checked and unchecked.
        /// </summary>
        bool? IsChecked { get; set; }
        bool IsEnabled { get; set; }
        bool Expanded { get; }
        NonConcurrentAsyncCommand ReplaceReferenceCommand { get; }

        IFileSystemPath OriginPath { get; }
        IFileSystemItem FileSystemItem { get; }
        FolderPath OriginParentPath { get; }
        bool IsFolder { get; }
        FileSystemName Name { get; }
        string ParentPathValue { get; }
        ImageSource IconSource { get; }
        string KeyValue { get; }
        string ParentKeyValue { get; }

        /// <summary>
        /// Associated referencing parent paths that could be their parent folders or own referenced file
        /// </summary>
        ObservableCollection<FilePath> ReferencingParentsPaths { get; }
        bool IsInInitialDataSet { get; }
    }
}
