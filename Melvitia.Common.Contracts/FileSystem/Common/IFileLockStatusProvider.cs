using Autodesk.Common.Logging;
using Autodesk.Extensions;

namespace Melvitia.Common.Contracts.FileSystem.Common;

public interface IFileLockStatusProvider
{

}
