using System.Globalization;
using Autodesk.Extensions;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IDataSourceConnectorLoaderFactory
{

}
