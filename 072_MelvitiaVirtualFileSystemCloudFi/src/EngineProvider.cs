/*
 * Adapts the CloudFileApi engine to the drive's start and stop contract and to its subscription
 * registration. Start passes this object to the registrar's RegisterCloudFileServices at most once
 * per successful call, then starts the engine and turns a failure to connect to the sync root into
 * DriveMountFailedException. Stop only stops the engine. Subscribing and unsubscribing a path map
 * straight to adding or removing a virtual sync root on the engine.
 */
using Autodesk.Extensions;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Common.Contracts.FileSystem.Virtual;
using Melvitia.VirtualFileSystem.Contracts;

namespace Melvitia.VirtualFileSystem.CloudFileApi
{
    /// <summary>
    /// Implementation of IEngineProvider for the CloudFileAPi.
    /// </summary>
    internal sealed class EngineProvider : IEngineProvider, IEngineSubscriptionRegistration
    {
        readonly global::CloudFileApi.IEngine _engine;
        readonly ICloudFileApiServicesRegistar _registrar;
        bool _cloudServicesRegistered;

        /// <summary>
        /// Initialize a new instance of this class.
        /// </summary>
        /// <param name="engine">Cloudfile API engine.</param>
        /// <param name="registrar">Cloudfile registrar.</param>
        public EngineProvider(global::CloudFileApi.IEngine engine,
            ICloudFileApiServicesRegistar registrar)
        {
            Check.IsNotNull(engine, nameof(engine));
            Check.IsNotNull(registrar, nameof(registrar));

            _engine = engine;
            _registrar = registrar;
        }

        public void Start()
        {
            // The flag is set only after registration returns, so a throwing registration is tried
            // again on the next Start, and later Start calls skip it.
            if (!_cloudServicesRegistered)
            {
                _registrar.RegisterCloudFileServices(this);
                _cloudServicesRegistered = true;
            }

            try
            {
                _engine.Start();
            }
            catch (global::CloudFileApi.CouldNotConnectToSyncRootCloudFileApiException e)
            {
                // Only the connect-to-sync-root failure is translated, and the original is kept as
                // the inner exception; any other engine exception propagates unchanged.
                throw new DriveMountFailedException(e.Message, e);
            }
        }

        public void Stop()
        {
            _engine.Stop();
        }

        /// <inheritdoc cref="IEngineSubscriptionRegistration.RegisterSubscription" />
        public void RegisterSubscription(Autodesk.Common.IO.FileSystemPath path)
        {
            _engine.AddVirtualSyncRoot(path);
        }

        /// <inheritdoc cref="IEngineSubscriptionRegistration.UnregisterSubscription" />
        public void UnregisterSubscription(Autodesk.Common.IO.FileSystemPath path)
        {
            _engine.RemoveVirtualSyncRoot(path);
        }
    }
}
