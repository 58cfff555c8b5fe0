using System;
using Melvitia.Core.Troubleshooting.LocalScan.Reporting;

namespace Melvitia.Core.Troubleshooting.LocalScan
{
    /// <summary>Tells the reporters each time scan incidents were computed or duplicate ids were met.</summary>
    internal interface IScanTroubleshootingReporter
    {
        event EventHandler<ScanIncidentsCalculatedEventArgs> ScanIncidentsComputed;

        event EventHandler<DuplicateIdsEncounteredEventArgs> DuplicateIdsEncountered;
    }
}
