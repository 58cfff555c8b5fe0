using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using JALVIREX.AddIns.Contracts;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderViews
{
    [Serializable]
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public struct BoolCfg : IBoolCfg
    {
        private IList<bool> _options;

        private bool _value;

        private bool _readOnly;

        private bool _default;

        IEnumerable<bool> IBoolCfg.Options => Options;

        public BoolCfg(IList<bool> options, bool value, bool readOnly, bool @default)
        {
            _options = options;
            _value = value;
            _readOnly = readOnly;
            _default = @default;
        }

        public IList<bool> Options => _options;

        public bool ReadOnly => _readOnly;

        public bool Default => _default;

        public bool Value => _value;
    }
}
