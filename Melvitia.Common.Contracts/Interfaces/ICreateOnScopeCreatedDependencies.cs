using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Common.Contracts.Storage;

namespace Melvitia.Common.Contracts.Interfaces;

public interface ICreateOnScopeCreatedDependencies
{

}
