namespace Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges
{
    using System;

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public struct BridgeProviderInformation
    {
        private string _name;
        private string _version;
        private DataSourceCapabilities _capabilities;

        public BridgeProviderInformation(string name, string version, DataSourceCapabilities capabilities)
        {
            _name = name;
            _version = version;
            _capabilities = capabilities;
        }

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }

        public string Version
        {
            get
            {
                return _version;
            }
            set
            {
                _version = value;
            }
        }

        public DataSourceCapabilities Capabilities
        {
            get
            {
                return _capabilities;
            }
            set
            {
                _capabilities = value;
            }
        }
    }
}
