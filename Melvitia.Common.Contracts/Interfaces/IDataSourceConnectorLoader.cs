using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IDataSourceConnectorLoader
{
    Task<IEnumerable<IDataSourceConnectorFactory>> LoadFactoryInstancesAsync( FolderPath defaultWorkspaceRoot, IHostInformation hostInformation);
}
