/*
 * Builds the process validator and the desktop connector service object for the server. The
 * constructor only stores the injected logger, settings, drive, project and subscription
 * collaborators. CreateDesktopConnectorServiceInternalAsync forwards them to
 * DesktopConnectorService.CreateAsync, together with the caller's execution context, facilities
 * and connector loader. Which validator is used depends on the settings'
 * EnsureExternalProcessAllowed flag, which is read again each time a validator is created.
 */
using Melvitia.Common.Utilities.Security;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Core;
using Melvitia.Core.Drive;
using Melvitia.Core.ProjectManager;
using Melvitia.Core.SubscriptionManager;
using Melvitia.RemoteFileSystem.Contracts;
using Melvitia.Server.Core.Service.DesktopConnectorService.vtip;
using Melvitia.Server.Core.Utils;
using Melvitia.Server.Core.Utils.LoggingInterfaces;
using Melvitia.Server.Core.Validators;
using System;
using System.Threading.Tasks;


namespace Melvitia.Server.Core.Service
{
    internal sealed class MelvitiaServicesFactory : IMelvitiaServicesFactory
    {
        private IMelvitiaServicesFactorySettings _iMelvitiaServicesFactorySettings;
        private ICoreLogger _iLogger;
        private IPropertyHelper _iPropertyHelper;
        private IDriveSelector _iDriveSelector;
        private ISubscriptionToProjectMapper _iSubscriptionToProjectIdMapper;
        private IProjectManager _iProjectManager;
        private IReadOnlySubscriptionManager _iSubscriptionManager;
        private ISubscriber _iSubscriber;
        private ISubscriptionSyncTracker _iSubscriptionSyncTracker;
        private IValidatedFeatureFlags _iValidatedFeatureFlags;

        public MelvitiaServicesFactory(
            IMelvitiaServicesFactorySettings melvitiaServicesFactorySettings,
            ICoreLogger coreLogger,
            IPropertyHelper propertyHelper,
            IDriveSelector driveSelector,
            ISubscriptionToProjectMapper subscriptionToProjectMapper,
            IProjectManager projectManager,
            IReadOnlySubscriptionManager subscriptionManager,
            ISubscriber subscriber,
            ISubscriptionSyncTracker subscriptionSyncTracker,
            IValidatedFeatureFlags validatedFeatureFlags)
        {
            _iMelvitiaServicesFactorySettings = melvitiaServicesFactorySettings;
            _iLogger = coreLogger;
            _iPropertyHelper = propertyHelper;
            _iDriveSelector = driveSelector;
            _iSubscriptionToProjectIdMapper = subscriptionToProjectMapper;
            _iProjectManager = projectManager;
            _iSubscriptionManager = subscriptionManager;
            _iSubscriber = subscriber;
            _iSubscriptionSyncTracker = subscriptionSyncTracker;
            _iValidatedFeatureFlags = validatedFeatureFlags;
        }

        public IProcessValidator CreateProcessValidator()
        {
            // The flag is read on every call rather than cached in the constructor, so each
            // validator reflects the settings' value at the moment it is created.
            if (_iMelvitiaServicesFactorySettings.EnsureExternalProcessAllowed)
            {
                var trustVerifier = new WindowsTrustVerifier();
                // These organization names are handed to ExternalProcessValidator along with the
                // Windows trust verifier and the logger's underlying Logger. They are fixed here
                // rather than read from configuration.
                string[] trustedOrg = { "Examplesoft", "Examplesoft, inc." };
                return new ExternalProcessValidator(trustVerifier, trustedOrg, _iLogger.Logger);
            }
            // With the flag off, a ProcessValidatorStub constructed with true is returned and no
            // trust verifier is created.
            return new ProcessValidatorStub(true);
        }

        public async Task<IDesktopConnectorServiceInternal> CreateDesktopConnectorServiceInternalAsync(
            ExecutionContext context,
            IFacilities facilities,
            IDataSourceConnectorLoader connectorLoader)
        {
            // A fresh validator is built for each service created, so the flag is evaluated once
            // per creation.
            var processValidator = CreateProcessValidator();
            // ConfigureAwait(false) lets the continuation run without returning to the caller's
            // synchronization context. The created service is returned through the internal
            // interface.
            var dcsi = await DesktopConnectorService.vtip.DesktopConnectorService
                .CreateAsync(
                    context,
                    facilities,
                    connectorLoader,
                    _iPropertyHelper,
                    processValidator,
                     _iDriveSelector,
                    _iSubscriptionToProjectIdMapper,
                    _iProjectManager,
                    _iSubscriptionManager,
                    _iSubscriber,
                     _iSubscriptionSyncTracker,
                     _iValidatedFeatureFlags)
                .ConfigureAwait(false);
            return dcsi;
        }
    }
}
