namespace Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges
{
    using System;

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public struct ShouldUploadItemsResponse
    {
        private SkipUploadItem[] _itemsToSkip;

        public ShouldUploadItemsResponse(SkipUploadItem[] itemsToSkip)
        {
            _itemsToSkip = itemsToSkip;
        }

        public SkipUploadItem[] ItemsToSkip
        {
            get
            {
                return _itemsToSkip;
            }
            set
            {
                _itemsToSkip = value;
            }
        }
    }
}
