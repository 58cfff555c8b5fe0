/*
 * Bridges the application's shell item contract to ShellBoost shell objects: it wraps items as
 * folders or files, builds execution contexts, and turns an item's string property dictionary into
 * typed shell property values. AddPropertiesToShellItem drives the property path, calling
 * GetTypeSafePropertyValue for each mapped definition, which parses by data type or, for image
 * properties, builds a store through CreatePropertyValueForImage. GetPropertiesToRetrieve and
 * ConvertRetrievedPropertiesToPropertyValue do the same conversion for properties fetched later.
 * The last helpers map item names to string-key shell item IDs and back.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Globalization;
using System.Linq;
using Autodesk.Common.Collections;
using Autodesk.Common.Logging;
using ILogger = Autodesk.Common.Logging.ILogger;

using Melvitia.Common.Contracts.Shell.Interfaces;
using Melvitia.Common.Utilities.Shell;

using callback.ShellBoost.Core;
using callback.ShellBoost.Core.Utilities;
using callback.ShellBoost.Core.WindowsPropertySystem;



using static callback.ShellBoost.Core.WindowsPropertySystem.System;

namespace Melvitia.ShellBoost
{
    internal static class ShellItemCommon
    {
        /// <summary>
        /// Items flagged as folders become ShellFolder and everything else becomes ShellFile, each
        /// created under the given parent.
        /// </summary>
        public static ShellItem ToShellBoostItem(this IShellItem item, ShellServerApplicationContext serverContext, ShellFolder shellParent)
        {
            if (item.IsFolder)
            {
                return new ShellFolder(serverContext, shellParent, item);
            }

            return new ShellFile(serverContext, shellParent, item);
        }

        /// <summary>
        /// Overload for callers with no parent window; it passes IntPtr.Zero as the handle.
        /// </summary>
        public static IShellExecutionContext CreateExecutionContext(this ShellServerApplicationContext serverContext) =>
            CreateExecutionContext(serverContext, IntPtr.Zero);
        /// <summary>
        /// The context pairs the server's host drive ID with the window handle.
        /// </summary>
        public static IShellExecutionContext CreateExecutionContext(this ShellServerApplicationContext serverContext, IntPtr parentWindowHandle)
        {
            var hostDriveId = serverContext.HostDriveId;
            return new ShellExecutionContext(hostDriveId, parentWindowHandle);
        }

        /// <summary>
        /// Writes every value through the caller's setter rather than returning them. The order is:
        /// mapped properties, info tip, details panel, then ID, identity name and grouping.
        /// </summary>
        public static void AddPropertiesToShellItem(ShellServerApplicationContext serverContext, IShellItem item, Action<PropertyDescription, object> SetPropertyValue)
        {
            foreach (var propDef in serverContext.PropertyMapper.PropertyDefinitions)
            {
                // Checked inside the loop, so an item with null Properties skips every mapped
                // definition but still gets the tooltip, ID and grouping values below.
                if (item.Properties == null)
                    continue;
                var desc = serverContext.PropertyMapper.GetApiDescription(propDef);
                // Definitions the mapper has no description for are skipped.
                if (desc == null) continue;

                // Null means the item has no usable value, so nothing is set for this definition.
                var propValue = GetTypeSafePropertyValue(serverContext.Logger, propDef, item.Properties);
                if (propValue != null)
                {
                    SetPropertyValue(desc, propValue);
                }
            }

            //if no custom tooltip, use the list of properties
            if (string.IsNullOrEmpty(item.Tooltip) && serverContext.PropertyMapper.TooltipPropertyDefinitions.Any())
            {
                // Only tooltip definitions the mapper can describe end up in the list; its string
                // form is what gets stored.
                var tooltipValue = CreateSafePropertyDescriptionList(serverContext, serverContext.PropertyMapper.TooltipPropertyDefinitions).ToString();
                SetPropertyValue(PropList.InfoTip.Description, tooltipValue);
            }
            else
            {
                // Reached when the item has its own tooltip or no tooltip definitions exist; the
                // property-list tip is cleared and the item's text is set, which is null or empty
                // in the second case.
                SetPropertyValue(PropList.InfoTip.Description, string.Empty);
                SetPropertyValue(InfoTipText.Description, item.Tooltip);
            }

            // With no details panel definitions, the preview details value is left unset.
            if (serverContext.PropertyMapper.DetailsPanelPropertyDefinitions.Any())
            {
                var detailsPanelValue = CreateSafePropertyDescriptionList(serverContext, serverContext.PropertyMapper.DetailsPanelPropertyDefinitions).ToString();
                SetPropertyValue(PropList.PreviewDetails.Description, detailsPanelValue);
            }
            // ID and relative path are set for every item, whatever definitions are mapped.
            SetPropertyValue(ProviderItemID.Description, item.Id);
            SetPropertyValue(IdentityProvider.Name.Description, item.RelativePath.Value);

            //force item to be grouped in the default view with a group header type of Info_FileKB. 
            //only works if there is a sortable column that uses the FileKB group header (i.e. SizeKB). Otherwise the items will have no grouping header.
            var grouping = Home.Grouping.Description;
            if (grouping != null)
            {
                // Set only when the grouping description resolves to a non-null value.
                SetPropertyValue(grouping, 2);
            }
        }

        /// <summary>
        /// Looks up the item's string by definition ID and converts it to the type that the data
        /// type names. Dates and integers are parsed with the invariant culture, and a malformed
        /// string throws from the parse call instead of yielding null.
        /// </summary>
        public static object GetTypeSafePropertyValue(ILogger logger, IShellPropertyDefinition propDef, IDictionary<string, string> itemProperties)
        {
            itemProperties.TryGetValue(propDef.Id, out var propValue);

            //some image properties look for multiple props to determine the image index 
            //(i.e. Revit shows a single OBJ icon for the family category, but a unique icon per object based off of the properties);
            if (propValue == null && propDef.DataType != ShellPropertyDataType.Image)
                return null;
            switch (propDef.DataType)
            {
                case ShellPropertyDataType.String:
                    return propValue;
                case ShellPropertyDataType.DateAndTime:
                    return DateTime.Parse(propValue, CultureInfo.InvariantCulture);
                case ShellPropertyDataType.Integer:
                    // For example "42" becomes 42L, and a value outside long's range throws
                    // OverflowException.
                    return long.Parse(propValue, CultureInfo.InvariantCulture);
                case ShellPropertyDataType.Boolean:
                    // bool.Parse accepts only "True" or "False" in any case, with surrounding
                    // whitespace trimmed, so "1" throws.
                    return bool.Parse(propValue);
                case ShellPropertyDataType.Image:
                    // Receives a case-insensitive copy of all item properties, so a derived ID
                    // "Category" still finds a key stored as "category".
                    return CreatePropertyValueForImage(logger, propDef, itemProperties.ToDictionary(i => i.Key, i => (object)i.Value, StringComparer.OrdinalIgnoreCase));
                default:
                    // Any data type other than these five throws.
                    throw new NotSupportedException("This property type is not supported");
            }
        }

        /// <summary>
        /// Builds an in-memory store holding a status-icons value, which is "prop:" followed by the
        /// derived IDs, plus each derived property's value. For derived IDs A and B the icons value
        /// is "prop:A;B". It returns null as soon as a derived property with a known description is
        /// missing, so no partial store is returned. IDs the property system does not know are
        /// skipped.
        /// </summary>
        public static MemoryPropertyStore CreatePropertyValueForImage(ILogger logger, IShellPropertyDefinition propDef, IDictionary<string, object> itemProperties)
        {
            var propStore = new MemoryPropertyStore();

            var value = "prop:" + string.Join(";", propDef.DerivedPropertyIds);
            propStore.SetValue(PropList.StatusIcons, value);
            propStore.SetValue(PropList.StatusIconsDisplayFlag, 2u);

            foreach (var displayPropId in propDef.DerivedPropertyIds)
            {
                var desc = PropertySystem.GetPropertyDescription(displayPropId, false);
                if (desc == null)
                    continue;
                if (!itemProperties.TryGetValue(displayPropId, out var propertyValue))
                {
                    return null;
                }
                propStore.SetValue(desc, propertyValue);
            }

            return propStore;


        }

        /// <summary>
        /// Only the item-name display column is handled, by comparing display names through the
        /// given comparer. For any other column it reports Same and returns false, leaving the
        /// comparison to the caller.
        /// </summary>
        public static bool TryCompare(ShellItem thisItem, ShellItem otherItem, ShellFolderColumn column,
                                      IComparer<string> shellComparer, out CompareIdReturnValue value)
        {
            if (column.PropertyKey != ItemNameDisplay)
            {
                value = CompareIdReturnValue.Same;
                return false;
            }

            var comparison = shellComparer.Compare(thisItem.DisplayName, otherItem.DisplayName);
            value = comparison.ToCompareIdReturnValue();
            return true;
        }

        /// <summary>
        /// Drops definitions the mapper cannot describe; the filter is lazy and runs when the
        /// list's constructor enumerates it.
        /// </summary>
        private static PropertyDescriptionList CreateSafePropertyDescriptionList(ShellServerApplicationContext serverContext, IEnumerable<IShellPropertyDefinition> definitions)
        {
            var descList = definitions.Select(p => serverContext.PropertyMapper.GetApiDescription(p))
                                      .Where(prop => prop != null);
            return new PropertyDescriptionList(descList);
        }

        /// <summary>
        /// Names the property IDs needed to compute a definition: its own ID for plain types, or
        /// its derived IDs in declared order for images.
        /// </summary>
        public static IEnumerable<string> GetPropertiesToRetrieve(IShellPropertyDefinition propertyDefinition)
        {
            IList<string> propertiesToRetrieve = new List<string>();

            if (propertyDefinition.DataType != ShellPropertyDataType.Image)
            {
                propertiesToRetrieve.Add(propertyDefinition.Id);
            }
            else
            {
                foreach (var derivedPropertyId in propertyDefinition.DerivedPropertyIds)
                {
                    propertiesToRetrieve.Add(derivedPropertyId);
                }
            }
            return propertiesToRetrieve;
        }

        /// <summary>
        /// Converts properties fetched later into a value; it returns false with a null value when
        /// nothing usable was retrieved.
        /// </summary>
        public static bool ConvertRetrievedPropertiesToPropertyValue(ILogger logger, IShellPropertyDefinition propertyDefinition, IEnumerable<IShellPropertyValue> retrievedProperties, IDictionary<string, string> existingItemProperties, out object value)
        {
            if (propertyDefinition.DataType != ShellPropertyDataType.Image)
            {
                // Definition IDs are matched case-insensitively, and the first match wins if the
                // retrieved list has duplicates.
                var retrievedProperty = retrievedProperties.FirstOrDefault(property => property.PropertyDefinitionId.Equals(propertyDefinition.Id, StringComparison.OrdinalIgnoreCase));
                if (retrievedProperty == null)
                {
                    value = null;
                    return false;
                }
                if (propertyDefinition.DataType == ShellPropertyDataType.String)
                {
                    // Strings prefer the display form and fall back to the raw value; other types
                    // keep the raw value unconverted.
                    value = retrievedProperty.DisplayValue ?? retrievedProperty.Value;
                }
                else
                {
                    value = retrievedProperty.Value;
                }
            }
            else
            {
                // Works on a case-insensitive copy, so the caller's dictionary is left unchanged.
                // Retrieved values then overwrite matching keys: existing {a:1} plus retrieved A=2
                // gives {a:2}.
                var currentProperties = existingItemProperties != null
                                            ? existingItemProperties.ToDictionary(kvp => kvp.Key, kvp => (object)kvp.Value, StringComparer.OrdinalIgnoreCase)
                                            : new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                foreach (var propertyValue in retrievedProperties)
                {
                    currentProperties[propertyValue.PropertyDefinitionId] = propertyValue.Value;
                }

                var imageValue = CreatePropertyValueForImage(logger, propertyDefinition, currentProperties);
                // Null here means a derived property was still missing after the merge.
                if (imageValue != null)
                {
                    value = imageValue;
                }
                else
                {
                    value = null;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// An item's name serves as its shell item ID through a string-key ID;
        /// ItemNameForShellItemId reverses this and returns null for IDs whose data is not a string
        /// key.
        /// </summary>
        internal static ShellItemId ShellItemIdForItemName(string name)
        {
            return new StringKeyShellItemId(name);
        }
        internal static string ItemNameForShellItemId(ShellItemId itemId)
        {
            if (KeyShellItemId.From(itemId.Data, false) is StringKeyShellItemId keyId)
                return keyId.Value;
            return null;
        }

        /// <summary>
        /// The ID is built from Name alone, so two items with the same name give equal IDs.
        /// </summary>
        internal static ShellItemId ToShellItemId(this IShellItem item) => ShellItemIdForItemName(item.Name);
    }
}
