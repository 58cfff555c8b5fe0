/*
 * Exists so that constructing it requires an analytics watcher instance. The watcher is checked
 * for null but not stored; obtaining it is the only effect.
 */
using Autodesk.Extensions;
using Melvitia.Applications.Tray.Dialogs.UploadWizard.Analytics;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Applications.Tray.Implementations
{
    internal sealed class CreateOnScopeCreatedDependencies : ICreateOnScopeCreatedDependencies
    {
        public CreateOnScopeCreatedDependencies(
            UploadWithReferencesAnalyticsScopedWatcher uploadWithReferencesAnalyticsScopedWatcher)
        {
            uploadWithReferencesAnalyticsScopedWatcher.IsNotNull();
        }
    }
}
