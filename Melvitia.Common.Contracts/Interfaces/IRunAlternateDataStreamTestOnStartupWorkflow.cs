using System.Globalization;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Currency;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IRunAlternateDataStreamTestOnStartupWorkflow
{

}
