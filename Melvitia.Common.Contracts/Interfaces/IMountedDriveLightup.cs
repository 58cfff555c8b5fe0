using Autodesk.Common.Exceptions;
using Autodesk.Common.IO;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.FileSystem.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IMountedDriveLightup
{

}
