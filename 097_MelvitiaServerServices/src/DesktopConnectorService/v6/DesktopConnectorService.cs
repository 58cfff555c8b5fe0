/*
 * Exposes a v6 WCF contract whose operations mostly hand each request to a vtip
 * IDesktopConnectorService. On the way in, v6 data contracts are converted with ToTip; on the way
 * out, vtip results are wrapped in v6 contracts. A single instance serves all calls concurrently
 * and shares only the two readonly collaborators set in the constructor. Each forwarding operation
 * runs inside an APIWrapper overload, which re-types vtip faults to v6 faults, logs other errors
 * under a prefixed scope and replies with MelvitiaFault or ProviderFault, or with an empty result
 * for some cancelled calls. A chain of behaviours from GetServiceBehaviors installs a header
 * inspector that rejects clients newer than MinorVersion.
 */
using Autodesk.Common.Exceptions;
using Autodesk.Extensions;
using Melvitia.Server.Core.Exceptions;
using Melvitia.Server.Core.Messaging;
using Melvitia.Server.Core.Service;
using Melvitia.Server.Core.Service.DesktopConnectorService.vtip;
using Melvitia.Server.Core.Utils;
using Melvitia.Server.Services.DesktopConnectorService.BackwardCompatibility;
using Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System;
using System.Globalization;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using DropEffect = Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.DropEffect;
using ChildOptions = Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.ChildOptions;

namespace Melvitia.Server.Services.DesktopConnectorService.v6
{
    /// <summary>
    /// With InstanceContextMode.Single and ConcurrencyMode.Multiple, one object handles every call
    /// and calls may overlap, so members must not keep per-call state; the two readonly fields set
    /// in the constructor are the only instance fields. IncludeExceptionDetailInFaults sends
    /// exception details in faults, and MaxItemsInObjectGraph is set to int.MaxValue.
    /// </summary>
    [ServiceBehavior(AddressFilterMode = AddressFilterMode.Exact,
                     AutomaticSessionShutdown = true,
                     ConcurrencyMode = ConcurrencyMode.Multiple,
                     ConfigurationName = "DesktopConnectorService",
                     EnsureOrderedDispatch = false,
                     IgnoreExtensionDataObject = false,
                     IncludeExceptionDetailInFaults = true,
                     InstanceContextMode = InstanceContextMode.Single,
                     MaxItemsInObjectGraph = 2147483647,
                     Name = "DesktopConnectorService",
                     Namespace = "http://schemas.vendor.example/ws/DesktopConnectorService/v6",
                     UseSynchronizationContext = false,
                     ValidateMustUnderstand = true)]
    sealed class DesktopConnectorService : WcfServiceBase, IDesktopConnectorService
    {
        #region constants
        /// <summary>
        /// Name and Namespace repeat the literal values written in the ServiceBehavior attribute
        /// above, so a change must be made in both places; Name is also used as the
        /// ExpectedErrorSource of the version fault.
        /// </summary>
        internal const string Name              = "DesktopConnectorService";
        internal const string Namespace         = "http://schemas.vendor.example/ws/DesktopConnectorService/v6";
        internal const string Endpoint          = "://localhost/Vendor/DesktopConnectorService/v6";
        internal const string Abbreviation      = "DS";
        internal const string VersionAbbreviation = "v6";
        /// <summary>
        /// Highest client minor version accepted: a Minor-Version header of 3 or more is rejected
        /// by the inspector, while 2 or less, or no header at all, is let through.
        /// </summary>
        internal const int    MinorVersion      = 2;
        /// <summary>
        /// Evaluates to "v6.DesktopConnectorService error: ", to which the operation name is
        /// appended when errors are logged, e.g. "v6.DesktopConnectorService error: GetChildren".
        /// </summary>
        private const string ExceptionPrefix    = VersionAbbreviation + "." + Name + " error: ";
        #endregion constants

        #region private members
        /// <summary>
        /// The forwarding operations delegate to this vtip service; since one instance serves
        /// concurrent calls, it is used from several threads at once.
        /// </summary>
        private readonly Melvitia.Server.Core.Service.DesktopConnectorService.vtip.IDesktopConnectorService _tipService;
        /// <summary>
        /// Maps property data between pre-v7 and current shapes: requested ids are mapped forward
        /// in GetProperties, and definitions and values coming back are mapped to pre-v7 form
        /// before being wrapped in v6 contracts.
        /// </summary>
        private readonly Melvitia.Server.Services.DesktopConnectorService.BackwardCompatibility.IPropertiesBackwardCompatibilityPreV7 _propertiesBackwardCompatibilityPreV7;
        #region VersionHandling
        /// <summary>
        /// Service-level hook that attaches a VersionHandlingBehavior to each endpoint of the
        /// service description when the host applies dispatch behaviours; its other
        /// IServiceBehavior members have nothing to do.
        /// </summary>
        private class VersionHandlingServiceBehavior : IServiceBehavior
        {
            #region IServiceBehavior
            public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase,
                                            Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
            {
            }

