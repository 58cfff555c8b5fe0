using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Extensions;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IDataSourceConnectorLoader
{
    Task<IEnumerable<IDataSourceConnectorFactory>> LoadFactoryInstancesAsync( FolderPath defaultWorkspaceRoot, IHostInformation hostInformation);
}
