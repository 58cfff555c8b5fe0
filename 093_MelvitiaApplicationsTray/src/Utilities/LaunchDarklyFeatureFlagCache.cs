using System.Collections.Generic;
using System;
using System.Linq;
using LaunchDarkly.Sdk;

namespace Melvitia.Applications.Tray.Utilities
{
    /// <inheritdoc cref="ILaunchDarklyFeatureFlagCache" />
    internal sealed class LaunchDarklyFeatureFlagCache : ILaunchDarklyFeatureFlagCache, IDisposable
    {
        private readonly ILdClient _client;
        /// <summary>
        /// Each flag is evaluated remotely at most once per instance. After that the first result
        /// is returned for the rest of the object's life, even if the flag changes remotely.
        /// </summary>
        private readonly Dictionary<string, bool> _cachedBoolFlags;
        private readonly Dictionary<string, int?> _cachedIntFlags;
        private readonly Dictionary<string, IReadOnlyDictionary<string, IEnumerable<string>>> _cachedJsonFlags;

        /// <inheritdoc cref="ILaunchDarklyFeatureFlagCache.OnFeatureFlagRetrieved" />
        public event EventHandler<FeatureFlagsEventArgs> OnFeatureFlagRetrieved;

        public LaunchDarklyFeatureFlagCache(ILdClient ldClient)
        {
            // Keys are compared case-insensitively, so keys that differ only in case share one
            // cached entry.
            _cachedBoolFlags = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);
            _cachedIntFlags = new Dictionary<string, int?>(StringComparer.OrdinalIgnoreCase);
            _cachedJsonFlags = new Dictionary<string, IReadOnlyDictionary<string, IEnumerable<string>>>(StringComparer.OrdinalIgnoreCase);
            _client = ldClient;
        }

        /// <inheritdoc cref="ILaunchDarklyFeatureFlagCache.IsClientInitialized" />
        public bool IsClientInitialized => _client.Initialized;

        /// <inheritdoc cref="ILaunchDarklyFeatureFlagCache.UserKey" />
        public string UserKey => _client.Context.Key;

        /// <inheritdoc cref="ILaunchDarklyFeatureFlagCache.GetBoolFlag" />
        public bool GetBoolFlag(string key, bool defaultValue)
        {
            if (_cachedBoolFlags.TryGetValue(key, out bool cachedValue))
            {
                return cachedValue;
            }

            EvaluationDetail<bool> details = _client.BoolVariationDetail(key, defaultValue);

            // Analytics are raised only on the first evaluation of a key, not on cache hits.
            LogFlagRetrievedAnalytics(key, details);

            // The value is cached even when the SDK fell back to the default, so a later default
            // passed by a caller for the same key is ignored.
            _cachedBoolFlags[key] = details.Value;
            return details.Value;
        }

        /// <inheritdoc cref="ILaunchDarklyFeatureFlagCache.GetIntFlag" />
        public int? GetIntFlag(string key)
        {
            if (_cachedIntFlags.TryGetValue(key, out int? cachedValue))
            {
                return cachedValue;
            }

            // The -1 sent to the SDK is only a placeholder. When the SDK reports a default value,
            // null is cached and returned instead.
            EvaluationDetail<int> details = _client.IntVariationDetail(key, -1);
            int? value = details.Value;
            if (details.IsDefaultValue)
            {
                // The only time the SDK retuns the "value" as default is when the key is not found in the remote and local flags, or an error happened.
                // Specially for Ints and Json we need to handle the NULL value because if the flag was configured in LAUNCH DARKLY,or has a default value in
                // the local flags.json file, then the default can't be NULL but undefined/missing, and that happens on the client if I send a value that is 
                // different from NULL.
                value = null;
            }

            LogFlagRetrievedAnalytics(key, details);

            _cachedIntFlags[key] = value;
            return value;
        }

        /// <inheritdoc cref="ILaunchDarklyFeatureFlagCache.GetJsonFlag" />
        public IReadOnlyDictionary<string, IEnumerable<string>> GetJsonFlag(string key, IReadOnlyDictionary<string, IEnumerable<string>> defaultValue)
        {
            if (_cachedJsonFlags.TryGetValue(key, out var value))
            {
                return value;
            }
            IReadOnlyDictionary<string, IEnumerable<string>> convertedValue;
            EvaluationDetail<LdValue> details = _client.JsonVariationDetail(key, LdValue.Null);
            if (details.IsDefaultValue)
            {
                // The only time the SDK retuns the "value" as default is when the key is not found in the remote and local flags, or an error happened.
                // Specially for Ints and Json we need to handle the NULL value because if the flag was configured in LAUNCH DARKLY,or has a default value in
                // the local flags.json file, then the default can't be NULL but undefined/missing, and that happens on the client if I send a value that is 
                // different from NULL.
                convertedValue = defaultValue;
            }
            else
            {
                // Each value in the flag's JSON object is read as a list of strings. Items that
                // are not strings become null entries.
                convertedValue = ConvertLdValueToDictionary(details.Value);
            }

            LogFlagRetrievedAnalytics(key, details);

            _cachedJsonFlags[key] = convertedValue;
            return convertedValue;
        }

        private static IReadOnlyDictionary<string, IEnumerable<string>> ConvertLdValueToDictionary(LdValue json)
        {
            var nativeJsonDictionary = json.Dictionary;
            // The result dictionary compares keys with culture-invariant, case-sensitive matching,
            // unlike the cache dictionaries.
            var result = new Dictionary<string, IEnumerable<string>>(StringComparer.InvariantCulture);

            foreach (var pair in nativeJsonDictionary)
            {
                var list = pair.Value.List.Select(item => item.AsString).ToList();
                result[pair.Key] = list;
            }

            return result;
        }

        private void LogFlagRetrievedAnalytics<T>(string key, EvaluationDetail<T> details)
        {
            // A null value is reported as an empty string.
            string value = details.Value?.ToString() ?? string.Empty;
            string logMessage;
            // If the client is not initialized, an Error reason is labeled Offline and any other
            // reason is labeled Cached.
            if (_client.Initialized)
            {
                logMessage = "Online";
            }
            else
            {
                logMessage = details.Reason.Kind == EvaluationReasonKind.Error
                    ? "Offline"
                    : "Cached";
            }

            logMessage += $" with reason {details.Reason}";

            var e = new FeatureFlagsEventArgs(key, value, logMessage);

            // Subscribers run synchronously on the thread that evaluated the flag.
            this.OnFeatureFlagRetrieved?.Invoke(this, e);
        }

        /// <summary>
        /// Release all resources held by this object
        /// </summary>
        public void Dispose()
        {
            // Disposing the cache also disposes the client it was given, so the client must not be
            // used elsewhere afterwards.
            _client?.Dispose();
        }
    }
}