            public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
            {
                foreach (ServiceEndpoint endpoint in serviceDescription.Endpoints)
                {
                    // Each endpoint gets its own behaviour instance, and through it its own
                    // inspector.
                    endpoint.EndpointBehaviors.Add(new DesktopConnectorService.VersionHandlingBehavior());
                }
            }

            public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
            {
            }
            #endregion
        }

        /// <summary>
        /// Endpoint-level hook that works only on the dispatch side by adding a
        /// VersioningMessageInspector; ApplyClientBehavior is empty, so client runtimes get no
        /// version handling from it.
        /// </summary>
        private class VersionHandlingBehavior : IEndpointBehavior
        {
            public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
            {
            }

            public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
            {
            }

            public void ApplyDispatchBehavior(ServiceEndpoint endpoint, System.ServiceModel.Dispatcher.EndpointDispatcher endpointDispatcher)
            {
                VersioningMessageInspector inspector = new Melvitia.Server.Services.DesktopConnectorService.v6.DesktopConnectorService.VersioningMessageInspector();
                // Inspectors in this collection see each incoming message before it is dispatched
                // to an operation, so a version failure never reaches the service methods or
                // APIWrapper.
                endpointDispatcher.DispatchRuntime.MessageInspectors.Add(inspector);
            }

            public void Validate(ServiceEndpoint endpoint)
            {
            }
        }

        /// <summary>
        /// Checks the optional Minor-Version header on each request and leaves replies untouched.
        /// </summary>
        private class VersioningMessageInspector : IDispatchMessageInspector
        {
            public object AfterReceiveRequest(ref Message request, IClientChannel channel,
                System.ServiceModel.InstanceContext instanceContext)
            {
                // The header is looked up by name with an empty namespace; FindHeader returns -1
                // when it is missing, and such a request is accepted.
                int headerIndex = request.Headers.FindHeader("Minor-Version", string.Empty);

                if (headerIndex >= 0)
                {
                    int minorVersion = request.Headers.GetHeader<int>(headerIndex);
                    // Example: a client sending 3 exceeds MinorVersion 2 and is rejected; a client
                    // sending 2 or 1 passes.
                    if (minorVersion > MinorVersion)
                    {
                        // Thrown from the inspector, this fault is built directly as a v6
                        // MelvitiaFault with the fixed ExpectedErrorCode UnsupportedMinorVersion
                        // instead of going through the fault helpers below.
                        throw new FaultException<Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.MelvitiaFault>(new Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.MelvitiaFault()
                        {
                            Details = "Client minor version exceeds what is currently available from this service",
                            ExpectedErrorCode = "UnsupportedMinorVersion",
                            ExpectedErrorSource = DesktopConnectorService.Name
                        });
                    }
                }

                // Null is the correlation state passed to BeforeSendReply, which ignores it.
                return null;
            }

            public void BeforeSendReply(ref Message reply, object correlationState)
            {
            }
        }
        #endregion
        #endregion

        #region Construction

        /// <summary>
        /// Both collaborators are required; Check.IsNotNull rejects a null argument before any
        /// field is set, so a constructed instance always holds both.
        /// </summary>
        public DesktopConnectorService(Melvitia.Server.Core.Service.DesktopConnectorService.vtip.IDesktopConnectorService tipService,
                                       IPropertiesBackwardCompatibilityPreV7 propertiesBackwardCompatibilityPreV7)
        {
            Check.IsNotNull(tipService, "tipService");
            Check.IsNotNull(propertiesBackwardCompatibilityPreV7, "propertiesBackwardCompatibilityPreV7");
            _tipService = tipService;
            _propertiesBackwardCompatibilityPreV7 = propertiesBackwardCompatibilityPreV7;
        }
        #endregion construction

        #region static interface methods

        /// <summary>
        /// Starts the chain VersionHandlingServiceBehavior, then VersionHandlingBehavior per
        /// endpoint, then VersioningMessageInspector; in this class that chain begins only from the
        /// list returned here, so the Minor-Version check runs only on hosts that add these
        /// behaviours.
        /// </summary>
        public static IEnumerable<IServiceBehavior> GetServiceBehaviors()
        {
            var behaviours = new List<System.ServiceModel.Description.IServiceBehavior>();
            var versionBehaviours = new VersionHandlingServiceBehavior();
            behaviours.Add(versionBehaviours);
            return behaviours;
        }

        #endregion

        #region instance methods
        public override ServiceInformation GetServiceInformation()
        {
            // Describes the service with its Name, Abbreviation, VersionAbbreviation and Namespace
            // constants together with two fixed arguments.
            return new ServiceInformation(Name, Abbreviation, VersionAbbreviation, Namespace, "ProcId", true);
        }

