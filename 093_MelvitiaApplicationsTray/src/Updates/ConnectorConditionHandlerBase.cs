/*
 * Holds the matching rule shared by connector condition handlers. Each subclass supplies the data
 * source types, and this base decides whether the condition's comma-separated ConnectorTypes names
 * any of them.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Extensions;

namespace Melvitia.Applications.Tray.Updates
{
    public abstract class ConnectorConditionHandlerBase
    {
        public abstract bool IsConditionSatisfied(ConnectorCondition condition);

        protected static bool IsConditionSatisfied(ConnectorCondition condition, IEnumerable<string> dataSourceTypes)
        {
            Check.IsNotNull(condition, "condition");
            Check.IsNotNull(dataSourceTypes, "dataSourceTypes");

            // An empty or null connector list places no restriction on the rule.
            if (string.IsNullOrEmpty(condition.ConnectorTypes))
            {
                return true;
            }

            var connectorTypeNames = condition.ConnectorTypes.Split(',')
                .Select(s => s.Trim())
                .ToArray();

            // Matching is exact and case-sensitive. For example, "A, B" becomes ["A","B"], which
            // matches data sources ["B","C"] but not ["b"].
            return dataSourceTypes.Any(d => connectorTypeNames.Contains(d));
        }
    }
}
