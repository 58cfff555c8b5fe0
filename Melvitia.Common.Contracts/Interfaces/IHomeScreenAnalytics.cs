using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Autodesk.Extensions.OpenTracing;
using Melvitia.Common.Contracts;
using Melvitia.Common.Contracts.Currency;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IHomeScreenAnalytics
{

}
