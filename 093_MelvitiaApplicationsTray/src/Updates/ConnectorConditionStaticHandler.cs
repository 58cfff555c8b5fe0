/*
 * Evaluates connector conditions against a fixed list of data source types taken once at
 * construction. The list comes either from data source instances or directly from type names.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Extensions;
using Melvitia.Server.Core.Service.DesktopConnectorService.vtip;

namespace Melvitia.Applications.Tray.Updates
{
    public class ConnectorConditionStaticHandler : ConnectorConditionHandlerBase
    {
        private readonly string[] _dataSourceTypes;

        public ConnectorConditionStaticHandler(IEnumerable<DataSourceInstance> dataSources)
        {
            Check.IsNotNull(dataSources, "dataSources");

            // ToArray copies the types now, so later changes to the passed sequence do not affect
            // evaluation.
            _dataSourceTypes = dataSources.Select(d => d.DataSourceType).ToArray();
        }

        public ConnectorConditionStaticHandler(IEnumerable<string> dataSourceTypes)
        {
            Check.IsNotNull(dataSourceTypes, "dataSourceTypes");

            _dataSourceTypes = dataSourceTypes.ToArray();
        }

        public override bool IsConditionSatisfied(ConnectorCondition condition)
        {
            return IsConditionSatisfied(condition, _dataSourceTypes);
        }
    }
}
