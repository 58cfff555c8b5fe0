using System;
using System.Collections.Generic;
using System.Globalization;
using Autodesk.Common.IO;
using Autodesk.Extensions;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IDataSourceConnectorFactory
{
    string DisplayName { get; }

    string ConnectorType { get; }

    Guid UniqueId { get; }

    IFactoryCapabilities Capabilities { get; }

    IIcon DefaultIcon { get; }

    Guid AssociatedOfflineUniqueId { get; }

    FilePath InstallLocation { get; }

    bool IsShutdown { get; }

    IDrive CreateUserDrive(IExecutionContext executionContext);

    IDrive CreateUserDriveSilently(IExecutionContext executionContext, string driveName, FolderPath workspaceLocation, IEnumerable<KeyValuePair<string, string>> properties);

    void ExecuteCustomTrayMenu(IExecutionContext executionContext, string commandId);

    IEnumerable<IMenuItem> GetCustomTrayMenus();

    IEnumerable<IDrive> GetFixedDrives(IExecutionContext executionContext);

    void Shutdown();
}
