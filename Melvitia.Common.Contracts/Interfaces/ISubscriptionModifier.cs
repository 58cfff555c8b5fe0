using Autodesk.Common.Logging;
using Autodesk.Extensions;

namespace Melvitia.Common.Contracts.Interfaces;

public interface ISubscriptionModifier
{
}
