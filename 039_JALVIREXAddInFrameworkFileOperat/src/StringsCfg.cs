using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using JALVIREX.AddIns.Contracts;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderViews
{
    [Serializable]
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public struct StringsCfg : IStringsCfg
    {
        private IList<string> _value;

        private bool _readOnly;

        private IList<string> _default;

        public StringsCfg(IList<string> value, bool readOnly, IList<string> @default)
        {
            _value = value;
            _readOnly = readOnly;
            _default = @default;
        }

        public bool ReadOnly => _readOnly;

        IEnumerable<string> IStringsCfg.Default => Default;

        public IList<string> Default => _default;

        IEnumerable<string> IStringsCfg.Value => Value;

        public IList<string> Value => _value;
    }
}
