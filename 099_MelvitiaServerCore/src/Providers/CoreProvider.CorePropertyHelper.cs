/*
 * Builds, caches and serves the property definitions and property values that the core provider
 * exposes for items. GetAvailableProperties builds one definition list per data source instance Id
 * and keeps it in a static cache. The default-active, tooltip and details-panel queries filter
 * that cached list through GetPropertiesHelper. GetPropertiesForItems answers LocalState and the
 * LocalState icon itself through a bridge and sends every other requested property to the
 * provider. It then checks each returned value against the available definitions and fills in any
 * missing display text from the definition's format string.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities;
using Melvitia.Common.Utilities.Collections;
using Melvitia.Server.Core.Configuration;
using Melvitia.Server.Core.Messaging;
using Melvitia.Server.Core.Properties;
using Melvitia.Server.Core.Service.DesktopConnectorService.vtip;
using Melvitia.Server.Core.Utils;
using Melvitia.Server.WorkspaceMonitor;
using HostViewDataType = Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.DataType;
using DataType = Melvitia.Server.Core.Service.DesktopConnectorService.vtip.DataType;
using PropertyDefinition = Melvitia.Server.Core.Service.DesktopConnectorService.vtip.PropertyDefinition;
using Item = Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Item;
using LogType = Autodesk.Common.Logging.LogType;
using PropertyValue = Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.PropertyValue;
using LocalState = Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges.LocalState;

namespace Melvitia.Server.Core.Providers
{
    internal partial class CoreProvider
    {
        internal class CorePropertyHelper
        {
            // caches the property definitions per known provider Id.
            private static readonly Dictionary<string, List<PropertyDefinition>> _cachedPropertyDefinitionsByProviderId =
                new Dictionary<string, List<PropertyDefinition>>(StringComparer.OrdinalIgnoreCase);

            /// <summary>
            /// PostError puts this text in front of the calling member's name.
            /// </summary>
            private const string UnexpectedExceptionPrefix = "Unexpected Exception within CoreProvider.CorePropertyHelper: ";

            private readonly CoreProvider _provider;
            private readonly ICoreProvider _workspace;
            private readonly IPropertyHelper _propertyHelper;

            public CorePropertyHelper(CoreProvider provider, ICoreProvider workspace, IPropertyHelper propertyHelper)
            {
                Check.IsNotNull(propertyHelper, "propertyHelper");

                this._provider = provider;
                this._workspace = workspace;
                this._propertyHelper = propertyHelper;
            }

            /// <summary>
            /// Callers get the cached List object itself, not a copy, so each call for the same Id
            /// returns the same instance.
            /// </summary>
            public static IEnumerable<PropertyDefinition> GetAvailableProperties(CoreExecutionContext executionContext, IDataSourceInstance configurationInstance, ICoreProvider coreProvider, IPropertyHelper propertyHelper)
            {
                if (configurationInstance == null) { throw new ArgumentNullException("configurationInstance"); }

                // The lock covers both the lookup and the build, so two threads asking for the
                // same new Id cannot both build and store a list.
                lock (_cachedPropertyDefinitionsByProviderId)
                {
                    List<PropertyDefinition> propertyDefinitions = null;

                    if (!_cachedPropertyDefinitionsByProviderId.TryGetValue(configurationInstance.Id, out propertyDefinitions))
                    {
                        propertyDefinitions = new List<PropertyDefinition>();

                        // The LocalState definition is always added first, as a string for both
                        // value and display, and is not visible by default.
                        propertyDefinitions.Add(new PropertyDefinition(
                            LocalStatePropertyId, Properties.Resources.LocalStateColumnName, string.Empty, DataType.String, DataType.String, false));

                        foreach (var configProp in configurationInstance.AvailableProperties)
                        {
                            // DisplayDataType = None: add property with its own type
                            // DisplayDataType = Other: conversion by display view is requested
                            PropertyDataType propertyDisplayDataType = 
                                configProp.DisplayDataType == PropertyDataType.None ? configProp.ValueDataType : configProp.DisplayDataType;

                            // special case with the Local state: leave out the Local state property - add manually in first
                            string configPropertyId = configProp.Id;
                            string configPropertyName = null;
                            // Any configured property with the LocalState Id is skipped, so the
                            // list never holds two LocalState definitions.
                            if (configPropertyId != LocalStatePropertyId)
                            {
                                // A display name from the injected property helper wins. The core
                                // provider's lookup runs only when that returns null.
                                configPropertyName = propertyHelper.GetPropertyDisplayNameFromSystemName(configPropertyId) ?? coreProvider.GetPropertyDisplayNameFromSystemName(executionContext, configPropertyId);

                                // The types are converted by enum member name, so Enum.Parse
                                // throws if a PropertyDataType name has no matching
                                // HostViewDataType member.
                                HostViewDataType propertyValueDataType = (HostViewDataType)Enum.Parse(typeof(HostViewDataType), configProp.ValueDataType.ToString());
                                HostViewDataType propertyDisplayDataType_DS =(HostViewDataType)Enum.Parse(
                                        typeof(HostViewDataType), propertyDisplayDataType.ToString());

                                PropertyDefinition propertyDefinition = new PropertyDefinition(
                                    configPropertyId, configPropertyName, configProp.FormatString,
                                    propertyValueDataType.ToServiceDataType(), propertyDisplayDataType_DS.ToServiceDataType(), configProp.IsVisible, configProp.DerivedPropertyIds);

                                propertyDefinitions.Add(propertyDefinition);
                            }
                        }
                        // The list is stored only after every property converted, so an exception
                        // in the loop leaves no entry for this Id.
                        _cachedPropertyDefinitionsByProviderId[configurationInstance.Id] = propertyDefinitions;
                    }

                    return propertyDefinitions;
                }                
            }

            /// <summary>
            /// Returns the instance's default active properties, keeping only those that
            /// GetAvailableProperties knows about.
            /// </summary>
            public static IEnumerable<PropertyDefinition> GetDefaultActiveProperties(CoreExecutionContext executionContext, IDataSourceInstance configurationInstance, 
                ICoreProvider coreProvider, IPropertyHelper propertyHelper)
            {
                return GetPropertiesHelper(
                    configurationInstance.DefaultActiveProperties.Select(configProp => configProp.Id),
                    executionContext, configurationInstance, coreProvider, propertyHelper);
            }

            public static IEnumerable<PropertyDefinition> GetTooltipProperties(CoreExecutionContext executionContext, IDataSourceInstance configurationInstance, 
                ICoreProvider coreProvider, IPropertyHelper propertyHelper)
            {
                return GetPropertiesHelper(
                    configurationInstance.TooltipProperties.Select(configProp => configProp.Id),
                    executionContext, configurationInstance, coreProvider, propertyHelper);
            }

            public static IEnumerable<PropertyDefinition> GetDetailsPanelProperties(CoreExecutionContext executionContext, IDataSourceInstance configurationInstance, 
                ICoreProvider coreProvider, IPropertyHelper propertyHelper)
            {
                return GetPropertiesHelper(
                    configurationInstance.DetailsPanelProperties.Select(configProp => configProp.Id),
                    executionContext, configurationInstance, coreProvider, propertyHelper);
            }

            /// <summary>
            /// The result keeps the order of availablePropIds and drops Ids with no known
            /// definition, matching names without regard to case. For example, a request for
            /// "Size", "Bogus" and "localstate" returns the Size and LocalState definitions in that
            /// order, if Size is configured. A repeated Id gives a repeated definition.
            /// </summary>
            private static IEnumerable<PropertyDefinition> GetPropertiesHelper(IEnumerable<string> availablePropIds, CoreExecutionContext executionContext, 
                IDataSourceInstance configurationInstance, ICoreProvider coreProvider, IPropertyHelper propertyHelper)
            {
                var propDefInConfigProps = GetAvailableProperties(executionContext, configurationInstance, coreProvider, propertyHelper);

                Dictionary<string, PropertyDefinition> propertyDefinitions = propDefInConfigProps != null
                    ? propDefInConfigProps.ToDictionary(prop => prop.Id, StringComparer.OrdinalIgnoreCase)
                    : new Dictionary<string, PropertyDefinition>(StringComparer.OrdinalIgnoreCase);

                return availablePropIds
                   .Where(propDefId => propertyDefinitions.ContainsKey(propDefId))
                   .Select(propDefId => propertyDefinitions[propDefId])
                   .ToList();
            }

            /// <summary>
            /// Returns one flat array of validated PropertyValue entries for the requested
            /// properties across all given items. Entries that fail validation are reported through
            /// PostError and left out instead of failing the whole call.
            /// </summary>
            public GetPropertyResponse GetPropertiesForItems(CoreExecutionContext executionContext, IEnumerable<CoreItem> coreItems, Identifier[] propertyDefinitionIds, GetPropertySettings settings)
            {
                _provider.MergeLogger(executionContext)?.Log(
                    LogType.Debug,
                    new[]
                    {
                        KeyValuePairUtils.CreateStringPair("Properties", propertyDefinitionIds?.Select(p => p.Id)),
                        KeyValuePairUtils.CreateStringPair("Items", coreItems?.ToPathList())
                    },
                    "CorePropertyHelper.GetPropertiesForItems: Item={RelativePath}, Property={Property}", coreItems.CoreItemsTopic(), 
                    (propertyDefinitionIds.Length == 1 ? propertyDefinitionIds[0].Id : "Multiple"));


                MelvitiaDefaultFormatter formatter = new MelvitiaDefaultFormatter();
                // This dictionary is what every returned value is validated against further down.
                var availablePropDefs = _provider.GetPropertyDefinitionsDictionary(executionContext, _propertyHelper);

                // Only items from this provider that carry a provider item are sent to the
                // provider's own property query. The LocalState loop below still walks over all
                // coreItems.
                Item[] relevantItems = coreItems.Where(i => i.DataSourceId.Equals(_provider.Id) && !i.ProviderItem.IsNull).Select(i => i.ProviderItem).ToArray();

                string localStateIdConstant = null;
                bool localStateDisplayValue = false;
                bool localStateIconValue = false;
                var relevantIds = new HashSet<Identifier>();
                // This sorts the request into LocalState display values, LocalState icon values
                // and ordinary properties. The HashSet removes repeated ordinary Ids.
                foreach (var propertyDefinitionId in propertyDefinitionIds)
                {
                    // first handle LocalState directly, don't dispatch
                    if (propertyDefinitionId.Id.Equals(LocalStatePropertyId, StringComparison.OrdinalIgnoreCase))
                    {
                        // The Id keeps the casing the caller used, and the LocalState values added
                        // below carry that same casing.
                        localStateIdConstant = propertyDefinitionId.Id;
                        localStateDisplayValue = true;
                    }
                    else if (propertyDefinitionId.Id.Equals(LocalStateIconEnumId, StringComparison.OrdinalIgnoreCase))
                    {
                        // An icon-only request still needs the bridge lookup, so the LocalState Id
                        // is set here to turn that lookup on.
                        localStateIdConstant = LocalStatePropertyId;
                        localStateIconValue = true;
                    }
                    else
                    {
                        // Only add relevant properties, LocalState is special
                        relevantIds.Add(propertyDefinitionId);                       
                    }
                }

                GetPropertyResponse res;
                // The provider is queried only when there is at least one ordinary property and at
                // least one item of this provider.
                if (relevantIds.Count > 0 && relevantItems.Any())
                {
                    res = _provider.GetPropertiesForItemsInternal(executionContext, relevantItems, relevantIds.ToArray(), settings);
                }
                else
                {
                    // special case: if during this property request, only LocalState is requested by directly dedicated code above, don't query other properties, return empty collection with no properties
                    res = new GetPropertyResponse();
                }

                if (!string.IsNullOrEmpty(localStateIdConstant))
                {
                    // If no bridge can give local state, no LocalState values are added and the
                    // response holds only what the provider returned.
                    var bridgeInfo = _provider.SelectBridge(executionContext, _workspace, BridgeOperation.GetLocalState);

                    if (bridgeInfo != null)
                    {
                        var itemProperties = new List<PropertyValue>();
                        if (res.ItemProperties != null)
                        {
                            // Values from the provider come first, followed by the LocalState
                            // entries of each item in coreItems order.
                            itemProperties.AddRange(res.ItemProperties);  
                        }

                        foreach(var coreItem in coreItems)
                        { 
                            LocalState localState = bridgeInfo.Bridge.GetLocalState(executionContext.ToHostViewsContext(), bridgeInfo.SourceBridgeProvider, coreItem.ProviderItem, bridgeInfo.DestinationBridgeProvider, coreItem.WorkspaceItem);

                            // The provided common platform LocalState enumeration needs to be translated to store PropertyValue of the formatted enum strings
                            string enumLocalStateDisplay = LocalStateToPropertyDisplayValueString(localState);
                            string enumLocalStateValue = LocalStateToPropertyValueString(localState);

                            // add requested properties
                            if (localStateDisplayValue)
                            {
                                // The value is the fixed state string and the display is the
                                // localized text. For example, a cached item gets
                                // LocalStatePropertyValueCached and LocalStateDisplayCached.
                                itemProperties.Add(new PropertyValue(coreItem.RelativePath, localStateIdConstant, enumLocalStateValue, enumLocalStateDisplay));
                            }

                            if (localStateIconValue)
                            {                                
                                // The icon property carries the numeric enum value with no display
                                // text.
                                long enumLocalStateIcon = (long)localState;
                                itemProperties.Add(new PropertyValue(coreItem.RelativePath, LocalStateIconEnumId, enumLocalStateIcon, null));
                            }
                        }

                        res.ItemProperties = itemProperties.ToArray();
                    }
                }


                List<PropertyValue> mergeSortedItems = new List<PropertyValue>();
                // When ItemProperties is null, the lifted comparison i < null is false, so the
                // loop does not run and the response is empty.
                for (int i = 0; i < res.ItemProperties?.Length; i++)
                {
                    var itemProp = res.ItemProperties[i];

                    // A value whose Id has no definition, or whose value does not cast to the
                    // definition's type, is dropped. LocalState entries go through the same check,
                    // so they appear only if availablePropDefs holds their Id.
                    if (!IsValidPropertyValue(availablePropDefs, ref itemProp, out var message))
                    {
                        PostError(new ArgumentOutOfRangeException(message));
                        continue;
                    }

                    var propDef = availablePropDefs[itemProp.PropertyDefinitionId];

                    //If the Display value is null the enum has not yet been converted to a display value. We do this here.
                    //When a Property Value is created, if the Display value is null, the ToString method is called on the 
                    //Property Value. The Property Value falls back on the default culture for ToString,
                    //we do this here to provide a format instead. I.e. DateTime should display as a date
                    if (itemProp.DisplayValue == null && propDef.FormatString != null)
                    {
                        // For example, a DateTime value with FormatString "{0:d}" gets date-only
                        // display text, formatted through MelvitiaDefaultFormatter.
                        itemProp.DisplayValue = String.Format(formatter, propDef.FormatString, itemProp.Value);
                    }

                    mergeSortedItems.Add(itemProp);
                }

                // A new response is returned with only the filtered values, not the one that was
                // filled above.
                GetPropertyResponse response = new GetPropertyResponse();
                response.ItemProperties = mergeSortedItems.ToArray();
                return response;
            }

            /// <summary>
            /// CallerMemberName fills in the calling method's name, so errors from
            /// GetPropertiesForItems are tagged with "GetPropertiesForItems".
            /// </summary>
            private static void PostError(Exception ex, [System.Runtime.CompilerServices.CallerMemberName] string callerMemberName = "")
            {
                MessageProcessor.PostError(tags: null, customProperties: null, ex, UnexpectedExceptionPrefix + callerMemberName);
            }

            /// <summary>
            /// Returns true when the property's Id is in availablePropDefs and its value casts to
            /// the definition's value type. Otherwise it returns false, with message naming the bad
            /// Id or the expected and actual types. The ref value is read here but not replaced.
            /// </summary>
            internal static bool IsValidPropertyValue(Dictionary<string, PropertyDefinition> availablePropDefs, ref PropertyValue propValue, out string message)
            {
                message = string.Empty;

                PropertyDefinition propDef;
                if (!availablePropDefs.TryGetValue(propValue.PropertyDefinitionId, out propDef))
                {
                    message = string.Format(CultureInfo.CurrentCulture, "Invalid property: {0}", propValue.PropertyDefinitionId);
                    return false;
                }

                // An unknown ValueDataType makes Cast throw InvalidOperationException, which
                // passes through Is and out of this method.
                bool matches = Is(propValue.Value, propDef);
                if (!matches)
                {
                    // A null value that failed the cast is reported with "null" as its type.
                    message = string.Format(CultureInfo.CurrentCulture, "Property Definition: {0}\r\nExpected Data Type: {1}\r\nActual Data Type: {2}",
                        propValue.PropertyDefinitionId, propDef.ValueDataType.ToString(), propValue.Value?.GetType().Name ?? "null");
                }

                return matches;
            }

            /// <summary>
            /// The casts are unboxing conversions, which need the exact boxed type. A boxed int
            /// given for Long fails with InvalidCastException even though the number would fit. A
            /// null value passes for String and Image, but fails for the value types with
            /// NullReferenceException.
            /// </summary>
            private static object Cast(object value, PropertyDefinition propDef)
            {
                switch (propDef.ValueDataType)
                {
                    case DataType.Boolean:
                        return (bool)value;

                    case DataType.DateTime:
                        return (DateTime)value;

                    case DataType.Decimal:
                        return (decimal)value;

                    // Image values are accepted as they are, whatever their type.
                    case DataType.Image:
                        return value;

                    case DataType.Long:
                        return (long)value;

                    case DataType.String:
                        return (string)value;
                }

                throw new InvalidOperationException();
            }

            /// <summary>
            /// InvalidCastException, and NullReferenceException from unboxing null, count as a
            /// type mismatch. The InvalidOperationException for an unhandled type escapes to
            /// the caller.
            /// </summary>
            private static bool Is(object value, PropertyDefinition propDef)
            {
                bool isType = true;
                try
                {
                    Cast(value, propDef);
                }
                catch (InvalidCastException)
                {
                    isType = false;
                }
                catch (NullReferenceException)
                {
                    isType = false;
                }
                return isType;
            }

            /// <summary>
            /// Maps a bridge LocalState to the stable value string stored in PropertyValue.Value.
            /// States not listed, such as None, give the not-applicable value.
            /// </summary>
            private static string LocalStateToPropertyValueString(LocalState state)
            {
                switch (state)
                {
                    case LocalState.Cached:
                        return LocalStatePropertyValueCached;
                    case LocalState.Conflict:
                        return LocalStatePropertyValueConflict;
                    case LocalState.Error:
                        return LocalStatePropertyValueError;
                    case LocalState.Modified:
                        return LocalStatePropertyValueModified;
                    case LocalState.New:
                        return LocalStatePropertyValueNew;
                    case LocalState.NotCached:
                        return LocalStatePropertyValueNotCached;
                    case LocalState.Stale:
                        return LocalStatePropertyValueStale;
                    case LocalState.NonNewFolder:
                        return ""; // empty for now in POC - not yet propagated properly
                }
                return LocalStatePropertyValueNotApplicable;
            }

            /// <summary>
            /// Gives the localized resource text for each state, parallel to the value mapping
            /// above. Unlisted states get the not-applicable display text.
            /// </summary>
            private static string LocalStateToPropertyDisplayValueString(LocalState state)
            {
                switch (state)
                {
                    case LocalState.Cached:
                        return Properties.Resources.LocalStateDisplayCached;
                    case LocalState.Conflict:
                        return Properties.Resources.LocalStateDisplayConflict;
                    case LocalState.Error:
                        return Properties.Resources.LocalStateDisplayError;
                    case LocalState.Modified:
                        return Properties.Resources.LocalStateDisplayModified;
                    case LocalState.New:
                        return Properties.Resources.LocalStateDisplayNew;
                    case LocalState.NotCached:
                        return Properties.Resources.LocalStateDisplayNotCached;
                    case LocalState.Stale:
                        return Properties.Resources.LocalStateDisplayStale;
                    case LocalState.NonNewFolder:
                        return ""; // empty for now in POC - not yet propagated properly
                }
                return Properties.Resources.LocalStateDisplayNotApplicable;
            }
        }
    }
}
