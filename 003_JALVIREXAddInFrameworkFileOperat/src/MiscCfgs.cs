namespace JALVIREX.AddInFramework.FileOperationProviders.HostViews
{
    using System;
    using System.CodeDom.Compiler;
    using System.Collections.Generic;
    using System.Linq;

    using JALVIREX.AddIns.Contracts;

    #region Types

    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    [Serializable]
    public struct StringsCfg : IStringsCfg
    {
        #region Fields

        private IList<string> _value;
        private bool _readOnly;
        private IList<string> _default;

        #endregion

        #region Constructors and Destructors

        public StringsCfg(IList<string> value, bool readOnly, IList<string> @default)
        {
            _value = value;
            _readOnly = readOnly;
            _default = @default;
        }

        #endregion

        #region Properties

        public bool ReadOnly
        {
            get { return _readOnly; }
        }

        public IList<string> Default
        {
            get { return _default; }
        }

        public IList<string> Value
        {
            get { return _value; }
        }

        #region Implementation of IStringsCfg

        IEnumerable<string> IStringsCfg.Default
        {
            get
            {
                return Default;
            }
        }

        IEnumerable<string> IStringsCfg.Value
        {
            get
            {
                return Value;
            }
        }

        #endregion

        #endregion
    }

    #pragma warning disable 1591

    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    [Serializable]
    public struct BoolCfg : IBoolCfg
    {
        #region Fields

        private IList<bool> _options;
        private bool _value;
        private bool _readOnly;
        private bool _default;

        #endregion

        #region Constructors and Destructors

        public BoolCfg(IList<bool> options, bool value, bool readOnly, bool @default)
        {
            _options = options;
            _value = value;
            _readOnly = readOnly;
            _default = @default;
        }

        IEnumerable<bool> IBoolCfg.Options
        {
            get
            {
                return Options;
            }
        }

        #endregion

        #region Properties

        public IList<bool> Options
        {
            get { return _options; }
        }

        public bool ReadOnly
        {
            get { return _readOnly; }
        }

        public bool Default
        {
            get { return _default; }
        }

        public bool Value
        {
            get { return _value; }
        }

        #endregion
    }

    #pragma warning restore 1591

    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    [Serializable]
    public struct IntegerCfg : IIntegerCfg
    {
        #region Fields

        private int _minimum;
        private int _maximum;
        private int _value;
        private bool _readOnly;
        private int _default;

        #endregion

        #region Constructors and Destructors

        public IntegerCfg(int minimum, int maximum, int value, bool readOnly, int @default)
        {
            _minimum = minimum;
            _maximum = maximum;
            _value = value;
            _readOnly = readOnly;
            _default = @default;
        }

        #endregion

        #region Properties

        public int Minimum
        {
            get { return _minimum; }
        }

        public int Maximum
        {
            get { return _maximum; }
        }

        public bool ReadOnly
        {
            get { return _readOnly; }
        }

        public int Default
        {
            get { return _default; }
        }

        public int Value
        {
            get { return _value; }
        }

        #endregion
    }

    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    [Serializable]
    public struct ProcessesTypeCfg : IProcessesTypeCfg
    {
        #region Fields

        private IList<ProcessesType> _options;
        private ProcessesType _value;
        private bool _readOnly;
        private ProcessesType _default;

        #endregion

        #region Constructors and Destructors

        public ProcessesTypeCfg(IList<ProcessesType> options, ProcessesType value, bool readOnly, ProcessesType @default)
        {
            _options = options;
            _value = value;
            _readOnly = readOnly;
            _default = @default;
        }

        #endregion

        #region Properties

        public IList<ProcessesType> Options
        {
            get { return _options; }
        }

        public bool ReadOnly
        {
            get { return _readOnly; }
        }

        public ProcessesType Default
        {
            get { return _default; }
        }

        public ProcessesType Value
        {
            get { return _value; }
        }

        IEnumerable<ProcessesType> IProcessesTypeCfg.Options => Options.Select(Convert).ToList();

        ProcessesType IProcessesTypeCfg.Default => Convert(Default);

        ProcessesType IProcessesTypeCfg.Value => Convert(Value);

        private static ProcessesType Convert(ProcessesType p) => p;

        #endregion
    }


    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    [Serializable]
    public struct EnabledStatusCfg : IEnabledStatusCfg
    {
        #region Fields

        private IList<EnabledStatus> _options;
        private EnabledStatus _value;
        private bool _readOnly;
        private EnabledStatus _default;

        #endregion

        #region Constructors and Destructors

        public EnabledStatusCfg(IList<EnabledStatus> options, EnabledStatus value, bool readOnly, EnabledStatus @default)
        {
            _options = options;
            _value = value;
            _readOnly = readOnly;
            _default = @default;
        }

        #endregion

        #region Properties

        public IList<EnabledStatus> Options
        {
            get { return _options; }
        }

        public bool ReadOnly
        {
            get { return _readOnly; }
        }

        public EnabledStatus Default
        {
            get { return _default; }
        }

        public EnabledStatus Value
        {
            get { return _value; }
        }

        IEnumerable<EnabledStatus> IEnabledStatusCfg.Options => Options.Select(Convert).ToList();

        EnabledStatus IEnabledStatusCfg.Default => Convert(Default);

        EnabledStatus IEnabledStatusCfg.Value => Convert(Value);

        private static EnabledStatus Convert(EnabledStatus e) => e;

        #endregion
    }

    #endregion
}
