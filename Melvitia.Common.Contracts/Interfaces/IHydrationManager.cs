using Autodesk.Common.IO;
using Melvitia.Common.Contracts.FileSystem.Virtual;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IHydrationManager
{

}
