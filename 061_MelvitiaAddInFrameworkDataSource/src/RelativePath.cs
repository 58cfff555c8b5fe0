namespace Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400
{
    using System;

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public struct RelativePath
    {
        private string _value;
        
        public RelativePath(string value)
        {
            _value = value;
        }

        public string Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
            }
        }

        public static implicit operator string(RelativePath path)
        {
            return path.Value;
        }

        public static implicit operator RelativePath(string path)
        {
            return new RelativePath(path);
        }
    }
}
