namespace Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400
{
    using System;

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public struct TrayMenuItem
    {
        private string _displayName;
        private string _commandId;
        private bool _enabled;

        public TrayMenuItem(string displayName, string commandId, bool enabled)
        {
            _displayName = displayName;
            _commandId = commandId;
            _enabled = enabled;
        }

        public string DisplayName
        {
            get
            {
                return _displayName;
            }
            set
            {
                _displayName = value;
            }
        }

        public string CommandId
        {
            get
            {
                return _commandId;
            }
            set
            {
                _commandId = value;
            }
        }

        public bool Enabled
        {
            get
            {
                return _enabled;
            }
            set
            {
                _enabled = value;
            }
        }
    }
}
