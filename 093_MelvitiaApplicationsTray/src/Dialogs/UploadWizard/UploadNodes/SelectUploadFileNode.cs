/*
 * Selection node for a single file. Besides the base's checked and enabled state, it carries the
 * file's reference status, whether its type is supported, whether it was in the initial data set,
 * and the files that reference it. Replacing a reference is delegated to the callback handed in at
 * construction, which receives this node's origin path as a file path.
 */
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.Common.Utilities.IO;
using Melvitia.Wpf.Commands;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Windows.Media;
using Autodesk.Common.IO;

namespace Melvitia.Applications.Tray.Dialogs.UploadWizard.UploadNodes
{
    [DebuggerDisplay("{" + nameof(Name) + "}; " + "ReferenceStatus: {" + nameof(Status) + "}")]
    internal sealed class SelectUploadFileNode : SelectUploadNodeBase, ISelectUploadNode
    {
        private System.Func<Autodesk.Common.IO.FilePath,System.Threading.Tasks.Task> _replaceReferenceFunc;

        public SelectUploadFileNode(
            IFileSystemItem fileSystemItem,
            ReferenceStatus status,
            ImageSource iconSource,
            System.Func<Autodesk.Common.IO.FilePath, System.Threading.Tasks.Task> replaceReferenceFunc,
            bool isSupportedFileType,
            IEnumerable<FilePath> referencingParents,
            bool isInInitialDataSet)
            : base(fileSystemItem, iconSource)
        {
            this._replaceReferenceFunc = replaceReferenceFunc;
            Status = status;
            IsInInitialDataSet = isInInitialDataSet;
            IsSupportedFileType = isSupportedFileType;
            // The referencing parents are copied into a new observable collection, so later
            // changes to the passed sequence are not seen here.
            ReferencingParentsPaths = new ObservableCollection<FilePath>(referencingParents);
        }

        public ReferenceStatus Status { get; }

        public bool IsInInitialDataSet { get; }

        public bool IsFileMissing => Status == ReferenceStatus.IsFileMissing;

        public bool IsSupportedFileType { get; }

        /// <summary>
        /// Each read of this property builds a new command around the same handler.
        /// </summary>
        public NonConcurrentAsyncCommand ReplaceReferenceCommand => new NonConcurrentAsyncCommand(InvokeReplaceReferenceAsync);

        public ObservableCollection<FilePath> ReferencingParentsPaths { get; }

        private async System.Threading.Tasks.Task InvokeReplaceReferenceAsync()
        {
            // OriginPath throws through the base when it is null, before the callback runs.
            FilePath originFilePath = OriginPath.Value.ToFilePath();
            await _replaceReferenceFunc.Invoke(originFilePath);
        }
    }
}
