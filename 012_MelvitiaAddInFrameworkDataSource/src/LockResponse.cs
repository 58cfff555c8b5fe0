namespace Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500
{
    using System;

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public struct LockResponse
    {
        private string _itemId;
        private LockResult _result;
        private string _message;

        public LockResponse(string itemId, LockResult result, string message)
        {
            _itemId = itemId;
            _result = result;
            _message = message;
        }

        public string ItemId
        {
            get
            {
                return _itemId;
            }
            set
            {
                _itemId = value;
            }
        }

        public LockResult Result
        {
            get
            {
                return _result;
            }
            set
            {
                _result = value;
            }
        }

        public string Message
        {
            get
            {
                return _message;
            }
            set
            {
                _message = value;
            }
        }
    }
}
