/*
 * A node type that adds no behaviour to EntryViewModel: its public constructor hands parent, name,
 * remote file system and folder item to the base unchanged.
 */
using System.ComponentModel;
using Melvitia.RemoteFileSystem.Contracts;
using Melvitia.Wpf.Utils;

namespace Melvitia.Applications.Tray.Dialogs.ProjectSelection;

internal class FolderEntryViewModel : EntryViewModel
{
    public FolderEntryViewModel(EntryViewModel parentViewModel, string name, IRemoteFileSystem remoteFileSystem,
        RemoteFileSystemItem folder) : base(parentViewModel, name, remoteFileSystem, folder)
    {
    }

    /// <summary>
    /// Hidden from editor completion; passes nothing to the base and only calls
    /// WpfUtils.ValidateIsInDesignMode.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    protected FolderEntryViewModel()
    {
        WpfUtils.ValidateIsInDesignMode();
    }
}
