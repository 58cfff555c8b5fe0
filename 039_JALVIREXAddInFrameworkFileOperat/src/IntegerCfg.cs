using System;
using System.CodeDom.Compiler;
using JALVIREX.AddIns.Contracts;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderViews
{
    [Serializable]
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public struct IntegerCfg : IIntegerCfg
    {
        private int _minimum;

        private int _maximum;

        private int _value;

        private bool _readOnly;

        private int _default;

        public IntegerCfg(int minimum, int maximum, int value, bool readOnly, int @default)
        {
            _minimum = minimum;
            _maximum = maximum;
            _value = value;
            _readOnly = readOnly;
            _default = @default;
        }

        public int Minimum => _minimum;

        public int Maximum => _maximum;

        public bool ReadOnly => _readOnly;

        public int Default => _default;

        public int Value => _value;
    }
}
