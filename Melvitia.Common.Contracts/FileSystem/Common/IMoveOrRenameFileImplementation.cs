using Autodesk.Common.Exceptions;
using Autodesk.Extensions;

namespace Melvitia.Common.Contracts.FileSystem.Common;

public interface IMoveOrRenameFileImplementation
{

}
