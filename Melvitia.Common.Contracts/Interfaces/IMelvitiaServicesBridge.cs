using Autodesk.Common.Exceptions;
using Autodesk.Common.IO;
using Autodesk.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IMelvitiaServicesBridge
{
    IEnumerable<ILegacyDataSourceInstance> GetLegacyDataSourceInstances();
}