        /// <summary>
        /// Only ParentWindowHandle is taken from the v6 context; a null context maps to
        /// IntPtr.Zero, and GetExecutionContext builds the vtip context from that handle.
        /// </summary>
        private Melvitia.Server.Core.Service.DesktopConnectorService.vtip.ExecutionContext GetTipExecutionContext(Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.ExecutionContext executionContext)
        {
            IntPtr parentWindowHandle = IntPtr.Zero;
            if (executionContext != null)
                parentWindowHandle = executionContext.ParentWindowHandle;
            return GetExecutionContext(parentWindowHandle);
        }

        public DropEffect CanDropFilesOnContainer(Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.ExecutionContext context, DropEffect allowedDropEffect, Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.ClipboardDataObject clipboardData, Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.ItemId itemId)
        {
            // The drop effect is converted with ToEnum in both directions, and null clipboard data
            // or a null item id is passed on as null because of the ?. operators.
            return APIWrapper(() => _tipService.CanDropFilesOnContainer(GetTipExecutionContext(context), allowedDropEffect.ToEnum<Melvitia.Server.Core.Service.DesktopConnectorService.vtip.DropEffect>(), clipboardData?.ToTip(), itemId?.ToTip()).ToEnum<DropEffect>(), "CanDropFilesOnContainer");
        }

        public void Discover()
        {
            // Uses the void APIWrapper, so a general error goes through ProcessException, which
            // may show it in a tray balloon and in that case turns off logging to file.
            this.APIWrapper(() => _tipService.Discover(), "Discover");
        }

        public Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.CommandResult DropFilesOnContainer(Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.ExecutionContext executionContext, DropEffect allowedDropEffect, Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.ClipboardDataObject clipboardData, Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.ItemId container)
        {

            // Passes null for the provider handler, which APIWrapper replaces with the standard
            // one, and a cancellable general handler, so a cancelled drop returns an empty
            // CommandResult instead of a fault.
            return APIWrapper(() =>
            {
                Melvitia.Server.Core.Service.DesktopConnectorService.vtip.CommandResult result = _tipService.DropFilesOnContainer(GetTipExecutionContext(executionContext), allowedDropEffect.ToEnum<Melvitia.Server.Core.Service.DesktopConnectorService.vtip.DropEffect>(), clipboardData?.ToTip(), container?.ToTip());
                // A null vtip result is passed back as null rather than as an empty CommandResult.
                if (result == null)
                    return null;
                return new Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.CommandResult(result);
            }, null,
            (ex, mn) =>
            {
                return CancellableExceptionHandler(ex, mn, new Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.CommandResult());
            }, "DropFilesOnContainer");
        }

        public Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.CommandResult ExecuteCommand(Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.ExecutionContext executionContext, Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.Command command, Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.CommandContext commandContext)
        {
            return APIWrapper(() =>
            {
                // Same shape as DropFilesOnContainer: a null command or command context is passed
                // as null, and cancellation yields an empty CommandResult.
                Melvitia.Server.Core.Service.DesktopConnectorService.vtip.CommandResult result = _tipService.ExecuteCommand(GetTipExecutionContext(executionContext), command?.ToTip(), commandContext?.ToTip());
                if (result == null)
                    return null;
                return new Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.CommandResult(result);
            }, null,
            (ex, mn) =>
            {
                return CancellableExceptionHandler(ex, mn, new Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.CommandResult());
            }, "ExecuteCommand");
        }

        public void Exit()
        {
            this.APIWrapper(() => _tipService.Exit(), "Exit");
        }

        public void FileClosedWithinRunningProcess(Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.ExecutionContext executionContext, int processId, string closedFilePath)
        {
            this.APIWrapper(() =>
            {
                // processId and closedFilePath are forwarded unchanged, with no checks in this
                // layer.
                _tipService.FileClosedWithinRunningProcess(GetTipExecutionContext(executionContext), processId, closedFilePath);
            }, "FileClosedWithinRunningProcess");
        }

        public IEnumerable<Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.PropertyDefinition> GetAvailablePropertyDefinitions(Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.ExecutionContext executionContext, Guid dataSourceInstanceId)
        {
            return APIWrapper(() =>
            {
                IEnumerable<Melvitia.Server.Core.Service.DesktopConnectorService.vtip.PropertyDefinition> res = _tipService.GetAvailablePropertyDefinitions(GetTipExecutionContext(executionContext), dataSourceInstanceId);
                if (res == null)
                    return null;
                // Each definition is first mapped back to its pre-v7 form; ToArray then converts
                // the whole list while still inside APIWrapper, so conversion errors are still
                // caught there.
                return _propertiesBackwardCompatibilityPreV7.ConvertPropertyDefinitionsToPreV7(res).Select(p => new Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.PropertyDefinition(p)).ToArray();
            }, "GetAvailablePropertyDefinitions");
        }

