namespace Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500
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
