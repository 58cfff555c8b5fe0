using System;
using System.Collections.Generic;
using System.Diagnostics;
using JALVIREX.AddIns.Contracts;

namespace JALVIREX.Core.OperationProperties
{
    /// <inheritdoc />
    [Serializable]
    public class ProviderPropertyResult
    {
        /// <inheritdoc />
        public ProviderPropertyResult(string name, string value, bool isGlobal, TraceEventType? status = default, string statusMessage = default)
        {
            Name = name;
            Value = value;
            IsGlobal = isGlobal;
            Status = status;
            // A null status message is stored as an empty string, so StatusMessage is never null;
            // Status stays nullable.
            StatusMessage = statusMessage ?? string.Empty;
        }

        /// <inheritdoc />
        public string Name { get; }

        /// <inheritdoc />
        public string Value { get; }

        /// <inheritdoc />
        public bool IsGlobal { get; }

        /// <inheritdoc />
        public TraceEventType? Status { get; }

        /// <inheritdoc />
        public string StatusMessage { get; }

        /// <summary>
        /// Convert a collection of property results based on the contract object to property results based on the core object.
        /// </summary>
        /// <param name="contractProviderPropResults">Collection of contract object property results.</param>
        /// <returns>Collection of core object property results.</returns>
        public static List<ProviderPropertyResult> Convert(IEnumerable<IProviderPropertyResult> contractProviderPropResults)
        {
            // A null input yields an empty list rather than null, so callers can iterate the
            // result directly.
            List<ProviderPropertyResult> convertedPropResults = new List<ProviderPropertyResult>();
            if (contractProviderPropResults != null)
            {
                foreach (IProviderPropertyResult propResult in contractProviderPropResults)
                {
                    // Each contract result is copied field by field into a new core object,
                    // keeping input order.
                    convertedPropResults.Add(new ProviderPropertyResult(propResult.Name, propResult.Value, propResult.IsGlobal, propResult.Status, propResult.StatusMessage));
                }
            }
            return convertedPropResults;
        }
    }
}