        public IEnumerable<Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.Item> GetChildren(Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.ExecutionContext executionContext, Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.ItemId parentContainerId, ChildOptions childOptions)
        {
            return APIWrapper(() =>
            {
                // ChildOptions is converted with ToEnum, and a null parent id is passed as null.
                IEnumerable<Melvitia.Server.Core.Service.DesktopConnectorService.vtip.Item> tipItems = _tipService.GetChildren(GetTipExecutionContext(executionContext), parentContainerId?.ToTip(), childOptions.ToEnum<Melvitia.Server.Core.Service.DesktopConnectorService.vtip.ChildOptions>());
                if (tipItems == null)
                    return null;
                // The Select is returned unevaluated, so each Item constructor runs when the
                // caller enumerates the result, after APIWrapper has returned.
                return tipItems.Select(i => new Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.Item(i));
            }, null,
            (ex, mn) =>
            {
                // A cancelled listing returns an empty sequence; other general errors are logged
                // and become a MelvitiaFault.
                return CancellableExceptionHandler(ex, mn, Enumerable.Empty<Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.Item>());
            }, "GetChildren");
        }

        public IEnumerable<Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.Command> GetCommands(Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.ExecutionContext executionContext, Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.CommandContext commandContext)
        {
            return APIWrapper(() =>
            {
                IEnumerable<Melvitia.Server.Core.Service.DesktopConnectorService.vtip.Command> tipCommands = _tipService.GetCommands(GetTipExecutionContext(executionContext), commandContext?.ToTip());
                if (tipCommands == null)
                    return null;
                // ToArray forces the Command conversions while still inside APIWrapper.
                return tipCommands.Select(c => new Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.Command(c)).ToArray();
            }, "GetCommands");
        }

        public IEnumerable<Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.DataSourceInstance> GetDataSources(Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.ExecutionContext executionContext)
        {
            return APIWrapper(() =>
            {
                IEnumerable<Melvitia.Server.Core.Service.DesktopConnectorService.vtip.DataSourceInstance> result = _tipService.GetDataSources(GetTipExecutionContext(executionContext));
                if (result == null)
                    return null;
                // Deferred like the GetChildren result: DataSourceInstance objects are built only
                // when the sequence is enumerated.
                return result.Select(d => new Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.DataSourceInstance(d));
            }, "GetDataSources");
        }

        public IEnumerable<Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.PropertyDefinition> GetDefaultActivePropertyDefinitions(Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.ExecutionContext executionContext, Guid dataSourceInstanceId)
        {
            return APIWrapper(() =>
            {
                IEnumerable<Melvitia.Server.Core.Service.DesktopConnectorService.vtip.PropertyDefinition> res = _tipService.GetDefaultActivePropertyDefinitions(GetTipExecutionContext(executionContext), dataSourceInstanceId);
                if (res == null)
                    return null;
                return _propertiesBackwardCompatibilityPreV7.ConvertPropertyDefinitionsToPreV7(res).Select(p => new Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.PropertyDefinition(p)).ToArray();
            }, "GetDefaultActivePropertyDefinitions");
        }

        public Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.Item[] GetItemsByPaths(Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.ExecutionContext executionContext, Guid dataSourceInstanceId, IEnumerable<string> paths)
        {
            return APIWrapper(() =>
            {
                IEnumerable<Melvitia.Server.Core.Service.DesktopConnectorService.vtip.Item> res = _tipService.GetItemsByPaths(GetTipExecutionContext(executionContext), dataSourceInstanceId, paths);
                if (res == null)
                    return null;
                // ToArray matches the declared Item[] result; paths were passed to the vtip
                // service as given.
                return res.Select(i => new Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.Item(i)).ToArray();
            }, "GetItemsByPaths");
        }

        public IEnumerable<Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.ItemWithPermanentId> GetItemsByPermanentIds(Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.ExecutionContext executionContext, IEnumerable<string> permanentIds)
        {
            return APIWrapper(() =>
            {
                IEnumerable<Melvitia.Server.Core.Service.DesktopConnectorService.vtip.ItemWithPermanentId> result = _tipService.GetItemsByPermanentIds(GetTipExecutionContext(executionContext), permanentIds);
                if (result == null)
                    return null;
                // The permanent ids are plain strings forwarded as given, and the result is again
                // a deferred projection.
                return result.Select(i => new Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.ItemWithPermanentId(i));
            }, "GetItemsByPermanentIds");
        }

        public IEnumerable<Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.ItemWithWorkspace> GetItemsByWorkspacePaths(Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.ExecutionContext executionContext, string[] fullPathToWorkspaceItem)
        {
            return APIWrapper(() =>
            {
                IEnumerable<Melvitia.Server.Core.Service.DesktopConnectorService.vtip.ItemWithWorkspace> result = _tipService.GetItemsByWorkspacePaths(GetTipExecutionContext(executionContext), fullPathToWorkspaceItem);
                if (result == null)
                    return null;
                // The path array is forwarded unchanged, and ItemWithWorkspace objects are created
                // only when the result is enumerated.
                return result.Select(i => new Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.ItemWithWorkspace(i));
            }, "GetItemsByWorkspacePaths");
        }

        public IEnumerable<Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.ItemIdWithPermanentId> GetPermanentIds(Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.ExecutionContext executionContext, IEnumerable<Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.ItemId> itemIds)
        {
            return APIWrapper(() =>
            {
                // A null itemIds list is passed as null and null entries stay null, so the vtip
                // service gets an array of the same length; e.g. [a, null] becomes [converted a,
                // null].
                var result = _tipService.GetPermanentIds(GetTipExecutionContext(executionContext), itemIds?.Select(i => i?.ToTip()).ToArray());
                if (result == null)
                    return null;
                return result.Select(i => new Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.ItemIdWithPermanentId(i));
            }, "GetPermanentIds");
        }

