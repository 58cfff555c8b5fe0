using Autodesk.Common.IO;
using Autodesk.DesktopConnector.DataSources.API.Common;
using Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSourceBridge
{
    /// <summary>Allows the host to invoke the methods in this interface only when the add-in provides a drive data source bridge.</summary>
    public class DriveDataSource : IDriveDataSource
    {
        /// <summary>
        /// This object is supplied by the host. The wrapper only converts values between API and
        /// host types and never owns or disposes it.
        /// </summary>
        private readonly Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.IBridgeProvider _dataSource;

        /// <summary>Creates a new instance.</summary>
        /// <param name="dataSource">The bridged data source.</param>
        internal DriveDataSource(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.IBridgeProvider dataSource)
        {
            _dataSource = dataSource;
        }

        /// <summary>Gets the general information about the data source.</summary>
        /// <returns>A <see cref="DataSourceInformation"/> structure.</returns>
        public DataSourceInformation GetInformation()
        {
            // A new structure is built on every call, because ProviderInformation is read each
            // time.
            return new DataSourceInformation(_dataSource.ProviderInformation);
        }

        /// <summary>Executes a method of the bridged data source.</summary>
        /// <param name="executionContext">The execution context.</param>
        /// <param name="method">The method to execute.</param>
        /// <param name="parameters">An enumeration over the method parameters.</param>
        /// <returns>An enumeration of strings containing the results of the method call.</returns>
        /// <exception cref="ArgumentNullException">When the execution context is <b>null</b>.</exception>
        /// <remarks>To implement a new custom method name, use a domain-like name, i.e. <i>"myCustomDomain.myCustomMethod"</i>.</remarks>
        public IEnumerable<StringProperty> ExecuteMethod(ExecutionContext executionContext, string method, IEnumerable<StringProperty> parameters)
        {
            if (executionContext == null)
            {
                throw new ArgumentNullException(nameof(executionContext));
            }

            // Null parameters are passed through as null rather than as an empty array. The method
            // name is forwarded unchecked.
            var response = _dataSource.ExecuteMethod(
                executionContext.ToProviderViews(),
                method,
                parameters?.ToProviderViews());

            // A null response from the bridge becomes a null enumeration, not an empty one.
            return response?.ToAPI();
        }

        /// <summary>Gets the items identified by their path relative to the drive.</summary>
        /// <param name="executionContext">The execution context.</param>
        /// <param name="paths">The items' relative paths from the drive root.</param>
        /// <returns>Enumeration of the items with the specified paths on the specified drive.</returns>
        /// <exception cref="ArgumentNullException">When the execution context is <b>null</b>.</exception>
        public IEnumerable<Item> GetItemsByPaths(ExecutionContext executionContext, IEnumerable<RelativePath> paths)
        {
            if (executionContext == null)
            {
                throw new ArgumentNullException(nameof(executionContext));
            }

            // Only executionContext is checked. A null paths value throws from Select with an
            // ArgumentNullException for the source, not for paths.
            var response = _dataSource.GetItemsByPaths(
                executionContext.ToProviderViews(),
                paths.Select(p => new Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.RelativePath((string)p)).ToArray());

            return response?.ToAPI();
        }

        /// <summary>Gets the item version for the item identified by the specified identity properties.</summary>
        /// <param name="executionContext">The execution context.</param>
        /// <param name="item">The file item.</param>
        /// <param name="localFileName">The full path of the file when last downloaded.</param>
        /// <param name="versionIdentityCreateDate">The date the file was created.</param>
        /// <param name="versionIdentityLastModifiedDate">The date the file was last modified date.</param>
        /// <param name="currentLastModifiedDate">The date the file was last modified now.</param>
        /// <param name="versionIdentityProperties">Enumerable of key-value pairs that uniquely identify a version.</param>
        /// <returns>The resulting version.</returns>
        /// <exception cref="ArgumentNullException">When the execution context, the item or the local file name is null.</exception>
        public VersionInformation GetVersionInformation(ExecutionContext executionContext, Item item, FilePath localFileName, DateTime versionIdentityCreateDate, DateTime versionIdentityLastModifiedDate, DateTime currentLastModifiedDate, IEnumerable<StringProperty> versionIdentityProperties)
        {
            if (executionContext == null)
            {
                throw new ArgumentNullException(nameof(executionContext));
            }
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }
            // The item and localFileName are dereferenced in the call below, so they are checked
            // here to produce a clear exception. versionIdentityProperties may be null and is
            // forwarded as null.
            if (localFileName == null)
            {
                throw new ArgumentNullException(nameof(localFileName));
            }

            // The three dates are passed through unchanged, so any time-zone handling is left to
            // the bridged data source.
            return (VersionInformation)_dataSource.GetVersionInformation(
                executionContext.ToProviderViews(),
                item.ToProviderViews(),
                localFileName.Value,
                versionIdentityCreateDate,
                versionIdentityLastModifiedDate,
                currentLastModifiedDate,
                versionIdentityProperties?.ToProviderViews());
        }
    }
}
