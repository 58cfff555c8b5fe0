using Autodesk.Common.Exceptions;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.FileSystem.Common;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IMountedDriveLightup
{

}
