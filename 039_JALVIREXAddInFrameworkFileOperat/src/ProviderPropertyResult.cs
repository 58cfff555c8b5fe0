using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using JALVIREX.AddIns.Contracts;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderViews
{
    [Serializable]
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public struct ProviderPropertyResult : IProviderPropertyResult
    {
        private string _name;

        private string _value;

        private bool _isGlobal;

        private TraceEventType? _status;

        private string _statusMessage;

        public ProviderPropertyResult(string name, string value, bool isGlobal, TraceEventType? status, string statusMessage)
        {
            _name = name;
            _value = value;
            _isGlobal = isGlobal;
            _status = status;
            _statusMessage = statusMessage;
        }

        public string Name => _name;

        public string Value => _value;

        public bool IsGlobal => _isGlobal;

        public TraceEventType? Status => _status;

        public string StatusMessage => _statusMessage;
    }
}
