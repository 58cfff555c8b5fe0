namespace Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500
{
    using System;

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public struct OfflineComputedChangeError
    {
        private RelativePath _relativePath;
        private Exception _exception;

        public OfflineComputedChangeError(RelativePath relativePath, Exception exception)
        {
            _relativePath = relativePath;
            _exception = exception;
        }

        public RelativePath RelativePath
        {
            get
            {
                return _relativePath;
            }
        }

        public Exception Exception
        {
            get
            {
                return _exception;
            }
        }
    }
}
