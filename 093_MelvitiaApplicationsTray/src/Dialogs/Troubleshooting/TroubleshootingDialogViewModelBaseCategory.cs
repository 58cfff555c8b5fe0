/*
 * Base view model for one troubleshooting category. It passes through the category's Id, name,
 * description and incidents, plus the project's display name, for binding. The template selector
 * and the dialog view model both switch on the Id. Its properties read the wrapped objects on each
 * access and raise no change notifications themselves.
 */
using Autodesk.Extensions;
using Melvitia.Core.SubscriptionManager;
using Melvitia.Core.Troubleshooting;
using Melvitia.Wpf;
using System.Collections.Generic;

namespace Melvitia.Applications.Tray.Dialogs.Troubleshooting
{
    internal class TroubleshootingDialogViewModelBaseCategory : NotifyPropertyChangedBase
    {
        private readonly ISubscription _project;
        private readonly ITroubleshootingCategory _category;

        public TroubleshootingDialogViewModelBaseCategory(ISubscription project, ITroubleshootingCategory category)
        {
            Check.IsNotNull(project, nameof(project));
            Check.IsNotNull(category, nameof(category));

            _project = project;
            _category = category;
        }

        public string Id => _category.Id;

        public string ProjectName => _project.DisplaySubscriptionName;

        public string Name => _category.Name;

        public string Description => _category.Description;

        public IEnumerable<ITroubleshootingIncident> Incidents => _category.Incidents;
    }
}
