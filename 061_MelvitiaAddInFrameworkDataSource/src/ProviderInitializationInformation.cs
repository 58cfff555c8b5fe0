namespace Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400
{
    using System;

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public struct ProviderInitializationInformation
    {
        private string _rootPath;
        private FolderPath _workspaceLocation;
        private FolderPath _temporaryDirectory;
        private Guid _dataSourceInstanceId;
        private string _dataSourceInstanceName;
        private ICoreServices _coreServices;
        private ExternalMapping[] _externalMappings;
        private ExternalMapping[] _providerMappings;
        private ISettingsProvider _providerSettings;
        private ISecureSettingsProvider _providerSecureSettings;
        private ProxySettings _proxySettings;
        private string _coreIetfLanguageTag;
        private ConnectivityState _connectivityState;
        private DateTime _oldestFileAllowed;
        private SingleSignOnEnvironment _singleSignOnEnvironment;

        public ProviderInitializationInformation(string rootPath, FolderPath workspaceLocation, FolderPath temporaryDirectory, Guid dataSourceInstanceId, string dataSourceInstanceName, ICoreServices coreServices, ExternalMapping[] externalMappings, ExternalMapping[] providerMappings, ISettingsProvider providerSettings, ISecureSettingsProvider providerSecureSettings, ProxySettings proxySettings, string coreIetfLanguageTag, ConnectivityState connectivityState, DateTime oldestFileAllowed, SingleSignOnEnvironment singleSignOnEnvironment)
        {
            _rootPath = rootPath;
            _workspaceLocation = workspaceLocation;
            _temporaryDirectory = temporaryDirectory;
            _dataSourceInstanceId = dataSourceInstanceId;
            _dataSourceInstanceName = dataSourceInstanceName;
            _coreServices = coreServices;
            _externalMappings = externalMappings;
            _providerMappings = providerMappings;
            _providerSettings = providerSettings;
            _providerSecureSettings = providerSecureSettings;
            _proxySettings = proxySettings;
            _coreIetfLanguageTag = coreIetfLanguageTag;
            _connectivityState = connectivityState;
            _oldestFileAllowed = oldestFileAllowed;
            _singleSignOnEnvironment = singleSignOnEnvironment;
        }

        public string RootPath
        {
            get
            {
                return _rootPath;
            }
            set
            {
                _rootPath = value;
            }
        }

        public FolderPath WorkspaceLocation
        {
            get
            {
                return _workspaceLocation;
            }
            set
            {
                _workspaceLocation = value;
            }
        }

        public ExternalMapping[] ExternalMappings
        {
            get
            {
                return _externalMappings;
            }
            set
            {
                _externalMappings = value;
            }
        }

        public ExternalMapping[] ProviderMappings
        {
            get
            {
                return _providerMappings;
            }
            set
            {
                _providerMappings = value;
            }
        }

        public FolderPath TemporaryDirectory
        {
            get
            {
                return _temporaryDirectory;
            }
            set
            {
                _temporaryDirectory = value;
            }
        }

        public ICoreServices CoreServices
        {
            get
            {
                return _coreServices;
            }
            set
            {
                _coreServices = value;
            }
        }

        public Guid DataSourceInstanceId
        {
            get
            {
                return _dataSourceInstanceId;
            }
            set
            {
                _dataSourceInstanceId = value;
            }
        }

        public string DataSourceInstanceName
        {
            get
            {
                return _dataSourceInstanceName;
            }
            set
            {
                _dataSourceInstanceName = value;
            }
        }

        public ISettingsProvider ProviderSettings
        {
            get
            {
                return _providerSettings;
            }
            set
            {
                _providerSettings = value;
            }
        }

        public ISecureSettingsProvider ProviderSecureSettings
        {
            get
            {
                return _providerSecureSettings;
            }
            set
            {
                _providerSecureSettings = value;
            }
        }

        public ProxySettings ProxySettings
        {
            get
            {
                return _proxySettings;
            }
            set
            {
                _proxySettings = value;
            }
        }

        public string CoreIetfLanguageTag
        {
            get
            {
                return _coreIetfLanguageTag;
            }
            set
            {
                _coreIetfLanguageTag = value;
            }
        }

        public ConnectivityState ConnectivityState
        {
            get
            {
                return _connectivityState;
            }
            set
            {
                _connectivityState = value;
            }
        }

        public DateTime OldestFileAllowed
        {
            get
            {
                return _oldestFileAllowed;
            }
            set
            {
                _oldestFileAllowed = value;
            }
        }

        public SingleSignOnEnvironment SingleSignOnEnvironment
        {
            get
            {
                return _singleSignOnEnvironment;
            }
            set
            {
                _singleSignOnEnvironment = value;
            }
        }
    }
}
