namespace Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400
{
    using System;

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public struct RelativePathToRelativePath
    {
        private RelativePath _path1;
        private RelativePath _path2;

        public RelativePathToRelativePath(RelativePath path1, RelativePath path2)
        {
            _path1 = path1;
            _path2 = path2;
        }

        public RelativePath Path1
        {
            get
            {
                return _path1;
            }
        }

        public RelativePath Path2
        {
            get
            {
                return _path2;
            }
        }
    }
}
