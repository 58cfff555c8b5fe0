using Autodesk.Common.IO;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Melvitia.Common.Contracts.FileSystem.Common;

public interface IPlaceholderIdentityFactory
{
}
