using Autodesk.Common.Logging;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IProgramDataProjectSubscriptionListReader
{

}
