namespace Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400
{
    using System;

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public struct TranslationResponse
    {
        private TranslationStatus _status;
        private FilePath _localPath;

        public TranslationResponse(TranslationStatus status, FilePath localPath)
        {
            _status = status;
            _localPath = localPath;
        }

        public TranslationStatus Status
        {
            get
            {
                return _status;
            }
            set
            {
                _status = value;
            }
        }

        public FilePath LocalPath
        {
            get
            {
                return _localPath;
            }
            set
            {
                _localPath = value;
            }
        }
    }
}
