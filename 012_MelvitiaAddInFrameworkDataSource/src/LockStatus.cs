namespace Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500
{
    using System;

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public struct LockStatus
    {
        private string _itemId;
        private LockState _state;
        private string _lockOwner;
        private DateTime _lockTime;
        private FeatureAvailability _canLock;
        private FeatureAvailability _canUnlock;
        private KeyValuePair[] _exceptionProperties;

        public LockStatus(string itemId, LockState state, string lockOwner, DateTime lockTime, FeatureAvailability canLock, FeatureAvailability canUnlock, KeyValuePair[] exceptionProperties)
        {
            _itemId = itemId;
            _state = state;
            _lockOwner = lockOwner;
            _lockTime = lockTime;
            _canLock = canLock;
            _canUnlock = canUnlock;
            _exceptionProperties = exceptionProperties;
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

        public LockState State
        {
            get
            {
                return _state;
            }
            set
            {
                _state = value;
            }
        }

        public string LockOwner
        {
            get
            {
                return _lockOwner;
            }
            set
            {
                _lockOwner = value;
            }
        }

        public DateTime LockTime
        {
            get
            {
                return _lockTime;
            }
            set
            {
                _lockTime = value;
            }
        }

        public FeatureAvailability CanLock
        {
            get
            {
                return _canLock;
            }
            set
            {
                _canLock = value;
            }
        }

        public FeatureAvailability CanUnlock
        {
            get
            {
                return _canUnlock;
            }
            set
            {
                _canUnlock = value;
            }
        }

        public KeyValuePair[] ExceptionProperties
        {
            get
            {
                return _exceptionProperties;
            }
            set
            {
                _exceptionProperties = value;
            }
        }
    }
}
