using JALVIREX.Core.OperationProperties;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace JALVIREX.Core.Utils
{
    /// <summary>Aggregates execution times and result properties from provider results</summary>
    internal static class CurrencyUtil
    {
        /// <summary>Calculates the TotalElapsedProviderServiceExecution time from getReferences results</summary>
        internal static TimeSpan CalculateElapsedProviderServiceExecutionTime<T>(IEnumerable<T> providerResults)
        {
            TimeSpan elapsedTime = new TimeSpan(0);

            foreach (T result in providerResults)
            {
                // The property is found by name through reflection, so a result type that renames
                // or drops ElapsedTime adds nothing instead of failing.
                PropertyInfo prop = result.GetType().GetProperty("ElapsedTime");
                if (prop != null)
                {
                    // The "as" cast yields null for any property type other than TimeSpan, so such
                    // values are skipped rather than throwing.
                    TimeSpan? curProviderTime = prop.GetValue(result, null) as TimeSpan?;
                    if (curProviderTime.HasValue)
                    {
                        // Example: results taking 2 s, 3 s and one with no ElapsedTime sum to 5 s.
                        // An empty sequence gives zero, and a null element throws
                        // NullReferenceException.
                        elapsedTime = elapsedTime.Add(curProviderTime.Value);
                    }
                }
            }

            return elapsedTime;
        }

        /// <summary>Gets a combined dictionary of all result properties received in a getReferences operation, 
        /// the value for duplicate properties comes from the first property instance</summary>
        internal static Dictionary<string, ProviderPropertyResult> GetResultPropertiesDictionary<T>(IEnumerable<T> providerResults)
        {
            Dictionary<string, ProviderPropertyResult> resultPropertiesDictionary = new Dictionary<string, ProviderPropertyResult>();

            foreach (T result in providerResults)
            {
                // Results that do not implement IProviderResultProperties contribute no
                // properties.
                IProviderResultProperties resultProps = result as IProviderResultProperties;

                if (resultProps != null && resultProps.ResultProperties != null)
                {
                    foreach (ProviderPropertyResult resultProp in resultProps.ResultProperties)
                    {
                        // Duplicate properties values are ignored. The value from the first property instance determined order of execution is used
                        if (!resultPropertiesDictionary.ContainsKey(resultProp.Name))
                        {
                            // Keys compare case-sensitively, so "Name" and "name" are kept as
                            // separate entries.
                            resultPropertiesDictionary.Add(resultProp.Name, resultProp);
                        }
                    }
                }
            }

            return resultPropertiesDictionary;
        }

        /// <summary>Adds the global result properties to a dictionary</summary>
        internal static void AddGlobalReturnPropertiesToDictionary(IList<ProviderPropertyResult> resultProperties, IDictionary<string, string> propertiesDictionary)
        {
            if (propertiesDictionary == null)
                throw new ArgumentNullException("propertiesDictionary");
            if (resultProperties == null)
                throw new ArgumentNullException("resultProperties");

            foreach (ProviderPropertyResult resultProperty in resultProperties)
            {
                if (resultProperty.IsGlobal)
                {
                    // The indexer overwrites existing keys, so a later global property replaces an
                    // earlier one or a value already in the dictionary, unlike the first-wins
                    // merge above.
                    propertiesDictionary[resultProperty.Name] = resultProperty.Value;
                }
            }
        }
    }
}
