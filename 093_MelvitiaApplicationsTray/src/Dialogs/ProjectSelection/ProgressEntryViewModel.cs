/*
 * Represents a placeholder tree entry with no folder, shown under a folder node until its children
 * are loaded.
 */
using Melvitia.RemoteFileSystem.Contracts;

namespace Melvitia.Applications.Tray.Dialogs.ProjectSelection
{
    internal class ProgressEntryViewModel : EntryViewModel
    {
        public ProgressEntryViewModel(EntryViewModel parentViewModel, IRemoteFileSystem rfs) : base(parentViewModel, "Placeholder", rfs, null)
        {
        }
    }
}