        public Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.PropertyValues GetProperties(Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.ExecutionContext executionContext, Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.ItemId[] itemIds, string[] propertyDefinitionIds, Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.PropertySettings settings)
        {
            // This null check runs before APIWrapper, so its failure is not turned into a
            // MelvitiaFault by this class.
            Check.IsNotNull(propertyDefinitionIds, "propertyDefinitionIds");
            // The id mapping also runs outside APIWrapper, and ToArray makes it run once here, so
            // the lambda below sends already converted ids.
            string[] currentPropertyDefinitionIds = _propertiesBackwardCompatibilityPreV7.ConvertPreV7PropertyDefinitionIdsToCurrentIds(propertyDefinitionIds).ToArray();

            return APIWrapper(() =>
            {
                // Item ids and settings are converted; a null item id array or null settings is
                // passed as null.
                Melvitia.Server.Core.Service.DesktopConnectorService.vtip.PropertyValues propertyValues = _tipService.GetProperties(GetTipExecutionContext(executionContext), itemIds?.Select(i => i?.ToTip()).ToArray(), currentPropertyDefinitionIds, settings?.ToTip());
                if (propertyValues == null)
                    return null;
                // Values from the vtip service are mapped back to pre-v7 form before wrapping,
                // mirroring the id mapping done before the call.
                return new Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.PropertyValues(_propertiesBackwardCompatibilityPreV7.ConvertPropertyValuesToPreV7(propertyValues));
            }, null,
            (ex, mn) =>
            {
                // A cancelled read returns an empty PropertyValues.
                return CancellableExceptionHandler(ex, mn, new Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.PropertyValues());
            }, "GetProperties");
        }

        public IEnumerable<Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.Command> GetRootNodeCommands(Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.ExecutionContext executionContext, Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.CommandContext commandContext)
        {
            return APIWrapper(() =>
            {
                IEnumerable<Melvitia.Server.Core.Service.DesktopConnectorService.vtip.Command> tipCommands = _tipService.GetRootNodeCommands(GetTipExecutionContext(executionContext), commandContext?.ToTip());
                if (tipCommands == null)
                    return null;
                // Identical to GetCommands apart from the vtip method called.
                return tipCommands.Select(c => new Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.Command(c)).ToArray();
            }, "GetRootNodeCommands");
        }

        public void OpenItemFromData(Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.ExecutionContext executionContext, Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.ExternalDataObject dataObject)
        {
            this.APIWrapper(() =>
            {
                // A null data object is passed as null; nothing is returned, so success is
                // signalled only by the absence of a fault.
                _tipService.OpenItemFromData(GetTipExecutionContext(executionContext), dataObject?.ToTip());
            }, "OpenItemFromData");
        }
        public Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.CommandResult SyncFiles(Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.ExecutionContext executionContext, IEnumerable<Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.ItemId> itemIds)
        {
            return APIWrapper(() =>
            {
                // No cancellable handler is given here, unlike DropFilesOnContainer and
                // ExecuteCommand, so a cancelled sync reaches the client as a MelvitiaFault.
                Melvitia.Server.Core.Service.DesktopConnectorService.vtip.CommandResult result = _tipService.SyncFiles(GetTipExecutionContext(executionContext), itemIds?.Select(i => i?.ToTip()).ToArray());
                if (result == null)
                    return null;
                return new Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.CommandResult(result);
            }, "SyncFiles");
        }

        public void SyncOnNextOpen(Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.ExecutionContext executionContext, Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.ItemId[] itemsIdsToSync)
        {
            this.APIWrapper(() =>
            {
                // Null entries are passed through as null, as in GetPermanentIds.
                _tipService.SyncOnNextOpen(GetTipExecutionContext(executionContext), itemsIdsToSync?.Select(i => i?.ToTip()).ToArray());
            }, "SyncOnNextOpen");
        }

        public IEnumerable<Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.TranslationResult> TranslateItem(Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.ExecutionContext ctx, IEnumerable<Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.TranslationItem> items)
        {
            return APIWrapper(() =>
            {
                // Each TranslationItem is converted with toTip through a deferred Select, so
                // conversion happens as the vtip service enumerates the items.
                IEnumerable<Melvitia.Server.Core.Service.DesktopConnectorService.vtip.TranslationResult> result = _tipService.TranslateItem(GetTipExecutionContext(ctx), items?.Select(i => i.toTip()));
                if (result == null)
                    return null;
                return result.Select(i => new Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.TranslationResult(i)).ToArray();
            }, "TranslateItem");
        }

