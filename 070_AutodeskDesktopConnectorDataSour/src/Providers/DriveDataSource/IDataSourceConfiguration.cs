using System;
using System.Collections.Generic;
using Autodesk.Common.IO;
using Autodesk.DesktopConnector.DataSources.API.Common;

namespace Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource
{
    /// <summary>What the host hands a data source when it starts it.</summary>
    public interface IDataSourceConfiguration
    {
        string RootPath { get; }

        FolderPath WorkspaceLocation { get; }

        FolderPath IconCacheDirectory { get; }

        IEnumerable<ExternalMapping> WorkspaceExternalMappings { get; }

        IEnumerable<DriveMapping> DrivePathMappings { get; }

        CoreServices.ICoreServices CoreServices { get; }

        Guid Id { get; set; }

        string Name { get; }

        ProxySettings Proxy { get; }

        string CoreCultureLanguage { get; }

        ConnectivityState ConnectivityState { get; }

        DateTime OldestFileAllowed { get; }
    }
}
