using System;
using System.Globalization;
using Autodesk.Extensions;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IDataSourceConnectorFactory
{
    string DisplayName { get; }

    string ConnectorType { get; }

    Guid UniqueId { get; }

    IFactoryCapabilities Capabilities { get; }

    void Shutdown();
}
