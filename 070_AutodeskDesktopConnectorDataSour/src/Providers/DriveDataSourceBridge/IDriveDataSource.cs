using System;
using System.Collections.Generic;
using Autodesk.Common.IO;
using Autodesk.DesktopConnector.DataSources.API.Common;
using Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource;

namespace Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSourceBridge
{
    /// <summary>A data source as a bridge sees it: the calls a bridge may make to either side.</summary>
    public interface IDriveDataSource
    {
        DataSourceInformation GetInformation();

        IEnumerable<StringProperty> ExecuteMethod(ExecutionContext executionContext, string method, IEnumerable<StringProperty> parameters);

        IEnumerable<Item> GetItemsByPaths(ExecutionContext executionContext, IEnumerable<RelativePath> paths);

        VersionInformation GetVersionInformation(ExecutionContext executionContext, Item item, FilePath localFileName, DateTime versionIdentityCreateDate,
            DateTime versionIdentityLastModifiedDate, DateTime currentLastModifiedDate, IEnumerable<StringProperty> versionIdentityProperties);
    }
}
