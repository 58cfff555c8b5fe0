using Autodesk.Common;
using Autodesk.Common.Collections;
using Autodesk.Extensions;

namespace Melvitia.Common.Contracts.FileSystem.Common;

public interface ILockIconEnforcer
{

}
