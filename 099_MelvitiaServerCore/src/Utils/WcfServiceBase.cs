/*
 * Base for WCF services that records and logs every API call. When applied as a service behavior,
 * ApplyDispatchBehavior caches the derived class's ServiceInformation and adds this object as
 * error handler and parameter inspector on every dispatched operation. It also maps operation
 * names to OperationIndexAttribute values and throws on a bad mapping. Per call, BeforeCall puts a
 * new WcfServiceMethodData into the call context, fills it from the cached information, the index
 * map and the caller headers, and returns it as correlation state. AfterCall, or ProvideFault on
 * an error, stamps the end time and logs; GetExecutionContext reads the same call data.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Web;
using Autodesk.Common.Exceptions;
using Melvitia.Common.Utilities.Interfaces;
using Melvitia.Server.Core.Properties;
using Melvitia.Server.Core.Service.DesktopConnectorService.vtip;


namespace Melvitia.Server.Core.Utils
{
    /// <summary>
    /// Base class for WCF services providing automatic logging.
    /// </summary>
    public abstract class WcfServiceBase : IServiceBehavior, IParameterInspector, IErrorHandler
    {
        /// <summary>
        /// Set at the start of ApplyDispatchBehavior and null until then. BeforeCall requires it,
        /// so the behavior must be applied before any call is dispatched.
        /// </summary>
        private ServiceInformation _staticInformation;
        /// <summary>
        /// Maps operation names to index values; it is filled per endpoint operation set while the
        /// behavior is applied and read by BeforeCall. Names compare case-insensitively, so a
        /// lookup for "dowork" finds "DoWork".
        /// </summary>
        private readonly ConcurrentDictionary<string, int> _dictOfOperationNameToIndex = new(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Gets information about the service.  This method is expected to be overridden by derived types and return non-null result.
        /// </summary>
        /// <returns>Information about the service.</returns>
        public abstract ServiceInformation GetServiceInformation();

        /// <summary>
        /// Initializes a new instance of the <see cref="WcfServiceBase"/> class.
        /// </summary>
        protected WcfServiceBase()
        {
        }

        /// <summary>
        /// Gets the request validator.
        /// </summary>
        /// <returns></returns>
        public virtual IRequestValidator GetValidator()
        {
            // The base class provides no validator, so BeforeCall skips web-request validation
            // unless a derived class overrides this.
            return null;
        }

        /// <summary>
        /// Gets the id of the calling process from the message headers of the request, if it exists.
        /// </summary>
        /// <returns>Process id of the calling process, or -1 if ProcessId header is missing.</returns>
        private static int GetIdOfCallingProcess()
        {
            // A missing ProcId header yields -1, which BeforeCall treats as an unknown caller and
            // may reject.
            return TryGetHeaderValueUsingNamespaceOfHeader("ProcId", -1);
        }
        private static string GetAltProcNameOfCallingProcess()
        {
            return TryGetHeaderValueUsingNamespaceOfHeader<string>("AltProcName", null);
        }

        private static string GetInternalSourceOfCallingProcess()
        {
            return TryGetHeaderValueUsingNamespaceOfHeader<string>("InternalSource", null);
        }

        /// <summary>
        /// Returns defaultValue when there is no operation context, no incoming headers, or no
        /// header with this name.
        /// </summary>
        private static T TryGetHeaderValueUsingNamespaceOfHeader<T>(string headerName, T defaultValue)
        {
            OperationContext currentOperationContext = OperationContext.Current;
            if (currentOperationContext == null) { return defaultValue; }

            MessageHeaders incomingMessageHeaders = currentOperationContext.IncomingMessageHeaders;
            if (incomingMessageHeaders == null) { return defaultValue; }

            // Names match case-insensitively, and the first matching header supplies the
            // namespace, so a ProcId header in any namespace is found.
            MessageHeaderInfo processIdHeaderInfo = incomingMessageHeaders.FirstOrDefault(h => h.Name.Equals(headerName, StringComparison.OrdinalIgnoreCase));
            if (processIdHeaderInfo == null) { return defaultValue; }

            // GetHeader deserializes the header body as T, using the name passed in and the
            // namespace of the matched header.
            return currentOperationContext.IncomingMessageHeaders.GetHeader<T>(headerName, processIdHeaderInfo.Namespace);
        }

        /// <summary>
        /// Hook for derived classes that runs last in BeforeCall, after the caller checks and
        /// request logging, with the resolved caller process id. The base does nothing.
        /// </summary>
        public virtual void PreMethodCall(string operationName, object[] inputs, int callingProcessId) 
        {
        }

        /// <summary>
        /// Same as the nint overload, except that the handle arrives as a nullable long and null
        /// maps to IntPtr.Zero.
        /// </summary>
        internal virtual ExecutionContext GetExecutionContext(long? parentHWnd)
        {
            // Get returns null when no call data is in the call context, for example outside a
            // dispatched call. The fields then fall back to -1 and "U".
            WcfServiceMethodData data = WcfServiceMethodData.Get();
            var executionContext = new ExecutionContext
            {
                ParentWindowHandle = parentHWnd.HasValue ? new IntPtr(parentHWnd.Value) : IntPtr.Zero,
                ExternalApplicationId = data?.CallingProcessId ?? -1,
                ExternalEntryAbbreviation = data?.ServiceAbbreviation ?? "U",
                ExternalEntryVersionAbbreviation = data?.ServiceVersionAbbreviation ?? "U",
                ExternalEntryOperationIndex = data?.ServiceOperationIndex ?? -1,
            };
            return executionContext;
        }

        /// <summary>
        /// The handle is stored unchanged. Application id, service abbreviations and operation
        /// index come from the current call's WcfServiceMethodData.
        /// </summary>
        public virtual ExecutionContext GetExecutionContext(nint parentWindowHandle)
        {
            WcfServiceMethodData data = WcfServiceMethodData.Get();
            var executionContext = new ExecutionContext
            {
                ParentWindowHandle = parentWindowHandle,
                ExternalApplicationId = data?.CallingProcessId ?? -1,
                ExternalEntryAbbreviation = data?.ServiceAbbreviation ?? "U",
                ExternalEntryVersionAbbreviation = data?.ServiceVersionAbbreviation ?? "U",
                ExternalEntryOperationIndex = data?.ServiceOperationIndex ?? -1
            };
            return executionContext;
        }

        /// <summary>
        /// Registers this instance as error handler and parameter inspector of the service's operations and indexes the operations.
        /// </summary>
        /// <param name="serviceDescription">Description of the service.</param>
        /// <param name="serviceHostBase">Provides the base implementation for all <see cref="T:System.ServiceModel.ServiceHost"/> objects.</param>
        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            // Runs before the host check, so the information is cached even without a host.
            // InitiatizeOperationIndexes also reads it for its error message.
            _staticInformation = GetServiceInformation();

            if (serviceHostBase == null) { return; }

            var channelDispatchers = serviceHostBase.ChannelDispatchers.OfType<ChannelDispatcher>();
            foreach (ChannelDispatcher channelDispatcher in channelDispatchers)
            {
                // Registering as error handler on each dispatcher is what routes failed calls into
                // ProvideFault.
                channelDispatcher.ErrorHandlers.Add(this);
                var dispatchRuntimes = channelDispatcher.Endpoints.Select(ep => ep.DispatchRuntime);
                var operationsCollections = dispatchRuntimes.Select(dr => dr.Operations);
                foreach (var operations in operationsCollections)
                {
                    foreach (var operation in operations)
                    {
                        // As a parameter inspector, this object gets BeforeCall and AfterCall
                        // around every operation of every endpoint.
                        operation.ParameterInspectors.Add(this);
                    }

                    // Indexes are built per endpoint's operation set. When several endpoints share
                    // a contract, the same names arrive again and are accepted if their index is
                    // unchanged.
                    InitiatizeOperationIndexes(serviceDescription, operations);
                }
            }
        }

        public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase,
            Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
        { }

        public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {}

        public object BeforeCall(string operationName, object[] inputs)
        {
            // GetNew stores a fresh record in the call context and starts its clock. If that fails
            // it returns null, and the call then proceeds with no metadata, caller checks or
            // PreMethodCall.
            WcfServiceMethodData currentApiCallMetaData = WcfServiceMethodData.GetNew();
            if (currentApiCallMetaData == null) { return currentApiCallMetaData; }

            // _staticInformation is non-null only after ApplyDispatchBehavior, and it is handed to
            // ExceptionUtils.GetNonNullOrThrow before its members are read.
            ExceptionUtils.GetNonNullOrThrow(_staticInformation,nameof(_staticInformation),nameof(BeforeCall));
            currentApiCallMetaData.ServiceName = _staticInformation.Name;
            currentApiCallMetaData.ServiceAbbreviation = _staticInformation.Abbreviation;
            currentApiCallMetaData.ServiceVersionAbbreviation = _staticInformation.VersionAbbreviation;
            currentApiCallMetaData.ServiceNamespace = _staticInformation.Namespace;
            currentApiCallMetaData.MethodName = operationName;
            // Operations without an entry, such as one named Get that was skipped during indexing,
            // keep the default index -1.
            if (_dictOfOperationNameToIndex.TryGetValue(operationName, out int operationIndex))
            {
                currentApiCallMetaData.ServiceOperationIndex = operationIndex;
            }

            // All three caller values come from SOAP message headers, and each is -1 or null when
            // absent.
            int processId = GetIdOfCallingProcess();
            string altProcName = GetAltProcNameOfCallingProcess();
            string internalSource = GetInternalSourceOfCallingProcess();

            // A UriTemplateMatch means the request came through a web endpoint, where caller data
            // arrives as HTTP headers.
            if (WebOperationContext.Current?.IncomingRequest?.UriTemplateMatch != null)
            {
                string procIdFromWebHeader = WebOperationContext.Current?.IncomingRequest?.Headers?.Get("ProcId");
                if (!string.IsNullOrEmpty(procIdFromWebHeader))
                {
                    // A non-empty HTTP ProcId header overrides the message-header value. int.Parse
                    // with the invariant culture throws FormatException for text such as "abc".
                    processId = int.Parse(procIdFromWebHeader, CultureInfo.InvariantCulture);
                }

                // Validation runs only for web requests, and only when a derived GetValidator
                // returns a validator.
                GetValidator()?.Validate(OperationContext.Current, WebOperationContext.Current);
            }

            const string Get = "Get";
            // Only an operation named exactly Get, ignoring case, or a null name is exempt: "get"
            // is exempt while "GetStatus" is not.
            bool requireHeaderValuesAreProvided = operationName != null && !operationName.Equals(Get, StringComparison.OrdinalIgnoreCase);
            
            // Example: the service requires the process id and the ProcId header is missing, so
            // processId is -1. A call to DoWork then fails with ArgumentException before it is
            // logged or PreMethodCall runs.
            if (requireHeaderValuesAreProvided && _staticInformation.HeaderNameForCallingProcessIdRequired && processId < 0)
            {
                throw new ArgumentException("Required request information missing.");
            }

            currentApiCallMetaData.CallingProcessId = processId;
            currentApiCallMetaData.AlternateProcessName = altProcName;
            currentApiCallMetaData.InternalSource = internalSource;
            Logging.RequestLogger?.Incoming(processId, altProcName);
            
            PreMethodCall(operationName, inputs, processId);

            return currentApiCallMetaData;
        }

        public void AfterCall(string operationName, object[] outputs, object returnValue, object correlationState)
        {
            // A null correlation state, which comes from a failed GetNew, means nothing was
            // recorded, so nothing is logged.
            WcfServiceMethodData metaData = correlationState as WcfServiceMethodData;
            if (metaData == null) { return; }
            ProcessApiMethodCompletion(metaData);
        }

        public void ProvideFault(Exception error, MessageVersion version, ref Message fault)
        {
            // ProvideFault receives no correlation state, so the record is read back from the call
            // context where BeforeCall stored it. The fault message itself is left unchanged.
            WcfServiceMethodData metaData = WcfServiceMethodData.Get();
            if (metaData == null) { return; }
            ProcessApiMethodCompletion(metaData, error);
        }

        public bool HandleError(Exception error)
        {
            // Returning false reports the error as not handled here and leaves WCF's own handling
            // in place.
            return false;
        }

        /// <summary>
        /// Maps each dispatched operation name to the OperationIndex on its public method, or on a
        /// public property when no method has that name. It throws for a missing, negative,
        /// conflicting or repeated index. allIndexes is local, so index uniqueness is checked only
        /// within one operation set, while the name map persists across calls.
        /// </summary>
        private void InitiatizeOperationIndexes(ServiceDescription serviceDescription,
            SynchronizedKeyedCollection<string, DispatchOperation> operations)
        {
            List<int> allIndexes = new();

            Type thisImplementingType = GetType();
            Type[] allImplementingInterfaceTypes = thisImplementingType.GetInterfaces();
            foreach (string operationName in operations.Select(op => op.Name))
            {
                object[] attribs = null;

                // GetMethod by name alone throws AmbiguousMatchException if the type has overloads
                // with that name, so operation names must be unique on the implementing type.
                MethodInfo methodInfo = thisImplementingType.GetMethod(operationName);
                if (methodInfo != null)
                {
                    attribs = methodInfo.GetCustomAttributes(typeof(OperationIndexAttribute), true);
                    // When the implementation carries no attribute, the first implemented
                    // interface that declares a member of that name supplies the attributes, even
                    // if it has none itself.
                    if (attribs.Length == 0)
                    {
                        foreach (Type implementingInterfaceType in allImplementingInterfaceTypes)
                        {
                            MethodInfo methodInfoInImplementingInterfaces = implementingInterfaceType.GetMethod(operationName);
                            if (methodInfoInImplementingInterfaces != null)
                            {
                                attribs = methodInfoInImplementingInterfaces.GetCustomAttributes(typeof(OperationIndexAttribute), true);
                                break;
                            }
                        }
                    }
                }
                // assume accessor
                else
                {
                    // An operation named Get with no matching method is skipped entirely: it gets
                    // no index, no map entry and no check.
                    const string Get = "Get";
                    if (operationName.Equals(Get, StringComparison.OrdinalIgnoreCase)) { continue; }

                    PropertyInfo propertyInfo = thisImplementingType.GetProperty(operationName);
                    if (propertyInfo != null)
                    {
                        attribs = propertyInfo.GetCustomAttributes(typeof(OperationIndexAttribute), true);
                        if (attribs.Length == 0)
                        {
                            foreach (Type implementingInterfaceType in allImplementingInterfaceTypes)
                            {
                                PropertyInfo propertyInfoInImplementingInterfaces = implementingInterfaceType.GetProperty(operationName);
                                if (propertyInfoInImplementingInterfaces != null)
                                {
                                    attribs = propertyInfoInImplementingInterfaces.GetCustomAttributes(typeof(OperationIndexAttribute), true);
                                    break;
                                }
                            }
                        }
                    }
                }

                // Only the first attribute is used; AllowMultiple = false on the attribute keeps
                // it to one per member.
                int? indexNullable = null;
                if (attribs != null && attribs.Length > 0)
                {
                    if (attribs[0] is OperationIndexAttribute operationIndexAttrib)
                    {
                        indexNullable = operationIndexAttrib.Index;
                    }
                }

                // Example: DoWork was already mapped to index 3 from one endpoint, and a second
                // endpoint presents DoWork with index 3 again. The repeat is accepted without
                // error.
                if (_dictOfOperationNameToIndex.ContainsKey(operationName) && indexNullable.HasValue && _dictOfOperationNameToIndex[operationName] == indexNullable.Value)
                {
                    // Operation contract in interface was probably inherited by this implementation.
                    continue;
                }

                // The checks run in order and the first failure wins: an existing name with a
                // different or missing index, then no attribute, then an index below zero (0 is
                // valid), then an index already used in this set, such as two operations both
                // marked 5.
                string message = null;
                if (_dictOfOperationNameToIndex.ContainsKey(operationName))
                {
                    message = string.Format(CultureInfo.CurrentCulture, "Operation Name {0} already exists", operationName);
                }
                else if (indexNullable == null)
                {
                    message = string.Format(CultureInfo.CurrentCulture, "Operation Name {0} does not have a required OperationIndex attribute", operationName);
                }
                else if (indexNullable < 0)
                {
                    message = string.Format(CultureInfo.CurrentCulture, "Operation Name {0} has an illegal Index value of {1}", operationName, indexNullable);
                }
                else if (allIndexes.Contains(indexNullable.Value))
                {
                    message = string.Format(CultureInfo.CurrentCulture, "Operation Name {0} already exists with the Index value of {1}", operationName, indexNullable);
                }

                if (message != null)
                {
                    // The detail goes to the trace output and becomes the inner exception. The
                    // outer message comes from the ServiceConfigurationError resource, filled with
                    // the service description name and abbreviation, and the throw aborts applying
                    // the behavior.
                    Trace.WriteLine(" " + message);
                    string clientError = Resources.ServiceConfigurationError;
                    throw new Exception(string.Format(CultureInfo.CurrentCulture, clientError, serviceDescription.Name, _staticInformation?.Abbreviation), new Exception(message));
                }

                if (indexNullable != null)
                {
                    allIndexes.Add(indexNullable.Value);
                    // The name was found absent above, so this adds it; the update delegate keeps
                    // any value already present.
                    _dictOfOperationNameToIndex.AddOrUpdate(operationName, indexNullable.Value, (string _, int existingVal) => existingVal);
                }
            }
        }

        /// <summary>
        /// Shared by AfterCall and ProvideFault; error is null for a successful call.
        /// </summary>
        private static void ProcessApiMethodCompletion(WcfServiceMethodData apiCallMetaData, Exception error = null)
        {
            if (apiCallMetaData == null) { return; }

            // Duration is EndRequestDateTime minus the BeginRequestDateTime set when GetNew built
            // the record. A call that begins at t and ends 250 ms later gives a duration of 250
            // ms.
            apiCallMetaData.EndRequestDateTime = DateTime.UtcNow;

            // The request log names the call as Service.Method, for example MyService.DoWork, with
            // its duration, error and caller id.
            Logging.RequestLogger?.Incoming("API", $"{apiCallMetaData.ServiceName}.{apiCallMetaData.MethodName}", apiCallMetaData.Duration, error, apiCallMetaData.CallingProcessId);

            // A non-null error makes the ADP entry an Error carrying the exception message;
            // otherwise the entry is Success with no details.
            GenericType genericType = GenericType.Success;
            string details = null;
            if (error != null) 
            { 
                genericType = GenericType.Error;
                details = error.Message;
            }

            Logging.AdpLogger?.ApiCall(apiCallMetaData, genericType, details);
        }

        /// <summary>
        /// This is the same test BeforeCall uses to detect a web request. It is true only inside a
        /// dispatched call matched by a URI template.
        /// </summary>
        public static bool IsWebContext()
        {
            return WebOperationContext.Current?.IncomingRequest?.UriTemplateMatch != null;
        }

        /// <summary>
        /// Contains information about service.
        /// </summary>
        public class ServiceInformation
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="ServiceInformation"/> class.
            /// </summary>
            /// <param name="serviceName">Friendly name of the service.</param>
            /// <param name="serviceAbbreviation">Abbreviation of the service.</param>
            /// <param name="serviceVersionAbbreviation">Abbreviation of the version of the service.</param>
            /// <param name="serviceNamespace">Namespace of the service.</param>
            /// <param name="headerNameForCallingProcessId">Name of the header for calling process id.</param>
            /// <param name="headerNameForCallingProcessIdRequired">Whether header name for calling process id is required on API calls.</param>
            public ServiceInformation(string serviceName, string serviceAbbreviation, string serviceVersionAbbreviation, string serviceNamespace, string headerNameForCallingProcessId, bool headerNameForCallingProcessIdRequired)
            {
                // Only name and namespace are required. A null abbreviation is accepted and shows
                // up as "U" in GetExecutionContext.
                if (serviceName == null) { throw new ArgumentNullException(nameof(serviceName)); }
                if (serviceNamespace == null) { throw new ArgumentNullException(nameof(serviceNamespace)); }

                Name = serviceName;
                Abbreviation = serviceAbbreviation;
                VersionAbbreviation = serviceVersionAbbreviation;
                Namespace = serviceNamespace;

                HeaderNameForCallingProcessId = headerNameForCallingProcessId;
                HeaderNameForCallingProcessIdRequired = headerNameForCallingProcessIdRequired;
            }

            /// <summary>
            /// Gets Friendly name of the service.
            /// </summary>
            public string Name { get; private set; }

            /// <summary>
            /// Gets Abbreviation of the service.
            /// </summary>
            public string Abbreviation { get; private set; }

            /// <summary>
            /// Gets Abbreviation of the version of the service.
            /// </summary>
            public string VersionAbbreviation { get; private set; }

            /// <summary>
            /// Gets Namespace of the service.
            /// </summary>
            public string Namespace { get; private set; }

            /// <summary>
            /// Gets Name of the header for calling process id.
            /// </summary>
            public string HeaderNameForCallingProcessId { get; private set; }

            /// <summary>
            /// Gets whether header name for calling process id is required on API calls.
            /// </summary>
            public bool HeaderNameForCallingProcessIdRequired { get; private set; }
        }
    }
}
