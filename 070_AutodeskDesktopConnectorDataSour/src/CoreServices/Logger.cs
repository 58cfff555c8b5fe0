/*
 * Adapts the common logging interface to the add-in framework's provider logger. Each instance
 * holds a set of tags and a set of context properties, both compared case-insensitively. Every Log
 * overload funnels into the full overload, which merges that state with the per-call tags and
 * properties, adds exception details and converts everything to provider-view types before
 * forwarding it. Context and merged loggers are new instances built from copies of existing state,
 * so the logger they come from is not changed. If the wrapped provider logger is null, log calls
 * do nothing.
 */
using Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.DesktopConnector.DataSources.API.CoreServices
{
    internal class Logger : Autodesk.Common.Logging.ILogger
    {        
        private readonly ILogger _logger;

        /// <summary>
        /// Keys compare case-insensitively, so "Foo" and "foo" share one entry.
        /// </summary>
        private readonly Dictionary<string, string> _contextProperties
            = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly HashSet<string> _tags
            = new HashSet<string>(StringComparer.OrdinalIgnoreCase);


        /// <summary>
        /// A null or empty provider name adds no tag; otherwise it becomes this logger's only
        /// starting tag.
        /// </summary>
        public Logger(string providerName, ILogger logger)
        {
            _logger = logger;

            if (!string.IsNullOrEmpty(providerName))
                _tags.Add(providerName);
        }

        /// <summary>
        /// Context properties passed in are written first and the source logger's fill in only the
        /// keys not yet set, so on a duplicate key the value passed in wins.
        /// </summary>
        private Logger(Logger sourceLogger, IEnumerable<string> tags, IEnumerable<KeyValuePair<string, string>> contextProperties)
            : this(null, sourceLogger._logger)
        {
            if (contextProperties != null)
                foreach (var tp in contextProperties)
                    _contextProperties[tp.Key] = tp.Value;
            foreach (var tp in sourceLogger._contextProperties)
                if (!_contextProperties.ContainsKey(tp.Key))
                    _contextProperties[tp.Key] = tp.Value;

            if (tags == null)
                tags = Enumerable.Empty<string>();
            // This replaces the set built by the chained constructor, leaving only the source's
            // tags plus the given ones. For example, source {"Drive"} with tags {"drive","Sync"}
            // gives {"Drive","Sync"}, because the case-insensitive set keeps the first spelling it
            // sees.
            _tags = new HashSet<string>(sourceLogger._tags.Union(tags), StringComparer.OrdinalIgnoreCase);
        }


        #region ILogger

        public void Log(Autodesk.Common.Logging.LogType logType, string messageTemplate, params object[] propertyValues)
        {
            Log(logType, null, null, null, messageTemplate, propertyValues);
        }

        public void Log(Autodesk.Common.Logging.LogType logType, IEnumerable<KeyValuePair<string, string>> customProperties, string messageTemplate, params object[] propertyValues)
        {
            Log(logType, null, customProperties, null, messageTemplate, propertyValues);
        }

        public void Log(Autodesk.Common.Logging.LogType logType, IEnumerable<string> tags, IEnumerable<KeyValuePair<string, string>> customProperties, string messageTemplate, params object[] propertyValues)
        {
            Log(logType, tags, customProperties, null, messageTemplate, propertyValues);
        }

        /// <summary>
        /// All other overloads end here. Per-call tags and properties add to this logger's own but
        /// never change them, since both are copied into fresh collections first.
        /// </summary>
        public void Log(Autodesk.Common.Logging.LogType logType, IEnumerable<string> tags, IEnumerable<KeyValuePair<string, string>> customProperties, Exception ex, string messageTemplate, params object[] propertyValues)
        {
            var allTags = new HashSet<string>(_tags, StringComparer.OrdinalIgnoreCase);
            if (tags != null)
                allTags.UnionWith(tags);

            // This is a list, not a dictionary, so a per-call property whose key matches a context
            // property is appended rather than replacing it, and both are forwarded.
            var allProps = new List<KeyValuePair<string,string>>(_contextProperties);
            if (customProperties != null)
                allProps.AddRange(customProperties);

            // Exception details are added after the context and per-call properties so that an
            // "Exception" key already supplied by either of them takes precedence.
            AddExceptionProperties(allProps, ex);
            _logger?.Log(
                        ToProviderViews(logType),
                        ToProviderViews(allTags),
                        allProps.ToProviderViews(), 
                        messageTemplate,
                        ToProviderViews(propertyValues));
        }

        /// <summary>
        /// The performance log is given this logger, so it carries this logger's tags and context
        /// properties.
        /// </summary>
        public Autodesk.Common.Logging.IPerformanceLog CreatePerformanceLog(Autodesk.Common.Logging.LogType logType, IEnumerable<string> tags, IEnumerable<KeyValuePair<string, string>> customProperties, string messageTemplate, params object[] propertyValues)
        {
            return new Autodesk.Common.Logging.PerformanceLog(this, logType, tags, customProperties, messageTemplate, propertyValues);
        }

        public Autodesk.Common.Logging.ILogger CreateContextLogger(IEnumerable<string> tags, IEnumerable<KeyValuePair<string, string>> contextProperties)
        {
            Logger newLogger = new Logger(this, tags, contextProperties);
            
            return newLogger;
        }

        /// <summary>
        /// When the source is also a Logger, the result starts from the source's state and adds
        /// this logger's tags and properties, and this logger's values win on duplicate keys. For
        /// any other ILogger, the result is just a copy of this logger.
        /// </summary>
        public Autodesk.Common.Logging.ILogger MergeLoggers(Autodesk.Common.Logging.ILogger sourceLogger)
        {
            if (sourceLogger is Logger)
                return new Logger((Logger)sourceLogger, _tags, _contextProperties);
            else
                return new Logger((Logger)this, null, null);
        }

        #endregion

        #region Private Methods

        internal static void AddExceptionProperties(List<KeyValuePair<string,string>> properties, Exception ex)
        {
            if (ex == null)
                return;

            // An existing "Exception" key, matched case-insensitively, is kept and no second one
            // is added. ExpectedException custom properties are then appended without any
            // duplicate check.
            if (!properties.Any(kvp => kvp.Key.Equals("Exception", StringComparison.OrdinalIgnoreCase)))
                properties.Add(new KeyValuePair<string, string>("Exception", ex.ToString()));

            var ee = ex as Autodesk.DesktopConnector.DataSources.API.Common.ExpectedException;
            if (ee != null)
                properties.AddRange(ee.GetCustomProperties());
        }

        /// <summary>
        /// Performance and Telemetry both collapse to Information, and Critical becomes Fatal.
        /// </summary>
        private static Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.LogType 
            ToProviderViews(Autodesk.Common.Logging.LogType logType)
        {
            switch (logType)
            {
                case Autodesk.Common.Logging.LogType.Critical:
                    return Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.LogType.Fatal;
                case Autodesk.Common.Logging.LogType.Error:
                    return Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.LogType.Error;
                case Autodesk.Common.Logging.LogType.Performance:
                    return Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.LogType.Information;
                case Autodesk.Common.Logging.LogType.Telemetry:
                    return Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.LogType.Information;
                case Autodesk.Common.Logging.LogType.Warning:
                    return Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.LogType.Warning;
                case Autodesk.Common.Logging.LogType.Information:
                    return Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.LogType.Information;
            }
            // Any value not listed above is logged as Fatal.
            return Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.LogType.Fatal;
        }

        private static Identifier[] ToProviderViews(params object[] propertyValues)
        {
            if (propertyValues == null)
                return null;

            // Each value becomes an Identifier holding its ToString text. Null entries give
            // identifiers with a null Id, and a null array stays null.
            return propertyValues.Select(p => new Identifier() { Id = p?.ToString() }).ToArray();
        }

        private static Identifier[] ToProviderViews(IEnumerable<string> values)
        {
            if (values == null)
                return null;

            return values.Select(p => new Identifier() { Id = p }).ToArray();
        }

        #endregion
    }
}
