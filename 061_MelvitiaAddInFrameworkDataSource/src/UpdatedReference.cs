namespace Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400
{
    using System;

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public struct UpdatedReference
    {
        private string _id;
        private string _path;

        public UpdatedReference(string id, string path)
        {
            _id = id;
            _path = path;
        }

        public string Id
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }
        }

        public string Path
        {
            get
            {
                return _path;
            }
            set
            {
                _path = value;
            }
        }
    }
}
