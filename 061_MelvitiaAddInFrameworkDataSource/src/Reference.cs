namespace Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400
{
    using System;

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public struct Reference
    {
        private string _parentItemId;
        private string _childItemId;
        private string _referenceId;
        private bool _hasPathChanged;

        public Reference(string parentItemId, string childItemId, string referenceId, bool hasPathChanged)
        {
            _parentItemId = parentItemId;
            _childItemId = childItemId;
            _referenceId = referenceId;
            _hasPathChanged = hasPathChanged;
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

        public string ChildItemId
        {
            get
            {
                return _childItemId;
            }
            set
            {
                _childItemId = value;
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

        public bool HasPathChanged
        {
            get
            {
                return _hasPathChanged;
            }
            set
            {
                _hasPathChanged = value;
            }
        }

        public override bool Equals(object obj)
        {
            if (!(obj is Reference))
            {
                return false;
            }

            var re = (Reference)obj;
            if (re.ReferenceId == null && ReferenceId == null)
            {
                return true;
            }

            if (re.ReferenceId == null || ReferenceId == null)
            {
                return false;
            }

            return ReferenceId.Equals(re.ReferenceId, StringComparison.OrdinalIgnoreCase) && string.Equals(ParentItemId, re.ParentItemId, StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode()
        {
            if (ReferenceId == null || string.IsNullOrEmpty(ParentItemId))
            {
                return 0;
            }

            return StringComparer.OrdinalIgnoreCase.GetHashCode(ParentItemId) + StringComparer.OrdinalIgnoreCase.GetHashCode(ReferenceId);
        }
    }
}
