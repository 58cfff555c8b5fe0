/*
 * Translates the add-in framework's DataType values into the DataType of the service's vtip
 * namespace.
 */
using System;
using Melvitia.Server.Core.Service.DesktopConnectorService.vtip;

namespace Melvitia.Server.Core.Providers
{
    internal static class Extensions
    {
        /// <summary>
        /// ImageInfo maps to Image and the other five values keep their names. Any other value
        /// throws ArgumentOutOfRangeException carrying that value, so an unmapped framework type
        /// fails at once instead of being defaulted.
        /// </summary>
        internal static DataType ToServiceDataType(this AddInFramework.DataSourceProviders.HostViews.V1500.DataType dataType)
        {
            switch (dataType)
            {
                case AddInFramework.DataSourceProviders.HostViews.V1500.DataType.Boolean:
                    return DataType.Boolean;
                case AddInFramework.DataSourceProviders.HostViews.V1500.DataType.DateTime:
                    return DataType.DateTime;
                case AddInFramework.DataSourceProviders.HostViews.V1500.DataType.Decimal:
                    return DataType.Decimal;
                case AddInFramework.DataSourceProviders.HostViews.V1500.DataType.ImageInfo:
                    return DataType.Image;
                case AddInFramework.DataSourceProviders.HostViews.V1500.DataType.Long:
                    return DataType.Long;
                case AddInFramework.DataSourceProviders.HostViews.V1500.DataType.String:
                    return DataType.String;
                default:
                    throw new ArgumentOutOfRangeException(nameof(dataType), dataType, null);
            }
        }
    }
}
