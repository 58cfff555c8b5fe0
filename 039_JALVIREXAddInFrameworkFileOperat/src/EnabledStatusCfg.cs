using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using JALVIREX.AddIns.Contracts;

using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Conversion;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderViews
{
    [Serializable]
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public struct EnabledStatusCfg : IEnabledStatusCfg
    {
        private IList<EnabledStatus> _options;

        private EnabledStatus _value;

        private bool _readOnly;

        private EnabledStatus _default;

        IEnumerable<AddIns.Contracts.EnabledStatus> IEnabledStatusCfg.Options => Options.ConvertEnabledStatusCollectionToContract();

        AddIns.Contracts.EnabledStatus IEnabledStatusCfg.Default => Default.ConvertEnabledStatusToContract();

        AddIns.Contracts.EnabledStatus IEnabledStatusCfg.Value => Value.ConvertEnabledStatusToContract();

        public EnabledStatusCfg(IList<EnabledStatus> options, EnabledStatus value, bool readOnly, EnabledStatus @default)
        {
            _options = options;
            _value = value;
            _readOnly = readOnly;
            _default = @default;
        }

        public IList<EnabledStatus> Options => _options;

        public bool ReadOnly => _readOnly;

        public EnabledStatus Default => _default;

        public EnabledStatus Value => _value;
    }
}
