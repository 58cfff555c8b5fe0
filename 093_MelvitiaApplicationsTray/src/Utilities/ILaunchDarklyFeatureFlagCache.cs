using System;
using System.Collections.Generic;

namespace Melvitia.Applications.Tray.Utilities;

/// <summary>
/// A local cache of feature flags.
/// </summary>
internal interface ILaunchDarklyFeatureFlagCache : IDisposable
{
    /// <summary>
    /// Returns the cached value of a boolean feature flag for the user.  If the feature flag is not found, the default
    /// value is returned.
    /// </summary>
    /// <param name="key">The feature flag key.</param>
    bool GetBoolFlag(string key, bool defaultValue);

    /// <summary>
    /// Returns the cached value of an int feature flag for the user.  If the feature flag is not found, null is returned.
    /// </summary>
    /// <param name="key">The feature flag key.</param>
    int? GetIntFlag(string key);

    /// <summary>
    /// Returns the cached value of a JSON feature flag for the user.  If the feature flag is not found, the default
    /// value is returned.
    /// </summary>
    /// <param name="key">The feature flag key.</param>
    /// <param name="defaultValue">if the feature flag is not found, returns this value.</param>
    IReadOnlyDictionary<string, IEnumerable<string>> GetJsonFlag(string key, IReadOnlyDictionary<string, IEnumerable<string>> defaultValue);

    /// <summary>
    /// Whether the LaunchDarkly client has been initialized or not.
    /// </summary>
    bool IsClientInitialized { get; }

    /// <summary>
    /// The LaunchDarkly user key.
    /// </summary>
    string UserKey { get; }

    /// <summary>
    /// Fires when feature flag are retrieved from the LaunchDarkly client.
    /// </summary>
    event EventHandler<FeatureFlagsEventArgs> OnFeatureFlagRetrieved;
}
