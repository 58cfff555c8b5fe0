using Autodesk.Common.Exceptions;
using Autodesk.Extensions;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IMelvitiaServicesBridgeInitializer
{

}
