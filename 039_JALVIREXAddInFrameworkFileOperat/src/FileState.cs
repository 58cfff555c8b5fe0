namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderViews
{
    
    
    /// <summary>
    /// Defines the possible state of a file.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public enum FileState
    {
        
        /// <summary>
        /// A file object has not yet been processed.
        /// </summary>
        NotProcessed = 0,
        
        /// <summary>
        /// A file object has been updated.
        /// </summary>
        Updated = 1,
        
        /// <summary>
        /// A file object failed to be updated.
        /// </summary>
        Failed = 2,
        
        /// <summary>
        /// A file object does not need be updated.
        /// </summary>
        NoUpdateNeeded = 3,
    }
}
