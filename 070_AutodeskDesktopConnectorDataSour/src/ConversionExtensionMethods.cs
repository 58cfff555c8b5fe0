namespace Autodesk.DesktopConnector.DataSources.API
{
    using Autodesk.Common.IO;
    using Autodesk.DesktopConnector.DataSources.API.Common;
    using Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource;
    using Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSourceFactory;
    using System.Collections.Generic;
    using System.Linq;
    using Commands = Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400;
    using Mapping = Autodesk.Common.IO.Mapping<string , string>;

    /// <summary>
    /// Provides extension methods related to conversion.
    /// </summary>
    internal static class ConversionExtensionMethods
    {
        #region Public methods

        /// <summary>
        /// Converts the specified item to the SDK representation.
        /// </summary>
        /// <param name="item">The Melvitia V1500 item to convert.</param>
        /// <returns>The SDK version of the item.</returns>
        internal static Item ToApi(this Commands.Item item)
        {
            // The host marks an absent item with IsNull rather than a null reference. Such an item
            // maps to a null SDK item, so callers must check the result for null.
            if(item.IsNull)
            {
                return null;
            }

            // A real item is wrapped as a new SDK item. No fields are read or copied here.
            return new Item(item);
        }

        /// <summary>
        /// Converts the set of mappings to a set of commonly formatted mappings.
        /// </summary>
        /// <param name="mappings">The mappings to convert.</param>
        /// <returns>The converted mappings.</returns>
        internal static IEnumerable<Mapping> ToCommonMappings(this IEnumerable<ExternalMapping> mappings)
        {
            // A null sequence gives an empty result, not null. The key-value and array converters
            // below do the opposite and return null for null input.
            if(mappings == null)
            {
                return Enumerable.Empty<Mapping>();
            }

            // A missing source, or a null mapping, becomes the wildcard "*". For example, Source
            // null and Destination "a/b" gives ("*", "a/b"). The destination goes through the
            // explicit RelativePath conversion before its Value is read. ToArray runs the
            // projection once, so enumerating the result again does not repeat the conversion.
            return mappings.Select(m => new Mapping(m?.Source?.Value ?? "*", ((RelativePath)m.Destination).Value)).ToArray();
        }

        /// <summary>
        /// Converts the set of mappings to a set of commonly formatted mappings.
        /// </summary>
        /// <param name="mappings">The mappings to convert.</param>
        /// <returns>The converted mappings.</returns>
        internal static IEnumerable<Mapping> ToCommonMappings(this IEnumerable<DriveMapping> mappings)
        {
            // A null sequence gives an empty result rather than null, the same as the
            // ExternalMapping overload.
            if(mappings == null)
            {
                return Enumerable.Empty<Mapping>();
            }

            // This follows the same rule as the ExternalMapping overload: a missing source becomes
            // "*", and the result is materialized once with ToArray.
            return mappings.Select(m => new Mapping(m?.Source?.Value ?? "*", ((RelativePath)m.Destination).Value)).ToArray();
        }

        /// <summary>
        /// Converts the set of key-value-pairs to a set of API friendly key-value-pairs.
        /// </summary>
        /// <param name="pairArray">The array of key-value-pairs to convert.</param>
        /// <returns>The set of API friendly key-value-pairs.</returns>
        internal static StringProperty[] ToAPI(this Commands.KeyValuePair[] pairArray)
        {
            // Null input returns null, not an empty array, so the caller can tell that no
            // properties were sent.
            if(pairArray == null)
            {
                return null;
            }

            // Each pair maps one to one and keeps its order. Key becomes the property name and
            // Value becomes its value.
            return pairArray.Select(p => new StringProperty(p.Key, p.Value)).ToArray();
        }
        #endregion
        #region Internal methods

        /// <summary>
        /// Converts a <see cref="IDictionary{TKey, TValue}"/> array of key value pairs to the serializable representation that is more WCF friendly.
        /// </summary>
        /// <param name="dictionary">The array of key value pairs to convert.</param>
        /// <returns>The converted array.</returns>
        internal static Commands.KeyValuePair[] ToProviderViews(this IDictionary<string, string> dictionary)
        {
            // Null input returns null, not an empty array.
            if(dictionary == null)
            {
                return null;
            }

            // The output follows the dictionary's enumeration order, which a Dictionary does not
            // guarantee to match insertion order.
            return dictionary
                .Select(p => new Commands.KeyValuePair(p.Key, p.Value))
                .ToArray();
        }

        /// <summary>
        /// Converts a <see cref="StringProperty"/> array of key value pairs to the serializable representation that is more WCF friendly.
        /// </summary>
        /// <param name="pairArray">The array of key value pairs to convert.</param>
        /// <returns>The converted array.</returns>
        internal static Commands.KeyValuePair[] ToProviderViews(this IEnumerable<StringProperty> pairArray)
        {
            // Null input returns null, not an empty array.
            if(pairArray == null)
            {
                return null;
            }

            // Name becomes the key. Order and length are kept.
            return pairArray
                .Select(p => new Commands.KeyValuePair(p.Name, p.Value))
                .ToArray();
        }

        /// <summary>
        /// Converts a <see cref="KeyValuePair{TKey,TValue}"/> array of key value pairs to the serializable representation that is
        /// more WCF friendly.
        /// </summary>
        /// <param name="pairArray">The array of key value pairs to convert.</param>
        /// <returns>The converted array.</returns>
        internal static Commands.KeyValuePair[] ToProviderViews(this KeyValuePair<string, string>[] pairArray)
        {
            // An array argument binds to this overload, not to the IEnumerable one, but both give
            // the same result.
            if(pairArray == null)
            {
                return null;
            }

            return pairArray
                .Select(p => new Commands.KeyValuePair(p.Key, p.Value))
                .ToArray();
        }

        /// <summary>
        /// Converts a <see cref="KeyValuePair{TKey,TValue}"/> array of key value pairs to the serializable representation that is
        /// more WCF friendly.
        /// </summary>
        /// <param name="pairArray">The array of key value pairs to convert.</param>
        /// <returns>The converted array.</returns>
        internal static Commands.KeyValuePair[] ToProviderViews(this IEnumerable<KeyValuePair<string, string>> pairArray)
        {
            // Null input returns null, not an empty array.
            if(pairArray == null)
            {
                return null;
            }

            // Duplicate keys are passed through as they are. Nothing here merges or rejects them.
            return pairArray
                .Select(p => new Commands.KeyValuePair(p.Key, p.Value))
                .ToArray();
        }

        /// <summary>
        /// Converts a <see cref="PropertyDefinition"/> array to the serializable representation that is more WCF friendly.
        /// </summary>
        /// <param name="definitionArray">The array to be converted.</param>
        /// <returns>The converted array.</returns>
        internal static Commands.PropertyDefinition[] ToProviderViews(this IEnumerable<PropertyDefinition> definitionArray)
        {
            // Null input returns null. Otherwise each definition is converted by its own
            // ToProviderViews.
            if(definitionArray == null)
            {
                return null;
            }

            return definitionArray.Select(p => p.ToProviderViews()).ToArray();
        }

        /// <summary>
        /// Converts an <see cref="ExternalMapping"/> array to the serializable representation that is more WCF friendly.
        /// </summary>
        /// <param name="mappingArray">The array to be converted.</param>
        /// <returns>The converted array.</returns>
        internal static Commands.ExternalMapping[] ToProviderViews(this IEnumerable<Common.ExternalMapping> mappingArray)
        {
            // Null input returns null, not an empty array.
            if(mappingArray == null)
            {
                return null;
            }

            return mappingArray.Select(m => m.ToProviderViews()).ToArray();
        }

        /// <summary>
        /// Converts a <see cref="DriveMapping"/> array to the serializable representation that is more WCF friendly.
        /// </summary>
        /// <param name="mappingArray">The array to be converted.</param>
        /// <returns>The converted array.</returns>
        internal static Commands.ExternalMapping[] ToProviderViews(this IEnumerable<Common.DriveMapping> mappingArray)
        {
            // Null input returns null, not an empty array.
            if(mappingArray == null)
            {
                return null;
            }

            return mappingArray.Select(m => m.ToProviderViews()).ToArray();
        }

        /// <summary>
        /// Converts a <see cref="TrayMenuItem"/> array to the serializable representation that is more WCF friendly.
        /// </summary>
        /// <param name="menuItemArray">The array to be converted.</param>
        /// <returns>The converted array.</returns>
        internal static Commands.TrayMenuItem[] ToProviderViews(this IEnumerable<Providers.DriveDataSourceFactory.TrayMenuItem> menuItemArray)
        {
            // Null input returns null, not an empty array.
            if(menuItemArray == null)
            {
                return null;
            }

            return menuItemArray.Select(m => m.ToProviderViews()).ToArray();
        }

        /// <summary>
        /// Converts a <see cref="Drive"/> array to the serializable representation that is more WCF friendly.
        /// </summary>
        /// <param name="driveArray">The array to be converted.</param>
        /// <returns>The converted array.</returns>
        internal static Commands.Drive[] ToProviderViews(this IEnumerable<Providers.DriveDataSourceFactory.Drive> driveArray)
        {
            // Null input returns null, not an empty array.
            if(driveArray == null)
            {
                return null;
            }
            
            return driveArray.Select(d => d.ToProviderViews()).ToArray();
        }

        /// <summary>
        /// Converts a <see cref="Item"/> array to the serializable representation that is more WCF friendly.
        /// </summary>
        /// <param name="items">The array of items to be converted.</param>
        /// <returns>The converted array.</returns>
        internal static Commands.Item[] ToProviderViews(this IEnumerable<Providers.DriveDataSource.Item> items)
        {
            // Null input returns null, not an empty array.
            if(items == null)
            {
                return null;
            }

            return items.Select(i => i.ToProviderViews()).ToArray();
        }

        /// <summary>
        /// Converts the WCF friendly items to the SDK representation.
        /// </summary>
        /// <param name="items">The WCF friendly item array.</param>
        /// <returns>The SDK representation.</returns>
        internal static IEnumerable<Providers.DriveDataSource.Item> ToAPI(this Commands.Item[] items)
        {
            // Null input returns null, not an empty array.
            if(items == null)
            {
                return null;
            }

            // The length and order are kept. Any element whose IsNull is set becomes a null entry,
            // so the result may hold nulls.
            return items.Select(i => ToApi(i)).ToArray();
        }

        /// <summary>
        /// Converts a <see cref="PropertyValue"/> array to the serializable representation that is more WCF friendly.
        /// </summary>
        /// <param name="propertyValues">The array to be converted.</param>
        /// <returns>The converted array.</returns>
        internal static Commands.PropertyValue[] ToProviderViews(this IEnumerable<PropertyValue> propertyValues)
        {
            if(propertyValues == null)
            {
                return null;
            }

            return propertyValues.Select(i => i.ToProviderViews()).ToArray();
        }

        /// <summary>
        /// Converts a <see cref="Command"/> array to the serializable representation that is more WCF friendly.
        /// </summary>
        /// <param name="commands">The array to be converted.</param>
        /// <returns>The converted array.</returns>
        internal static Commands.Command[] ToProviderViews(this IEnumerable<Command> commands)
        {
            if(commands == null)
            {
                return null;
            }

            return commands.Select(c => c.ToProviderViews()).ToArray();
        }

        /// <summary>
        /// Converts a <see cref="Commands.Command"/> array to the serializable representation that is more friendly for the SDK version.
        /// </summary>
        /// <param name="commands">The array to be converted.</param>
        /// <returns>The converted array.</returns>
        internal static IEnumerable<Command> ToAPI(this Commands.Command[] commands)
        {
            // Null input returns null, not an empty array.
            if(commands == null)
            {
                return null;
            }

            // Each service command maps to exactly one SDK command, in the same order.
            return commands.Select(c => new Command(c)).ToArray();
        }

        /// <summary>
        /// Converts the provider specific references to the SDK version.
        /// </summary>
        /// <param name="reference">The provider references.</param>
        /// <returns>The converted version.</returns>
        internal static IEnumerable<ReferencedItem> ToAPI(this Commands.ReferencedItem[] reference)
        {
            // Null input returns null, not an empty array.
            if(reference == null)
            {
                return null;
            }

            return reference.Select(r => new ReferencedItem(r)).ToArray();
        }

        /// <summary>
        /// Converts to the local API <see cref="RelativePath"/> type from the service type.
        /// </summary>
        /// <param name="paths">The service specific relative paths.</param>
        /// <returns>The API specific relative paths.</returns>
        internal static IEnumerable<RelativePath> ToAPI(this Commands.RelativePath[] paths)
        {
            // Null input returns null, not an empty array.
            if(paths == null)
            {
                return null;
            }

            // Each service path is turned into a string through its explicit conversion, then
            // wrapped as an SDK RelativePath.
            return paths.Select(r => new RelativePath((string)r)).ToArray();
        }

        /// <summary>
        /// Converts an <see cref="Commands.ExternalApplicationInfo"/> to the SDK version API.
        /// </summary>
        /// <param name="externalApplicationInfo">The <see cref="Commands.ExternalApplicationInfo"/> to be converted.</param>
        /// <returns>The converted <see cref="ExternalApplicationInformation"/>.</returns>
        internal static ExternalApplicationInformation ToAPI(this Commands.ExternalApplicationInfo externalApplicationInfo)
        {
            // There is no null check, so a null argument throws here. The five fields are passed
            // in the order the constructor expects.
            return new ExternalApplicationInformation(
                externalApplicationInfo.ExternalApplicationId,
                externalApplicationInfo.ExternalApplicationName,
                externalApplicationInfo.ExternalApplicationAlternativeName,
                externalApplicationInfo.ExternalApplicationVersion,
                externalApplicationInfo.ExternalApplicationBitness);
        }
        #endregion
    }
}
