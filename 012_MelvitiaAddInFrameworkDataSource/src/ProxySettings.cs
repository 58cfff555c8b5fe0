namespace Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500
{
    using System;

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public struct ProxySettings
    {
        private ProxyType _proxyType;
        private string _host;
        private int _port;

        public ProxySettings(ProxyType proxyType, string host, int port)
        {
            _proxyType = proxyType;
            _host = host;
            _port = port;
        }

        public ProxyType ProxyType
        {
            get
            {
                return _proxyType;
            }
            set
            {
                _proxyType = value;
            }
        }

        public string Host
        {
            get
            {
                return _host;
            }
            set
            {
                _host = value;
            }
        }

        public int Port
        {
            get
            {
                return _port;
            }
            set
            {
                _port = value;
            }
        }
    }
}
