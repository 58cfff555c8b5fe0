/*
 * View model for the cloud-updates section of the troubleshooting dialog. It turns the category's
 * incidents into CloudUpdatesViewIncident rows and rebuilds them whenever the category reports an
 * update, then notifies bindings. The category subscription is made in the constructor and removed
 * only in Dispose, so Dispose must be called to detach it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Melvitia.Applications.Tray.Dialogs.Troubleshooting.CloudUpdates
{
    internal sealed class TroubleshootingDialogViewModelCloudUpdates : TroubleshootingDialogViewModelBaseCategory, IDisposable
    {
        private readonly Melvitia.Core.Troubleshooting.CloudUpdates.ICloudUpdatesTroubleshootingCategory _category;
        private readonly ICloudUpdatesExceptionFormatter _exceptionFormatter;

        public IEnumerable<CloudUpdatesViewIncident> CloudUpdatesIncidents { get; private set; }

        /// <summary>
        /// Reads the category directly each time rather than CloudUpdatesIncidents, so it reflects
        /// the category's current incidents.
        /// </summary>
        public bool HasIncidents => _category.Incidents.Any();

        public TroubleshootingDialogViewModelCloudUpdates(Melvitia.Core.SubscriptionManager.ISubscription project,
              Melvitia.Core.Troubleshooting.CloudUpdates.ICloudUpdatesTroubleshootingCategory category,
              ICloudUpdatesExceptionFormatter exceptionFormatter) : base(project, category)
        {
            Autodesk.Extensions.Check.IsNotNull(project, "project");
            Autodesk.Extensions.Check.IsNotNull(category, "category");
            Autodesk.Extensions.Check.IsNotNull(exceptionFormatter, "exceptionFormatter");
            
            _category = category;
            _exceptionFormatter = exceptionFormatter;

            _category.IncidentsUpdated += Category_IncidentsUpdated;
            CloudUpdatesIncidents = ComputeIncidents();
        }

        private void Category_IncidentsUpdated(object sender, EventArgs e)
        {
            CloudUpdatesIncidents = ComputeIncidents();
            // Both notifications are raised because HasIncidents is computed and has no setter
            // that could announce its own change.
            InvokePropertyChangedEvent(nameof(CloudUpdatesIncidents));
            InvokePropertyChangedEvent(nameof(HasIncidents));
        }

        private IEnumerable<CloudUpdatesViewIncident> ComputeIncidents()
        {
            return _category.Incidents
                .Cast<Melvitia.Core.Troubleshooting.CloudUpdates.ICloudUpdatesTroubleshootingIncident>()
                .Select(i => new CloudUpdatesViewIncident(i, _category, _exceptionFormatter))
                .OrderBy(i => !i.DisplayAsError)
                .ToArray();
        }

        public void Dispose()
        {
            _category.IncidentsUpdated -= Category_IncidentsUpdated;
        }
    }
}
