using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Security;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common.Logging;
using Autodesk.Common.Windows.ServiceModel;


namespace CSharpDemo.Service
{
    /// <summary>
    /// Service receiving display messages and forwarding them to the viewer
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, Name = DisplayMessageService.Name,
        Namespace = DisplayMessageService.Namespace, AddressFilterMode = AddressFilterMode.Exact,
        UseSynchronizationContext = false, ConcurrencyMode = ConcurrencyMode.Multiple, EnsureOrderedDispatch = false,
        IncludeExceptionDetailInFaults = true, IgnoreExtensionDataObject = false, MaxItemsInObjectGraph = int.MaxValue,
        ValidateMustUnderstand = true, AutomaticSessionShutdown = true, ConfigurationName = DisplayMessageService.Name)]
    public sealed class DisplayMessageService : IDisplayMessageService, IDisposable
    {
        /// <summary>
        /// Name of the service
        /// </summary>
        internal const string Name = "DisplayMessageService";

        /// <summary>
        /// XML namespace of the service
        /// </summary>
        internal const string Namespace = "http://schemas.vendor.example/ws/2014/11/11/DisplayMessageService";

        #region Ctor/dtor
        /// <summary>
        /// Default constructor
        /// </summary>
        private DisplayMessageService()
        {

        }
        #endregion

        #region Properties

        /// <summary>
        /// Indicates if the activity monitor is enabled or not
        /// </summary>
        private bool IsMonitorEnabled { get; set; }

        #endregion

        #region Static methods

        /// <summary>
        /// Creates an instance of the service.
        /// </summary>
        /// <param name="sendDisplayMessageToViewerMethod">Action to specify the method to call to send the display message</param>
        /// <returns>The created service instance</returns>
        private static DisplayMessageService _Create(Action<DisplayMessage> sendDisplayMessageToViewerMethod)
        {
            // The callback is set once, at construction. The property setter is private, so only
            // this factory can assign it.
            return new DisplayMessageService() {SendDisplayMessageToViewerMethod = sendDisplayMessageToViewerMethod};
        }
        /// <summary>
        /// Action to specify the method to call to send the display message
        /// </summary>
        private Action<DisplayMessage> SendDisplayMessageToViewerMethod { get; set; }

        /// <summary>
        /// asynchronous implementation of create
        /// </summary>
        /// <param name="sendDisplayMessageToViewerMethod">Action to specify the method to call to send the display message</param>
        /// <returns>created instance</returns>
        public static Task<DisplayMessageService> CreateAsync(
            Action<DisplayMessage> sendDisplayMessageToViewerMethod)
        {
            // Construction is moved onto the thread pool so that callers can await it. The host
            // does exactly that before handing the instance to WCF.
            return Task.Run(() => { return _Create(sendDisplayMessageToViewerMethod); });
        }
        #endregion

        #region IDispose

        /// <summary>
        /// Clean up instances
        /// </summary>
        public void Dispose()
        {
            // The parameterless Dispose delegates with false. Dispose(bool) does the same work
            // whatever the flag is.
            Dispose(false);
        }

        /// <summary>
        /// Clean up instances
        /// </summary>
        /// <param name="uninstallFilterDriver">Indicates if the filter driver should be uninstalled or not</param>
        public void Dispose(bool uninstallFilterDriver)
        {
            // The class declares no finalizer, so this is the only cleanup Dispose performs. The
            // instance remains usable after disposal, and StopServiceAsync disposes it before
            // stopping the host.
            GC.SuppressFinalize(this);
        }


        #endregion

        #region IDisplayMessageService Members

        /// <summary>
        /// Heartbeat for proxy to service
        /// </summary>
        /// <returns></returns>
        public bool Ping()
        {
            // Ping always returns true, so a successful call only proves the channel reached the
            // service.
            return true;
        }

        /// <summary>
        /// Send Display Message to Viewer, call the actions set in the service constructor
        /// </summary>
        /// <param name="displayMessage">Display Message received from Filter Driver</param>
        public void SendDisplayMessageToViewer(DisplayMessage displayMessage)
        {
            Trace.WriteLine("");
            // With ConcurrencyMode.Multiple and a single instance, calls can arrive at the same
            // time on several threads. The callback must tolerate concurrent invocation and must
            // not assume the messages arrive in order. A null callback makes this call a no-op.
            if (SendDisplayMessageToViewerMethod != null)
            {
                SendDisplayMessageToViewerMethod.Invoke(displayMessage);
            }
        }

        #endregion
    }

    /// <summary>
    /// Class containg service configuration details.
    /// </summary>
    public class ServiceConfiguration
    {
        /// <summary>
        /// Publically constructs an instance of the ServiceConfiguration instance.
        /// </summary>
        /// <param name="serviceBinding">The binding the service will accept connections on.</param>
        /// <param name="port">The TCP port the service will accept connections on.  This value is ignored when <paramref name="serviceBinding"/> is <see cref="ServiceBinding.NamedPipes"/>.</param>
        /// <param name="trailingEndpointSegment">A string to append to the default endpoint segment to allow multiple instances of the service to run concurrently.</param>
        public ServiceConfiguration(ServiceBinding serviceBinding, int? port, 
            string trailingEndpointSegment)
        {
            // The port is stored unchecked; it is validated only when the TCP binding details are
            // built.
            BindingType = serviceBinding;
            Port = port;
            TrailingEndpointSegment = trailingEndpointSegment;
        }

        /// <summary>
        /// The binding the service will accept connections on.
        /// </summary>
        public ServiceBinding BindingType { get; private set; }

        /// <summary>
        /// Gets the XML namespace at which SOAP messages will be exchanged.
        /// </summary>
        public string XmlNamespace
        {
            // Every configuration shares the service's namespace. It must match the
            // ServiceContract and DataContract namespaces, or clients will not match the messages.
            get { return DisplayMessageService.Namespace; }
        }

        /// <summary>
        /// The TCP port the service will accept connections on.
        /// </summary>
        public int? Port { get; private set; }

        /// <summary>
        /// TCP or named pipes binding.
        /// </summary>
        public enum ServiceBinding
        {
            /// <summary>
            /// Named pipes.  This binding does not use ports, consequently 'port conflict'
            /// issues will not arise.
            /// </summary>
            NamedPipes = 0,
            /// <summary>
            /// TCP.  This binding requires a port to be specified.
            /// </summary>
            Tcp = 1
        }

        /// <summary>
        /// A string to append to the default endpoint segment to allow multiple instances of the service to run concurrently.
        /// </summary>
        public string TrailingEndpointSegment { get; private set; }

        /// <summary>
        /// Constructs an IWcfServiceBindingDetails based on this instance, using the supplied service endpoint.
        /// </summary>
        /// <param name="endpoint"></param>
        /// <returns></returns>
        internal IWcfServiceBindingDetails GetWcfServiceBindingDetails(string endpoint)
        {
            if (this.BindingType == ServiceBinding.Tcp)
            {
                // Port.Value throws InvalidOperationException when a TCP configuration was built
                // with a null port. This binding therefore requires a non-null Port, even though
                // the constructor accepts null.
                return new NetTcpServiceBindingDetails(endpoint,
                    new TcpEndpointPorts(this.Port.Value), this.XmlNamespace,
                    SecurityMode.Transport, TcpClientCredentialType.Windows);
            }
            // Any binding other than Tcp falls through to named pipes, and the port is ignored in
            // that case.
            return new NetNamedPipeServiceBindingDetails(endpoint, this.XmlNamespace, 
                NetNamedPipeSecurityMode.Transport);
        }
    }

    /// <summary>
    /// Class for hosting a single DisplayMessageService.
    /// </summary>
    internal sealed class DisplayMessageServiceHostInstance
    {
        /// <summary>
        /// Name of the endpoint we will use to host our service.
        /// </summary>
        private const String EndPointName = "DisplayMessageService";

        /// <summary>
        /// URI of the endpoint we will use to host our service.
        /// </summary>
        private const String Endpoint = "://localhost/Vendor/DisplayMessageService";

        //Host instance we will use to host our service.
        private WcfServiceHost m_host = null;

        //Service definition that we will bind.
        private CommonServices m_services = null;

        //Service implementation that we will host.
        private Task<DisplayMessageService> m_service;

        /// <summary>
        /// Instantiates a new instance of the DisplayMessageServiceHostInstance class.
        /// </summary>
        public DisplayMessageServiceHostInstance(Action<DisplayMessage> sendDisplayMessageToViewerMethod)
        {
            // Creation starts at once on the thread pool. The task is awaited later, in
            // StartServiceAsync and StopServiceAsync.
            m_service = DisplayMessageService.CreateAsync(sendDisplayMessageToViewerMethod);
        }

        /// <summary>
        /// Starts the service at the default endpoint.
        /// </summary>
        async public Task<DisplayMessageService> StartServiceAsync(ServiceConfiguration serviceCfg)
        {
            // A second start while a host exists is rejected. Once StopServiceAsync has cleared
            // m_host, a restart is allowed and reuses the same service object.
            if (m_host != null)
            {
                throw new InvalidOperationException("Service already running");
            }
            if (serviceCfg == null)
            {
                throw new ArgumentNullException("serviceCfg");
            }
            m_services = new CommonServices(serviceCfg.GetWcfServiceBindingDetails(
                GetEndPoint(serviceCfg)));
            // The service instance is awaited before the host is created. The host wraps that
            // single existing object, so the service's creation must finish before anything can be
            // dispatched to it.
            m_host = m_services.CreateHost<IDisplayMessageService>(await m_service,
                (ILogger)null, true, false);
            await m_host.StartAsync();

            // Reading Result does not block here, because m_service was already awaited above and
            // has completed. The same instance is returned on every start, since the task is
            // created once in the constructor.
            return m_service.Result;
        }

        /// <summary>
        /// Stops the service
        /// </summary>
        async public Task StopServiceAsync()
        {
            // Kill the asynchronously created service object before killing the host.
            if (m_service != null)
            {
                (await m_service).Dispose();
            }

            if (m_host != null)
            {
                // The host is stopped before the reference is cleared. If StopAsync throws, m_host
                // stays set, and StartServiceAsync will keep refusing with "Service already
                // running".
                await m_host.StopAsync();
                m_host = null;
            }

            // Dropping m_services lets the next start build fresh binding details from a new
            // configuration.
            if (m_services != null)
            {
                m_services = null;
            }
        }


        /// <summary>
        /// Returns the full endpoint that this specific instance needs to bind against.
        /// </summary>
        /// <param name="serviceCfg">Configuration object for this instance of the service.</param>
        /// <returns>Full endpoint that this specific instance needs to bind against</returns>
        private static string GetEndPoint(ServiceConfiguration serviceCfg)
        {
            if (serviceCfg == null) { throw new ArgumentNullException("serviceCfg"); }
            // A null, empty or whitespace-only segment becomes the empty string, so the Trim below
            // is never called on null.
            String suffix = String.IsNullOrWhiteSpace(serviceCfg.TrailingEndpointSegment) ?
                String.Empty : serviceCfg.TrailingEndpointSegment;
            // Slashes are trimmed so the suffix joins with exactly one separator. For example,
            // "/a/b/" becomes "a/b", which gives ".../DisplayMessageService/a/b". A suffix made
            // only of slashes trims to empty and yields the base endpoint.
            suffix = suffix.Trim(new[] { '/' });
            if(!String.IsNullOrWhiteSpace(suffix))
            {
                // Distinct suffixes give distinct endpoints, which lets several hosts listen side
                // by side on the same machine.
                return Endpoint + "/" + suffix;
            }
            return Endpoint;
        }
    }

    /// <summary>
    /// Wrapper class for DisplayMessageService service that runs the service behind a singleton.
    /// </summary>
    sealed class DisplayMessageServiceHost
    {
        private DisplayMessageServiceHostInstance m_host;

        /// <summary>
        /// Contructor and initialization.
        /// </summary>
        private DisplayMessageServiceHost()
        {
            // This captures whatever callback Initialize stored before the first access to
            // Instance. A later call to Initialize does not affect an existing singleton; it only
            // affects the one created after Dispose replaces the lazy instance.
            m_host = new DisplayMessageServiceHostInstance(_sendDisplayMessageToViewerMethod);
        }

        /// <summary>
        /// Initialize must run before the first read of Instance. If it doesn't, the singleton is
        /// built with a null callback, and SendDisplayMessageToViewer silently drops every message.
        /// </summary>
        public static void Initialize(Action<DisplayMessage> sendDisplayMessageToViewerMethod)
        {
            _sendDisplayMessageToViewerMethod=sendDisplayMessageToViewerMethod;
        }

        static Action<DisplayMessage> _sendDisplayMessageToViewerMethod = null;

        /// <summary>
        /// Gets the lazy singleton instance of this host
        /// </summary>
        public static DisplayMessageServiceHost Instance
        {
            // The first read runs the factory and fixes the callback for this singleton's
            // lifetime.
            get { return lazy.Value; }
        }
        /// <summary>
        /// Lazy's default mode is thread-safe, so concurrent first reads of Instance build exactly
        /// one host. This field is reassigned in Dispose without synchronization.
        /// </summary>
        private static Lazy<DisplayMessageServiceHost> lazy = new Lazy<DisplayMessageServiceHost>(() =>
        {
            return new DisplayMessageServiceHost();
        });

        /// <summary>
        /// Dispose of the Singleton host instance.
        /// </summary>
        public static void Dispose()
        {
            // This check avoids building a singleton only to stop it. Reading Instance when
            // IsValueCreated is false would run the factory and construct a new host.
            if (lazy.IsValueCreated)
            {
                // Dispose waits for the stop, so the old host no longer listens when a new
                // singleton is requested, and a failed stop is raised here.
                Instance.StopServiceAsync().Wait();
            }
            // Replace the lazy instance so that a later call to "Instance.StartServiceAsync()"
            // gets back a functioning singleton.
            lazy = new Lazy<DisplayMessageServiceHost>(() => { return new DisplayMessageServiceHost(); });
        }

        /// <summary>
        /// Start the host and the service.
        /// </summary>
        /// <returns>The DisplayMessageService instance hosted by this singleton class.</returns>
        public Task<DisplayMessageService> StartServiceAsync(ServiceConfiguration serviceCfg)
        {
            return m_host.StartServiceAsync(serviceCfg);
        }

        /// <summary>
        /// Stops the service
        /// </summary>
        public Task StopServiceAsync()
        {
            return m_host.StopServiceAsync();
        }
    }   // DisplayMessageServiceHost class

}

