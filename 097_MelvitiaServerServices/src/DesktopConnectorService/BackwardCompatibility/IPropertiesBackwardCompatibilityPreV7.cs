/*
 * Declares three id translations between current and pre-V7 property naming: definitions and
 * values get pre-V7 ids, and a list of pre-V7 id strings gets current ids back.
 */
using System.Collections.Generic;
using Melvitia.Server.Core.Service.DesktopConnectorService.vtip;

namespace Melvitia.Server.Services.DesktopConnectorService.BackwardCompatibility
{
    internal interface IPropertiesBackwardCompatibilityPreV7
    {
        IEnumerable<PropertyDefinition> ConvertPropertyDefinitionsToPreV7( IEnumerable<PropertyDefinition> propertyDefinitions );

        PropertyValues ConvertPropertyValuesToPreV7( PropertyValues propertyValues );

        IEnumerable<string> ConvertPreV7PropertyDefinitionIdsToCurrentIds( IEnumerable<string> preV7PropertyDefinitionIds );
    }
}
