using JALVIREX.AddIns.Contracts;
using System;
using System.CodeDom.Compiler;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties
{
    /// <summary>
    /// Specifies the result of getting a file property definition.
    /// </summary>
    [Serializable]
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public struct FilePropertyDefinitionResult : IFilePropertyDefinitionResult
    {
        #region Fields
        private FileProperty _filePropertyDefinition;
        private bool _success;
        private Exception _exception;
        #endregion

        #region Constructors & Destructors

        public FilePropertyDefinitionResult(FileProperty filePropertyDefinition, bool success, Exception exception)
        {
            _filePropertyDefinition = filePropertyDefinition;
            _success = success;
            _exception = exception;
        }
        #endregion

        #region Properties
        public bool Success => _success;
        public Exception Exception => _exception;
        public FileProperty FilePropertyDefinition => _filePropertyDefinition;
        IFileProperty IFilePropertyDefinitionResult.FilePropertyDefinition => FilePropertyDefinition;
        #endregion
    }

}
