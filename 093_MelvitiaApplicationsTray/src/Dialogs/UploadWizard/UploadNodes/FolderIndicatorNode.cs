/*
 * Select-page node that stands for a folder. Its values are fixed: it is a folder, has no
 * reference status, is never missing, counts as a supported type, and has an empty list of
 * referencing parents.
 */
using System.Collections.ObjectModel;
using Autodesk.Common.IO;
using Melvitia.Common.Utilities.IO;
using Melvitia.Wpf.Commands;

namespace Melvitia.Applications.Tray.Dialogs.UploadWizard.UploadNodes
{
    internal sealed class FolderIndicatorNode : SelectUploadNodeBase, ISelectUploadNode
    {
        public FolderIndicatorNode(IFileSystemItem fileSystemItem) : base(fileSystemItem)
        {
        }

        public override bool IsFolder => true;

        public ReferenceStatus Status => ReferenceStatus.None;
        
        public bool IsFileMissing => false;
        
        public bool IsSupportedFileType => true;

        public ObservableCollection<FilePath> ReferencingParentsPaths { get; } =
            new ObservableCollection<FilePath>();

        /// <summary>
        /// A new command is built on every read, and executing it throws NotSupportedException.
        /// </summary>
        public NonConcurrentAsyncCommand ReplaceReferenceCommand =>
            new NonConcurrentAsyncCommand(() => throw new System.NotSupportedException());

        /// <summary>
        /// Has no setter and is not assigned in the constructor, so it always reads false.
        /// </summary>
        public bool IsInInitialDataSet { get; }
    }
}