        public Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.LockResponse LockFile(Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.ExecutionContext executionContext, Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.ItemId itemId)
        {
            return APIWrapper(() =>
            {
                // There is no null guard on itemId. A null id throws inside the wrapper and
                // reaches the client as a MelvitiaFault. The same applies to the other lock calls
                // below.
                var res = _tipService.LockFile(GetTipExecutionContext(executionContext), itemId.ToTip());
                // The vtip response goes to the LockResponse constructor without a null check.
                return new Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.LockResponse(res);
            }, "LockFile");
        }

        public Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.LockResponse LockIfNoActionsPending(Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.ExecutionContext executionContext, Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.ItemId itemId)
        {
            return APIWrapper(() =>
            {
                // Same as LockFile except that the request goes to the vtip LockIfNoActionsPending
                // call.
                var res = _tipService.LockIfNoActionsPending(GetTipExecutionContext(executionContext), itemId.ToTip());
                return new Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.LockResponse(res);
            }, "LockIfNoActionsPending");
        }

        public Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.LockResponse UnlockFile(Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.ExecutionContext executionContext, Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.ItemId itemId)
        {
            return APIWrapper(() =>
            {
                var res = _tipService.UnlockFile(GetTipExecutionContext(executionContext), itemId.ToTip());
                return new Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.LockResponse(res);
            }, "UnlockFile");
        }

        public Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.LockResponse UnlockIfNoActionsPending(Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.ExecutionContext executionContext, Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.ItemId itemId)
        {
            return APIWrapper(() =>
            {
                var res = _tipService.UnlockIfNoActionsPending(GetTipExecutionContext(executionContext), itemId.ToTip());
                return new Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.LockResponse(res);
            }, "UnlockIfNoActionsPending");
        }

        public Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.LockStatusResponse GetLockStatus(Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.ExecutionContext executionContext, IEnumerable<Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.ItemId> itemIds)
        {
            return APIWrapper(() =>
            {
                // ids is a deferred projection; each ToTip runs only as GetLockStatus enumerates
                // it.
                var ids = itemIds.Select(x => x.ToTip());
                var res = _tipService.GetLockStatus(GetTipExecutionContext(executionContext), ids);
                return new Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.LockStatusResponse(res);
            }, "GetLockStatus");
        }

        public void QueueSyncAndSetLockStatus(Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.ExecutionContext executionContext, Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.ItemId targetItem, bool shouldBeLocked)
        {
            this.APIWrapper(() =>
            {
                // targetItem is converted before the call, and shouldBeLocked is forwarded
                // unchanged.
                var targetItemId = targetItem.ToTip();
                _tipService.QueueSyncAndSetLockStatus(GetTipExecutionContext(executionContext), targetItemId, shouldBeLocked);
            }, "QueueSyncAndSetLockStatus");
        }

        public Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.Item GetOrCreateFolder(Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.ExecutionContext executionContext, Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.ItemId parentFolder, string path)
        {
            return APIWrapper(() =>
            {
                // The context and parent id are converted first, then path is handed to the vtip
                // service unchanged; a null result is returned as null.
                var ctx = GetTipExecutionContext(executionContext);
                var preResults = parentFolder.ToTip();
                var result = _tipService.GetOrCreateFolder(ctx, preResults, path);
                if (result == null)
                {
                    return null;
                }
                return new Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.Item(result);
            }, "GetOrCreateFolder");
        }

        public Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.CommandResult DeleteItems(Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.ExecutionContext executionContext, IEnumerable<Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.ItemId> itemIds)
        {
            return APIWrapper(() =>
            {
                // Same deferred conversion as GetLockStatus; the CommandResult is built from
                // whatever DeleteItems returns.
                var ids = itemIds.Select(x => x.ToTip());
                var res = _tipService.DeleteItems(GetTipExecutionContext(executionContext), ids);
                return new Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.CommandResult(res);
            }, "DeleteItems");
        }

        public Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.CommandResult Download(Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.ExecutionContext executionContext, IEnumerable<Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.ItemId> itemIds)
        {
            return APIWrapper(() =>
            {
                // This check runs inside APIWrapper, unlike the one in GetProperties, so a null
                // list is handled by the wrapper's handlers.
                Check.IsNotNull(itemIds, "itemIds");
                // Each id is checked for null as the sequence is enumerated; ToList on the next
                // line forces both projections, so e.g. [a, null] fails on the second element
                // before the vtip Download call is made.
                var ids = itemIds.Select(itemId => ExceptionUtils.GetNonNullOrThrow(itemId, "itemId", "Download"));
                var tipIds = ids.Select(i => i.ToTip()).ToList();
                var ctx = GetTipExecutionContext(executionContext);
                var res = _tipService.Download(ctx, tipIds);
                if (res == null)
                {
                    return null;
                }
                return new Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.CommandResult(res);
            }, "Download");
        }

        #endregion

        #region helpers
        /// <summary>
        /// Runs an operation with the standard handlers. Faults from the internal service are
        /// re-typed to v6 contracts, and any other error is logged and sent as a MelvitiaFault.
        /// callerMemberName is filled in by the compiler unless it is passed explicitly.
        /// </summary>
        private static T APIWrapper<T>(Func<T> action, [System.Runtime.CompilerServices.CallerMemberName] string callerMemberName = "")
        {
            // Both standard handlers always throw, so this overload either returns the action's
            // value or throws a fault.
            return APIWrapper(action, StandardProviderExceptionHandler<T>, StandardExceptionHandler<T>, callerMemberName);
        }

