namespace Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400
{
    using System;

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public struct UploadSettings
    {
        private int _numberOfThreadsToUse;
        private string _messageToUserForZeroThreads;
        public UploadSettings(int numberOfThreadsToUse, string messageToUserForZeroThreads)
        {
            _numberOfThreadsToUse = numberOfThreadsToUse;
            _messageToUserForZeroThreads = messageToUserForZeroThreads;
        }

        public int NumberOfThreadsToUse
        {
            get
            {
                return _numberOfThreadsToUse;
            }
            set
            {
                _numberOfThreadsToUse = value;
            }
        }

        public string MessageToUserForZeroThreads
        {
            get
            {
                return _messageToUserForZeroThreads;
            }
            set
            {
                _messageToUserForZeroThreads = value;
            }
        }
    }
}
