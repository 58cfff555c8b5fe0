/*
 * Common shape of an upload tree node: origin path and item, parent path, folder and
 * related-data-folder flags, expansion state, icon, name, and string path and key values for
 * binding, with changes raised through INotifyPropertyChanged.
 */
using System.ComponentModel;
using System.Windows.Media;
using Autodesk.Common.IO;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Common.Utilities.IO;

namespace Melvitia.Applications.Tray.Dialogs.UploadWizard.UploadNodes
{
    internal interface IUploadNode : INotifyPropertyChanged
    {
        IFileSystemPath OriginPath { get; }
        IFileSystemItem FileSystemItem { get; }
        FolderPath OriginParentPath { get; }
        bool IsFolder { get; }
        bool IsRelatedDataFolder { get; }
        bool Expanded { get; }
        ImageSource IconSource { get; }
        FileSystemName Name { get; }
        string PathValue { get; }
        string ParentPathValue { get; }
        string KeyValue { get; }
        string ParentKeyValue { get; }
    }
}
