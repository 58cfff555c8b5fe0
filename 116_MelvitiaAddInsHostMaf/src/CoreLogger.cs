/*
 * Adapts the add-in's logging calls to the host logger: Log turns host-view tags, property values
 * and custom properties into plain strings and arrays, and when the custom properties carry an
 * Exception entry it rebuilds that text as an exception, wrapped in an expected or general add-in
 * exception tagged with the host, its name and its id, before forwarding everything to the context
 * logger.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.Extensions.Collections;

using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;

namespace Melvitia.AddIns.Host.Maf {

    internal class CoreLogger<T> : Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ILogger {

        private readonly Autodesk.Common.Logging.ILogger _logger;
        private readonly Guid _hostId;
        private readonly string _hostName;
        private readonly T _addInHost;

        internal CoreLogger(T addInHost, Autodesk.Common.Logging.ILogger logger, Guid hostId, string hostName) {
            // A null logger leaves _logger null, and every Log call then writes nothing.
            _logger = logger?.CreateContextLogger(new[] { "CoreLogger" });
            _addInHost = addInHost;
            _hostId = hostId;
            _hostName = hostName;
        }

        public void Log(LogType logType, Identifier[] tags, KeyValuePair[] customProperties, string messageTemplate, Identifier[] propertyValues) {

            // tags (aka categories): HashSet
            HashSet<string> tagsHashSet = new HashSet<string>(tags.Select(t => t.Id), StringComparer.Ordinal);

            // property values
            object[] propertyValuesArray = propertyValues?.Select(p => (object)p.Id).ToArray() ?? Array.Empty<object>();

            // custom properties
            KeyValuePair<string, string>[] customPropertiesKeyValue = customProperties.FromHostViewsNonNullableKeyValue();

            // exception (i.e. AddInException)
            var inputEx = customProperties.SingleOrDefault(p => p.Key.Equals("Exception", StringComparison.OrdinalIgnoreCase));

            // Only a non-empty Exception value switches to exception logging; the case-insensitive
            // lookup above throws if two entries match it.
            if (!string.IsNullOrEmpty(inputEx.Value)) {
                var innerEx = new Exception(inputEx.Value);
                // Every custom property, the Exception entry included, is copied into the inner
                // exception's Data.
                customProperties.ForEach(c => innerEx.Data.Add(c.Key, c.Value));

                Exception ex;
                if (Melvitia.Common.Contracts.Currency.ExpectedAddInException<T>.IsExpectedException(innerEx)) {
                    ex = new Melvitia.Common.Contracts.Currency.ExpectedAddInException<T>(_addInHost, _hostName, _hostId, innerEx);
                }
                else {
                    ex = new Melvitia.Common.Contracts.Currency.AddInException<T>(_addInHost, _hostName, _hostId, isAuthenticationError: false, isUserCancelled: false, inputEx.Value, innerEx);
                }

                _logger?.Log(logType.FromHostViews(), tagsHashSet.ToArray(), customPropertiesKeyValue, ex, messageTemplate, propertyValuesArray);
                return;
            }
            else {
                _logger?.Log(logType.FromHostViews(), tagsHashSet.ToArray(), customPropertiesKeyValue, messageTemplate, propertyValuesArray);
            }

        }

    }

}
