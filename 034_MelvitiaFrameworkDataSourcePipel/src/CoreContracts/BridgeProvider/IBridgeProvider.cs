using System;
using System.AddIn.Contract;
using System.AddIn.Pipeline;
using System.Collections.Generic;

using
    Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common;
using
    Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.BridgeProvider;
using
    Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource;

namespace Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.CoreContracts.BridgeProvider
{
    /// <summary>
    /// Add-in contract for a bridge provider: its identity, an open-ended method call, path lookup
    /// and version lookup.
    /// </summary>
    public interface IBridgeProvider : IContract
    {
        /// <summary>
        /// Name, version and capabilities the provider reports to the host.
        /// </summary>
        BridgeProviderInformation ProviderInformation { get;  }

        ///<summary>
        /// The method is used to execute other operations that this provider supports.
        /// This can be used when there is a need to extend the capabilities of a provider
        /// with respect to dealing with versioning or any other domain-specific scenario
        /// where one or more of the other provider methods (save, open) are insufficient.
        ///
        /// Because different providers need different things, consider using the
        /// executionContext.ExternalApplicationInfo.ExternalApplicationId as well as the
        /// method and the parameters to determine what is needed.
        ///
        /// Methods that alter parameter values and wish to return them back need to return
        /// the altered values via the returned array of KeyValuePairs.
        /// 
        /// Example usage would be a Method="CreateVersionHistoryItem" with parameters 
        ///  {Name="Comment", Value="This is a comment from the user."}
        ///  {Name="LocalFile", Value="ExistingLocalFileName.docx"}
        /// </summary>
        /// <param name="executionContext">The UX state and context of the call.</param>
        /// <param name="method">A string pointing to a known method.</param>
        /// <param name="parameters">The set of parameters provided to the method.</param>
        /// <returns>A key value pair object sent back from the method, if any</returns>
        KeyValuePair[] ExecuteMethod(ExecutionContext executionContext, string method, KeyValuePair[] parameters);


        /// <summary>
        /// Given paths (to directories or files), gets the contract items at those paths.
        /// </summary>
        /// <param name="executionContext">The UX state and context of the call.</param>
        /// <param name="paths">An array of path objects</param>
        /// <returns>The items found at the given paths.</returns>
        ItemContract[] GetItemsByPaths(ExecutionContext executionContext, RelativePath[] paths);

        /// <summary>
        /// Given a single item, gets the version information associated with its content.
        /// </summary>
        /// <param name="executionContext">The UX state and context of the call.</param>
        /// <param name="item">An ItemContract to get the version of.</param>
        /// <param name="localFileName">Local path to the file</param>
        /// <param name="createDate">The create date of the item.</param>
        /// <param name="originalLastModifiedDate">The original last modified date of the item.</param>
        /// <param name="currentLastModifiedDate">The current last modified date of the item.</param>
        /// <param name="propertiesFromDownload">Properties returned from the original file operation.</param>
        VersionInformation GetVersionInformation(
            ExecutionContext executionContext, ItemContract item, string localFileName,
            DateTime createDate, DateTime originalLastModifiedDate, DateTime currentLastModifiedDate, KeyValuePair[] propertiesFromDownload);
    }
}