namespace CSharpDemo.Service
{
    /// <summary>
    /// Display Message, this is a structure that contains information about the Filter Driver IRP
    /// data, defined in nFilterDriver\nFilter\pch.h
    /// </summary>
    [DataContract(Namespace = DisplayMessageService.Namespace)]
    public class DisplayMessage
    {
        /// <summary>
        /// Gets or sets the path packed in.
        /// </summary>
        [DataMember]
        public String Path { get; set; }
        /// <summary>
        /// Message id
        /// </summary>
        [DataMember]
        public UInt32 MessageId;
        /// <summary>
        /// Handle to the file object
        /// </summary>
        [DataMember]
        public IntPtr FileObject;
        /// <summary>
        /// Pointer to the FsContext in FCB/SCB
        /// </summary>
        [DataMember]
        public IntPtr FsContext;
        /// <summary>
        /// From list below
        /// </summary>
        [DataMember]
        public UInt32 MessageType;
        /// <summary>
        /// Process id
        /// </summary>
        [DataMember]
        public UInt32 ProcessId;
        /// <summary>
        /// Thread id
        /// </summary>
        [DataMember]
        public UInt32 ThreadId;
        /// <summary>
        /// Offset
        /// </summary>
        [DataMember]
        public Int64 Offset;
        /// <summary>
        /// Length
        /// </summary>
        [DataMember]
        public UInt32 Length;
        /// <summary>
        /// File Size
        /// </summary>
        [DataMember]
        public Int64 FileSize;
        /// <summary>
        /// Time stamp in Int64 format
        /// </summary>
        [DataMember]
        public Int64 TransactionTime;
        /// <summary>
        /// Time stamp in Int64 format
        /// </summary>
        [DataMember]
        public Int64 CreationTime;
        /// <summary>
        /// Time stamp in Int64 format
        /// </summary>
        [DataMember]
        public Int64 LastAccessTime;
        /// <summary>
        /// Time stamp in Int64 format
        /// </summary>
        [DataMember]
        public Int64 LastWriteTime;
        /// <summary>
        /// File Attributes
        /// </summary>
        [DataMember]
        public UInt32 FileAttributes;
        /// <summary>
        /// Desired Access
        /// </summary>
        [DataMember]
        public UInt32 DesiredAccess;
        /// <summary>
        /// Disposition
        /// </summary>
        [DataMember]
        public UInt32 Disposition;
        /// <summary>
        /// Shared Access
        /// </summary>
        [DataMember]
        public UInt32 SharedAccess;
        /// <summary>
        /// Create Options
        /// </summary>
        [DataMember]
        public UInt32 CreateOptions;
        /// <summary>
        /// Create Status
        /// </summary>
        [DataMember]
        public UInt32 CreateStatus;
        /// <summary>
        /// InfoClass
        /// </summary>
        [DataMember]
        public UInt32 InfoClass;
        /// <summary>
        /// Status, this is NT status value for all SendDisplayMessage messages.
        /// </summary>
        [DataMember]
        public UInt32 Status;
        /// <summary>
        /// Length of the file name
        /// </summary>
        [DataMember]
        public UInt32 FileNameLength;
        /// <summary>
        /// File Name (don't set max length, we are not allocating the space)
        /// </summary>
        [DataMember]
        public String FileName;
        /// <summary>
        /// Length of the SID
        /// </summary>
        [DataMember]
        public UInt32 SidLength;
        /// <summary>
        /// SID (don't set max length, we are not allocating the space)
        /// </summary>
        [DataMember]
        public Byte[] Sid;
        /// <summary>
        /// Length of the data buffer
        /// </summary>
        [DataMember]
        public UInt32 DataBufferLength;
        /// <summary>
        /// Data buffer (don't set max length, we are not allocating the space)
        /// </summary>
        [DataMember]
        public Byte[] DataBuffer;
        /// <summary>
        /// Verification Number, this is unique per client process
        /// </summary>
        [DataMember]
        public UInt32 VerificationNumber;
    }

    /// <summary>
    /// IDisplayMessageService service contract
    /// </summary>
    [ServiceContract(Namespace = DisplayMessageService.Namespace)]
    public interface IDisplayMessageService
    {
        /// <summary>
        /// Ping the service
        /// </summary>
        /// <returns>bool</returns>
        [OperationContract]
        bool Ping();

        /// <summary>
        /// Send Display Message to Viewer
        /// </summary>
        /// <param name="displayMessage">Display message structure.</param>
        [OperationContract]
        void SendDisplayMessageToViewer(DisplayMessage displayMessage);
    }
}
