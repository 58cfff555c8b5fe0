namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderViews
{
    
    
    /// <summary>
    /// Defines the enable status of an feature or provider.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
    public enum EnabledStatus
    {
        
        /// <summary>
        /// Updating is turned off.
        /// </summary>
        False = 0,
        
        /// <summary>
        /// Updating is turned on.
        /// </summary>
        True = 1,
        
        /// <summary>
        /// Disables updating and prevents users from turning updating on through the user
        /// interface
        /// </summary>
        Never = 2,
    }
}
