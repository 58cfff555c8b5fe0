/*
 * Wraps one project's info for a selection list, copying its fields into read-only properties and
 * tracking two mutable states, selection and availability. Each setter raises notifications only
 * on an actual change, and it also raises them for the computed properties that depend on it.
 */
using Melvitia.RemoteFileSystem.Contracts;
using Melvitia.Wpf;
using Melvitia.Applications.Tray.Properties;
using Melvitia.RemoteFileSystem.Contracts.CommonWorkspaceProjectProvider;

namespace Melvitia.Applications.Tray.Dialogs.ProjectSelection
{
    internal class ProjectEntryViewModel(CWProjectInfo projectInfo) : NotifyPropertyChangedBase
    {
        private bool _isSelected;
        private ProjectAvailability _availability;

        public CWProjectInfo ProjectInfo { get; } = projectInfo;
        /// <summary>
        /// CanAcceptSelection depends on both this and Availability, so both setters raise its
        /// change.
        /// </summary>
        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    InvokePropertyChangedEvent(nameof(IsSelected));
                    InvokePropertyChangedEvent(nameof(CanAcceptSelection));
                }
            }
        }
        public string HubName { get; } = projectInfo.HubName;
        public string ProjectId { get; } = projectInfo.ProjectId;
        public string ProjectName { get; } = projectInfo.ProjectName;
        public string RegionName { get; } = projectInfo.Region;
        public string CloudSolution { get; } = MapDriveTypeToDisplayName(projectInfo.DriveType);

        /// <summary>
        /// Two known drive-type strings map to localized banner texts; any other value is shown
        /// unchanged.
        /// </summary>
        private static string MapDriveTypeToDisplayName(string driveType)
        {
            return driveType switch
            {
                "Autodesk.DataSourceType.Fusion" => Resources.DriveBannerTextAutodeskFusion,
                "Autodesk.DataSourceType.BIMDocs" => Resources.DriveBannerTextAutodeskForma,
                _ => driveType,
            };
        }
        public ProjectAvailability Availability
        {
            get => _availability;
            set
            {
                if (_availability != value)
                {
                    _availability = value;
                    InvokePropertyChangedEvent(nameof(Availability));
                    InvokePropertyChangedEvent(nameof(IsSelectable));
                    InvokePropertyChangedEvent(nameof(CanAcceptSelection));
                }
            }
        }

        public bool IsSelectable => Availability == ProjectAvailability.Available;
        /// <summary>
        /// Example: an entry that is selected and then becomes unavailable still returns true here,
        /// while IsSelectable is false.
        /// </summary>
        public bool CanAcceptSelection => IsSelectable || IsSelected;
    }
}
