namespace Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges
{
    using System;
    using System.CodeDom.Compiler;
    
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public interface IBridgeProvider
    {
        BridgeProviderInformation ProviderInformation { get; }
        
        /// <summary>
        /// A generic method call for whatever you want
        /// </summary>
        KeyValuePair[] ExecuteMethod(ExecutionContext executionContext, string method, KeyValuePair[] parameters);
        
        /// <summary>
        /// Given relative paths, gets items by those paths.
        /// </summary>
        Item[] GetItemsByPaths(ExecutionContext executionContext, RelativePath[] paths);
        
        /// <summary>
        /// Given a version number returns the appropriate version information.
        /// </summary>
        /// <param name="originalLastModifiedDate">Last modified date of item in ptcompvis file.</param>
        /// <param name="currentLastModifiedDate">Current last modified date of the file in the workspace.</param>
        VersionInformation GetVersionInformation(ExecutionContext executionContext, Item item, string localFileName, DateTime createDate, DateTime originalLastModifiedDate, DateTime currentLastModifiedDate, KeyValuePair[] propertiesFromDownload);
    }
}
