namespace Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500
{
    using System.CodeDom.Compiler;
    
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public enum TranslationStatus
    {
        /// <summary>
        /// Your translation was successful.
        /// </summary>
        Success,
        
        /// <summary>
        /// The item was not found, so translation was unsuccessful. The resulting URL will be a blank string.
        /// </summary>
        ItemNotFound,
        
        /// <summary>
        /// The drive is offline, so the translation was unsuccessful. The resulting URL will be a blank string.
        /// </summary>
        DriveOffline,
        
        /// <summary>
        /// Translation is not supported.
        /// </summary>
        NotSupported,
        
        Failed,
    }
}
