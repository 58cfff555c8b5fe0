/*
 * Design-time subclass of ProjectEntryViewModel that exposes settable display strings for the
 * designer. Its parameterless constructor meets the base constructor's requirement with a
 * CWProjectInfo whose fields are all empty strings. No real project data is needed to build it.
 */
using System.ComponentModel;
using Melvitia.RemoteFileSystem.Contracts.CommonWorkspaceProjectProvider;

namespace Melvitia.Applications.Tray.Dialogs.ProjectSelection.DesignMode
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal sealed class ProjectEntryViewModelDesignMode : ProjectEntryViewModel
    {
        public string HubName { get; set; } = string.Empty;

        public string ProjectName { get; set; } = string.Empty;

        public string RegionName { get; set; } = string.Empty;

        public string CloudSolution { get; set; } = string.Empty;

        public ProjectEntryViewModelDesignMode() : base(
            new CWProjectInfo(
                HubId: string.Empty,
                HubName: string.Empty,
                ProjectId: string.Empty,
                ProjectName: string.Empty,
                ProjectWebUrl: string.Empty,
                DriveType: string.Empty,
                RootFolderId: string.Empty,
                CollectionId: string.Empty,
                FileSystemId: string.Empty,
                Region: string.Empty))
        {
        }
    }
}
