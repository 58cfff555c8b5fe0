using System;
using System.CodeDom.Compiler;
using JALVIREX.AddIns.Contracts;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderViews
{
    [Serializable]
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public struct SourceFile : ISourceFile
    {
        private string _fileName;

        public SourceFile(string fileName)
        {
            _fileName = fileName;
        }

        public string FileName => _fileName;
    }
}
