namespace Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500
{
    using System;

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public struct MissingReference
    {
        private string _parentItemId;
        private FilePath _missingChildPath;
        private string _referenceId;

        public MissingReference(string parentItemId, FilePath missingChildPath, string referenceId)
        {
            _parentItemId = parentItemId;
            _missingChildPath = missingChildPath;
            _referenceId = referenceId;
        }

        public string ParentItemId
        {
            get
            {
                return _parentItemId;
            }
            set
            {
                _parentItemId = value;
            }
        }

        public FilePath MissingChildPath
        {
            get
            {
                return _missingChildPath;
            }
            set
            {
                _missingChildPath = value;
            }
        }

        public string ReferenceId
        {
            get
            {
                return _referenceId;
            }
            set
            {
                _referenceId = value;
            }
        }
    }
}
