/*
 * Wraps an IDesktopConnectorService and hides lock information from the API. Each of the four
 * property-definition queries forwards to the base class and passes the result through one shared
 * filter. That filter drops any definition whose value type is OBJECT_LOCK_INFO. Services builds a
 * single instance and hands it to every versioned implementation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Melvitia.Server.Core.Service.DesktopConnectorService.vtip;
using DataType = Melvitia.Server.Core.Service.DesktopConnectorService.vtip.DataType;

namespace Melvitia.Server.Services.DesktopConnectorService
{
    // order of filters in wcf pipeline:
    //  1. DCS API Service
    //  2. Melvitia Backward Compatibility
    //  3. Melvitia call to the model service
    internal class DesktopConnectorServiceApiFilter : DesktopConnectorServiceModifierBase
    {
        // ReSharper disable once SuggestBaseTypeForParameter
        public DesktopConnectorServiceApiFilter(IDesktopConnectorService service)
            : base(service)
        {
        }

        public override IEnumerable<PropertyDefinition> GetDefaultActivePropertyDefinitions(
            ExecutionContext executionContext,
            Guid dataSourceInstanceId
        ) =>
            FilterPropertyDefinitions(
                base.GetDefaultActivePropertyDefinitions(executionContext, dataSourceInstanceId)
            );

        public override IEnumerable<PropertyDefinition> GetAvailablePropertyDefinitions(
            ExecutionContext context,
            Guid dataSourceInstanceId
        ) =>
            FilterPropertyDefinitions(
                base.GetAvailablePropertyDefinitions(context, dataSourceInstanceId)
            );

        public override IEnumerable<PropertyDefinition> GetDetailsPanelPropertyDefinitions(
            ExecutionContext executionContext,
            Guid dataSourceInstanceId
        ) =>
            FilterPropertyDefinitions(
                base.GetDetailsPanelPropertyDefinitions(executionContext, dataSourceInstanceId)
            );

        public override IEnumerable<PropertyDefinition> GetTooltipPropertyDefinitions(
            ExecutionContext executionContext,
            Guid dataSourceInstanceId
        ) =>
            FilterPropertyDefinitions(
                base.GetTooltipPropertyDefinitions(executionContext, dataSourceInstanceId)
            );

        /// <summary>
        /// Uses LINQ Where, so nothing is filtered until the caller enumerates, and each
        /// enumeration re-reads the base sequence. An empty input gives an empty result, and a null
        /// one makes Where throw ArgumentNullException.
        /// </summary>
        private static IEnumerable<PropertyDefinition> FilterPropertyDefinitions(
            IEnumerable<PropertyDefinition> propertyDefinitions
        ) => propertyDefinitions.Where(ShouldReturnPropertyDefinition);

        /// <summary>
        /// Keeps every definition except those of type OBJECT_LOCK_INFO. For a list holding a name,
        /// a size and a lock-info entry, only the first two come back.
        /// </summary>
        private static bool ShouldReturnPropertyDefinition(PropertyDefinition propertyDefinition) =>
            propertyDefinition.ValueDataType != DataType.OBJECT_LOCK_INFO;
    }
}
