using Autodesk.Common.IO;
using Autodesk.Extensions;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IDataSourceConnectorFactory
{
    string DisplayName { get; }
    string ConnectorType { get; }
    Guid UniqueId { get; }
    IFactoryCapabilities Capabilities { get; }
    void Shutdown();
}
