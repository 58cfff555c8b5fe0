namespace JALVIREX.AddInFramework.FileOperationProviders.HostViews
{
    using System;
    using System.CodeDom.Compiler;

    using JALVIREX.AddIns.Contracts;

    #pragma warning disable 1591

    #region Types

    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    [Serializable]
    public struct SourceFile : ISourceFile
    {
        #region Fields

        private string _fileName;

        #endregion

        #region Constructors and Destructors

        public SourceFile(string fileName)
        {
            _fileName = fileName;
        }

        #endregion

        #region Properties

        public string FileName
        {
            get { return _fileName; }
        }

        #endregion
    }

    #endregion
}
