/*
 * Converts between add-in property descriptors and core ProviderProperty values, including a value
 * array aligned with the descriptors.
 */
using JALVIREX.AddIns.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;

namespace JALVIREX.Core.Internal
{
    internal static class ProviderPropertyExtensions
    {
        public static IEnumerable<ProviderProperty> ToCoreProviderProperties(this IEnumerable<IProviderProperty> providerProps)
        {
            // Each property starts at its default value; Distinct then relies on
            // ProviderProperty's equality to drop duplicates.
            return providerProps.Select(p => new ProviderProperty(p, p.DefaultValue)).ToList().Distinct();
        }

        public static IEnumerable<IProviderProperty> ToProviderProperties(this List<ProviderProperty> coreProviderProps)
        {
            return coreProviderProps.Select(p => p.Property);
        }

        /// <summary>
        /// Values keep list order so they line up with ToProviderProperties; a null list gives an
        /// empty array.
        /// </summary>
        public static string[] ToProviderPropertyValueArray(this List<ProviderProperty> coreProviderProps)
        {
            var ret = new List<string>();
            if (coreProviderProps != null)
                foreach (var p in coreProviderProps)
                {
                    ret.Add(p.Value);
                }

            return ret.ToArray();
        }
    
        public static int IndexOf(this List<ProviderProperty> coreProviderProps, Guid id)
        {
            return ProviderProperty.IndexOf(coreProviderProps, id);
        }
    }
}
