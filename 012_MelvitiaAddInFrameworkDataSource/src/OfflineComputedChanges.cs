namespace Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500
{
    using System;

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public struct OfflineComputedChanges
    {
        private RelativePath[] _relativePaths;
        private RelativePath[] _relativeFoldersPaths;
        private OfflineComputedChangeError[] _exceptions;

        public OfflineComputedChanges(RelativePath[] relativePaths, RelativePath[] relativeFoldersPaths, OfflineComputedChangeError[] exceptions)
        {
            _relativePaths = relativePaths;
            _relativeFoldersPaths = relativeFoldersPaths;
            _exceptions = exceptions;
        }

        public RelativePath[] RelativePaths
        {
            get
            {
                return _relativePaths;
            }
        }

        public RelativePath[] RelativeFoldersPaths
        {
            get
            {
                return _relativeFoldersPaths;
            }
        }

        public OfflineComputedChangeError[] Exceptions
        {
            get
            {
                return _exceptions;
            }
        }
    }
}
