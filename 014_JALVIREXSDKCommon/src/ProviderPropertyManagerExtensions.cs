/*
 * Adds typed getters to any IProviderPropertyManager. Each getter looks a property up by name,
 * passes the result through ExceptionUtils.GetNonNullOrThrow, then converts it with the supplied
 * function.
 */
using Autodesk.Common.Exceptions;
using JALVIREX.Providers.Contracts.SDK;
using System;

namespace JALVIREX.SDK.Common
{
    public static class ProviderPropertyManagerExtensions
    {
        /// <summary>
        /// With ProviderPropertyValue, a missing or unparsable value yields false.
        /// </summary>
        public static bool GetPropertyAsBool(this IProviderPropertyManager providerPropertyManager, string name) => GetPropertyAs(providerPropertyManager, name, (pVal) => pVal.GetValueAsBool());

        /// <summary>
        /// A null string from the value is turned into an empty string, so callers never receive
        /// null here.
        /// </summary>
        public static string GetPropertyAsString(this IProviderPropertyManager providerPropertyManager, string name) => GetPropertyAs(providerPropertyManager, name, (pVal) => pVal.GetValueAsString() ?? string.Empty);

        private static T GetPropertyAs<T>(IProviderPropertyManager providerPropertyManager, string name, Func<IProviderPropertyValue, T> getAsTFunc)
        {
            IProviderPropertyValue pVal = providerPropertyManager.GetProperty(name);
            ExceptionUtils.GetNonNullOrThrow(pVal, nameof(pVal), nameof(GetPropertyAs));

            return getAsTFunc(pVal);
        }
    }
}
