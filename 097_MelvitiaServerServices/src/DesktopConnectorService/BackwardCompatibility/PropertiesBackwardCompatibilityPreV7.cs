/*
 * Translates property ids between current names and shorter pre-V7 names, in both directions,
 * using one fixed table and its inverse. Current ids inside definitions and values become pre-V7
 * ids, and pre-V7 id strings become current ids again. Any id missing from the table passes
 * through as it is, so mixed lists work. Each public method builds its result with ToList, so the
 * mapping runs once, when the method is called.
 */
using Melvitia.Server.Core.Service.DesktopConnectorService.vtip;
using System.Linq;
using Check = Autodesk.Extensions.Check;
using System.Collections.Generic;
using System;

namespace Melvitia.Server.Services.DesktopConnectorService.BackwardCompatibility
{
    /// <summary>
    /// Holds no instance state. Both lookup tables are static and are only read after type
    /// initialization.
    /// </summary>
    internal sealed class PropertiesBackwardCompatibilityPreV7
        : IPropertiesBackwardCompatibilityPreV7
    {
        public IEnumerable<PropertyDefinition> ConvertPropertyDefinitionsToPreV7( IEnumerable<PropertyDefinition> propertyDefinitions )
        {
            Check.IsNotNull( propertyDefinitions, "propertyDefinitions" );

            // ToList runs the Select now. A lazy caller sequence is enumerated once here, and the
            // returned list does not re-run the mapping.
            var propertyValues = propertyDefinitions
                .Select( ConvertPropertyDefinitionToPreV7 )
                .ToList();

            return propertyValues;
        }

        public PropertyValues ConvertPropertyValuesToPreV7( PropertyValues propertyValues )
        {
            Check.IsNotNull( propertyValues, "propertyValues" );

            // Values goes to the private overload that takes an IEnumerable, not back into this
            // method. The converted list is wrapped in a new PropertyValues.
            return new PropertyValues( ConvertPropertyValuesToPreV7( propertyValues.Values ) );
        }

        public IEnumerable<string> ConvertPreV7PropertyDefinitionIdsToCurrentIds( IEnumerable<string> preV7PropertyDefinitionIds )
        {
            Check.IsNotNull( preV7PropertyDefinitionIds, "preV7PropertyDefinitionIds" );

            // Example: ["Title", "Other"] becomes ["System.Title", "Other"], because only "Title"
            // is a known pre-V7 id.
            var currentIds = preV7PropertyDefinitionIds
                .Select( ConvertPreV7PropertyDefinitionIdToCurrentId )
                .ToList();

            return currentIds;
        }

        /// <summary>
        /// Keys are current ids and values are pre-V7 ids, for example "System.Size" maps to
        /// "FileSize". The invariant-culture comparer is case-sensitive, so "system.size" would not
        /// match.
        /// </summary>
        private readonly static Dictionary<string, string> _propertyDefinitionIdToPreV7Id =
            new Dictionary<string, string>( StringComparer.InvariantCulture )
            {
                { "Autodesk.DesktopConnector.Docs.VersionLabel",            "VersionLabel" },
                { "Autodesk.DesktopConnector.Docs.CloudCreatedAt",          "CloudCreatedAt" },
                { "Autodesk.DesktopConnector.Docs.CloudLastModifiedAt",     "CloudLastModifiedAt" },
                { "Autodesk.DesktopConnector.Docs.OriginalCreatedAt",       "OriginalCreatedAt" },
                { "Autodesk.DesktopConnector.Docs.OriginalLastModifiedAt",  "OriginalLastModifiedAt" },
                { "Autodesk.DesktopConnector.Docs.ContentsRefreshed",       "ContentsRefreshed" },
                { "Autodesk.DesktopConnector.Docs.PermissionsRefreshed",    "PermissionsRefreshed" },
                { "Autodesk.DesktopConnector.Docs.HasReferences",           "HasReferences" },
                { "Autodesk.DesktopConnector.Docs.LastReferenceQuery",      "LastReferenceQuery" },
                { "Autodesk.DesktopConnector.Docs.IsLocked",                "IsLocked" },
                { "Autodesk.DesktopConnector.Docs.LockedAt",                "LockedAt" },
                { "Autodesk.DesktopConnector.Docs.LockedBy",                "LockedBy" },
                { "System.Title",                                           "Title" },
                { "DesktopConnector.Core.VersionNumber",                    "Version" },
                { "System.DateModified",                                    "LastModifiedDate" },
                { "System.Size",                                            "FileSize" },
                { "DesktopConnector.Core.LocalState",                       "LocalState" },
                { "System.Author",                                          "CreatedBy" }
            };

        /// <summary>
        /// Built by swapping keys and values of the table above. Static initializers run in textual
        /// order, so this field must stay below that table, or its source would still be null.
        /// ToDictionary throws on a duplicate key, so the 18 pre-V7 names must stay distinct, as
        /// they are now.
        /// </summary>
        private readonly static Dictionary<string, string> _propertyDefinitionPreV7IdToId =
            _propertyDefinitionIdToPreV7Id
                .ToDictionary( kvp => kvp.Value, kvp => kvp.Key, StringComparer.InvariantCulture );

        private static PropertyDefinition ConvertPropertyDefinitionToPreV7( PropertyDefinition propertyDefinition )
        {
            var propertyDefinitionId = propertyDefinition.Id;

            string preV7PropertyDefinitionId;

            // TryGetValue throws ArgumentNullException for a null Id. An unknown id returns the
            // same instance, not a copy.
            if ( !_propertyDefinitionIdToPreV7Id.TryGetValue( propertyDefinitionId, out preV7PropertyDefinitionId ) )
            {
                return propertyDefinition;
            }

            // Only the id changes. The other six constructor arguments are taken from the original
            // definition.
            return new PropertyDefinition( preV7PropertyDefinitionId,
                    propertyDefinition.DisplayName,
                    propertyDefinition.FormatString,
                    propertyDefinition.ValueDataType,
                    propertyDefinition.DisplayDataType,
                    propertyDefinition.IsVisible,
                    propertyDefinition.DerivedPropertyIds );
        }

        private static PropertyValue ConvertPropertyValueToPreV7( PropertyValue propertyValue )
        {
            var propertyDefinitionId = propertyValue.PropertyDefinitionId;

            string preV7PropertyDefinitionId;

            // Uses the same pass-through rule as for definitions. A mapped id such as
            // "System.DateModified" yields a new value carrying "LastModifiedDate", with the other
            // four arguments taken from the original.
            if ( !_propertyDefinitionIdToPreV7Id.TryGetValue( propertyDefinitionId, out preV7PropertyDefinitionId ) )
            {
                return propertyValue;
            }

            return new PropertyValue( propertyValue.DataSourceId,
                    propertyValue.RelativePath,
                    preV7PropertyDefinitionId,
                    propertyValue.Value,
                    propertyValue.DisplayValue );
        }

        private static IEnumerable<PropertyValue> ConvertPropertyValuesToPreV7( IEnumerable<PropertyValue> propertyValues )
        {
            Check.IsNotNull( propertyValues, "propertyValues" );

            // Converted into a list now, so the PropertyValues built by the public method wraps
            // finished values and not a deferred query.
            var convertedPropertyValues = propertyValues
                 .Select( ConvertPropertyValueToPreV7 )
                 .ToList();

            return convertedPropertyValues;
        }

        private static string ConvertPreV7PropertyDefinitionIdToCurrentId( string preV7PropertyDefinitionId )
        {
            string currentId;

            // Reverse lookup: "CreatedBy" returns "System.Author". No current id is also a pre-V7
            // key, so an id that is already current comes back unchanged. A null id makes
            // TryGetValue throw.
            if ( !_propertyDefinitionPreV7IdToId.TryGetValue( preV7PropertyDefinitionId, out currentId ) )
            {
                return preV7PropertyDefinitionId;
            }

            return currentId;
        }
    }
}
