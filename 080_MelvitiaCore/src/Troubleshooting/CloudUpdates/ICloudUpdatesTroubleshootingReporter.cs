using System;
using Melvitia.Core.Troubleshooting.CloudUpdates.Reporting;

namespace Melvitia.Core.Troubleshooting.CloudUpdates
{
    /// <summary>Tells the reporters each time the cloud-update incidents were computed.</summary>
    internal interface ICloudUpdatesTroubleshootingReporter
    {
        event EventHandler<CloudUpdateIncidentsCalculatedEventArgs>? CloudUpdateIncidentsComputed;
    }
}
