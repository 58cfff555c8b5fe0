using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using JALVIREX.AddIns.Contracts;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Conversion;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderViews
{
    [Serializable]
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public struct ProcessesTypeCfg : IProcessesTypeCfg
    {
        private IList<ProcessesType> _options;

        private ProcessesType _value;

        private bool _readOnly;

        private ProcessesType _default;

        IEnumerable<AddIns.Contracts.ProcessesType> IProcessesTypeCfg.Options => Options.ConvertProcessesTypeCollectionToContract();

        AddIns.Contracts.ProcessesType IProcessesTypeCfg.Default => Default.ConvertProcessesTypeToContract();

        AddIns.Contracts.ProcessesType IProcessesTypeCfg.Value => Value.ConvertProcessesTypeToContract();

        public ProcessesTypeCfg(IList<ProcessesType> options, ProcessesType value, bool readOnly, ProcessesType @default)
        {
            _options = options;
            _value = value;
            _readOnly = readOnly;
            _default = @default;
        }

        public IList<ProcessesType> Options => _options;

        public bool ReadOnly => _readOnly;

        public ProcessesType Default => _default;

        public ProcessesType Value => _value;
    }
}
