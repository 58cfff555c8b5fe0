/*
 * Turns one cloud-updates troubleshooting incident into display-ready values. The constructor
 * computes each shown value once, from three sources: the incident's operation, its path relative
 * to the category's workspace, and the formatter's rendering of its exception. Only FullPath is
 * read live from the incident, and every other property is fixed after construction.
 */
using System;
using Autodesk.Common.IO;
using Melvitia.Core;
using Melvitia.Core.Troubleshooting.CloudUpdates;

namespace Melvitia.Applications.Tray.Dialogs.Troubleshooting.CloudUpdates
{
    internal sealed class CloudUpdatesViewIncident
    {
        private readonly ICloudUpdatesTroubleshootingIncident _incident;

        public FileSystemPath FullPath => _incident.FullPath;

        public RelativePath RelativePath { get; }

        public string Status { get; }

        public string Operation { get; }

        public string Tooltip { get; }

        public bool DisplayAsError { get; }

        public CloudUpdatesViewIncident(ICloudUpdatesTroubleshootingIncident incident,
              ICloudUpdatesTroubleshootingCategory category,
              ICloudUpdatesExceptionFormatter exceptionFormatter)
        {
            // All three arguments are checked for null before any of them is dereferenced below.
            Autodesk.Extensions.Check.IsNotNull<ICloudUpdatesTroubleshootingIncident>(incident, "incident");
            Autodesk.Extensions.Check.IsNotNull<ICloudUpdatesTroubleshootingCategory>(category, "category");
            Autodesk.Extensions.Check.IsNotNull<ICloudUpdatesExceptionFormatter>(exceptionFormatter, "exceptionFormatter");

            // The field must be set before GetOperationString runs, because that method reads the
            // operation through it.
            _incident = incident;

            Operation = GetOperationString();
            // The path is made relative to the category's workspace, so rows show the location
            // inside the workspace rather than the full disk path.
            RelativePath = new RelativePath(
                Autodesk.Common.IO.Directory.RelativePathFromFullPath(category.Workspace, incident.FullPath));

            // One formatter call supplies the label, the tooltip text and the error flag, so the
            // three always describe the same formatting of the exception.
            var formatted = exceptionFormatter.FormatException(incident.Exception);
            Status = formatted.Label;
            Tooltip = formatted.Description;
            DisplayAsError = formatted.DisplayAsError;
        }

        private string GetOperationString()
        {
            switch (_incident.Operation)
            {
                case RemoteToLocalOperation.Add:
                    return Properties.Resources.TroubleshootingIncidentOperationAdd;
                case RemoteToLocalOperation.Update:
                    return Properties.Resources.TroubleshootingIncidentOperationUpdate;
                case RemoteToLocalOperation.Move:
                    return Properties.Resources.TroubleshootingIncidentOperationMove;
                case RemoteToLocalOperation.Delete:
                    return Properties.Resources.TroubleshootingIncidentOperationDelete;
                case RemoteToLocalOperation.Unknown:
                    return Properties.Resources.TroubleshootingIncidentOperationUnknown;
                default:
                    // Any operation value outside the five handled cases throws, so constructing a
                    // view incident fails for it.
                    throw new ArgumentOutOfRangeException(nameof(Operation), $"{_incident.Operation} is not recognized");
            }
        }
    }
}