        /// <summary>
        /// Catch order matters: the typed FaultException clauses and ProviderException come before
        /// the general Exception clause, so each kind reaches its own handling.
        /// </summary>
        private static T APIWrapper<T>(Func<T> action, Func<ProviderException, string, T> providerExceptionHandler, Func<Exception, string, T> generalExceptionHandler, [System.Runtime.CompilerServices.CallerMemberName] string callerMemberName = "")
        {
            //set defaults to standard exception handlers when null is given
            if (providerExceptionHandler == null)
                providerExceptionHandler = StandardProviderExceptionHandler<T>;
            if (generalExceptionHandler == null)
                generalExceptionHandler = StandardExceptionHandler<T>;

            try
            {
                return action();
            }
            catch (FaultException<Melvitia.Server.Core.Service.MelvitiaFault> melvitiaFaultEx)
            {
                // Keeps the vtip fault's detail and reason but re-types them to the v6
                // MelvitiaFault contract, so the client sees the v6 schema.
                throw new FaultException<Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.MelvitiaFault>(new Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.MelvitiaFault(melvitiaFaultEx.Detail), melvitiaFaultEx.Reason);
            }
            catch (FaultException<Melvitia.Server.Core.Service.ProviderFault> faultEx)
            {
                // The caught fault's HelpLink is passed into the v6 ProviderFault along with its
                // detail.
                throw new FaultException<Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.ProviderFault>(new Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.ProviderFault(faultEx.Detail, faultEx.HelpLink), faultEx.Reason);
            }
            catch (ProviderException providerEx)
            {
                // The handler's return value becomes the operation's result; the standard handler
                // throws instead.
                return providerExceptionHandler(providerEx, callerMemberName);
            }
            catch (Exception ex)
            {
                // Reached for every other exception, cancellations included, which only
                // CancellableExceptionHandler turns into a result.
                return generalExceptionHandler(ex, callerMemberName);
            }
        }

        /// <summary>
        /// Instance method because it calls ProcessException; unlike the generic overloads it takes
        /// no handlers and has no cancellation path, so a cancelled void call becomes a fault.
        /// </summary>
        private void APIWrapper(Action action, [System.Runtime.CompilerServices.CallerMemberName] string callerMemberName = "")
        {
            try
            {
                action();
            }
            catch (FaultException<Melvitia.Server.Core.Service.MelvitiaFault> melvitiaFaultEx)
            {
                throw new FaultException<Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.MelvitiaFault>(new Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.MelvitiaFault(melvitiaFaultEx.Detail), melvitiaFaultEx.Reason);
            }
            catch (FaultException<Melvitia.Server.Core.Service.ProviderFault> faultEx)
            {
                throw new FaultException<Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.ProviderFault>(new Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.ProviderFault(faultEx.Detail, faultEx.HelpLink), faultEx.Reason);
            }
            catch (ProviderException providerEx)
            {
                // HandleProviderExceptions returns the fault, and this line throws it.
                throw HandleProviderExceptions(providerEx, callerMemberName);
            }
            catch (Exception ex)
            {
                // Logs the error, possibly showing a tray balloon, before the fault is thrown.
                ProcessException(ex, callerMemberName);
                throw new FaultException<Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.MelvitiaFault>(MelvitiaFaultFromException(ex));
            }
        }

        /// <summary>
        /// Generic only to match the handler signature; it always throws, so it never returns a T.
        /// </summary>
        private static T StandardProviderExceptionHandler<T>(ProviderException ex, string scope)
        {
            throw HandleProviderExceptions(ex, scope);
        }

        /// <summary>
        /// Logs through PostError, without the DisplayError lookup that the void wrapper does, then
        /// throws.
        /// </summary>
        private static T StandardExceptionHandler<T>(Exception ex,  string scope)
        {
            PostError(ex, scope);
            throw new FaultException<Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.MelvitiaFault>(MelvitiaFaultFromException(ex));
        }

        private static void PostError(Exception ex, string scope)
        {
            // The scope is prefixed with ExceptionPrefix, so a failure in Exit is logged under
            // "v6.DesktopConnectorService error: Exit".
            MessageProcessor.PostError(null, null, ex, ExceptionPrefix + scope);
        }

        private static T CancellableExceptionHandler<T>(Exception ex, string scope, T cancellationResult)
        {
            // A cancellation returns cancellationResult without logging; any other error is
            // handled like StandardExceptionHandler.
            if (IsOperationCanceledException(ex))
                return cancellationResult;

            PostError(ex, scope);
            throw new FaultException<Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.MelvitiaFault>(MelvitiaFaultFromException(ex));
        }

