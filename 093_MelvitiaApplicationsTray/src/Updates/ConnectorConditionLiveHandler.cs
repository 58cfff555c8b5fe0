/*
 * Evaluates connector conditions against the data sources that the injected service reports at the
 * moment of each call, so the result follows run-time changes. A failed query is logged, and the
 * condition then counts as unsatisfied.
 */
using System;
using System.Linq;
using Autodesk.Extensions;
using Melvitia.Common.Utilities;
using Melvitia.Server.Core.Service.DesktopConnectorService.vtip;

namespace Melvitia.Applications.Tray.Updates
{
    public class ConnectorConditionLiveHandler : ConnectorConditionHandlerBase
    {
        private readonly IDesktopConnectorService _desktopConnectorService;

        public ConnectorConditionLiveHandler(IDesktopConnectorService desktopConnectorService)
        {
            Check.IsNotNull(desktopConnectorService, "desktopConnectorService");
            _desktopConnectorService = desktopConnectorService;
        }

        public override bool IsConditionSatisfied(ConnectorCondition condition)
        {
            try
            {
                var dataSourceTypes = _desktopConnectorService.GetDataSources(new ExecutionContext())
                    .Select(d => d.DataSourceType).ToArray();

                return IsConditionSatisfied(condition, dataSourceTypes);
            }
            catch (Exception e)
            {
                // Any exception from the query or the match lands here and leads to the false
                // below. The rule that depends on it is skipped instead of aborting the update
                // check.
                Melvitia.Server.Core.Utils.Logging.Logger.Log(Autodesk.Common.Logging.LogType.Error, Tags.Updater, null, e,
                    "Error getting data sources in the ConnectorCondition for '{ConnectorTypes}'",
                    condition.ConnectorTypes);
            }

            return false;
        }
    }
}
