namespace Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400
{
    using System;

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public struct LockStatusResponse
    {
        private LockStatus[] _status;

        public LockStatusResponse(LockStatus[] status)
        {
            _status = status;
        }

        public LockStatus[] Status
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
    }
}