        private void ProcessException(Exception ex, string scope)
        {
            bool logErrorToFile = true;
            // Looks for a "DisplayError" entry in the exception's Data or in any inner exception's
            // Data; if one is found it is shown as an error balloon and file logging is turned off
            // for this error.
            string uiError = GetExceptionDataValueAsString(ex, "DisplayError", true);
            if (uiError != null)
            {
                TrayNotifier.ShowBalloon(uiError, TrayNotifier.PostType.Error, Int32.MaxValue);
                logErrorToFile = false;
            }
            MessageProcessor.PostError(logErrorToFile, null, null, ex, ExceptionPrefix + scope);
        }

        /// <summary>
        /// True for OperationCanceledException and its subclasses, and for an AggregateException
        /// whose InnerException is one, checked recursively; e.g. an aggregate wrapping an
        /// aggregate wrapping a cancellation gives true. InnerException is only the first inner
        /// exception, so later ones are not examined.
        /// </summary>
        private static bool IsOperationCanceledException(Exception ex)
        {
            if (ex is OperationCanceledException)
                return true;

            var aggregateEx = ex as AggregateException;
            return aggregateEx != null &&
                   aggregateEx.InnerException != null &&
                   IsOperationCanceledException(aggregateEx.InnerException);
        }

        /// <summary>
        /// When checkDeep is true, walks the InnerException chain and returns the first non-null
        /// value stored under dataKey, as a string; a key present with a null value counts as
        /// absent, and reaching a null exception ends the search with null.
        /// </summary>
        private string GetExceptionDataValueAsString(Exception ex, string dataKey, bool checkDeep)
        {
            string result = null;

            if (ex == null)
                return result;

            if (ex.Data.Contains(dataKey))
            {
                object resultObj = ex.Data[dataKey];
                if (resultObj != null)
                    result = resultObj.ToString();
            }
            if (result == null && checkDeep)
                result = GetExceptionDataValueAsString(ex.InnerException, dataKey, checkDeep);

            return result;
        }

        /// <summary>
        /// Returns the fault rather than throwing it, so callers write throw
        /// HandleProviderExceptions(...).
        /// </summary>
        private static FaultException<Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.ProviderFault> HandleProviderExceptions(ProviderException ex, string scope)
        {
            return HandleProviderExceptions(ex, null, scope);
        }

        private static FaultException<Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.ProviderFault> HandleProviderExceptions(ProviderException ex, string errorFormatString, string scope)
        {
            // Logs every provider error except an authentication error the user cancelled; that
            // case still produces a fault, but no log entry.
            if (!(ex.IsAuthenticationError && ex.UserCancelledAuthentication))
                PostError(ex, scope);

            return FaultFromProviderException(ex, errorFormatString);
        }

        private static FaultException<Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.ProviderFault> FaultFromProviderException(ProviderException ex, string errorFormatString)
        {
            Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.ProviderFault pf = ProviderFaultFromException(ex);
            string reason = pf.Reason;
            // With a format string, the provider reason is inserted at {0}, so "Sync failed: {0}"
            // and reason "timeout" give "Sync failed: timeout"; with a null or empty format the
            // reason is used as is.
            if (!string.IsNullOrEmpty(errorFormatString))
            {
                reason = string.Format(CultureInfo.CurrentCulture, errorFormatString, pf.Reason);
            }

            return new FaultException<Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.ProviderFault>(pf, reason);
        }

        private static Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.ProviderFault ProviderFaultFromException(ProviderException ex)
        {
            var faultDetail = new Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.ProviderFault();

            // Details carries the full exception text, including the stack, to the client. Reason
            // and Details are replaced for authentication errors just below.
            faultDetail.Details = ex.ToString();
            // Provider is copied from ProviderName in every case, authentication errors included.
            faultDetail.Provider = ex.ProviderName;
            faultDetail.Reason = ex.Message;

            // hide the original message (which may contain token information)
            if (ex.IsAuthenticationError)
            {
                faultDetail.Reason = Core.Service.DesktopConnectorService.vtip.MessageStrings.AuthenticationFailedErrorMessage;
                // Details gets the same generic text, so neither field carries the original
                // message for authentication errors.
                faultDetail.Details = faultDetail.Reason;
            }

            return faultDetail;
        }

        private static Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.MelvitiaFault MelvitiaFaultFromException(Exception ex)
        {
            return MelvitiaFaultFromException(ex, null);
        }

        private static Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.MelvitiaFault MelvitiaFaultFromException(Exception ex, string errorFormatString)
        {
            // Only Details is filled; ExpectedErrorCode and ExpectedErrorSource keep their
            // defaults, unlike the version fault built by the inspector.
            var faultDetail = new Melvitia.Server.Services.DesktopConnectorService.v6.DataContracts.MelvitiaFault();

            if (string.IsNullOrEmpty(errorFormatString))
            {
                faultDetail.Details = ex.ToString();
            }
            else
            {
                // The full exception text, stack included, replaces {0} in the format string.
                faultDetail.Details = string.Format(CultureInfo.CurrentCulture, errorFormatString, ex.ToString());
            }

            return faultDetail;
        }
        #endregion
    }
}
