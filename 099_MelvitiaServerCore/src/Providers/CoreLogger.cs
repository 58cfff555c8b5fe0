/*
 * Adapts log calls from provider add-ins onto the server's shared logger. Log turns the tags into
 * a string set, maps the add-in log level and key/value pairs to the logging library's types, and
 * passes property values as their Id strings. When the custom properties carry a non-empty
 * Exception entry, it builds an exception from that text, copies every property into its Data, and
 * wraps it as a provider exception tagged with this logger's provider before logging. Nothing is
 * written while the shared logger is null.
 */
using System.Linq;
using Autodesk.Extensions.Collections;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
using Melvitia.Server.Core.Exceptions;
using Melvitia.Server.Core.Utils;

namespace Melvitia.Server.Core.Providers
{
    /// <summary>
    /// Lite bridge between CoreServices.Logger to maintain ILogger abstraction for the providers.
    /// </summary>
    internal sealed class CoreLogger : ILogger
    {
        /// <summary>
        /// Null when the parameterless constructor is used; Log then reports Guid.Empty and a null
        /// provider name.
        /// </summary>
        private readonly ICoreProvider _provider;

        internal CoreLogger()
        {
        }

        internal CoreLogger(Autodesk.Common.Logging.ILogger logger, ICoreProvider coreProvider)
            : this()
        {
            _provider = coreProvider;
        }

        public void Log(
            LogType logType,
            Identifier[] tags,
            KeyValuePair[] customProperties,
            string messageTemplate,
            Identifier[] propertyValues)
        {
            // Uses an ordinal comparer, so tags that differ only in case stay distinct while exact
            // repeats collapse to one entry.
            var tagsSet = new System.Collections.Generic.HashSet<string>(tags.Select(t => t.Id), System.StringComparer.Ordinal);

            // The key match ignores case, so "exception" and "EXCEPTION" both count, and
            // SingleOrDefault throws if two such keys are present.
            if(!string.IsNullOrEmpty((customProperties.SingleOrDefault(p => p.Key.Equals("Exception", System.StringComparison.OrdinalIgnoreCase)).Value)))
            {
                var exception = new System.Exception(customProperties.SingleOrDefault(p => p.Key.Equals("Exception", System.StringComparison.OrdinalIgnoreCase)).Value);
                if (customProperties != null)
                    customProperties.ForEach((c) => exception.Data.Add(c.Key , c.Value));

                System.Exception providerEx = null;
                var expectedExceptionSource = customProperties.SingleOrDefault(p => p.Key.Equals("ExpectedException.Source", System.StringComparison.OrdinalIgnoreCase));
                var expectedExceptionCode = customProperties.SingleOrDefault(p => p.Key.Equals("ExpectedException.Code", System.StringComparison.OrdinalIgnoreCase));

                System.Guid providerId = _provider != null ? _provider.Id : System.Guid.Empty;
                string providerName = _provider?.Name;

                // The error is logged as an expected provider exception only when
                // ExpectedException.Source and ExpectedException.Code are both non-empty.
                // Otherwise it becomes a ProviderException flagged as neither an authentication
                // error nor a cancelled login.
                if (!string.IsNullOrEmpty(expectedExceptionSource.Value) && !string.IsNullOrEmpty(expectedExceptionCode.Value))
                    providerEx = new ExpectedProviderException(providerId, providerName, exception, null);
                else
                    providerEx = new ProviderException(providerId, providerName, 
                        isAuthenticationError: false,
                        userCancelledAuthentication: false, 
                        innerException: exception);

                Melvitia.Server.Core.Utils.Logging.Logger?.Log(CoreLogger.FromHostViews(logType), tagsSet.ToArray(), FromHostViews(customProperties), providerEx, messageTemplate, propertyValues != null ? propertyValues.Select(p => (object)p.Id).ToArray() : null);
            }
            else
            {
                Melvitia.Server.Core.Utils.Logging.Logger?.Log(CoreLogger.FromHostViews(logType), tagsSet.ToArray(), FromHostViews(customProperties), messageTemplate, propertyValues != null ? propertyValues.Select(p => (object)p.Id).ToArray() :null);
            }
        }

        /// <summary>
        /// Information maps to Info and the other listed levels keep their names; any unlisted
        /// level falls back to Debug instead of throwing.
        /// </summary>
        private static Autodesk.Common.Logging.LogType FromHostViews(AddInFramework.DataSourceProviders.HostViews.V1500.LogType logType)
        {
            switch (logType)
            {
                case AddInFramework.DataSourceProviders.HostViews.V1500.LogType.Debug:
                    return Autodesk.Common.Logging.LogType.Debug;
                case AddInFramework.DataSourceProviders.HostViews.V1500.LogType.Fatal:
                    return Autodesk.Common.Logging.LogType.Fatal;
                case AddInFramework.DataSourceProviders.HostViews.V1500.LogType.Verbose:
                    return Autodesk.Common.Logging.LogType.Verbose;
                case AddInFramework.DataSourceProviders.HostViews.V1500.LogType.Information:
                    return Autodesk.Common.Logging.LogType.Info;
                case AddInFramework.DataSourceProviders.HostViews.V1500.LogType.Error:
                    return Autodesk.Common.Logging.LogType.Error;
                case AddInFramework.DataSourceProviders.HostViews.V1500.LogType.Warning:
                    return Autodesk.Common.Logging.LogType.Warning;
                default:
                    return Autodesk.Common.Logging.LogType.Debug;
            }
        }

        private static System.Collections.Generic.KeyValuePair<string, string>[] FromHostViews(KeyValuePair[] properties)
        {
            // Null in, null out, so a null property array reaches the logger as null.
            return properties?.Select(p => new System.Collections.Generic.KeyValuePair<string, string>(p.Key, p.Value)).ToArray();
        }       
    }
}
